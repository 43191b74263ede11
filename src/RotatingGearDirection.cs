
/// <summary>
/// The two directions a gear can turn: clockwise or counterclockwise.
/// </summary>
public enum RotatingGearDirection
{
	Clockwise,
	CounterClockwise
}
