// Stand-in for FingerGestures: a swipe, with its direction, move and speed.
using UnityEngine;

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
	public Vector2 Move { get { return Position - StartPosition; } }
	public float Velocity { get; set; }
}
