
/// <summary>
/// What the level is doing to the bird besides its main state.
/// </summary>
public enum BirdSubState
{
	Normal,
	Unconscious,
	MovingPlatform,
	SpeedRamp
}
