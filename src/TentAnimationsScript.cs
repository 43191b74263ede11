/*
 * Plays clips on the given tent's children: setAnimationNames must run first to find the Animation
 * and start the looping wave, then tentJump plays the jump once and Update starts the wave again
 * when the jump stops.
 */
using UnityEngine;

/// <summary>
/// Plays the built tent's clips: its wave on a loop, and its jump, after which it waves again.
/// </summary>
public class TentAnimationsScript : MonoBehaviour
{
	private Animation tentAnimation;
	private string waveAnimationName;
	private string jumpAnimationName;
	/// <summary>
	/// Set by tentJump and cleared by Update when the jump ends, so the wave restarts once per
	/// jump.
	/// </summary>
	private bool jumping;

	public void setAnimationNames(GameObject tent, string waveAnimationName, string jumpAnimationName)
	{
		tentAnimation = tent.GetComponentInChildren<Animation>();
		this.waveAnimationName = waveAnimationName;
		this.jumpAnimationName = jumpAnimationName;
		jumping = false;
		wave();
	}

	public void tentJump()
	{
		// Without the Animation or jump clip, the wave keeps playing and jumping stays false.
		if (tentAnimation == null || tentAnimation[jumpAnimationName] == null) return;
		tentAnimation.Play(jumpAnimationName);
		jumping = true;
	}

	void Update()
	{
		if (jumping && (tentAnimation == null || !tentAnimation.IsPlaying(jumpAnimationName))) {
			jumping = false;
			wave();
		}
	}

	void wave()
	{
		if (tentAnimation == null || tentAnimation[waveAnimationName] == null) return;
		// Looping keeps the wave going until a jump replaces it.
		tentAnimation[waveAnimationName].wrapMode = WrapMode.Loop;
		tentAnimation.Play(waveAnimationName);
	}
}
