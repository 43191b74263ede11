using UnityEngine;

/// <summary>
/// What lies under the bird, found by a raycast straight down. PlayerBirdScript looks it up once
/// every physics step; a caller passing refresh true looks it up again at once, false reads the
/// last lookup.
/// </summary>
public class CurrentGround
{
	// The ray starts above the bird, so a bird sunk a little into the ground still finds it.
	const float RAY_START_ABOVE = 1f;
	const float MAX_DISTANCE = 50f;
	// Every layer but Ignore Raycast (2), the bird (11) and 12, which TCamera's rays skip as well.
	const int GROUND_MASK = ~((1 << 2) | (1 << 11) | (1 << 12));

	private Transform bird;
	private RaycastHit hit;
	private bool valid;

	public CurrentGround(Transform bird)
	{
		this.bird = bird;
	}

	public void update()
	{
		valid = false;
		RaycastHit[] hits = Physics.RaycastAll(bird.position + Vector3.up * RAY_START_ABOVE, Vector3.down, MAX_DISTANCE + RAY_START_ABOVE, GROUND_MASK);
		foreach (RaycastHit h in hits) {
			// Triggers (gems, dead zones, the tent) are not ground, nor is the bird itself.
			if (h.collider.isTrigger || isPartOfBird(h.collider.transform)) continue;
			if (!valid || h.distance < hit.distance) {
				hit = h;
				valid = true;
			}
		}
	}

	bool isPartOfBird(Transform t)
	{
		for (; t != null; t = t.parent) {
			if (t == bird) return true;
		}
		return false;
	}

	public bool isGroundValid(bool refresh)
	{
		if (refresh) update();
		return valid;
	}

	public GameObject getGroundObject(bool refresh)
	{
		if (refresh) update();
		return valid ? hit.collider.gameObject : null;
	}

	public Vector3 getGroundPoint(bool refresh)
	{
		if (refresh) update();
		return valid ? hit.point : bird.position;
	}

	/// <summary>
	/// Height of the bird's origin over the ground: below zero when sunk in, infinity when no
	/// ground is within 50 units.
	/// </summary>
	public float getGroundDistance(bool refresh)
	{
		if (refresh) update();
		return valid ? hit.distance - RAY_START_ABOVE : float.PositiveInfinity;
	}

	public Vector3 getGroundNormal()
	{
		return valid ? hit.normal : Vector3.up;
	}
}
