/*
 * Serializable settings for one clip: start delay, world-position flag, script, and playback
 * speed, which defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class AnimationClipPair
{
	public float startDelay;
	public AnimationClip animClip;
	public bool isWorldPos;
	public MonoBehaviour animationScript;
	public float animSpeed = 1;
}
