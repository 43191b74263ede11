using UnityEngine;

/// <summary>
/// A score text that rises moveUpAmount over lifeSeconds from where it was started (keeping its
/// offset to a followed target) and then removes itself.
/// </summary>
public class FloatingScoreScript : MonoBehaviour
{
	public float lifeSeconds = 1.5f;

	private Vector3 startPosition;
	private float moveUpAmount;
	private float age = -1f;
	private Transform followTarget;
	private Vector3 followOffset;

	public void start(Vector3 position, float moveUpAmount)
	{
		startPosition = position;
		this.moveUpAmount = moveUpAmount;
		age = 0f;
		transform.position = position;
	}

	public void startFollow(Transform target)
	{
		followTarget = target;
		followOffset = startPosition - target.position;
	}

	void Update()
	{
		if (age < 0f) return;
		age += Time.deltaTime;
		Vector3 basePosition = followTarget != null ? followTarget.position + followOffset : startPosition;
		transform.position = basePosition + Vector3.up * moveUpAmount * Mathf.Clamp01(age / lifeSeconds);
		if (age >= lifeSeconds) {
			age = -1f;
			Destroy(gameObject);
		}
	}
}
