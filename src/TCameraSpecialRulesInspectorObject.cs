/*
 * Exposes camera rule values set in the Inspector through the TCameraSpecialRules getters, each
 * returning its field unchanged. TCameraAreaTriggerScript on the same object passes this component
 * to TCamera.
 */
using UnityEngine;

public class TCameraSpecialRulesInspectorObject : MonoBehaviour, TCameraSpecialRules
{
	/// <summary>
	/// The defaults match the shortest TCameraSpecialRulesObject constructors: distance 1, no
	/// static distance or shake, and follow force 0.5.
	/// </summary>
	public float cameraDistance = 1f;
	public float staticCameraDistance = 0f;
	public float cameraShake = 0f;
	public GameObject cameraFollowThis = null;
	public float cameraFollowForce = 0.5f;

	public bool keepWhenGoal = false;	// don't remove the whole rule after level is completed.
	public bool keepWhenDead = false;	// don't remove the whole rule when player dies

	public float getCameraDistance()
	{
		return cameraDistance;
	}

	public float getStaticCameraDistance()
	{
		return staticCameraDistance;
	}

	public float getCameraShake()
	{
		return cameraShake;
	}

	public GameObject getCameraFollowThis()
	{
		return cameraFollowThis;
	}

	public float getCameraFollowForce()
	{
		return cameraFollowForce;
	}

	public bool isKeepWhenGoal()
	{
		return keepWhenGoal;
	}

	public bool isKeepWhenDead()
	{
		return keepWhenDead;
	}
}
