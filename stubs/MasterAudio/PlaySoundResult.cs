// Stand-in for MasterAudio: what a PlaySound* call answers: played (or scheduled after a delay) and the voice it took.
using DarkTonic.MasterAudio;

public class PlaySoundResult
{
	public bool SoundPlayed { get; set; }
	public bool SoundScheduled { get; set; }
	public SoundGroupVariation ActingVariation { get; set; }
}
