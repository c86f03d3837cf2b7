/*
 * Fetches the cross-link XML from the server and hands it to subscribers through two events.
 * DownloadCrossLinksXml builds the query from Main's server address, platform and bundle id plus
 * the system language, resets DownloadedCrossLinksXml and then waits on the request in a
 * coroutine. Text that parses raises OnCrossLinksXMLDownloaded.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Crosspromo
{
    public delegate void CrossLinksXmlLoaded(XmlDocument ResultXML); //Кросслинки скачались

    public delegate void CrossLinksXmlDownloadFailed(); //Кросслинки не скачались

//Загрузка Xml кросслинков с сервера
    public class CrossLinksXMLDownloader : MonoBehaviour
    {
        //эвенты
        public event CrossLinksXmlLoaded OnCrossLinksXMLDownloaded;

        public event CrossLinksXmlDownloadFailed OnCrossLinksXmlDownloadFailed;


        public XmlDocument DownloadedCrossLinksXml; //Загруженный с сервера XML с описанием кросслинков


        //Создаем URL по которому будет происходить скачивание
        public string GenerateCrossPromotionXMLDownloadURl()
        {
            // Enum values are appended by name, e.g. platform=Android.
            string URL = Main.ServerURL + "CrossPromotionXMLOut.php?language=" + Application.systemLanguage + "&platform=" + Main.platform + "&bundlename=" + Main.bundleId;
            Debugger.Log("Создан URL для загрузки XML данных \"Кросс-промо\": " + URL);
            return URL;
        }

        //Загружаем XML
        public void DownloadCrossLinksXml()
        {
            DownloadedCrossLinksXml = new XmlDocument();
            StartCoroutine(DownloadCrossLinksXml(GenerateCrossPromotionXMLDownloadURl()));
        }

        //Скачиваем XML
        IEnumerator DownloadCrossLinksXml(string Url)
        {
            WWW XmlFile = new WWW(Url);
            yield return XmlFile;
            // Only XmlException is caught, so the failure event fires exactly when the received
            // text does not parse as XML.
            try
            {
                DownloadedCrossLinksXml.LoadXml(XmlFile.text);
                OnCrossLinksXMLDownloaded(DownloadedCrossLinksXml);
            }
            catch (XmlException e)
            {
                print(XmlFile.text);
                Debug.Log(e.Message);
                OnCrossLinksXmlDownloadFailed();
            }
        }
    }
}
