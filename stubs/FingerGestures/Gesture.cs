// Stand-in for FingerGestures: a recognised gesture, as plain values that the host or a test fills in.
using UnityEngine;

public class Gesture
{
	public Vector2 Position { get; set; }
	public Vector2 StartPosition { get; set; }
	public GameObject Selection { get; set; }
}
