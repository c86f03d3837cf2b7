// Пример: запуск плагина без Unity. Поднимает заглушку сервера на 127.0.0.1, строит сцену и читает команды построчно.
using System;
using System.Linq;
using UnityEngine;

namespace Crosspromo.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Returns the value after the named flag, or null if the flag is missing or comes
            // last, so each option falls back through ??.
            string Option(string name) => args.SkipWhile(arg => arg != name).Skip(1).FirstOrDefault();
            if (args.Contains("--portrait")) UnityEngine.Screen.SetResolution(1080, 1920, true);
            if (args.Contains("--iphone")) Application.platform = RuntimePlatform.IPhonePlayer;
            // The referrer is empty unless --referrer supplies one, and the stub hands it back for
            // GetReferralLink.
            AndroidJavaClass.InstallReferrer = Option("--referrer") ?? "";
            using CrosspromoServer.Server server = new CrosspromoServer.Server(Option("--data") ?? CrosspromoServer.Server.SampleData);
            // This is set before any Scene object exists or any frame runs.
            Crosspromo.Main.ServerURL = server.URL;

            Scene scene = new Scene();
            scene.Run(0);
            Console.Write(scene.OnScreen());
            // The loop stops at end of input or on a line that is quit once trimmed. Every other
            // line is echoed, run as one command and followed by a fresh screen.
            for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            {
                Console.WriteLine("> " + line);
                if (!scene.Command(line)) Console.WriteLine("No such button on screen. Commands: open, pause, app N, banner, close, facebook, twitter, push open, push close, wait SECONDS, quit");
                Console.Write(scene.OnScreen());
            }
        }
    }
}
