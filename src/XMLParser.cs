using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Crosspromo
{
    public static class XMLParser
    {
        //Парсинг XML Пуш
        public static List<PushCampaign> ParsePushCampaignXML(XmlDocument PushCampaignXML)
        {
            List<PushCampaign> ReturnValue = new List<PushCampaign>();
            // Only XmlException is caught. A missing element gives a null lookup and a
            // NullReferenceException, and a non-numeric ShowCount gives a FormatException from
            // int.Parse; both reach the caller.
            try
            {
                foreach (XmlNode startnode in PushCampaignXML.DocumentElement)
                {
                    PushCampaign CurrentPushCampaign = new PushCampaign();
                    CurrentPushCampaign.AppName = startnode["AppName"].InnerText;
                    CurrentPushCampaign.ButtonText = startnode["ButtonText"].InnerText;
                    CurrentPushCampaign.ButtonURL = startnode["ButtonURL"].InnerText;
                    CurrentPushCampaign.ImageURL = startnode["ImageURL"].InnerText;
                    CurrentPushCampaign.PromoText = startnode["PromoText"].InnerText;
                    CurrentPushCampaign.PushCampaignId = startnode["Id"].InnerText;
                    CurrentPushCampaign.ShowCount = int.Parse(startnode["ShowCount"].InnerText);
                    ReturnValue.Add(CurrentPushCampaign);
                }
            }
            catch (XmlException e)
            {
                Debug.Log(e);
            }
            // After a caught XmlException, the campaigns parsed before it are still returned.
            return ReturnValue;
        }

        //Парсинг XML Кросслинков
        public static List<CrossLink> ParseCrossLinksXML(XmlDocument CrossLinksXML)
        {
            List<CrossLink> ReturnValue = new List<CrossLink>();
            try
            {
                // Same layout rules as the push parser: one crosslink per root child, with
                // elements looked up by exact name.
                foreach (XmlNode startnode in CrossLinksXML.DocumentElement)
                {
                    CrossLink CurrentCrossLink = new CrossLink();
                    CurrentCrossLink.AppName = startnode["AppName"].InnerText;
                    CurrentCrossLink.BundleName = startnode["BundleName"].InnerText;
                    CurrentCrossLink.ButtonText = startnode["ButtonText"].InnerText;
                    CurrentCrossLink.ButtonURL = startnode["ButtonURL"].InnerText;
                    CurrentCrossLink.ImageURL = startnode["ImageURL"].InnerText;
                    CurrentCrossLink.PromoText = startnode["PromoText"].InnerText;
                    ReturnValue.Add(CurrentCrossLink);
                }
            }
            catch (XmlException e)
            {
                Debug.Log(e);
            }
            return ReturnValue;
        }

        //Парсинг XML от банера
        public static Banner ParseBannerXML(XmlDocument BannerXML)
        {
            Banner ReturnValue = new Banner();
            try
            {
                // Each child overwrites the previous one, so the last child wins. With no
                // children, the Banner created above is returned with every field null.
                foreach (XmlNode startnode in BannerXML.DocumentElement)
                {
                    ReturnValue = new Banner
                    {
                        ButtonURL = startnode["ButtonURL"].InnerText,
                        ImageURL = startnode["ImageURL"].InnerText,
                        BundleName = startnode["BundleName"].InnerText
                    };
                }
            }
            catch (XmlException e)
            {
                Debug.Log(e);
            }
            return ReturnValue;
        }
    }
}
