
/// <summary>
/// The player bird's main states, in the order a run goes through them; PlayerBirdScript drives
/// the BirdState* component of each.
/// </summary>
public enum BirdState
{
	Init,
	Start,
	WaitingInBobopult,
	BobopultLaunched,
	Wheels,
	WheelsNotGrounded,
	Air,
	Freezed,
	Dead,
	Goal,
	Invisible
}
