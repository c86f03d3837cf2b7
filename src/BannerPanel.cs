/*
 * Holds the banner's link and bundle name, fills its Image from a downloaded picture, and on a
 * press reports the transition and opens the link. The setters must run before OpenLink, or it
 * reports and opens stale or null values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    //Банер на панели кросслинков
    public class BannerPanel : MonoBehaviour
    {
        public string           ButtonURL;
        public string           BundleName;

        public void SetBannerImage(string ImageURL)
        {
            StartCoroutine(DownloadBannerImage(ImageURL));
        }

        public void SetButtonURL(string Url)
        {
            ButtonURL = Url;
        }

        public void SetBundleName(string bundleName)
        {
            BundleName = bundleName;
        }

        IEnumerator DownloadBannerImage(string ImageURL)
        {
            WWW ImageFile = new WWW(ImageURL);
            yield return ImageFile;

            // On a download error the Image keeps its previous color and sprite.
            if (ImageFile.error == null)
            {
                Sprite BannerSprite = Sprite.Create(ImageFile.texture, new Rect(0, 0, ImageFile.texture.width, ImageFile.texture.height), Vector2.zero);
                // Opaque white, so the sprite shows untinted and fully visible.
                gameObject.GetComponent<Image>().color  = new Color32(255, 255, 255, 255);
                gameObject.GetComponent<Image>().sprite = BannerSprite;
            }
        }

        public void OpenLink()
        {
            Reports.ReportBannerTransition(BundleName);
            Application.OpenURL(ButtonURL);
        }
    }
}
