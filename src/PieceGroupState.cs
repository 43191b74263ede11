
/// <summary>
/// The steps IceCubePieceGroupFader takes a broken ice cube's pieces through.
/// </summary>
public enum PieceGroupState
{
	Disabled,
	Waiting,
	PlayParticles,
	FadeOut
}
