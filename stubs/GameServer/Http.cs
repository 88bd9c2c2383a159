// Stand-in for the game's login and resource servers (HTTP on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using SharpCompress.Compressors.LZMA;

namespace GameServer
{
    public abstract class HttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string url;

        protected HttpServer(int port)
        {
            url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    int status = 200;
                    byte[] body = Answer(ctx.Request.Url.AbsolutePath.TrimStart('/'), form, ref status);
                    ctx.Response.StatusCode = body == null ? 404 : status;
                    body = body ?? Encoding.UTF8.GetBytes("not found");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    Console.WriteLine("http " + ctx.Request.Url + " failed: " + e);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        /// <summary>The body for a path and its form, or null for 404.</summary>
        protected abstract byte[] Answer(string path, NameValueCollection form, ref int status);

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class LoginServer : HttpServer
    {
        public const string areaServed = "1";
        readonly Accounts accounts;
        readonly int gamePort;
        public string resVersion = ResourceServer.version;
        public readonly List<string> clientReports = new List<string>();

        public LoginServer(Accounts accounts, int port, int gamePort) : base(port)
        {
            this.accounts = accounts;
            this.gamePort = gamePort;
        }

        protected override byte[] Answer(string path, NameValueCollection form, ref int status)
        {
            string text;
            switch (path)
            {
                case "check_version.php":
                    // The client's own app version is the newest: only the resources update.
                    if (form["area"] != areaServed)
                    {
                        status = 503;
                        text = "area " + form["area"] + " is not served";
                        break;
                    }
                    text = "<versions><version appVersion=\"" + SecurityElementEscape(form["appVersion"]) + "\" resVersion=\"" + resVersion
                        + "\" appPath=\"\" forceUpdate=\"false\" payment=\"false\" paymentNotify=\"\"/>"
                        + "<notice name=\"welcome\" title=\"Welcome\" content=\"The arena is open.\"/></versions>";
                    break;
                case "syvilix/player/register":
                    text = accounts.Register(form["username"], form["password"]).ToString();
                    break;
                case "syvilix/player/login":
                    text = Login(form);
                    break;
                case "syvilix/player/charge":
                    // Billing is not to be had here: every charge answers unpaid.
                    text = "UNPAID";
                    break;
                case "cdplay/log_client_report":
                    lock (clientReports)
                        clientReports.Add(form.ToString());
                    text = "0";
                    break;
                default:
                    return null;
            }
            return Encoding.UTF8.GetBytes(text);
        }

        string Login(NameValueCollection form)
        {
            Account a = accounts.Find(form["username"]);
            if (a == null)
                return "2";
            bool cached = form["cache_auth"] != null;
            if (cached ? a.cache == null || a.cache != form["password"] : a.password != form["password"])
                return "1";
            a.token = Accounts.NewSecret();
            if (!cached)
                a.cache = Accounts.NewSecret();
            return "0 127.0.0.1 " + gamePort + " " + a.token + " " + a.cache;
        }

        static string SecurityElementEscape(string s)
        {
            return System.Security.SecurityElement.Escape(s ?? string.Empty);
        }
    }

    /// <summary>
    /// Serves the game's data folder as the resource patch: a VERSION list and each file, both
    /// LZMA-encoded behind their 5 property bytes, as the client's ResManager decodes them.
    /// </summary>
    public class ResourceServer : HttpServer
    {
        public const string version = "1";
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public ResourceServer(string resDir, int port) : base(port)
        {
            StringBuilder list = new StringBuilder();
            string[] paths = Directory.GetFiles(resDir, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal).ToArray();
            foreach (string p in paths)
            {
                byte[] data = File.ReadAllBytes(p);
                string rel = Path.ChangeExtension(Path.GetRelativePath(resDir, p), ".dat").Replace('\\', '/');
                list.Append(Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant() + "|" + data.Length + "|" + rel + "\n");
                files[version + "/" + rel] = Encode(data);
            }
            files[version + "/VERSION"] = Encode(Encoding.UTF8.GetBytes("VERSION|" + version + "|" + paths.Length + "\n" + list));
        }

        protected override byte[] Answer(string path, NameValueCollection form, ref int status)
        {
            byte[] data;
            return files.TryGetValue(path, out data) ? data : null;
        }

        public static byte[] Encode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            LzmaEncoderProperties props = new LzmaEncoderProperties(true);
            using (LzmaStream lzma = LzmaStream.Create(props, false, output))
            {
                output.Write(lzma.Properties, 0, lzma.Properties.Length);
                lzma.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }
    }
}
