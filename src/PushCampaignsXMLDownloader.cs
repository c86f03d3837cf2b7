/*
 * Fetches the push-campaign XML from the server in a coroutine and passes the parsed document to
 * OnPushCampaignsXMLDownloaded subscribers. DownloadPushCampaignsXml replaces
 * DownloadedPushCampaignsXml with a fresh document and starts the coroutine. The coroutine waits
 * for the response, loads it into that document and raises the event. On an XmlException the event
 * is not raised, and the raw text and message are logged instead.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Crosspromo
{
    public delegate void PushCampaignsXmlLoaded(XmlDocument ResultXML); //Пуш кампании скачались

//Загрузка Xml пуш кампаний с сервера
    public class PushCampaignsXMLDownloader : MonoBehaviour
    {
        //эвенты
        public event PushCampaignsXmlLoaded OnPushCampaignsXMLDownloaded;


        public XmlDocument DownloadedPushCampaignsXml; //Загруженный с сервера XML с описанием пуш кампаний


        //Создаем URL по которому будет происходить скачивание
        public string GeneratePushCampaignXMLDownloadURl()
        {
            // Uses the same query parameters as the banner request but a different server script,
            // and unlike the banner URL builder this one is an instance method.
            string URL = Main.ServerURL + "PushCampaignXMLOut.php?language=" + Application.systemLanguage + "&platform=" + Main.platform + "&bundlename=" + Main.bundleId;
            Debugger.Log("Создан URL для загрузки XML данных \"Пуш кампаний\": " + URL);
            return URL;
        }

        //Загружаем XML
        public void DownloadPushCampaignsXml()
        {
            DownloadedPushCampaignsXml = new XmlDocument();
            StartCoroutine(DownloadPushCampaignsXml(GeneratePushCampaignXMLDownloadURl()));
        }

        //Скачиваем XML
        IEnumerator DownloadPushCampaignsXml(string Url)
        {
            WWW XmlFile = new WWW(Url);
            yield return XmlFile;
            try
            {
                DownloadedPushCampaignsXml.LoadXml(XmlFile.text);
                OnPushCampaignsXMLDownloaded(DownloadedPushCampaignsXml);
            }
            catch (XmlException e)
            {
                print(XmlFile.text);
                Debug.Log(e.Message);
            }
        }
    }
}
