/*
 * Base class for the tests: the constructor fills a new temp folder with copies of
 * Server.SampleData, starts a Server on it, captures console output in Log and resets the static
 * Unity stub state and Main.ServerURL. Start simulates a game launch, and Dispose stops the server
 * and deletes the folder. Parallel runs are turned off since Console, Application and Main are
 * static and shared by all tests.
 */
using System;
using System.IO;
using Crosspromo.Example;
using CrosspromoServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Crosspromo.Tests
{
    //Каждый тест: свой сервер со своей папкой данных, свои PlayerPrefs, экран и устройство по умолчанию
    public abstract class Launch : IDisposable
    {
        protected readonly string Data = Directory.CreateTempSubdirectory().FullName;
        protected readonly Server Server;
        protected readonly StringWriter Log = new StringWriter();

        protected Launch()
        {
            foreach (string file in Directory.GetFiles(Server.SampleData)) File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
            Server = new Server(Data);
            Console.SetOut(Log);
            PlayerPrefs.FilePath = Path.Combine(Data, "PlayerPrefs.txt");
            UnityEngine.Screen.SetResolution(1920, 1080, true);
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.OpenedURLs.Clear();
            AndroidJavaClass.InstallReferrer = "";
            // Points the game at this test's server and port.
            Main.ServerURL = Server.URL;
        }

        //Новый запуск игры: статическое состояние прежнего запуска не переживает перезапуск
        protected Scene Start(Action<Scene> setup = null)
        {
            Main.ShowedInThisLaunch = false;
            Main.SyladexCoin = null;
            Scene scene = new Scene();
            setup?.Invoke(scene);
            scene.Run(0);
            return scene;
        }

        /// <summary>
        /// Valid only after Start has set Main.platform and Main.bundleId.
        /// </summary>
        protected string Query => "platform=" + Main.platform + "&language=" + Application.systemLanguage + "&BundleName=" + Main.bundleId;

        protected void WriteData(string file, string text) => File.WriteAllText(Path.Combine(Data, file), text);

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Data, true);
        }
    }
}
