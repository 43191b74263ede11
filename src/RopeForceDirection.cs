
/// <summary>
/// Which way a liana's constant force pulls (up and to that side); None adds no force.
/// </summary>
public enum RopeForceDirection
{
	Left,
	Right,
	None
}
