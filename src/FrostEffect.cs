using UnityEngine;

/// <summary>
/// The main camera's frost overlay while the bird is frozen: enabling it frosts the view at once,
/// Disabling thaws it over fadeOutSeconds and then switches it off.
/// </summary>
public class FrostEffect : MonoBehaviour
{
	public float fadeOutSeconds = 0.5f;
	[HideInInspector] public float frostAmount; // 0 = clear, 1 = fully frosted

	private bool disabling;

	void OnEnable()
	{
		frostAmount = 1f;
		disabling = false;
	}

	public void Disabling()
	{
		disabling = true;
	}

	void Update()
	{
		if (!disabling) return;
		frostAmount = Mathf.MoveTowards(frostAmount, 0f, Time.deltaTime / fadeOutSeconds);
		if (frostAmount <= 0f) {
			disabling = false;
			enabled = false;
		}
	}
}
