/*
 * Holds static settings and shared object references for the cross-promotion code. The downloaders
 * read it for URL parts, and the panels read it for button visibility and links.
 */
using UnityEngine;

namespace Crosspromo
{
    public  static class Main
    {
        //Системные переменные

        public static string bundleId;
        public static string ServerURL = "http://reports-server.example/";
        public static Platform      platform;
        /// <summary>
        /// This is evaluated once when the static class initializes, while the downloaders read
        /// Application.systemLanguage directly.
        /// </summary>
        public static SystemLanguage systemLanguage = Application.systemLanguage;

        public static bool ShowedInThisLaunch;
        public static bool enabled;
        public static bool debugOn;
        
        //Настойки привязу в инитиалайзе
        public static bool facebookButton;
        public static string facebookLink;
        public static bool twitterButton;
        public static string twitterLink;

        //Вспомогательные
        public static GameObject CrosspromoCanvas;
        public static GameObject CrosslinksVertical;
        public static GameObject CrosslinksHorizontal;
        public static GameObject PushMessages;
        public static Coin      SyladexCoin;
        public static Vector2   SyladexCoinScreenPosition;
        
        

    }
}
