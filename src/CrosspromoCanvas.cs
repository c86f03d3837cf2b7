/*
 * On Awake, stores its GameObject in Main.CrosspromoCanvas and picks its CanvasScaler reference
 * resolution once from the screen shape at that moment.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Crosspromo
{
    public class CrosspromoCanvas : MonoBehaviour
    {
        void Awake()
        {
            Main.CrosspromoCanvas = gameObject;
            GetCurrentResolution();
        }

        void GetCurrentResolution()
        {
            // Only a strictly wider screen counts as landscape, so a square screen gets 1080x1920.
            if (Screen.width > Screen.height)
            {
                Main.CrosspromoCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
            }
            else
            {
                Main.CrosspromoCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            }
        }

      

    }
}
