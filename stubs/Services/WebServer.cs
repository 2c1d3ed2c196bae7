// Stand-in for the game's web server (version check and promo): an HttpListener on 127.0.0.1 answering /check with the time and the version settings, /promo with the first line of the promo file ("{server}" in it becomes this server's address) and /promo.png with a blank image.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Host
{
    public static class WebServer
    {
        static HttpListener listener;

        /// <summary>Listens on a free port and returns the base URL, e.g. http://127.0.0.1:41234/.</summary>
        public static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            byte[] png = new UnityEngine.Texture2D(1, 1).EncodeToPNG();
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var serving = listener;
            Task.Run(async () =>
            {
                while (serving.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await serving.GetContextAsync(); }
                    catch (Exception) { return; }
                    Answer(context, url.TrimEnd('/'), png);
                }
            });
            return url;
        }

        public static void Stop()
        {
            listener.Close();
        }

        static void Answer(HttpListenerContext context, string server, byte[] png)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (path.StartsWith("/promo.png"))
            {
                body = png;
                context.Response.ContentType = "image/png";
            }
            else if (path.StartsWith("/check"))
                body = Encoding.UTF8.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "," + Settings.ServerVersion + "," + (Settings.NeedUpdate ? 1 : 0));
            else if (path.StartsWith("/promo"))
                body = Encoding.UTF8.GetBytes(File.Exists(Settings.PromoFile) ? (File.ReadLines(Settings.PromoFile).FirstOrDefault() ?? "").Replace("{server}", server) : "");
            else
            {
                body = new byte[0];
                context.Response.StatusCode = 404;
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
