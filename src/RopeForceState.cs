
/// <summary>
/// How hard a liana's constant force pulls: 100, 500 or 1000.
/// </summary>
public enum RopeForceState
{
	Light,
	Medium,
	Strong
}
