/*
 * Drives a physics gear that trigger areas start and stop, and adjusts the player bird's wheels
 * while the bird touches it. Start registers the gear with each RotatingGearTriggerScript in
 * triggerArea, and those call BirdTriggerThis and BirdUnTriggerThis to switch gearState. While
 * rotating, FixedUpdate spins the gear up with growing impulse torque until it reaches speed, then
 * pins its angular velocity. The collision callbacks share state with BirdStateWheels: they
 * publish this gear and the contact point, set wheel friction stiffness, and enable the braking
 * that FixedUpdate applies.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatingGearScript : MonoBehaviour {

	public GameObject[] triggerArea;
	public GameObject[] particles;

	[Range(0f, 50f)] public float speed = 0.05f;
	[Range(0f, 10000f)] public float acceleration = 0.5f;

	public RotatingGearDirection gearDirection;
	
	public float stiffness = 1f;

	public float brakeTorque = 0.96f;
	public List<GameObject> ThisPlatformNotBrakeBird = new List<GameObject>();

	/// <summary>
	/// These are the only two values gearState takes.
	/// </summary>
	private int GEAR_WAITING = 1;
	private int GEAR_ROTATING = 2;
	
	private Transform rotateGear;
	private int gearState;

	/// <summary>
	/// Accumulated torque magnitude; it grows on every spin-up step and is reset to 0 by
	/// BirdTriggerThis.
	/// </summary>
	private float multiply = 0f;

	private ConstantForce cForce;

	private bool collided;

	/// <summary>
	/// Captured when the target speed is first reached and written back every physics step after
	/// that.
	/// </summary>
	private Vector3 maxAngular;

	private bool reachedMaxVelocity;

	private bool brakeBird = false;

	private BirdStateWheels bWheels;

	/// <summary>
	/// Makes the child layer change in ForceToLayer run only once per gear.
	/// </summary>
	private bool alreadyForced;

	void Start () {

		bWheels = PlayerBirdScript.Instance.GetComponent<BirdStateWheels>();
		
		foreach(GameObject area in triggerArea)
		{
			area.GetComponent<RotatingGearTriggerScript>().gear.Add(this);
		}

		// FindChild searches only direct children named gear.
		rotateGear = transform.FindChild("gear");

		if(rotateGear == null)
		{
			Debug.LogError("Rotating_gear_pf needs child called gear for visual stuff!");
		}

		// A zero local center of mass makes the body rotate about its own pivot.
		transform.rigidbody.centerOfMass = Vector3.zero;

		gearState = GEAR_WAITING;
	}

	private void ForceToLayer(){

		if(alreadyForced) return;
		alreadyForced = true;

		// GetComponentsInChildren includes the gear itself, so the gear and its descendants all
		// end up on layer 25.
		foreach(Transform t in rotateGear.GetComponentsInChildren<Transform>())
		{
			if(t.gameObject.layer != 25) 
			{
				t.gameObject.layer = 25;
			}
		}
	}

	void GearRotate(){

		// Particle systems start on the first spin-up step and restart if one has stopped. Nothing
		// here stops them.
		foreach(GameObject particle in particles)
		{
			if(!particle.particleSystem.isPlaying)
			{
				particle.particleSystem.Play();
			}
		}

		// The gear spins up until its angular speed reaches speed (squared on both sides).
		if(transform.rigidbody.angularVelocity.sqrMagnitude < speed * speed)
		{
			// The impulse grows linearly. With acceleration 0.5, mass 2 and a 0.02 s step,
			// multiply rises by 0.02 each step, giving impulses of 0.02, 0.04, 0.06 and so on.
			multiply += acceleration * Time.deltaTime * transform.rigidbody.mass;
			// Torque is about -z by default; CounterClockwise switches it to +z.
			Vector3 f = Vector3.back * multiply;
			if(gearDirection == RotatingGearDirection.CounterClockwise){
				f = Vector3.forward * multiply;
			}
			transform.rigidbody.AddTorque(f, ForceMode.Impulse);
			
		}else {
			reachedMaxVelocity = true;
			// Caps the spin at length speed; FixedUpdate then reapplies this every step.
			maxAngular = transform.rigidbody.angularVelocity.normalized * speed;
		}
		
	}

	void FixedUpdate () {

		// reachedMaxVelocity is never cleared, so after the first spin-up a retrigger pins the
		// stored velocity at once. In GEAR_WAITING no torque or velocity is applied and the gear
		// coasts under physics.
		if(gearState == GEAR_ROTATING)
		{
			if(!reachedMaxVelocity){
				GearRotate();
			}else {
				transform.rigidbody.angularVelocity = maxAngular;
			}
			
		}

		// brakeBird is set on collision enter. It is cleared on exit, or at once when the hit
		// collider is listed in ThisPlatformNotBrakeBird.
		if(brakeBird)
		{
			// The extra brake scales with the bird's current dynamicWheelTorque. Once the bird's
			// speed drops to 0.01 or below, the extra brake is reset to 0.
			if(PlayerBirdScript.Instance.rigidbody.velocity.magnitude > 0.01f)
			{
				PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().extraBrakeTorque = brakeTorque * PlayerBirdScript.Instance.GetComponent<PlayerBirdScript>().dynamicWheelTorque;
			}else {
				PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().extraBrakeTorque = 0f;	
			}
		}
	}
	
	/// <summary>
	/// Called by trigger areas when the bird enters. It makes the body dynamic with gravity off and
	/// restarts the torque ramp from zero.
	/// </summary>
	public void BirdTriggerThis(Collider c){

		ForceToLayer();

		Rigidbody r = transform.rigidbody;
		
		r.useGravity = false;
		r.isKinematic = false;
		multiply = 0f;
		
		gearState = GEAR_ROTATING;
	}

	/// <summary>
	/// Gravity stays off and the body stays non-kinematic, so the gear keeps turning freely after
	/// the bird leaves.
	/// </summary>
	public void BirdUnTriggerThis(Collider c)
	{
		Rigidbody r = transform.rigidbody;
		r.isKinematic = false;
		
		gearState = GEAR_WAITING;
	}

	void OnCollisionStay(Collision c){

		Vector3 pos = Vector3.zero;

		// Each pass overwrites pos, so the last contact's closest point wins. With no contacts,
		// pos stays zero.
		foreach(ContactPoint thisContact in c.contacts)
		{
			pos = thisContact.thisCollider.ClosestPointOnBounds(c.transform.position);
		}

		bWheels.birdRotatingInsideThisContactPosition = pos;

	}

	void OnCollisionEnter(Collision c)
	{

		// Neither enter nor exit checks the other object's layer. collided blocks repeated enters
		// until any OnCollisionExit clears it.
		if(collided) return;

		collided = true;
		bWheels.birdRotatingInsideThis = gameObject;
		bWheels.extraBrakeTorque = 0f;
		brakeBird = true;
		
		GameObject hit = null;
		Vector3 pos = Vector3.zero;

		foreach(ContactPoint thisContact in c.contacts)
		{
			// After the loop, hit is this gear's collider from the last contact.
			hit = thisContact.thisCollider.gameObject;
			pos = thisContact.thisCollider.ClosestPointOnBounds(c.transform.position);
		}

		bWheels.birdRotatingInsideThisContactPosition = pos;


		foreach(GameObject g in ThisPlatformNotBrakeBird)
		{
			if(hit != null && g == hit)
			{
				brakeBird = false;
				break;
			}
		}

		// Every wheel in newWheels gets forward and sideways stiffness set to stiffness.
		// WheelFrictionCurve is a struct, so it is edited as a copy and assigned back.
		GameObject[] childs = PlayerBirdScript.Instance.newWheels;

		foreach(GameObject g in childs)
		{
			WheelFrictionCurve frictionForward = g.GetComponent<WheelCollider>().forwardFriction;
			WheelFrictionCurve frictionSide = g.GetComponent<WheelCollider>().sidewaysFriction;
			
			frictionForward.stiffness = frictionSide.stiffness = stiffness;
			g.GetComponent<WheelCollider>().forwardFriction = frictionForward;
			g.GetComponent<WheelCollider>().sidewaysFriction = frictionSide;

		}
		
	}

	void OnCollisionExit(Collision c)
	{
		// An exit resets everything: braking off, the shared gear reference and contact point
		// cleared, and wheel stiffness restored to 1.
		collided = false;
		brakeBird = false;
		GameObject[] childs = PlayerBirdScript.Instance.newWheels;
		bWheels.birdRotatingInsideThis = null;
		bWheels.extraBrakeTorque = 0f;
		bWheels.birdRotatingInsideThisContactPosition = Vector3.zero;
		foreach(GameObject g in childs)
		{
			WheelFrictionCurve frictionForward = g.GetComponent<WheelCollider>().forwardFriction;
			WheelFrictionCurve frictionSide = g.GetComponent<WheelCollider>().sidewaysFriction;
			
			frictionSide.stiffness = frictionForward.stiffness = 1f;
			g.GetComponent<WheelCollider>().forwardFriction = frictionForward;
			g.GetComponent<WheelCollider>().sidewaysFriction = frictionSide;
			
		}
	}

}
