/*
 * Fills one cross-promotion entry. The setters write the app name and promo text into child Text
 * components, store the target link and bundle name, and start an icon download. OpenLink reports
 * the transition with the stored bundle name and then opens the stored link, so both setters must
 * run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    public class CrossLinksAppPanel : MonoBehaviour
    {
        public GameObject       AppIcon;
        public GameObject       AppName;
        public GameObject       AppPromoText;
        public string           ButtonURL;
        public string           BundleName;

        public void SetAppName(string AppNameText)
        {
            AppName.GetComponent<Text>().text = AppNameText;
        }

        public void SetAppPromoText(string AppPromoString)
        {
            AppPromoText.GetComponent<Text>().text = AppPromoString;
        }

        public void SetAppIcon(string ImageURL)
        {
            StartCoroutine(DownloadIcon(ImageURL));
        }

        public void SetButtonURL(string Url)
        {
            ButtonURL = Url;
        }

        public void SetBundleName(string bundleName)
        {
            BundleName = bundleName;
        }

        /// <summary>
        /// On success the texture becomes a full-size sprite, and the Image tint is set to opaque
        /// white so the icon shows unaltered. On an error the Image is left as it was.
        /// </summary>
        IEnumerator DownloadIcon(string ImageURL)
        {
            WWW IconFile = new WWW(ImageURL);
            yield return IconFile;

            {
                if (IconFile.error == null)
                {
                    Sprite CurrentIconSprite = Sprite.Create(IconFile.texture, new Rect(0, 0, IconFile.texture.width, IconFile.texture.height),Vector2.zero);
                    AppIcon.GetComponent<Image>().color  = new Color32(255, 255, 255, 255);
                    AppIcon.GetComponent<Image>().sprite = CurrentIconSprite;
                  
                }
               
            }
        }

        public void OpenLink()
        {
            Reports.ReportCrossLinkTransition(BundleName);
            Application.OpenURL(ButtonURL);
        }
    }
     
}
