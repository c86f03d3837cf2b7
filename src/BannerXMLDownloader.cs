/*
 * Fetches the banner description XML from the server in a coroutine and passes the parsed document
 * to OnBannerXMLDownloaded subscribers. DownloadBannerXml resets DownloadedBannerXml, and the
 * coroutine then waits for the response, loads it into that same document and raises the event.
 * Text that fails to parse as XML is logged with the error message, and no event fires.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Crosspromo
{
    public delegate void BannerXmlLoaded(XmlDocument ResultXML); //Банер скачался

//Загрузка Xml банера с сервера
    public class BannerXMLDownloader : MonoBehaviour
    {
        //эвенты
        public event BannerXmlLoaded OnBannerXMLDownloaded;


        public XmlDocument DownloadedBannerXml; //Загруженный с сервера XML с описанием банера


        //Создаем URL по которому будет происходить скачивание
        public static string GenerateBannerXMLDownloadURl()
        {
            // The system language enters the query as its SystemLanguage enum name, for example
            // English.
            string URL = Main.ServerURL + "BannerXMLOut.php?language=" + Application.systemLanguage + "&platform=" + Main.platform + "&bundlename=" + Main.bundleId;
            Debugger.Log("Создан URL для загрузки XML данных \"Банера\": " + URL);
            return URL;
        }

        //Скачиваем XML

        public void DownloadBannerXml()
        {
            DownloadedBannerXml = new XmlDocument();
            StartCoroutine(DownloadBannerXml(GenerateBannerXMLDownloadURl()));
        }

        IEnumerator DownloadBannerXml(string Url)
        {
            WWW XmlFile = new WWW(Url);
            yield return XmlFile;
            try
            {
                DownloadedBannerXml.LoadXml(XmlFile.text);
                OnBannerXMLDownloaded(DownloadedBannerXml);
            }
            catch (XmlException e)
            {
                print(XmlFile.text);
                Debug.Log(e.Message);
            }
        }
    }
}
