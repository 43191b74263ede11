using UnityEngine;

/// <summary>
/// The player bird's animation controller: while enabled it turns the bird's eyes and face with
/// its motion (eyes up when climbing, down when dropping; excited when fast) and, when it stands
/// still on its wheels for boredSeconds, bores it (with the bored voice-over). Cut scenes switch
/// it off to set the face themselves.
/// </summary>
public class BirdAnimationControllerPlayerBird : BirdAnimationController
{
	public float excitedSpeed = 20f;
	public float boredSeconds = 8f;

	private PlayerBirdScript bird;
	private float stillSeconds;
	private bool bored;

	void Update()
	{
		if (bird == null) bird = GetComponent<PlayerBirdScript>();
		if (bird == null || bird.birdState == BirdState.Dead || bird.birdState == BirdState.Goal || bird.birdState == BirdState.Init) return;

		Vector3 v = bird.rigidbody.velocity;
		SetEyePosition(v.y > 3f ? EyePosition.Up : (v.y < -3f ? EyePosition.Down : (v.sqrMagnitude > 1f ? EyePosition.Forward : EyePosition.Idle)));

		if (v.sqrMagnitude > excitedSpeed * excitedSpeed) {
			if (currentFeeling != MorphAnimation.Excited) RequestFeeling(MorphAnimation.Excited);
		} else if (currentFeeling == MorphAnimation.Excited) {
			RequestFeeling(MorphAnimation.None);
		}

		if (bird.birdState == BirdState.Wheels && v.sqrMagnitude < 0.25f) {
			stillSeconds += Time.deltaTime;
			if (!bored && stillSeconds >= boredSeconds) {
				bored = true;
				RequestFeeling(MorphAnimation.None, VoiceOvers.Bored);
			}
		} else {
			stillSeconds = 0f;
			bored = false;
		}
	}
}
