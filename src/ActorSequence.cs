using UnityEngine;
using System.Collections;

public class ActorSequence : MonoBehaviour 
{	
	public AnimationClipPair[] AnimClipPairArr;
	
	public GameObject animObj;
	
	public GameObject charMover;
	
	public GameObject startPosObj;
	
	bool busyPlayingClip=false; //tells the controller if the animation is playing...
	
	void OnEnable()
	{
		// Optional; when it is null the mover keeps its current position.
		if (startPosObj != null)
			charMover.transform.position = startPosObj.transform.position;
		
		StartCoroutine(PlayAllClips());
	}
	
	IEnumerator PlayAllClips()
	{
		foreach(AnimationClipPair clip in AnimClipPairArr)
		{
			// Set before starting the clip, which clears it only after its delay and playback
			// finish.
			busyPlayingClip = true;
			StartCoroutine(PlayAnimationClip(clip));
			
			while(busyPlayingClip)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		// Stops the last clip so it does not keep playing after the sequence ends.
		animObj.animation.Stop();
		
		this.enabled = false;
	}
	
	IEnumerator PlayAnimationClip(AnimationClipPair clip)
	{
		yield return new WaitForSeconds(clip.startDelay);
		
		//first we enable the animation script.
		if (clip.animationScript != null)
			clip.animationScript.enabled = true;
		
		charMover.transform.position = animObj.transform.position; //reset the worldspace position
		//play the intended animation.		
		animObj.animation.Play(clip.animClip.name);
		// Set after Play; an animSpeed of 2 plays a 3 second clip in 1.5 seconds.
		animObj.animation[clip.animClip.name].speed = clip.animSpeed;		
		
		//now wait until we are no longer playing.
		while(animObj.animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}		
		
		busyPlayingClip = false;
	}	
	
}
