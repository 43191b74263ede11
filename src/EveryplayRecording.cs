/// <summary>
/// Gameplay video recording through Everyplay.
/// </summary>
public static class EveryplayRecording
{
	public static void StopRecording()
	{
		LORNEREX.Debug.LogDebug("Everyplay: stop recording", LORNEREX.Debug.cat.General);
		Everyplay.StopRecording();
	}
}
