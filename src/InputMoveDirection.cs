
/// <summary>
/// Which way sideways a move goes; None, the default zero value, means no move.
/// </summary>
public enum InputMoveDirection
{
	None,
	Left,
	Right
}
