// Stands in for the app's two servers on 127.0.0.1: the web server (GetData.php, SaveData.php at
// WebUrl) and the media server (catalogue data, icons and texts at DataUrl, recitations at
// AudioUrl), in the formats the app reads. Files come from a content folder; posted records go to
// a records folder, one file per OpType.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace MotonQasida.Server
{
    public sealed class QasidaServer : IDisposable
    {
        /// <summary>The sample content kept beside this file (stubs/Server/content).</summary>
        public static string DefaultContentFolder => Path.Combine(SourceFolder(), "content");
        /// <summary>Holds the content version that GetData.php CheckVNum answers; raise it to offer an update.</summary>
        public const string VersionFile = "version.txt";
        /// <summary>Holds the four lines GetData.php Notification answers.</summary>
        public const string NotificationFile = "notification.txt";

        readonly HttpListener listener = new HttpListener();
        readonly object recordsLock = new object();
        public string ContentFolder { get; }
        public string RecordsFolder { get; }
        /// <summary>Base address, e.g. http://127.0.0.1:41234/</summary>
        public string Url { get; }
        public string WebUrl => Url;
        public string DataUrl => Url + "MotonData/";
        public string AudioUrl => Url + "Qasaed/";
        /// <summary>Milliseconds each file takes to come, as over a slow network (MOTON_SERVER_DELAY; default 0).</summary>
        public int FileDelayMs { get; set; }

        QasidaServer(string contentFolder, string recordsFolder)
        {
            ContentFolder = Path.GetFullPath(contentFolder);
            RecordsFolder = Path.GetFullPath(recordsFolder);
            Directory.CreateDirectory(RecordsFolder);
            int.TryParse(Environment.GetEnvironmentVariable("MOTON_SERVER_DELAY"), out int delay);
            FileDelayMs = delay;
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(ListenAsync);
        }

        /// <summary>Starts serving contentFolder on a free loopback port.</summary>
        public static QasidaServer Start(string contentFolder, string recordsFolder) => new QasidaServer(contentFolder, recordsFolder);

        /// <summary>The records file of one OpType, e.g. InsertSuggestion.txt.</summary>
        public string RecordsFile(string opType) => Path.Combine(RecordsFolder, opType + ".txt");

        public void Dispose() => listener.Close();

        static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task ListenAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                if (path == "GetData.php" || path == "SaveData.php")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    NameValueCollection form = HttpUtility.ParseQueryString(body);
                    string text = path == "GetData.php" ? GetData(form["OpType"]) : SaveData(form);
                    Send(response, 200, Encoding.UTF8.GetBytes(text));
                    return;
                }
                string file = Path.GetFullPath(Path.Combine(ContentFolder, path));
                if (!file.StartsWith(ContentFolder + Path.DirectorySeparatorChar) || !File.Exists(file))
                    Send(response, 404, Encoding.UTF8.GetBytes("not found"));
                else
                {
                    Thread.Sleep(FileDelayMs);
                    Send(response, 200, File.ReadAllBytes(file));
                }
            }
            catch (Exception err)
            {
                try { Send(response, 500, Encoding.UTF8.GetBytes(err.Message)); } catch { }
            }
        }

        string GetData(string opType)
        {
            if (opType == "CheckVNum")
                return File.ReadAllText(Path.Combine(ContentFolder, VersionFile)).Trim();
            if (opType == "Notification")
                return File.ReadAllText(Path.Combine(ContentFolder, NotificationFile)).Replace("\r", "").Trim();
            throw new ArgumentException("unknown OpType " + opType);
        }

        /// <summary>Appends the posted fields as one block ("key: value" lines, then a blank line).</summary>
        string SaveData(NameValueCollection form)
        {
            string opType = form["OpType"];
            if (opType != "InsertSuggestion" && opType != "InsertMotonApp")
                throw new ArgumentException("unknown OpType " + opType);
            string record = "time: " + DateTime.Now.ToString("s") + "\n" + string.Concat(form.AllKeys
                .Select(key => key + ": " + form[key].Replace("\r", "").Replace("\n", "\\n") + "\n")) + "\n";
            lock (recordsLock)
                File.AppendAllText(RecordsFile(opType), record);
            return "ok";
        }

        static void Send(HttpListenerResponse response, int status, byte[] data)
        {
            response.StatusCode = status;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }
    }
}
