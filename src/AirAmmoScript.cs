using UnityEngine;

/// <summary>
/// The penguin cannon's ice ammo. It spins in the barrel (when rotatingAmmo) until SetState(1)
/// shoots it from cannonBarrelPosition; the cannon's force then flies it. Hitting the bird
/// freezes it and makes the penguin laugh; hitting anything solid, or flying extraLifeSeconds
/// past TimeWhenAmmoReachBird, ends it (through the cannon's deleteAmmos when
/// destroyAmmoImmediately, else after destroyDelay).
/// </summary>
public class AirAmmoScript : MonoBehaviour
{
	public const int STATE_IN_BARREL = 0;
	public const int STATE_SHOT = 1;

	public float rotateSpeed = 360f;
	public float extraLifeSeconds = 2f;
	public float destroyDelay = 1f;

	[HideInInspector] public bool shooted;
	[HideInInspector] public Vector3 cannonBarrelPosition;
	[HideInInspector] public float TimeWhenAmmoReachBird;
	[HideInInspector] public bool rotatingAmmo;
	[HideInInspector] public bool destroyAmmoImmediately;
	[HideInInspector] public Transform cannon;
	[HideInInspector] public FreezeParams freezeParams;

	private float shotTime;
	private bool ended;
	private bool fired;

	// The cannon gives its force to the ammo it has just fired and not yet marked shooted, so
	// shooted is set on the next update.
	public void SetState(int state)
	{
		if (state != STATE_SHOT || fired) return;
		fired = true;
		shotTime = Time.time;
		transform.position = cannonBarrelPosition;
	}

	void Update()
	{
		if (ended) return;
		if (fired) shooted = true;
		if (rotatingAmmo) transform.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
		if (shooted && Time.time > shotTime + TimeWhenAmmoReachBird + extraLifeSeconds) end();
	}

	void OnTriggerEnter(Collider c)
	{
		// Of the triggers, only the bird stops the ammo.
		if (c.transform.root.gameObject.layer == 11) hit(c.transform);
	}

	void OnCollisionEnter(Collision c)
	{
		hit(c.collider.transform);
	}

	void hit(Transform other)
	{
		if (!shooted || ended || isPartOfCannon(other)) return;
		if (other.root.gameObject.layer == 11 && PlayerBirdScript.Instance != null) {
			if (freezeParams != null) PlayerBirdScript.Instance.freeze(freezeParams);
			PenguinCannonScript penguin = cannon != null ? cannon.GetComponent<PenguinCannonScript>() : null;
			if (penguin != null) penguin.laughing();
		}
		end();
	}

	bool isPartOfCannon(Transform t)
	{
		for (; t != null; t = t.parent) {
			if (t == cannon) return true;
		}
		return false;
	}

	void end()
	{
		ended = true;
		PenguinCannonScript penguin = cannon != null ? cannon.GetComponent<PenguinCannonScript>() : null;
		if (destroyAmmoImmediately && penguin != null) {
			penguin.deleteAmmos(gameObject);
		} else {
			Destroy(gameObject, destroyAmmoImmediately ? 0f : destroyDelay);
		}
	}
}
