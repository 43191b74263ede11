// Stand-in for Everyplay: recording is state only (nothing is captured); every call goes to Everyplay.Sent (its name, and for SetMetadata "SetMetadata key=value") and to Debug.Log; nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

public class Everyplay : MonoBehaviour
{
	public static readonly List<string> Sent = new List<string>();

	static bool recording;

	static void ResetStandIn()
	{
		Sent.Clear();
		recording = false;
	}

	static void Record(string call)
	{
		Sent.Add(call);
		Debug.Log("[Everyplay] " + call);
	}

	public static bool IsSupported()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return recording;
	}

	public static void StartRecording()
	{
		recording = true;
		Record("StartRecording");
	}

	public static void StopRecording()
	{
		recording = false;
		Record("StopRecording");
	}

	public static void SetMetadata(string key, object val)
	{
		Record("SetMetadata " + key + "=" + val);
	}

	public static void PlayLastRecording()
	{
		Record("PlayLastRecording");
	}
}
