using UnityEngine;

/// <summary>
/// The catapult the bird waits in at a level's start. PlayerBirdScript launches the bird from it
/// with launchVelocity, which the medium and large bobopults scale up.
/// </summary>
public class BobopultScript : MonoBehaviour
{
	public Vector3 launchVelocity = new Vector3(14f, 14f, 0f);
	public float mediumPower = 1.15f;
	public float largePower = 1.3f;

	public Vector3 getLaunchVelocity()
	{
		string bobopult = PlayerData.OwnUser.CurrentBobopult;
		if (bobopult == BBProduct.Bobopult.Large) return launchVelocity * largePower;
		if (bobopult == BBProduct.Bobopult.Medium) return launchVelocity * mediumPower;
		return launchVelocity;
	}
}
