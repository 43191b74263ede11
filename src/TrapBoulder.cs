/*
 * Runs a one-shot boulder trap. Start moves the three trigger lists under this object, and the
 * public trigger handlers drive it: OnTriggerShake starts a light camera shake, OnTriggerActive
 * launches the boulder once, and OnTriggerStop zeroes the ConstantForce that launch added. Once
 * launched, FixedUpdate counts time and destroys the whole trap after boulderLifeTime. It also
 * caps the boulder's speed on every step. Both shake coroutines read the camera's total shake and
 * the shared strongShake flag. Once a strong shake has begun, later light shakes are skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapBoulder : MonoBehaviour
{
	/// <summary>
	/// All three lists are reparented in Start. Only the triggerActive objects are disabled at
	/// launch.
	/// </summary>
	public List<Transform> triggerActive = new List<Transform>();
	public List<Transform> triggerShake = new List<Transform>();
	public List<Transform> triggerStop = new List<Transform>();
	bool boulderActive;
    public GameObject boulder;

    public Vector3 startImpulse;
    public Vector3 rotationImpulse;
    public Vector3 acceleration;
    public Vector3 torque;

    public float maxSpeed;

    public Vector3 lastVelocity;

    /// <summary>
    /// A negative value turns off the timed destroy. The counter only advances after launch.
    /// </summary>
    public float boulderLifeTime = -1.0f;
	bool strongShake;
	float counter =0.0f;
	public float howLongShakingLight = 0.5f;
	public float lightShakingForce = 0.15f;

	public float howLongShakingStrong = 0.5f;
	public float strongShakingForce = 0.5f;
    void Start(){
		boulderActive=false;
		strongShake =false;
			// Reparenting makes the trigger objects move with this object and get destroyed along
			// with it.
			foreach(Transform tTransform in triggerActive){
				tTransform.parent = transform;
			}
			foreach(Transform tTransform in triggerShake){
				tTransform.parent = transform;
			}
			foreach(Transform tTransform in triggerStop){
				tTransform.parent = transform;
			}
		// The static event is unsubscribed in OnDestroy, so it never calls a destroyed instance.
		EnvironmentManager.EnvModeChange += OnEnvModeChange;
    }

	void OnDestroy(){
		EnvironmentManager.EnvModeChange -= OnEnvModeChange;
	}

	void OnEnvModeChange(string envMode){
	}
	
	IEnumerator shakeCamera()
	{
		TCameraSpecialRulesObject cameraShakeSpecialRules = new TCameraSpecialRulesObject (1,lightShakingForce,null, 0);
		bool lightAdded = false;
		// lightAdded records whether this run added its rule. The removal after the wait depends
		// on it.
		if( !strongShake && (TCamera.Instance.getSpecialRulesTotalCameraShake () == 0)){
			TCamera.Instance.addSpecialRules(cameraShakeSpecialRules);
			lightAdded = true;
		}
		yield return new WaitForSeconds (howLongShakingLight);
		// The light rules are removed whenever this coroutine added them.
		if(lightAdded){
			TCamera.Instance.removeSpecialRules(cameraShakeSpecialRules);
		}

	}

	IEnumerator StrongCameraShake()
	{
		// strongShake is never cleared, so it stays set for the rest of this object's life.
		strongShake=true;
	
		TCameraSpecialRulesObject cameraShakeSpecialRules = new TCameraSpecialRulesObject (1,strongShakingForce,null, 0);

		if(TCamera.Instance.getSpecialRulesTotalCameraShake () == 0){

			TCamera.Instance.addSpecialRules(cameraShakeSpecialRules);	
		}
		yield return new WaitForSeconds (howLongShakingStrong);
		TCamera.Instance.removeSpecialRules(cameraShakeSpecialRules);
		
	}

	public void RemoveCamera(){
		TCameraSpecialRulesObject cameraShakeSpecialRules = new TCameraSpecialRulesObject (1,lightShakingForce,null, 0);
		TCamera.Instance.removeSpecialRules(cameraShakeSpecialRules);
	}
	public void OnTriggerShake(Collider other){
		if(other.gameObject.layer == 11){
		StartCoroutine("shakeCamera");	
		}
		
	}
	
	public void OnTriggerActive(Collider other){
        if(!boulderActive && other.gameObject.layer == 11)
        {
			if(!boulderActive){
				StartCoroutine("StrongCameraShake");
			}

            MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.BoulderLaunch, transform);
            boulderActive = true;
			foreach(Transform tTransform in triggerActive){
				tTransform.gameObject.SetActive(false);
			}

            // Forces and torques have no effect on a kinematic rigidbody, so this must come before
            // the impulses.
            boulder.rigidbody.isKinematic = false;
		
            boulder.SetActive(true);
            boulder.rigidbody.AddForce(startImpulse, ForceMode.Impulse);
            boulder.rigidbody.AddTorque(rotationImpulse,ForceMode.Impulse);
			// Launch runs only once, because boulderActive stays true until the lifetime destroy.
			// OnTriggerStop finds this component with GetComponent.
			ConstantForce tConstantForce= boulder.AddComponent<ConstantForce>();
			tConstantForce.force = acceleration;
			tConstantForce.torque = torque;
            EnvironmentManager.SetEnvMode("chase");
        }
    }
	
	public void OnTriggerStop(Collider other){
		// This needs a prior launch, so the ConstantForce fetched below exists.
		if(boulderActive && other.gameObject.layer == 28){
			ConstantForce dC = boulder.GetComponent<ConstantForce>();
			dC.force =Vector3.zero;
			dC.torque = Vector3.zero;
		}
		
	}

	void FixedUpdate () {
        if (boulderActive)
        {
			// Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step and a
			// boulderLifeTime of 3, the trap is destroyed after about 150 steps.
			counter += Time.deltaTime;
			if(boulderLifeTime >= 0 && counter > boulderLifeTime){
				boulderActive = false;
				Destroy(this.gameObject);
			}

        }

		lastVelocity = transform.rigidbody.velocity;

        // Comparing squared values avoids a square root. For example, with maxSpeed 10 and
        // velocity (12,0,5), the squared magnitude of 169 exceeds 100. The velocity is rescaled to
        // length 10 in the same direction, about (9.23,0,3.85).
        if (boulder.rigidbody.velocity.sqrMagnitude > maxSpeed * maxSpeed)
        {
            boulder.rigidbody.velocity = boulder.rigidbody.velocity.normalized * maxSpeed;
        }
    }
}
