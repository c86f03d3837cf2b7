/*
 * Displays one push promotion and handles its closing animation. The setters fill the child Text
 * components and store the campaign id and link, and the icon arrives later from a download
 * coroutine. Start sends the show report. OpenLink opens the link, reports the transition and
 * hides the panel. CloseWindow shrinks the panel, flying it toward the coin when one is registered
 * in Main, then destroys it and puts the coin into QuickTurn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    public class PushPanel : MonoBehaviour
    {
        public GameObject       AppIcon;
        public GameObject       AppName;
        public GameObject       AppPromoText;
        public GameObject       ButtonText;
        public string           PushCampaignId;
        public string           ButtonURL;


        public void SetAppName(string AppNameText)
        {
            AppName.GetComponent<Text>().text = AppNameText;
        }

        public void SetAppPromoText(string AppPromoString)
        {
            AppPromoText.GetComponent<Text>().text = AppPromoString;
        }

        public void SetButtonText(string AppButtonString)
        {
            ButtonText.GetComponent<Text>().text = AppButtonString;
        }

        public void SetAppIcon(string ImageURL)
        {
            StartCoroutine(DownloadIcon(ImageURL));
        }

        public void SetButtonURL(string Url)
        {
            ButtonURL = Url;
        }

        public void SetPushCampaignId(string pushCampaignId)
        {
            PushCampaignId = pushCampaignId;
        }

        /// <summary>
        /// On success the texture becomes a full-size sprite with an opaque white tint; on an error
        /// the icon stays unchanged.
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

        void Start()
        {
            Reports.ReportPushMessageShowed(PushCampaignId);
        }

        public void OpenLink()
        {
            Application.OpenURL(ButtonURL);
            Reports.ReportPushMessageTransition(PushCampaignId);
            // The panel is only deactivated here, not destroyed, so its fields stay set.
            gameObject.SetActive(false);
        }

        public void CloseWindow()
        {
            StartCoroutine(GoHomeAndDie());
        }

        IEnumerator GoHomeAndDie()
        {
            if (Main.SyladexCoin == null)
            {
                // Timer steps 0, 0.05, … up to about 1, which is 20 or 21 frames depending on
                // float rounding. Each frame subtracts 0.05 from the scale, so a panel that starts
                // at scale 1 ends at or just below 0.
                for (float timer = 0; timer <= 1; timer += 0.05f)
                {
                    gameObject.GetComponent<RectTransform>().localScale = new Vector2(gameObject.GetComponent<RectTransform>().localScale.x-0.05f, gameObject.GetComponent<RectTransform>().localScale.y-0.05f);
                    yield return null;
                }
            }
            else
            {
                Vector2 CoinPositionInCurrentCanvas;
                // The stored coin screen point is mapped into the canvas's local space with a null
                // camera, the form Unity uses for a screen-space overlay canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.CrosspromoCanvas.GetComponent<RectTransform>(), Main.SyladexCoinScreenPosition, null, out CoinPositionInCurrentCanvas);
       
                Vector2 WindowPosition = gameObject.GetComponent<RectTransform>().localPosition;
                Vector2 Diff = CoinPositionInCurrentCanvas - WindowPosition;
       
                // Position moves linearly from the start point to the coin by timer while the
                // scale shrinks as above, so the window reaches the coin as it vanishes.
                for (float timer = 0; timer <= 1; timer += 0.05f)
                {
                    gameObject.GetComponent<RectTransform>().localPosition = new Vector2(WindowPosition.x + Diff.x * timer, WindowPosition.y + Diff.y * timer);
                    gameObject.GetComponent<RectTransform>().localScale    = new Vector2(gameObject.GetComponent<RectTransform>().localScale.x-0.05f, gameObject.GetComponent<RectTransform>().localScale.y-0.05f);
                    yield return null;
                }
            }

            if (Main.SyladexCoin != null)
            {
                // Coin's Update sees QuickTurn on its next frame and runs its slowdown spin.
                Main.SyladexCoin.CurrentState = Coin.CoinState.QuickTurn;
            }
            Destroy(gameObject);
        }

    }
}
