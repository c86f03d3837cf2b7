/*
 * Drives the cross-promotion panel. On Start it shows the loading animation, sets the social
 * buttons' visibility from Main, subscribes to both downloaders and starts the cross-links and
 * banner downloads, which finish independently and in either order. When the cross-links XML
 * arrives, it is parsed into CrossLink entries, and one AppPanel copy is created and filled in for
 * each entry under AppsContainer. When the banner XML arrives, it fills BannerPanel. A failed
 * cross-links download replaces the loading animation with the no-connection indicator. The close
 * and social buttons deactivate this object, and the social buttons also open a link from Main.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    public class CrossLinks : MonoBehaviour
    {
        //данные
        public List<CrossLink>          CurrentCrossLinks;
        public CrossLinksXMLDownloader  crossLinksXMLDownloader;
        public BannerXMLDownloader      bannerXMLDownloader;
        public Banner                   CurrentBanner;

        //То во что будем ставить кросслинки
        public GameObject               AppsContainer;
        public GameObject               AppPanel;
        public GameObject               BannerPanel;
        public GameObject               LoadingAnimation;
        public GameObject               NoConnection;
        public GameObject               FacebookButton;
        public GameObject               TwitterButton;
    
        void Start()
        {
            LoadingAnimation.SetActive(true);
            NoConnection.SetActive(false);
            FacebookButton.SetActive(Main.facebookButton);
            TwitterButton.SetActive(Main.twitterButton);
            crossLinksXMLDownloader.OnCrossLinksXMLDownloaded  += OnCrossLinksXMLLoaded;
            crossLinksXMLDownloader.OnCrossLinksXmlDownloadFailed += OnCrossLinksXmlDownloadFailed;
            bannerXMLDownloader.OnBannerXMLDownloaded          += OnBannerXMLLoaded;
            crossLinksXMLDownloader.DownloadCrossLinksXml();
            bannerXMLDownloader.DownloadBannerXml();
            
        }
        
        private void OnCrossLinksXMLLoaded(XmlDocument ResultXML)
        {
            Debugger.Log("Загружен CrossLinks XML:" + ResultXML.InnerXml);
            LoadingAnimation.SetActive(false);
            CurrentCrossLinks           = XMLParser.ParseCrossLinksXML(ResultXML);
            foreach (CrossLink CurrentCrossLink in CurrentCrossLinks)
            {
                GameObject ResultPanel = Instantiate(AppPanel);
                // Because worldPositionStays is false, the panel keeps its prefab-local layout
                // values under the container instead of keeping its world position.
                ResultPanel.transform.SetParent(AppsContainer.transform,false);
                ResultPanel.GetComponent<CrossLinksAppPanel>().SetAppName(CurrentCrossLink.AppName);
                ResultPanel.GetComponent<CrossLinksAppPanel>().SetBundleName(CurrentCrossLink.BundleName);
                ResultPanel.GetComponent<CrossLinksAppPanel>().SetAppPromoText(CurrentCrossLink.PromoText);
                ResultPanel.GetComponent<CrossLinksAppPanel>().SetAppIcon(CurrentCrossLink.ImageURL);
                ResultPanel.GetComponent<CrossLinksAppPanel>().SetButtonURL(CurrentCrossLink.ButtonURL);
            }
          
            // Unsubscribing makes each downloader event reach this handler at most once, so a
            // later raise cannot add a second set of panels.
            crossLinksXMLDownloader.OnCrossLinksXMLDownloaded  -= OnCrossLinksXMLLoaded;
            // Only the object named CrossLinksHorizontal does this step. HorizontalLayoutHack
            // moves the first two children of its CommonAppsTable under its SideAppsTable.
            if (this.gameObject.name == "CrossLinksHorizontal")
            {
                gameObject.GetComponent<HorizontalLayoutHack>().MoveTwoAppsToSideTable();
            }
        }

        private void OnBannerXMLLoaded(XmlDocument ResultXML)
        {
            Debugger.Log("Загружен Banner XML:" + ResultXML.InnerXml);
            bannerXMLDownloader.OnBannerXMLDownloaded -= OnBannerXMLLoaded;
            CurrentBanner                = XMLParser.ParseBannerXML(ResultXML);
            BannerPanel.GetComponent<BannerPanel>().SetBannerImage(CurrentBanner.ImageURL);
            BannerPanel.GetComponent<BannerPanel>().SetButtonURL(CurrentBanner.ButtonURL);
            BannerPanel.GetComponent<BannerPanel>().SetBundleName(CurrentBanner.BundleName);
        }

        
        private void OnCrossLinksXmlDownloadFailed()
        {
            // The loading animation is hidden here just as on success, and the no-connection
            // indicator takes its place.
            LoadingAnimation.SetActive(false);
            NoConnection.SetActive(true);
        }

        public void ClosePanel()
        {
            this.gameObject.SetActive(false);
        }

        public void pushTwitterButton()
        {
            gameObject.SetActive(false);
            Application.OpenURL(Main.twitterLink);
        }

        public void pushFacebookButton()
        {
            gameObject.SetActive(false);
            Application.OpenURL(Main.facebookLink);
        }
    }
}
