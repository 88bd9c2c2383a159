/*
 * Shared enums for data-path roots, distance units, and finger and gesture phases and recognition
 * states.
 */
using UnityEngine;

public enum DATAPATH
{
	LOCAL,
	PERSISTENT,
	USER,
}

public enum DistanceUnit
{
	Pixels,
	Inches,
	Centimeters
}

#region =========================== Enums - Gestures =================================
public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public enum FingerHoverPhase
{
	None,
	Enter,
	Exit
}

public enum FingerMotionPhase
{
	None,
	Started,
	Updated,
	Ended
}

public enum GestureRecognitionState
{
	Ready,
	Started,
	InProgress,
	Failed,
	Ended,
	/// <summary>
	/// Recognized is an alias of Ended and has the same value.
	/// </summary>
	Recognized = Ended,
	FailAndRetry
}

public enum GestureResetMode
{
	Default,
	NextFrame,
	EndOfTouchSequence
}
#endregion
