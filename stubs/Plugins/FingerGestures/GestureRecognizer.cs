// Stand-in for the FingerGestures plug-in's recognizer components: they hold no logic; a recognized gesture reaches the code through its message handler (OnTap, OnCustomGesture).
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
}

public class TapRecognizer : GestureRecognizer
{
}

public class PointCloudRegognizer : GestureRecognizer
{
    /// <summary>
    /// One sampled point of a drawn stroke, in screen coordinates.
    /// </summary>
    public class Point
    {
        public Vector2 Position;

        public Point(Vector2 position)
        {
            Position = position;
        }
    }
}
