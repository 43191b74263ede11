using UnityEngine;

/// <summary>
/// Rocks the object angle degrees to each side around z with the (unscaled) time while enabled,
/// and sets it straight again when disabled.
/// </summary>
public class WobbleByTime : MonoBehaviour
{
	public float angle = 5f;
	public float speed = 3f;

	private Quaternion baseRotation;

	void OnEnable()
	{
		baseRotation = transform.localRotation;
	}

	void Update()
	{
		transform.localRotation = baseRotation * Quaternion.Euler(0f, 0f, Mathf.Sin(Time.realtimeSinceStartup * speed) * angle);
	}

	void OnDisable()
	{
		transform.localRotation = baseRotation;
	}
}
