// The hooks of the distribution channel's SDK. This build is not a channel build: the game's own
// non-channel paths run (test login, quit box), and the hooks log and return.
using UnityEngine;

namespace Game
{
    public static class channelInterface
    {
        /// <summary>False: login uses the game's own account form and login server.</summary>
        public static readonly bool isChannel = false;

        /// <summary>When set, the login screen logs in by itself once the version check is over.</summary>
        public static bool autoLogig = false;

        /// <summary>True while the channel checks its own version; the resource check waits for it.</summary>
        public static bool isCheckVersion = false;

        /// <summary>Path of the login request on Config.loginServer.</summary>
        public static string login = "syvilix/player/login";

        public static void DoCheckVersion()
        {
            Debug.Log("channel: no channel version check");
        }

        public static void DoChannelLogig()
        {
            Debug.Log("channel: no channel login");
        }

        public static void OnGuideStart()
        {
            Debug.Log("channel: guide start");
        }

        public static void OnGuideFinish()
        {
            Debug.Log("channel: guide finish");
        }

        public static void OnHomeEnter()
        {
            Debug.Log("channel: home enter");
        }

        public static void OnHomeLeave()
        {
            Debug.Log("channel: home leave");
        }

        public static void OnPlayerLoaded()
        {
            Debug.Log("channel: player loaded");
        }

        public static void OnOrderCreated(Beltefen.ShopReply.Goods goods, uint count, ulong sysOrderId, string orderId, uint money, uint diamonds)
        {
            Debug.Log("channel: order " + orderId + " (" + sysOrderId + ") created, no channel payment");
        }

        /// <summary>Back pressed with no panel open: the game asks whether to quit.</summary>
        public static void OnPlayerWantQuit()
        {
            Game.MsgBoxForQuit();
        }

        public static void OnResumeDisconnect()
        {
            Debug.Log("channel: disconnected on resume");
        }
    }
}
