// Stand-in for FingerGestures: a drag, with its move since the last event and since the start.
using UnityEngine;

public class DragGesture : Gesture
{
	public Vector2 DeltaMove { get; set; }
	public Vector2 TotalMove { get { return Position - StartPosition; } }
}
