// Stand-in for the Android device: the project's Java plug-in (me.dorvavik.*), answered from this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;

namespace me.dorvavik
{
    public class Notification
    {
        public string title, text;
    }

    public class Alarm
    {
        public string name, title, content;
        public int afterSeconds;
    }

    // Network state, storage and notifications. Notifications and alarms are logged and kept for tests to read.
    public static class NetworkStateCheck
    {
        /// <summary>Tests may set these; null asks the machine.</summary>
        public static bool? connectedOverride;
        public static string networkTypeOverride;

        public static readonly List<Notification> notifications = new List<Notification>();
        public static readonly Dictionary<string, Alarm> alarms = new Dictionary<string, Alarm>();
        public static string pollingUrl;
        public static string testPollingUrl;

        internal static void Reset()
        {
            connectedOverride = null;
            networkTypeOverride = null;
            notifications.Clear();
            alarms.Clear();
            pollingUrl = null;
            testPollingUrl = null;
        }

        // The game's servers may sit on this machine's loopback, so an interface that is up, loopback included, counts.
        public static bool IsNetworkConnected()
        {
            if (connectedOverride.HasValue) return connectedOverride.Value;
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                if (n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    return true;
            return false;
        }

        // "WIFI" while the network is connected (the downloads need no mobile-data prompt), "" when it is not.
        public static string GetNetworkTypeName()
        {
            if (networkTypeOverride != null) return networkTypeOverride;
            return IsNetworkConnected() ? "WIFI" : "";
        }

        private static string Capacity(string path)
        {
            DriveInfo d = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            return (d.AvailableFreeSpace >> 20) + "MB/" + (d.TotalSize >> 20) + "MB";
        }

        // Free and total space (MB) of the drive holding the data folder.
        public static string GetPhoneCapacity() { return Capacity(UnityEngine.Application.persistentDataPath); }

        // The same for the drive of the system temp dir (this machine has no SD card).
        public static string GetSdcardCapacity() { return Capacity(Path.GetTempPath()); }

        public static void SendNotifycation(string title, string text)
        {
            Console.WriteLine("[device] notification: " + title + ": " + text);
            notifications.Add(new Notification { title = title, text = text });
        }

        public static void CleanAllNotifycation()
        {
            Console.WriteLine("[device] notifications cleared");
            notifications.Clear();
        }

        public static void StartPolling(string url)
        {
            Console.WriteLine("[device] polling " + url);
            pollingUrl = url;
        }

        public static void TestPolling(string url)
        {
            Console.WriteLine("[device] test polling " + url);
            testPollingUrl = url;
        }

        public static void RegisterAlarm(string name, int afterSeconds, string title, string content)
        {
            Console.WriteLine("[device] alarm " + name + " in " + afterSeconds + "s: " + title + ": " + content);
            alarms[name] = new Alarm { name = name, afterSeconds = afterSeconds, title = title, content = content };
        }

        public static void UnregisterAlarm(string name)
        {
            Console.WriteLine("[device] alarm " + name + " removed");
            alarms.Remove(name);
        }
    }

    // This machine has no location provider: after Start the state is "NO_PROVIDER" and no fix is given.
    public static class LocationHelper
    {
        public static string state = "STOPPED";

        internal static void Reset() { state = "STOPPED"; }

        public static void Start() { state = "NO_PROVIDER"; }
        public static void Stop() { state = "STOPPED"; }
        public static string GetState() { return state; }
        public static double GetLatitude() { return 0.0; }
        public static double GetLongitude() { return 0.0; }
    }
}
