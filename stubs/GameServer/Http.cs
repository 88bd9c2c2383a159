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
                    form.Add(HttpUtility.ParseQueryString(ctx.Request.Url.Query));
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
        /// <summary>The notices the version check hands out, as its &lt;notice name title content/&gt; entries (none unless a test sets them).</summary>
        public string notices = string.Empty;
        /// <summary>The notice the client shows for the diamond goods while payment is off.</summary>
        public string paymentNotify = "充值暂未开放，敬请期待";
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
                        + "\" appPath=\"\" forceUpdate=\"false\" payment=\"false\" paymentNotify=\"" + paymentNotify + "\"/>" + notices + "</versions>";
                    break;
                case "syvilix/player/register":
                    // A name of other than letters, digits and '_' is not made: 2, failed.
                    text = (form["username"] ?? string.Empty).All(c => char.IsAsciiLetterOrDigit(c) || c == '_')
                        ? accounts.Register(form["username"], form["password"]).ToString() : "2";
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
            // A cached login sends, for the cache key it was given, sha1(key + device) in hex with
            // the device in cache_auth, as loginUiHandler.LoadCacheAuth computes it.
            bool cached = form["cache_auth"] != null;
            if (cached ? a.cache == null || CacheAuth(a.cache, form["cache_auth"]) != form["password"] : a.password != form["password"])
                return "1";
            a.token = Accounts.NewSecret();
            if (!cached)
                a.cache = Accounts.NewSecret();
            return "0 127.0.0.1 " + gamePort + " " + a.token + " " + a.cache;
        }

        static string CacheAuth(string key, string device)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(key + device))).ToLowerInvariant();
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
        /// <summary>The encoded files served, by "version/path".</summary>
        public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public ResourceServer(string resDir, int port) : base(port)
        {
            Publish(version, resDir);
        }

        /// <summary>Serves a folder of the game's data as the patch of the given version.</summary>
        public void Publish(string version, string resDir)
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

    /// <summary>
    /// The map web service that the main menu asks for the device's address: answers its geocoder
    /// query on this machine with the address of the place it names, as "lat,lng".
    /// </summary>
    public class MapServer : HttpServer
    {
        public MapServer(int port) : base(port)
        {
        }

        protected override byte[] Answer(string path, NameValueCollection form, ref int status)
        {
            if (path != "geocoder")
                return null;
            string[] at = (form["location"] ?? string.Empty).Split(',');
            if (at.Length != 2)
                return Encoding.UTF8.GetBytes("{\"status\":\"INVALID_PARAMETERS\"}");
            return Encoding.UTF8.GetBytes("{\"status\":\"OK\",\"result\":{\"location\":{\"lat\":" + at[0] + ",\"lng\":" + at[1]
                + "},\"formatted_address\":\"" + at[0] + "," + at[1] + " (127.0.0.1)\",\"addressComponent\":{\"city\":\"127.0.0.1\"}}}");
        }
    }
}
