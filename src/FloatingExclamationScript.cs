using UnityEngine;

/// <summary>
/// An exclamation mark that pops up where it was started (growing to full size over popSeconds),
/// rises riseAmount if asked to, and removes itself after lifeSeconds.
/// </summary>
public class FloatingExclamationScript : MonoBehaviour
{
	public float lifeSeconds = 1.5f;
	public float popSeconds = 0.2f;
	public float riseAmount = 2f;

	private Vector3 startPosition;
	private Vector3 fullScale;
	private bool rise;
	private float age = -1f;

	public void start(Vector3 position, bool rise)
	{
		startPosition = position;
		this.rise = rise;
		fullScale = transform.localScale;
		age = 0f;
		transform.position = position;
		transform.localScale = Vector3.zero;
	}

	void Update()
	{
		if (age < 0f) return;
		age += Time.deltaTime;
		transform.localScale = fullScale * Mathf.Clamp01(age / popSeconds);
		transform.position = startPosition + (rise ? Vector3.up * riseAmount * Mathf.Clamp01(age / lifeSeconds) : Vector3.zero);
		if (age >= lifeSeconds) {
			age = -1f;
			Destroy(gameObject);
		}
	}
}
