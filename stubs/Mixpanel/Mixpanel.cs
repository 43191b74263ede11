// Stand-in for Mixpanel: every call goes to Mixpanel.Sent (a line such as "SendEvent Level restarted {"from":"Menu"}") and to Debug.Log; nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

public static class Mixpanel
{
	public static readonly List<string> Sent = new List<string>();

	static void ResetStandIn()
	{
		Sent.Clear();
	}

	static void Record(string call, IDictionary<string, object> properties)
	{
		string line = call + " " + MiniJSON.Json.Serialize(properties ?? new Dictionary<string, object>());
		Sent.Add(line);
		Debug.Log("[Mixpanel] " + line);
	}

	public static void SendEvent(string eventName, IDictionary<string, object> properties = null)
	{
		Record("SendEvent " + eventName, properties);
	}

	public static void PeopleSet(IDictionary<string, object> properties)
	{
		Record("PeopleSet", properties);
	}

	public static void PeopleAdd(IDictionary<string, object> properties)
	{
		Record("PeopleAdd", properties);
	}
}
