// Stand-in for FingerGestures: the global gesture event, raised by the host or a test with a gesture it builds.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void GestureEventHandler(Gesture gesture);

	[System.Flags]
	public enum SwipeDirection
	{
		None = 0,
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
		UpperLeftDiagonal = 1 << 4,
		UpperRightDiagonal = 1 << 5,
		LowerRightDiagonal = 1 << 6,
		LowerLeftDiagonal = 1 << 7,
		Horizontal = Left | Right,
		Vertical = Up | Down,
		Cross = Horizontal | Vertical,
		Diagonals = UpperLeftDiagonal | UpperRightDiagonal | LowerLeftDiagonal | LowerRightDiagonal,
		All = Cross | Diagonals,
	}

	public static event GestureEventHandler OnGestureEvent;

	static void ResetStandIn() { OnGestureEvent = null; }

	public static void FireEvent(Gesture gesture)
	{
		if (OnGestureEvent != null) OnGestureEvent(gesture);
	}
}
