using UnityEngine;

/// <summary>
/// A bird's face and body animation: the feeling its face shows (a forced feeling is held for
/// feelingHoldSeconds against plain requests), where its eyes look, its voice-overs (through
/// BirdAudioController, the same one not again within voiceOverPauseSeconds) and the body clips of
/// its Animation.
/// </summary>
public class BirdAnimationController : MonoBehaviour
{
	public enum MorphAnimation { None, Happy, Excited, Anger, STATIC_Stand, STATIC_Sit }
	public enum EyePosition { Idle, Forward, Up, Down }
	public enum VoiceOvers { None, Bored, Fall, GemPar, TimeFailed }

	public Animation birdAnimation; // the body's clips; the first Animation under the bird when not set
	public float feelingHoldSeconds = 2f;
	public float voiceOverPauseSeconds = 3f;

	[HideInInspector] public MorphAnimation currentFeeling;
	[HideInInspector] public EyePosition currentEyePosition;
	[HideInInspector] public string currentAnimation;
	[HideInInspector] public float wingFlapAnimationSpeed = 1f;

	private float feelingHeldUntil;
	private VoiceOvers lastVoiceOver = VoiceOvers.None;
	private float lastVoiceOverTime = -1000f;

	public void PlayAnimation(string animationName)
	{
		currentAnimation = animationName;
		if (birdAnimation == null) birdAnimation = GetComponentInChildren<Animation>();
		if (birdAnimation == null || birdAnimation[animationName] == null) return;
		birdAnimation[animationName].speed = animationName == "bird_Fly" ? wingFlapAnimationSpeed : 1f;
		birdAnimation.Play(animationName);
	}

	public void SetWingFlapAnimationSpeed(float speed)
	{
		wingFlapAnimationSpeed = speed;
		if (birdAnimation != null && birdAnimation["bird_Fly"] != null) birdAnimation["bird_Fly"].speed = speed;
	}

	public void SetEyePosition(EyePosition eyePosition)
	{
		currentEyePosition = eyePosition;
	}

	public void RequestFeeling(MorphAnimation feeling)
	{
		RequestFeeling(feeling, VoiceOvers.None, false);
	}

	public void RequestFeeling(MorphAnimation feeling, bool force)
	{
		RequestFeeling(feeling, VoiceOvers.None, force);
	}

	public void RequestFeeling(MorphAnimation feeling, VoiceOvers voiceOver)
	{
		RequestFeeling(feeling, voiceOver, false);
	}

	public void RequestFeeling(MorphAnimation feeling, VoiceOvers voiceOver, bool force)
	{
		if (force || Time.time >= feelingHeldUntil) {
			currentFeeling = feeling;
			feelingHeldUntil = force ? Time.time + feelingHoldSeconds : 0f;
		}
		if (voiceOver == VoiceOvers.None || (voiceOver == lastVoiceOver && Time.time < lastVoiceOverTime + voiceOverPauseSeconds)) return;
		lastVoiceOver = voiceOver;
		lastVoiceOverTime = Time.time;
		if (BirdAudioController.Instance != null) BirdAudioController.Instance.BirdVoiceOver(voiceOver);
	}
}
