// Stand-in for the Umeng analytics SDK: each call is logged with Debug.Log and nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Every public call formats its name and arguments into one line, which Log prefixes with
    /// "Umeng.". The attributes overload writes them as key=value pairs, and null attributes print
    /// as empty braces.
    /// </summary>
    public class Analytics
    {
        protected static void Log(string call)
        {
            Debug.Log("Umeng." + call);
        }

        public static void SetLogEnabled(bool value)
        {
            Log("Analytics.SetLogEnabled(" + value + ")");
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Log("Analytics.StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
        }

        public static void UpdateOnlineConfig()
        {
            Log("Analytics.UpdateOnlineConfig()");
        }

        public static void PageBegin(string pageName)
        {
            Log("Analytics.PageBegin(" + pageName + ")");
        }

        public static void PageEnd(string pageName)
        {
            Log("Analytics.PageEnd(" + pageName + ")");
        }

        public static void Event(string eventId)
        {
            Log("Analytics.Event(" + eventId + ")");
        }

        public static void Event(string eventId, string label)
        {
            Log("Analytics.Event(" + eventId + ", " + label + ")");
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            List<string> pairs = new List<string>();
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> kv in attributes)
                {
                    pairs.Add(kv.Key + "=" + kv.Value);
                }
            }
            Log("Analytics.Event(" + eventId + ", {" + string.Join(", ", pairs.ToArray()) + "})");
        }

        public static void EventBegin(string eventId)
        {
            Log("Analytics.EventBegin(" + eventId + ")");
        }

        public static void EventEnd(string eventId)
        {
            Log("Analytics.EventEnd(" + eventId + ")");
        }
    }
}
