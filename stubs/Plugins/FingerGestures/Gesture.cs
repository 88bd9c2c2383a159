// Stand-in for the FingerGestures plug-in's gesture events: they hold the values the recognizer gives them.
using System.Collections.Generic;
using UnityEngine;

public abstract class Gesture
{
    /// <summary>
    /// Where the gesture happened, in screen coordinates.
    /// </summary>
    public Vector2 Position { get; set; }

    /// <summary>
    /// The object under the gesture, or null.
    /// </summary>
    public GameObject Selection { get; set; }

    public GestureRecognizer Recognizer { get; set; }
}

public class TapGesture : Gesture
{
}

/// <summary>
/// A named shape that drawn strokes are matched against.
/// </summary>
public class PointCloudGestureTemplate
{
    public string name;
}

public class PointCloudGesture : Gesture
{
    public PointCloudGestureTemplate RecognizedTemplate { get; set; }
    public float MatchScore { get; set; }
    public float MatchDistance { get; set; }
    public List<PointCloudRegognizer.Point> RawPoints { get; set; } = new List<PointCloudRegognizer.Point>();
}
