/*
 * Applies animSpeed to the chosen clip's playback speed once, when the object starts.
 */
using UnityEngine;

public class AnimationSpeedup : MonoBehaviour
{
	public AnimationClip animClip;
	public Animation animComp;
	public float animSpeed = 1;
	
	void Start ()
	{
		animComp[animClip.name].speed = animSpeed;
	}
}
