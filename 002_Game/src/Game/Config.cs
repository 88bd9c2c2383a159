// The project's own settings: the servers' addresses (all on 127.0.0.1), channel and versions.
namespace Game
{
    /// <summary>
    /// Static settings read by the managers and screens. Fields, so that a test or a host can point
    /// them at its own servers before the game starts. Base URLs end with '/': callers append paths
    /// such as "check_version.php" or "syvilix/player/register".
    /// </summary>
    public static class Config
    {
        // Ports of the servers' stand-in when it is started on its own.
        public static int loginPort = 18080;
        public static int resPort = 18081;
        public static int serverPortNumber = 18082;
        public static int mapPort = 18083;

        /// <summary>Login server (HTTP): version check, login, register, charge, client reports.</summary>
        public static string loginServer = "http://127.0.0.1:" + loginPort + "/";
        /// <summary>Resource server (HTTP): "&lt;version&gt;/VERSION", "&lt;version&gt;/&lt;file&gt;" and "apk/&lt;name&gt;".</summary>
        public static string resServer = "http://127.0.0.1:" + resPort + "/";
        /// <summary>Game server (TCP) used until the login server names one.</summary>
        public static string serverIp = "127.0.0.1";
        public static string serverPort = serverPortNumber.ToString();
        /// <summary>Map web service (HTTP): "geocoder?output=json&amp;location=&lt;lat&gt;,&lt;lng&gt;" gives the address.</summary>
        public static string mapServer = "http://127.0.0.1:" + mapPort + "/";

        public static string channel = "local";
        public static string area = "1";

        /// <summary>Matches Beltefen.Version (1.0.35) and the login request's version.</summary>
        public static string appVersion = "1.0.35";
        /// <summary>Version of the resources packed into the app; "0" is none.</summary>
        public static string resourceVersion = "0";
        /// <summary>"true" when the resources come with the app and are installed to disk first.</summary>
        public static string isFullPackage = "false";

        /// <summary>Folder of the game's files, under the persistent data path and under /sdcard/.</summary>
        public static string externalDirectory = "gladiator";

        public static string umeng_appkey = "UMENG_APPKEY_PLACEHOLDER";

        /// <summary>Whether charging is open; the version check may change both.</summary>
        public static bool payment = false;
        public static string payment_notify = "充值暂未开放";
    }
}
