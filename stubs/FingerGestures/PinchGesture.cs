// Stand-in for FingerGestures: a pinch, with its gap change since the last event and the gap between the fingers.
public class PinchGesture : Gesture
{
	public float Delta { get; set; }
	public float Gap { get; set; }
}
