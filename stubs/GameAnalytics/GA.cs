// Stand-in for GameAnalytics: every event goes to GA.Sent (a line such as "Design Level:Restart 0 (1.0, 2.0, 0.0)") and to Debug.Log; nothing leaves the machine.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
	public static readonly List<string> Sent = new List<string>();
	public static readonly GA_API API = new GA_API();
	public static readonly GA_Settings SettingsGA = new GA_Settings();

	static void ResetStandIn()
	{
		Sent.Clear();
		SettingsGA.CustomArea = "";
	}

	internal static void Record(string line)
	{
		Sent.Add(line);
		Debug.Log("[GA] " + line);
	}

	internal static string Number(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string At(Vector3? position)
	{
		return position.HasValue ? " " + position.Value.ToString() : "";
	}
}
