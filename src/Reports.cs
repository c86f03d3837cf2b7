/*
 * Sends fire-and-forget report requests. Each method builds a ReportReceiver URL from Main's
 * server address, platform, system language and bundle id plus a ReportType name and an event
 * value, logs it through Debugger and starts a WWW request whose result is never read.
 * ReportApplicationStarted also asks a native Android class for a referral link and, when the link
 * is not empty, sends an install report.
 */
using System;
using UnityEngine;

namespace Crosspromo
{
    public static class Reports
    {

        public static void ReportPushMessageShowed(string PushCampaignId)
        {
            // ReportType is written by enum name, e.g. ReportType=PushShow.
            string URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.PushShow + "&PushCampaignId=" + PushCampaignId;
            Debugger.Log("Push Message Show Report URL:" + URL);
            // The request object is dropped, so the call returns at once and no response or error
            // is checked.
            new WWW(URL);
        }

        public static void ReportPushMessageTransition(string PushCampaignId)
        {
            string URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.PushTransition + "&PushCampaignId=" + PushCampaignId;
            Debugger.Log("Push Message Transition Report URL:" + URL);
            new WWW(URL);
        }

        public static void ReportCrossLinkTransition(string TargetBundleName)
        {
            string URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.CrosspromoTransition + "&TargetBundleName=" + TargetBundleName;
            Debugger.Log("Cross Link Transition Report URL:" + URL);
            new WWW(URL);
        }

        public static void ReportBannerTransition(string TargetBundleName)
        {
            string URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.BannerTransition + "&TargetBundleName=" + TargetBundleName;
            Debugger.Log("Banner Transition Report URL:" + URL);
            new WWW(URL);
        }

        public static void ReportApplicationStarted()
        {
            string URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.AppStart;
            Debugger.Log("Application Start Report URL:" + URL);
            new WWW(URL);
            
            // This static Java call goes through Unity's Android bridge, and the string it returns
            // decides whether an install report follows.
            AndroidJavaClass currentPlugin = new AndroidJavaClass("com.nomoc.refreceiver.Refreceiver");
            string ReferralLink = currentPlugin.CallStatic<string>("GetReferralLink");
            if (ReferralLink != String.Empty)
            {
                // The link is escaped with Uri.EscapeDataString so that characters such as & or =
                // inside it cannot split the query string.
                URL = Main.ServerURL + "ReportReceiver.php?platform=" + Main.platform + "&language=" + Main.systemLanguage + "&BundleName=" + Main.bundleId + "&ReportType=" + ReportType.AppInstall + "&RefLink=" +Uri.EscapeDataString(ReferralLink);
                Debugger.Log("Application Start Report URL:" + URL);
                new WWW(URL);
            }
        }
    }
}
