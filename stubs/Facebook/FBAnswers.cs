// Stand-in for the Facebook SDK: its answers come on the next frame of the loop, from this object's Update (one is made, kept across levels), as the SDK answers after its dialog through its own object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FBAnswers : MonoBehaviour
{
	static FBAnswers instance;
	static readonly List<Action> pending = new List<Action>();

	static void ResetStandIn()
	{
		instance = null;
		pending.Clear();
	}

	internal static void Post(Action answer)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("UnityFacebookSDKPlugin");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<FBAnswers>();
		}
		pending.Add(answer);
	}

	void Update()
	{
		if (this != instance || pending.Count == 0)
		{
			return;
		}
		List<Action> now = new List<Action>(pending);
		pending.Clear();
		foreach (Action answer in now)
		{
			answer();
		}
	}
}
