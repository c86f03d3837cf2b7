/*
 * Holds shared data types and a logging helper. The Platform and ReportType enum names are written
 * into report URLs, and plain holders describe push campaigns, cross links and banners. Debugger
 * forwards to Debug.Log only while Main.debugOn is set. PushCampaign keeps a per-campaign show
 * counter in PlayerPrefs, keyed by its id.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

namespace Crosspromo
{
    //Платформа
    public enum Platform
    {
        iOS,
        Android
    }

    //Тип отчета
    public enum ReportType
    {
        AppStart,
        AppInstall,
        PushShow,
        PushTransition,
        CrosspromoTransition,
        BannerTransition
    }

    //Тип пуша
    public class PushCampaign
    {
        public string PushCampaignId;
        public string ImageURL;
        public string AppName;
        public string PromoText;
        public string ButtonText;
        public string ButtonURL;
        public int ShowCount;

        //Проверка, можно ли показывать этот пуш
        public bool isPossibleToShow()
        {
            // With ShowCount 3, the first call stores 1 and returns true, and the next two raise
            // the count to 2 and 3 and return true. Later calls fail 3 < 3 and return false. A
            // campaign therefore shows ShowCount times, and still once when ShowCount is 0 or
            // less.
            if (PlayerPrefs.HasKey(this.PushCampaignId))
            {
                if (PlayerPrefs.GetInt(this.PushCampaignId, 1) < this.ShowCount)
                {
                    int ShowedTimes = PlayerPrefs.GetInt(this.PushCampaignId, 1);
                    ShowedTimes++;
                    PlayerPrefs.SetInt(this.PushCampaignId, ShowedTimes);
                    return true;
                }
            }
            else
            {
                PlayerPrefs.SetInt(this.PushCampaignId, 1);
                return true;
            }
            return false;
        }
    }
    
    //Тип кросслинка
    public class CrossLink
    {
        public string ImageURL;
        public string BundleName;
        public string AppName;
        public string PromoText;
        public string ButtonText;
        public string ButtonURL;
        
    }
    
    //Тип Банера
    public class Banner
    {
        public string ImageURL;
        public string BundleName;
        public string ButtonURL;
    }

    public static class Debugger
    {
        public static void Log(string Out)
        {
            if (Main.debugOn)
            {
                Debug.Log(Out);
            }
        }
    }
}
