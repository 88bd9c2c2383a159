// Stand-in for the Unity engine: Input (no keys unless a test presses one; no location fix).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Menu = 319, AndroidBack = Escape,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    // This machine has no GPS: starting the service fails, and no fix is ever given.
    public class LocationService
    {
        public bool isEnabledByUser { get { return false; } }
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { return new LocationInfo(); } }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { status = LocationServiceStatus.Failed; }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_next = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static LocationService s_location = new LocationService();

        // Keys pressed by EngineLoop.PressKey are down for one frame and up in the next.
        internal static void BeginFrame()
        {
            s_up.Clear();
            s_up.UnionWith(s_down);
            s_down.Clear();
            s_down.UnionWith(s_next);
            s_next.Clear();
        }

        internal static void Reset()
        {
            s_next.Clear();
            s_down.Clear();
            s_up.Clear();
            s_location = new LocationService();
        }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }

        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// The pointer position is fixed at Vector3.zero in this stub, unlike Unity, which reports
        /// the current mouse position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static LocationService location { get { return s_location; } }
    }
}
