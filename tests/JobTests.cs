/*
 * Xunit tests that launch the example scene against the local Server and check the crosspromo code
 * through what the server logged, the static fields of Main, Application.OpenedURLs and the state
 * of scene objects. Each test class derives from Launch, so each test gets a fresh copy of the
 * sample data, its own server and a captured console. A test changes what the server answers by
 * rewriting a data file with WriteData before Start. StartTests cover settings, launch reports,
 * logging, orientation and the coin; CrossLinksTests cover the panel, banner and parser; PushTests
 * cover push campaigns.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Crosspromo.Example;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;

namespace Crosspromo.Tests
{
    public class StartTests : Launch
    {
        [Fact]
        public void SettingsGoToMainAndBundleFollowsPlatform()
        {
            // The setup runs on the new scene before its first frame, so the turned-off Twitter
            // flag reaches Main; Launch sets LinuxPlayer, which the asserts expect to come out as
            // Android.
            Start(scene => scene.Initialise.twitterButton = false);
            Assert.Equal(Platform.Android, Main.platform);
            Assert.Equal("com.samplegames.example", Main.bundleId);
            Assert.True(Main.enabled && Main.debugOn && Main.facebookButton && !Main.twitterButton);
            Assert.Equal("https://www.facebook.com/samplegamesteam", Main.facebookLink);
            Assert.Equal("https://twitter.com/samplegamesteam", Main.twitterLink);

            // Only the platform changes for the second launch; on iPhone the expected bundle id
            // gains the .ios ending.
            Application.platform = RuntimePlatform.IPhonePlayer;
            Start();
            Assert.Equal(Platform.iOS, Main.platform);
            Assert.Equal("com.samplegames.example.ios", Main.bundleId);
        }

        [Fact]
        public void AppStartIsReportedAndInstallOnlyWithReferrer()
        {
            Start();
            // Query is read after Start because Main.platform and Main.bundleId are filled by the
            // launch. Launch sets an empty install referrer, so of the app reports only AppStart
            // is expected.
            Assert.Equal(new[] { "ReportReceiver.php?" + Query + "&ReportType=AppStart" }, Server.Reports().Where(report => report.Contains("ReportType=App")));

            // The referrer holds '=', a space and '&'; the expected RefLink has them
            // percent-encoded as %3D, %20 and %26. The same server keeps the first launch's
            // reports, hence Contains.
            AndroidJavaClass.InstallReferrer = "utm_source=a b&utm_medium=c";
            Start();
            Assert.Contains("ReportReceiver.php?" + Query + "&ReportType=AppInstall&RefLink=utm_source%3Da%20b%26utm_medium%3Dc", Server.Reports());
        }

        [Fact]
        public void DebugLogPrintsOnlyWhenDebugOn()
        {
            Start();
            Assert.Contains("Platform detected:Android", Log.ToString());

            // Clearing the captured output leaves only the second launch's lines to check.
            Log.GetStringBuilder().Clear();
            Start(scene => scene.Initialise.debugOn = false);
            Assert.DoesNotContain("Platform detected", Log.ToString());
        }

        [Fact]
        public void CanvasAndCoinFollowOrientation()
        {
            Scene scene = Start();
            // Launch sets a 1920x1080 screen, so the reference resolution is landscape and opening
            // shows only the horizontal panel.
            Assert.Equal(new Vector2(1920, 1080), scene.Canvas.GetComponent<CanvasScaler>().referenceResolution);
            Assert.Same(scene.Coin, Main.SyladexCoin);
            Assert.Equal(new Vector2(100, 100), Main.SyladexCoinScreenPosition);
            Assert.True(scene.Command("open"));
            Assert.True(Main.CrosslinksHorizontal.activeSelf);
            Assert.False(Main.CrosslinksVertical.activeSelf);

            // A portrait screen set before the next launch switches both the reference resolution
            // and the shown panel.
            UnityEngine.Screen.SetResolution(1080, 1920, true);
            scene = Start();
            Assert.Equal(new Vector2(1080, 1920), scene.Canvas.GetComponent<CanvasScaler>().referenceResolution);
            scene.Command("open");
            Assert.True(Main.CrosslinksVertical.activeSelf);
            Assert.False(Main.CrosslinksHorizontal.activeSelf);
        }

        [Fact]
        public void CoinSpeedRampsAfterOpeningAndPauseStopsItFor10Seconds()
        {
            Scene scene = Start();
            Animator animator = scene.Coin.gameObject.GetComponent<Animator>();
            scene.Command("open");
            // Speed falls from 5 right after opening to 4 after 0.3 s and to 1 after 0.9 s in all,
            // when the coin is back to Idle.
            Assert.Equal(5, animator.speed);
            scene.Command("wait 0.3");
            Assert.Equal(4, animator.speed);
            scene.Command("wait 0.6");
            Assert.Equal(1, animator.speed);
            Assert.Equal(Coin.CoinState.Idle, scene.Coin.CurrentState);

            // After pause the animator is still stopped at 9.5 s and running again at 10.5 s, so
            // the stop ends between the two.
            scene.Command("pause");
            scene.Command("wait 9.5");
            Assert.Equal(0, animator.speed);
            scene.Command("wait 1");
            Assert.Equal(1, animator.speed);
        }
    }

    public class CrossLinksTests : Launch
    {
        [Fact]
        public void PanelShowsEachAppWithIconAndSideTableGetsTwo()
        {
            Scene scene = Start();
            // Opening through the coin directly and running a single 0.1 s frame catches the
            // loading animation while it is shown, with the outer circle turned -10 and the inner
            // -8 degrees.
            scene.Coin.OpenCrosslinksPanel();
            FrameLoop.Run(0.1f);
            LoadingAnimation loading = Main.CrosslinksHorizontal.GetComponent<CrossLinks>().LoadingAnimation.GetComponent<LoadingAnimation>();
            Assert.True(loading.gameObject.activeSelf);
            Assert.Equal(-10, loading.OuterCircle.transform.rotationZ, 3);
            Assert.Equal(-8, loading.InnerCircle.transform.rotationZ, 3);

            scene.Run(0);
            Assert.False(loading.gameObject.activeSelf);
            // The crosslinks request carries language, platform and bundle name; the server
            // answers any .php path with the .xml file of the same name.
            Assert.Contains("CrossPromotionXMLOut.php?language=" + Application.systemLanguage + "&platform=Android&bundlename=com.samplegames.example", Server.Received);
            // Apps keep the order of the sample XML.
            Assert.Equal(new[] { "Sample Puzzle", "Sample Racer", "Sample Farm" }, scene.Apps.Select(app => app.AppName.GetComponent<Text>().text));
            Assert.Equal(new[] { "Forty levels of calm puzzles", "Race through twelve cities", "Grow your own farm" }, scene.Apps.Select(app => app.AppPromoText.GetComponent<Text>().text));
            Assert.Equal("com.samplegames.farm", scene.Apps[2].BundleName);
            Assert.Equal("https://play.google.com/store/apps/details?id=com.samplegames.farm", scene.Apps[2].ButtonURL);
            // Every icon is 128 pixels wide, loaded from an image URL in which the server replaced
            // {ServerURL} with its own address.
            Assert.All(scene.Apps, app => Assert.Equal(128, app.AppIcon.GetComponent<Image>().sprite.rect.width));
            // With three apps, two go to the side table and the remaining one to the common table.
            HorizontalLayoutHack hack = Main.CrosslinksHorizontal.GetComponent<HorizontalLayoutHack>();
            Assert.Equal(2, hack.SideAppsTable.transform.childCount);
            Assert.Equal(1, hack.CommonAppsTable.transform.childCount);
        }

        [Fact]
        public void SideTableStaysEmptyWithFewerThanTwoApps()
        {
            // A document with one CrossLink; its {ServerURL} is replaced by the server when the
            // file is served.
            WriteData("CrossPromotionXMLOut.xml", "<?xml version=\"1.0\"?><CrossLinks><CrossLink><AppName>Solo</AppName><BundleName>solo</BundleName><ButtonText>Go</ButtonText><ButtonURL>https://solo</ButtonURL><ImageURL>{ServerURL}icon.png</ImageURL><PromoText>One</PromoText></CrossLink></CrossLinks>");
            Scene scene = Start();
            scene.Command("open");
            HorizontalLayoutHack hack = Main.CrosslinksHorizontal.GetComponent<HorizontalLayoutHack>();
            // With a single app the side table stays empty and the app goes to the common table.
            Assert.Equal(0, hack.SideAppsTable.transform.childCount);
            Assert.Equal(1, hack.CommonAppsTable.transform.childCount);
        }

        [Fact]
        public void NoConnectionWhenCrossLinksXmlIsMissingOrNotXml()
        {
            // null leaves the file deleted so the server answers 404; the HTML text is served but
            // is not XML. Both runs share this test's server and folder, and File.Delete does not
            // throw when the file is already gone.
            foreach (string broken in new[] { null, "<html>Server error" })
            {
                File.Delete(Path.Combine(Data, "CrossPromotionXMLOut.xml"));
                if (broken != null) WriteData("CrossPromotionXMLOut.xml", broken);
                Scene scene = Start();
                scene.Command("open");
                CrossLinks panel = scene.OpenPanel;
                // Either failure must show NoConnection, hide the loading animation and build no
                // app entries.
                Assert.True(panel.NoConnection.activeSelf);
                Assert.False(panel.LoadingAnimation.activeSelf);
                Assert.Empty(scene.Apps);
            }
        }

        [Fact]
        public void BannerShowsImageAndItsClickIsReported()
        {
            Scene scene = Start();
            scene.Command("open");
            // The banner sprite is 600 wide; clicking it reports BannerTransition with the
            // banner's target bundle and opens that app's store link last.
            Assert.Equal(600, scene.OpenPanel.BannerPanel.GetComponent<Image>().sprite.rect.width);
            Assert.True(scene.Command("banner"));
            Assert.Contains("ReportReceiver.php?" + Query + "&ReportType=BannerTransition&TargetBundleName=com.samplegames.racer", Server.Reports());
            Assert.Equal("https://play.google.com/store/apps/details?id=com.samplegames.racer", Application.OpenedURLs.Last());
        }

        [Fact]
        public void AppClickIsReportedAndOpensItsUrl()
        {
            Scene scene = Start();
            scene.Command("open");
            // Commands count apps from 1: "app 3" is Apps[2], the farm.
            Assert.True(scene.Command("app 3"));
            Assert.Contains("ReportReceiver.php?" + Query + "&ReportType=CrosspromoTransition&TargetBundleName=com.samplegames.farm", Server.Reports());
            Assert.Equal("https://play.google.com/store/apps/details?id=com.samplegames.farm", Application.OpenedURLs.Last());
        }

        [Fact]
        public void PanelButtonsCloseAndOpenSocialLinks()
        {
            Scene scene = Start();
            scene.Command("open");
            scene.Command("close");
            Assert.False(Main.CrosslinksHorizontal.activeSelf);
            // A second of waiting passes before each reopen; each social button hides the panel
            // and opens its link.
            foreach (string button in new[] { "facebook", "twitter" })
            {
                scene.Command("wait 1");
                scene.Command("open");
                Assert.True(scene.Command(button));
                Assert.False(Main.CrosslinksHorizontal.activeSelf);
            }
            // The list holds exactly both links in order, so the close button opened nothing.
            Assert.Equal(new[] { Main.facebookLink, Main.twitterLink }, Application.OpenedURLs);
        }

        [Fact]
        public void SocialButtonsHiddenWhenTheirSettingsAreOff()
        {
            // The chained assignment turns both social flags off before the first frame.
            Scene scene = Start(launch => launch.Initialise.facebookButton = launch.Initialise.twitterButton = false);
            scene.Command("open");
            Assert.False(scene.OpenPanel.FacebookButton.activeSelf || scene.OpenPanel.TwitterButton.activeSelf);
            // Command gives false here, as the button is hidden.
            Assert.False(scene.Command("facebook"));
        }

        [Fact]
        public void ParserReadsTheServersThreeShapes()
        {
            // Files are read straight from the data folder, not through the server, so {ServerURL}
            // stays in the expected URLs.
            XmlDocument Load(string file)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(File.ReadAllText(Path.Combine(Data, file)));
                document.RemoveChild(document.FirstChild); //Корень документа без объявления XML - первый узел
                return document;
            }
            // Index 1 is the second CrossLink, the racer.
            CrossLink racer = XMLParser.ParseCrossLinksXML(Load("CrossPromotionXMLOut.xml"))[1];
            Assert.Equal(("Sample Racer", "com.samplegames.racer", "Race", "{ServerURL}icon.png", "Race through twelve cities"), (racer.AppName, racer.BundleName, racer.ButtonText, racer.ImageURL, racer.PromoText));
            Banner banner = XMLParser.ParseBannerXML(Load("BannerXMLOut.xml"));
            Assert.Equal(("{ServerURL}banner.png", "com.samplegames.racer"), (banner.ImageURL, banner.BundleName));
            // Campaigns come in file order; the first, farm-launch, has ShowCount 1.
            PushCampaign[] campaigns = XMLParser.ParsePushCampaignXML(Load("PushCampaignXMLOut.xml")).ToArray();
            Assert.Equal(new[] { "farm-launch", "racer-update" }, campaigns.Select(campaign => campaign.PushCampaignId));
            Assert.Equal(("Sample Farm", "Try it", "Our new game is out", 1), (campaigns[0].AppName, campaigns[0].ButtonText, campaigns[0].PromoText, campaigns[0].ShowCount));
        }

        [Fact]
        public void DownloadersCatchDocumentsThatAreNotXml()
        {
            // The banner file is plain text and the push file is empty, so neither parses as XML.
            WriteData("BannerXMLOut.xml", "not xml");
            WriteData("PushCampaignXMLOut.xml", "");
            Scene scene = Start();
            scene.Command("open");
            Assert.False(scene.PushPanel.gameObject.activeSelf);
            Assert.Null(scene.OpenPanel.BannerPanel.GetComponent<Image>().sprite);
            // The push panel stays hidden and the banner has no sprite, yet all three crosslinks
            // load, so a bad document stops only its own part.
            Assert.Equal(3, scene.Apps.Count);
        }
    }

    public class PushTests : Launch
    {
        [Fact]
        public void CampaignShowsOncePerLaunchUntilItsShowCountIsUsed()
        {
            // The first launch shows farm-launch with its texts and a 128-pixel-high icon and
            // reports PushShow.
            Scene scene = Start();
            Assert.True(scene.PushPanel.gameObject.activeSelf);
            Assert.Equal(new[] { "Sample Farm", "Our new game is out", "Try it" }, new[] { scene.PushPanel.AppName, scene.PushPanel.AppPromoText, scene.PushPanel.ButtonText }.Select(text => text.GetComponent<Text>().text));
            Assert.Equal(128, scene.PushPanel.AppIcon.GetComponent<Image>().sprite.rect.height);
            Assert.Contains("ReportReceiver.php?" + Query + "&ReportType=PushShow&PushCampaignId=farm-launch", Server.Reports());

            // A new scene without Start keeps Main.ShowedInThisLaunch from this launch, so no push
            // is shown again.
            scene = new Scene();
            scene.Run(0);
            Assert.False(scene.PushPanel.gameObject.activeSelf);

            // At the next launch farm-launch, with ShowCount 1, has used its show, so racer-update
            // comes next.
            scene = Start();
            Assert.Equal("Sample Racer", scene.PushPanel.AppName.GetComponent<Text>().text);
            Assert.Equal("racer-update", scene.PushPanel.PushCampaignId);
        }

        [Fact]
        public void CampaignIsAllowedUntilItsCountReachesShowCount()
        {
            PushCampaign campaign = new PushCampaign { PushCampaignId = "twice", ShowCount = 2 };
            // Each call counts one show: with ShowCount 2 the third call is refused.
            Assert.Equal(new[] { true, true, false }, new[] { campaign.isPossibleToShow(), campaign.isPossibleToShow(), campaign.isPossibleToShow() });
        }

        [Fact]
        public void NoCampaignsWhenCrossPromoIsOff()
        {
            Scene scene = Start(launch => launch.Initialise.crossPromoEnabled = false);
            Assert.False(scene.PushPanel.gameObject.activeSelf);
            // With cross promo off the push document is never requested at all.
            Assert.DoesNotContain(Server.Received, request => request.StartsWith("PushCampaignXMLOut.php"));
        }

        [Fact]
        public void PushClickOpensReportsAndHides()
        {
            Scene scene = Start();
            Assert.True(scene.Command("push open"));
            // Single checks that the click opened exactly one URL, the farm's store page.
            Assert.Equal("https://play.google.com/store/apps/details?id=com.samplegames.farm", Application.OpenedURLs.Single());
            Assert.Contains("ReportReceiver.php?" + Query + "&ReportType=PushTransition&PushCampaignId=farm-launch", Server.Reports());
            Assert.False(scene.PushPanel.gameObject.activeSelf);
        }

        [Fact]
        public void PushCloseFliesToTheCoinWhichTurnsOrShrinksWithoutACoin()
        {
            Scene scene = Start();
            RectTransform window = scene.PushPanel.gameObject.GetComponent<RectTransform>();
            scene.PushPanel.CloseWindow();
            // The expected position is half the offset from the centre of the 1920x1080 screen to
            // the coin at (100,100): (100-960)/2 = -430 and (100-540)/2 = -220, with the scale
            // down to 0.45.
            for (int frame = 0; frame < 10; frame++) FrameLoop.Run(0);
            Assert.Equal(-430, window.localPosition.x, 0);
            Assert.Equal(-220, window.localPosition.y, 0);
            Assert.Equal(0.45f, window.localScale.x, 2);
            scene.Run(0);
            // Once done the panel is off screen and the coin runs at speed 5, idling again a
            // second later.
            Assert.DoesNotContain("PushPanel", scene.OnScreen());
            Assert.Equal(5, scene.Coin.gameObject.GetComponent<Animator>().speed);
            scene.Command("wait 1");
            Assert.Equal(Coin.CoinState.Idle, scene.Coin.CurrentState);

            // The coin is destroyed before the first frame; the window then stays at x 0 but still
            // shrinks to 0.45.
            scene = Start(launch => Object.Destroy(launch.Coin.gameObject));
            window = scene.PushPanel.gameObject.GetComponent<RectTransform>();
            scene.PushPanel.CloseWindow();
            for (int frame = 0; frame < 10; frame++) FrameLoop.Run(0);
            Assert.Equal(0, window.localPosition.x);
            Assert.Equal(0.45f, window.localScale.x, 2);
            scene.Run(0);
            Assert.DoesNotContain("PushPanel", scene.OnScreen());
        }
    }
}
