
/// <summary>
/// Lists the two BirdGearPart values, Hat and Wheels.
/// </summary>
public enum BirdGearPart
{
	Hat,
	Wheels
}
