// Заглушка вместо Unity: то, что дает устройство (экран, платформа, язык, браузер, PlayerPrefs, плагин реферера), время, лог и загрузка WWW.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Ukrainian, Unknown }

    public static class Application
    {
        //Платформа этой машины, если хост не задал другую
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Matches the first word of the UI culture's English name against this short enum, so
        /// other languages give Unknown. Unity reports the device language from a longer list.
        /// </summary>
        public static SystemLanguage systemLanguage { get; } = Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;

        //Браузер - часть устройства: адрес печатается и запоминается
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The fullscreen flag is ignored here; Unity also switches the window mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    //Хранятся в файле, чтобы пережить перезапуск, как на устройстве
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(Path.GetTempPath(), "crosspromo-playerprefs.txt");

        static Dictionary<string, int> Load() => File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1])) : new Dictionary<string, int>();

        public static bool HasKey(string key) => Load().ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    //Стоит вместо плагина com.nomoc.refreceiver.Refreceiver: GetReferralLink отдает реферер установки, заданный хостом
    public class AndroidJavaClass
    {
        public static string InstallReferrer = "";
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        /// <summary>
        /// Any other class or method throws NotSupportedException, where Unity would call into
        /// Java.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "com.nomoc.refreceiver.Refreceiver" && methodName == "GetReferralLink") return (T)(object)InstallReferrer;
            throw new NotSupportedException(className + "." + methodName);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    //HTTP GET начинается в конструкторе; корутина, вернувшая WWW, ждет конца загрузки
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        internal static int inFlight;
        readonly Task download;
        byte[] bytes = new byte[0];

        public WWW(string url)
        {
            Interlocked.Increment(ref inFlight);
            download = Download(url);
        }

        async Task Download(string url)
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(url);
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public bool isDone => download.IsCompleted;
        public string error { get; private set; }
        public string text => Encoding.UTF8.GetString(bytes);

        //Ширина и высота из заголовка PNG
        public Texture2D texture => new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
    }
}
