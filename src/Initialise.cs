/*
 * Copies inspector settings into Main's static fields in Awake, so scripts that read them in Start
 * or later see the configured values. The platform is detected before the bundle id is chosen,
 * because selectBundleId reads Main.platform. Start then sends the app-start report, which uses
 * both values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Crosspromo
{
    public class Initialise : MonoBehaviour
    {
        public bool crossPromoEnabled;
        public bool debugOn;

        [Header("Bundles")]
        public string androidBundleId;
        public string iosBundleId;

        [Header("Facebook settings")]
        public bool facebookButton              = true;
        public string facebookLink              = "https://www.facebook.com/samplegamesteam";

        [Header("Twitter settings")]
        public bool twitterButton               = true;
        public string twitterLink               = "https://twitter.com/samplegamesteam";
        
        void Awake()
        {
            Main.debugOn        = debugOn;
            Main.enabled        = crossPromoEnabled;
            Main.platform       = detectPlatform();
            Main.bundleId       = selectBundleId();
            Main.twitterButton  = twitterButton;
            Main.facebookButton = facebookButton;
            Main.facebookLink   = facebookLink;
            Main.twitterLink    = twitterLink;
        }

        void Start()
        {
            Reports.ReportApplicationStarted();
        }

        public Platform detectPlatform()
        {
            // Any runtime that is neither iPhone nor Android, such as the editor, falls back to
            // Android and so uses androidBundleId.
            Platform platform = Platform.Android;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                platform = Platform.iOS;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                platform = Platform.Android;
            }
            Debugger.Log("Platform detected:"+ platform);
            return platform;
        }

        public string selectBundleId()
        {
           // The branches read Main.platform, not a parameter, so this must run after
           // Main.platform is assigned.
           string returnId = string.Empty;
           if(Main.platform == Platform.Android )
           {
               returnId = androidBundleId;
           }
           if(Main.platform == Platform.iOS)
           {
               returnId = iosBundleId;
           }
           Debugger.Log("BundleId selected:"+ returnId);
           return returnId;
        }
    }
}
