// Заглушка вместо кросспромо-сервера студии (Main.ServerURL) на 127.0.0.1:
// *XMLOut.php отдают XML-файл того же имени из папки данных, ReportReceiver.php принимает и печатает отчеты,
// остальные пути отдают файл из папки данных (иконки, банер) или 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CrosspromoServer
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string DataFolder;
        public readonly string URL;
        public readonly List<string> Received = new List<string>(); //Путь и запрос каждого обращения

        public Server(string dataFolder)
        {
            DataFolder = dataFolder;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            URL = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(URL);
            listener.Start();
            Task.Run(Serve);
        }

        public static string SampleData => Path.Combine(AppContext.BaseDirectory, "data");

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            lock (Received) Received.Add(path + context.Request.Url.Query);
            byte[] body = new byte[0];
            string file = Path.Combine(DataFolder, path.EndsWith(".php") ? Path.ChangeExtension(path, ".xml") : path);
            if (path == "ReportReceiver.php")
                Console.WriteLine("Server received report: " + context.Request.Url.Query);
            else if (!File.Exists(file))
                context.Response.StatusCode = 404;
            else if (file.EndsWith(".xml"))
                body = Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{ServerURL}", URL)); //Картинки доступны при любом порте
            else
                body = File.ReadAllBytes(file);
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }

        public List<string> Reports()
        {
            lock (Received) return Received.FindAll(request => request.StartsWith("ReportReceiver.php"));
        }

        public void Dispose() => listener.Close();
    }
}
