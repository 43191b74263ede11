/*
 * A spring crate that launches the player bird when an object on layer 11 enters its trigger. It
 * plays its second animation clip and gives the bird an upward velocity along the parent's up
 * axis. After 0.1 seconds it makes its box collider solid and shifted 0.9 units forward.
 * FixedUpdate rearms it as a trigger at its start centre once the clip is within 0.2 seconds of
 * its end or has stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringCrateFunctionalScript : MonoBehaviour 
{
	GameObject bird;
	bool triggered = false;
	
	[HideInInspector]
	public float speed = 5.0f;
	[HideInInspector]
	public float side = 5.0f;
	float step = 1.0f;
	private List<string> animationName = new List<string>();
	Vector3 colliderStart;
	Vector3 colliderTriggered;
	Animation anim;
	/// <summary>
	/// Index into animationName, so the Animation needs at least two clips.
	/// </summary>
	int ANIMATION_TRIGGERING = 1;
	
	void Start () {
		
		bird = PlayerBirdScript.gObj; 
		anim = transform.GetComponent<Animation>();
		
		anim.wrapMode = WrapMode.Once;

		int animNumber = 0;
		// Stores clip names in the Animation's enumeration order.
		foreach (AnimationState state in anim) 
		{
			this.animationName.Add(state.name);
			animNumber++;
		}
		colliderStart = transform.GetComponent<BoxCollider>().center;
		colliderTriggered = transform.GetComponent<BoxCollider>().center + Vector3.forward * 0.9f;
		
	}
	
	void FixedUpdate () 
	{
		if(triggered){
			// Rearms near the clip's end, or once the clip has stopped playing.
			if(anim[this.animationName[ANIMATION_TRIGGERING]].time >= anim[this.animationName[ANIMATION_TRIGGERING]].length - 0.2f ||!anim.IsPlaying(this.animationName[ANIMATION_TRIGGERING])){
				SetToTriggerState();
			}	
		}
	}
	
	void SetToCollisionState(){
		BoxCollider nn = transform.GetComponent<BoxCollider>();
		nn.isTrigger = false;
		nn.center = colliderTriggered;
	}
	
	void SetToTriggerState()
	{
		triggered = false;
		BoxCollider nn = transform.GetComponent<BoxCollider>();
		nn.isTrigger = true;
		nn.center = colliderStart;
	}


	void OnTriggerEnter (Collider c) {
		
		if (c.gameObject.layer == 11) {
			// Ignores entries until FixedUpdate has rearmed the crate.
			if(!this.triggered)
			{
				Invoke("SetToCollisionState", 0.1f);
				MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.SpringCrateTriggered, null);
				this.anim.Play(animationName[ANIMATION_TRIGGERING]);
				this.triggered = true;
				
				// Example: speed 5 gives a launch velocity change of 50 units/s.
				step = speed * 10.0f;
				Vector3 force = transform.parent.TransformDirection(Vector3.up) * step;
				// Clears the bird's existing velocity so it leaves at the same speed however fast
				// it arrived.
				bird.transform.rigidbody.velocity = Vector3.zero;
				bird.transform.rigidbody.Sleep();
				bird.transform.rigidbody.WakeUp();
				
				PlayerBirdScript.Instance.ChangeBirdState(BirdState.WheelsNotGrounded, null);
				
				bird.transform.rigidbody.AddForce(force, ForceMode.VelocityChange);
				
			}
		}
	}
}
