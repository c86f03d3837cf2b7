// Хост вместо Unity: строит в коде объекты, которые держала бы сцена, гоняет кадры и передает нажатия кнопок.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Crosspromo.Example
{
    /// <summary>
    /// The constructor wires the objects, Run advances frames, Command presses one on-screen button
    /// and OnScreen prints the active canvas tree.
    /// </summary>
    public class Scene
    {
        public Initialise Initialise;
        public GameObject Canvas;
        public GameObject AppPanel; //Образец панели приложения, как префаб вне сцены
        /// <summary>
        /// Coin receives the open and pause commands. It sits under the canvas, so its Animator
        /// speed shows on screen.
        /// </summary>
        public Coin Coin;
        public PushPanel PushPanel;
        public PushCampaigns PushCampaigns;

        //Объекты сцены, связанные так, как просят их поля; первый кадр еще не прошел
        public Scene()
        {
            // Destroys every object left from an earlier scene, so the objects built below are the
            // only ones the frame loop sees.
            SceneManager.LoadScene("Crosspromo");
            Initialise = Make<Initialise>("Initialise", null);
            // These are set before any frame, so they are already in place when the first Run
            // calls Awake and Start.
            Initialise.crossPromoEnabled = true;
            Initialise.debugOn = true;
            Initialise.androidBundleId = "com.samplegames.example";
            Initialise.iosBundleId = "com.samplegames.example.ios";

            Canvas = Make("CrosspromoCanvas", null);
            // The canvas sits at half the screen size, using integer division: the default
            // 1920x1080 puts it at (960, 540), and --portrait at (540, 960). Child positions are
            // relative to it.
            Canvas.transform.position = new Vector2(Screen.width / 2, Screen.height / 2);
            Canvas.AddComponent<CanvasScaler>();
            Canvas.AddComponent<CrosspromoCanvas>();

            // Created at the root, outside the canvas, so Walk(Canvas) never reaches it and it is
            // not printed. Being active, it still gets frame calls.
            CrossLinksAppPanel app = Make<CrossLinksAppPanel>("AppPanel", null);
            AppPanel = app.gameObject;
            app.AppIcon = Make<Image>("AppIcon", AppPanel).gameObject;
            app.AppName = Make<Text>("AppName", AppPanel).gameObject;
            app.AppPromoText = Make<Text>("AppPromoText", AppPanel).gameObject;

            Coin = Make<Coin>("Coin", Canvas);
            Coin.gameObject.AddComponent<Animator>();
            // The world position is (100, 100). With the canvas at (960, 540) the setter stores a
            // local position of (-860, -440), since Make attached Coin at zero local offset.
            Coin.transform.position = new Vector2(100, 100);
            // The camera has no parent and shows nowhere on screen; it is only handed to Coin.
            Coin.MainCamera = Make<Camera>("Main Camera", null);

            // Both orientation panels are built alike and start inactive; OpenPanel later picks
            // whichever one is active.
            CrosslinksContainer container = Make<CrosslinksContainer>("CrosslinksContainer", Canvas);
            container.CrossLinksHorizontal = Panel("CrossLinksHorizontal", container.gameObject);
            container.CrossLinksVertical = Panel("CrossLinksVertical", container.gameObject);

            PushPanel = Make<PushPanel>("PushPanel", Canvas);
            // Hidden at start, so both push commands return false until something activates it.
            PushPanel.gameObject.SetActive(false);
            PushPanel.AppIcon = Make<Image>("AppIcon", PushPanel.gameObject).gameObject;
            PushPanel.AppName = Make<Text>("AppName", PushPanel.gameObject).gameObject;
            PushPanel.AppPromoText = Make<Text>("AppPromoText", PushPanel.gameObject).gameObject;
            PushPanel.ButtonText = Make<Text>("ButtonText", PushPanel.gameObject).gameObject;
            PushCampaigns = Make<PushCampaigns>("PushCampaigns", null);
            // The downloaders live on their owner's object, so they are activated, given frames
            // and stopped together with it.
            PushCampaigns.pushCampaignsXMLDownloader = PushCampaigns.gameObject.AddComponent<PushCampaignsXMLDownloader>();
            PushCampaigns.pushPanel = PushPanel.gameObject;
            PushCampaigns.pushPanelScript = PushPanel;
        }

        /// <summary>
        /// Builds one CrossLinks panel under the container, with every child its fields refer to,
        /// and returns its object still inactive.
        /// </summary>
        GameObject Panel(string name, GameObject container)
        {
            CrossLinks links = Make<CrossLinks>(name, container);
            GameObject panel = links.gameObject;
            panel.SetActive(false);
            links.crossLinksXMLDownloader = panel.AddComponent<CrossLinksXMLDownloader>();
            links.bannerXMLDownloader = panel.AddComponent<BannerXMLDownloader>();
            links.AppPanel = AppPanel;
            // Only the horizontal panel gets the two tables of HorizontalLayoutHack, and its apps
            // go into the common one. The vertical panel uses a plain Apps child.
            if (name == "CrossLinksHorizontal")
            {
                HorizontalLayoutHack hack = panel.AddComponent<HorizontalLayoutHack>();
                hack.SideAppsTable = Make("SideAppsTable", panel);
                hack.CommonAppsTable = Make("CommonAppsTable", panel);
                links.AppsContainer = hack.CommonAppsTable;
            }
            else
            {
                links.AppsContainer = Make("Apps", panel);
            }
            links.BannerPanel = Make<BannerPanel>("BannerPanel", panel).gameObject;
            // BannerPanel looks this Image up after a successful download. Without it, that
            // coroutine would throw on a null Image.
            links.BannerPanel.AddComponent<Image>();
            LoadingAnimation loading = Make<LoadingAnimation>("LoadingAnimation", panel);
            loading.OuterCircle = Make("OuterCircle", loading.gameObject);
            loading.InnerCircle = Make("InnerCircle", loading.gameObject);
            links.LoadingAnimation = loading.gameObject;
            Text noConnection = Make<Text>("NoConnection", panel);
            // The text is preset, so whenever this object is active OnScreen prints it in quotes.
            noConnection.text = "No connection";
            links.NoConnection = noConnection.gameObject;
            links.FacebookButton = Make("FacebookButton", panel);
            links.TwitterButton = Make("TwitterButton", panel);
            return panel;
        }

        /// <summary>
        /// Attaching with worldPositionStays false keeps the local position at zero, so a child
        /// starts at its parent's position. A null parent makes a root object.
        /// </summary>
        static GameObject Make(string name, GameObject parent)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent?.transform, false);
            return gameObject;
        }

        /// <summary>
        /// Returns the new component, not the object; callers reach the object through gameObject.
        /// </summary>
        static T Make<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

        //Кадры по 0.05 с на заданное время, затем кадры, пока идут загрузки и корутины ждут кадра
        public void Run(float seconds)
        {
            // Runs fixed 0.05 s frames: wait 1 runs 20 of them (0.05 up to 1.00, all under 1.01).
            // The 0.01 margin absorbs float drift in the sum, and 0 seconds runs none.
            for (float time = 0.05f; time < seconds + 0.01f; time += 0.05f) FrameLoop.Run(0.05f);
            // Then runs zero-length frames until nothing is busy or ten real seconds pass,
            // sleeping so HTTP tasks can finish. Coroutines on WaitForSeconds do not count as
            // busy, because zero-length frames never move Time.time.
            DateTime limit = DateTime.Now.AddSeconds(10);
            do
            {
                FrameLoop.Run(0);
                Thread.Sleep(1);
            } while (FrameLoop.Busy && DateTime.Now < limit);
            // One more frame after the loop, so objects switched on by the last step get Awake,
            // Start and Update before printing.
            FrameLoop.Run(0);
        }

        /// <summary>
        /// Returns the horizontal panel if it is active, otherwise the vertical one even when that
        /// is inactive too. In that case Click turns down every panel command.
        /// </summary>
        public CrossLinks OpenPanel => (Main.CrosslinksHorizontal.activeInHierarchy ? Main.CrosslinksHorizontal : Main.CrosslinksVertical).GetComponent<CrossLinks>();

        /// <summary>
        /// Collects app panels in Walk order, inactive ones included, so numbers follow child
        /// order. In the horizontal panel, SideAppsTable comes before CommonAppsTable.
        /// </summary>
        public List<CrossLinksAppPanel> Apps => Walk(OpenPanel.gameObject).Select(gameObject => gameObject.GetComponent<CrossLinksAppPanel>()).Where(app => app != null).ToList();

        /// <summary>
        /// Visits in pre-order: the root, then each child's subtree in child order. Inactive
        /// objects are visited too.
        /// </summary>
        static IEnumerable<GameObject> Walk(GameObject root)
        {
            yield return root;
            for (int i = 0; i < root.transform.childCount; i++)
                foreach (GameObject gameObject in Walk(root.transform.GetChild(i).gameObject)) yield return gameObject;
        }

        //Нажатие доходит только до кнопки на экране
        bool Click(GameObject button, Action action)
        {
            if (!button.activeInHierarchy) return false;
            action();
            // Zero-length frames after the press let downloads and coroutines it started finish
            // before the screen is printed.
            Run(0);
            return true;
        }

        //Одна команда - одно нажатие кнопки сцены; false, если такой кнопки нет на экране
        public bool Command(string line)
        {
            // Empty entries are dropped, so repeated spaces are fine and a blank line falls
            // through to default.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            CrossLinks panel = OpenPanel;
            switch (words.Length > 0 ? words[0] : "")
            {
                case "open": return Click(Coin.gameObject, Coin.OpenCrosslinksPanel);
                case "pause": return Click(Coin.gameObject, Coin.SetZeroSpeed);
                case "app":
                    List<CrossLinksAppPanel> apps = Apps;
                    // Numbers are 1-based: with three apps, app 2 clicks apps[1]. A missing,
                    // non-numeric or out-of-range number returns false without a click.
                    return words.Length > 1 && int.TryParse(words[1], out int number) && number >= 1 && number <= apps.Count && Click(apps[number - 1].gameObject, apps[number - 1].OpenLink);
                case "banner": return Click(panel.BannerPanel, panel.BannerPanel.GetComponent<BannerPanel>().OpenLink);
                case "close": return Click(panel.gameObject, panel.ClosePanel);
                case "facebook": return Click(panel.FacebookButton, panel.pushFacebookButton);
                case "twitter": return Click(panel.TwitterButton, panel.pushTwitterButton);
                // The guards need a second word, so push alone, or push with any other word, falls
                // through to default.
                case "push" when words.Length > 1 && words[1] == "open": return Click(PushPanel.gameObject, PushPanel.OpenLink);
                case "push" when words.Length > 1 && words[1] == "close": return Click(PushPanel.gameObject, PushPanel.CloseWindow);
                // Invariant culture, so wait 0.5 parses the same under any locale. Wait needs no
                // button and returns true.
                case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Run(seconds);
                    return true;
                default: return false;
            }
        }

        //Что на экране: активные объекты холста с текстом, размером спрайта и скоростью аниматора
        public string OnScreen()
        {
            StringBuilder screen = new StringBuilder();
            // Only active objects under the canvas are printed, in Walk order, so hidden panels
            // and their children are left out.
            foreach (GameObject gameObject in Walk(Canvas).Where(gameObject => gameObject.activeInHierarchy))
            {
                // Indents two spaces per level, counted from the root rather than from the canvas:
                // the canvas has no indent and Coin has two spaces.
                screen.Append(' ', 2 * Depth(gameObject)).Append(gameObject.name);
                // A null text fails the pattern and prints nothing, while an empty string prints
                // empty quotes.
                if (gameObject.GetComponent<Text>()?.text is string text) screen.Append(" \"" + text + "\"");
                // The sprite rect holds the downloaded picture's size, so a 600x200 image prints
                // [600x200].
                if (gameObject.GetComponent<Image>()?.sprite is Sprite sprite) screen.Append(" [" + sprite.rect.width + "x" + sprite.rect.height + "]");
                if (gameObject.GetComponent<Animator>() is Animator animator) screen.Append(" speed " + animator.speed);
                screen.AppendLine();
            }
            return screen.ToString();
        }

        /// <summary>
        /// Recurses up the parent chain: a root is 0, a child of the canvas is 1.
        /// </summary>
        static int Depth(GameObject gameObject) => gameObject.transform.parent == null ? 0 : 1 + Depth(gameObject.transform.parent.gameObject);
    }
}
