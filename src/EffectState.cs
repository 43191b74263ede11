using UnityEngine;

/// <summary>
/// Effects on the player bird that other scripts check.
/// </summary>
public static class EffectState
{
	/// <summary>
	/// While true, snowball hits do not knock the bird back.
	/// </summary>
	public static bool isNitroTrailActive;
}
