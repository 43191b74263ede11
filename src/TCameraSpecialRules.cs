using UnityEngine;

/// <summary>
/// A rule TCamera applies while it is added: a distance factor (1 = none), a static distance
/// (0 = none), a shake amount, an object to follow and how hard, and whether the rule stays after
/// the goal or the bird's death.
/// </summary>
public interface TCameraSpecialRules
{
	float getCameraDistance();
	float getStaticCameraDistance();
	float getCameraShake();
	GameObject getCameraFollowThis();
	float getCameraFollowForce();
	bool isKeepWhenGoal();
	bool isKeepWhenDead();
}
