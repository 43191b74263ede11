using UnityEngine;

/// <summary>
/// State shared by all gems, so they turn and shine in step.
/// </summary>
public static class GemRotation
{
	public const float DEGREES_PER_SECOND = 90f;

	/// <summary>
	/// The common turn about the vertical axis, from the level time.
	/// </summary>
	public static Quaternion gemRotation
	{
		get { return Quaternion.Euler(0f, (Time.time * DEGREES_PER_SECOND) % 360f, 0f); }
	}

	/// <summary>
	/// Set by diamondShineUvAnim; the last one to start wins.
	/// </summary>
	public static Material gemShineMaterial;
}
