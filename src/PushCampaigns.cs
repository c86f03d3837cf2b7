/*
 * Shows at most one push promotion per launch. When Main.enabled is set and nothing has been shown
 * yet, Start subscribes to the downloader and begins the XML download. The handler parses the
 * campaigns, then fills and activates the push panel for the first campaign whose show limit
 * allows it and sets Main.ShowedInThisLaunch. It then unsubscribes, so a later download does not
 * run it again.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    public class PushCampaigns : MonoBehaviour
    {
        public List<PushCampaign>       CurrentPushCampaigns;
        public PushCampaignsXMLDownloader pushCampaignsXMLDownloader;
        public PushPanel                pushPanelScript;

        public GameObject pushPanel;

        void Start()
        {
            if (Main.enabled)
            {
                if (!Main.ShowedInThisLaunch)
                {
                    pushCampaignsXMLDownloader.OnPushCampaignsXMLDownloaded += OnPushCampaignsXMLLoaded;
                    pushCampaignsXMLDownloader.DownloadPushCampaignsXml();
                }
            }
            
        }

        private void OnPushCampaignsXMLLoaded(XmlDocument ResultXML)
        {
            Debugger.Log("Загружен PushCampaigns XML:" + ResultXML.InnerXml);
            CurrentPushCampaigns = XMLParser.ParsePushCampaignXML(ResultXML);
            // When isPossibleToShow returns true, it also records a show in PlayerPrefs. Campaigns
            // are therefore tried in list order, and the break ensures that only the accepted one
            // is counted.
            foreach (PushCampaign CurrentPushCampaign in CurrentPushCampaigns)
            {
                if (CurrentPushCampaign.isPossibleToShow())
                {
                    // Unity runs a newly activated component's Start later, not during SetActive,
                    // so the panel gets its campaign id before its Start sends the show report.
                    pushPanel.SetActive(true);
                    Main.ShowedInThisLaunch = true;
                    pushPanelScript.SetAppName(CurrentPushCampaign.AppName);
                    pushPanelScript.SetButtonText(CurrentPushCampaign.ButtonText);
                    pushPanelScript.SetButtonURL(CurrentPushCampaign.ButtonURL);
                    pushPanelScript.SetPushCampaignId(CurrentPushCampaign.PushCampaignId);
                    pushPanelScript.SetAppPromoText(CurrentPushCampaign.PromoText);
                    pushPanelScript.SetAppIcon(CurrentPushCampaign.ImageURL);
                    break;
                }

            }
            pushCampaignsXMLDownloader.OnPushCampaignsXMLDownloaded  -= OnPushCampaignsXMLLoaded;
        }

       
    }
}
