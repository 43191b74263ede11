/*
 * An immutable TCameraSpecialRules value built in code. Every constructor chains down to the
 * seven-argument one and fills omitted values with defaults: static distance 0, shake 0, no follow
 * target, follow force 0.5 and both keep flags false.
 */
using UnityEngine;

public class TCameraSpecialRulesObject : TCameraSpecialRules
{
	private readonly float cameraDistance;
	private readonly float staticCameraDistance;
	private readonly float cameraShake;
	private readonly GameObject cameraFollowThis;
	private readonly float cameraFollowForce;

	private readonly bool keepWhenGoal;
	private readonly bool keepWhenDead;


	/// <summary>
	/// A distance-only rule, with nothing followed and nothing kept after goal or death.
	/// </summary>
	public TCameraSpecialRulesObject(float cameraDistance) : this(cameraDistance, 0f, null, 0.5f, false, false)
	{}

	public TCameraSpecialRulesObject(float cameraDistance, bool keepWhenGoal, bool keepWhenDead) : this(cameraDistance, 0f, null, 0.5f, keepWhenGoal, keepWhenDead)
	{}

	/// <summary>
	/// Follows the given object at distance 1 with no shake.
	/// </summary>
	public TCameraSpecialRulesObject(GameObject cameraFollowThis, float cameraFollowForce) : this(1f, 0f, cameraFollowThis, cameraFollowForce, false, false)
	{}

	public TCameraSpecialRulesObject(GameObject cameraFollowThis, float cameraFollowForce, bool keepWhenGoal, bool keepWhenDead) : this(1f, 0f, cameraFollowThis, cameraFollowForce, keepWhenGoal, keepWhenDead)
	{}

	/// <summary>
	/// The second argument is cameraShake, not staticCameraDistance; it routes through the
	/// six-argument form with both keep flags false.
	/// </summary>
	public TCameraSpecialRulesObject(float cameraDistance, float cameraShake, GameObject cameraFollowThis, float cameraFollowForce) : this(cameraDistance, cameraShake, cameraFollowThis, cameraFollowForce, false, false)
	{}

	/// <summary>
	/// Has no static distance parameter, so it passes 0 for it and moves cameraShake to the third
	/// slot of the full constructor.
	/// </summary>
	public TCameraSpecialRulesObject(float cameraDistance, float cameraShake, GameObject cameraFollowThis, float cameraFollowForce, bool keepWhenGoal, bool keepWhenDead) : this(cameraDistance, 0f, cameraShake, cameraFollowThis, cameraFollowForce, keepWhenGoal, keepWhenDead)
	{}

	/// <summary>
	/// Copies each argument into its readonly field, so a rule never changes after construction.
	/// </summary>
	public TCameraSpecialRulesObject(float cameraDistance, float staticCameraDistance, float cameraShake, GameObject cameraFollowThis, float cameraFollowForce, bool keepWhenGoal, bool keepWhenDead)
	{
		this.cameraDistance = cameraDistance;
		this.staticCameraDistance = staticCameraDistance;
		this.cameraShake = cameraShake;
		this.cameraFollowThis = cameraFollowThis;
		this.cameraFollowForce = cameraFollowForce;
		this.keepWhenGoal = keepWhenGoal;
		this.keepWhenDead = keepWhenDead;
	}
		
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
