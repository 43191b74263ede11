using UnityEngine;

/// <summary>
/// A tower that sinks by lowerDistance over lowerSeconds, once, when the bird enters one of the
/// MovingTowerTriggerScript triggers under it.
/// </summary>
public class MovingTowerScript : MonoBehaviour
{
	public float lowerDistance = 5f;
	public float lowerSeconds = 2f;

	private Vector3 startPosition;
	private float progress = -1f; // below zero until triggered

	void Start()
	{
		foreach (MovingTowerTriggerScript trigger in GetComponentsInChildren<MovingTowerTriggerScript>(true)) {
			trigger.lowerTower = this;
		}
	}

	public void BirdTriggerThis(Collider c)
	{
		if (progress >= 0f) return;
		startPosition = transform.localPosition;
		progress = 0f;
	}

	void FixedUpdate()
	{
		if (progress < 0f || progress >= 1f) return;
		progress = Mathf.Min(1f, progress + Time.deltaTime / lowerSeconds);
		transform.localPosition = startPosition + Vector3.down * lowerDistance * progress;
	}
}
