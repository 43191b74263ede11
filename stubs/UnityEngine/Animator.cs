// Stand-in for UnityEngine: an Animator's parameters and the state last played, as state (no state machine runs).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		// The name of the state last given to Play.
		public string playingState;
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		T Get<T>(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		// A trigger stays set until reset (no state machine consumes it here).
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playingState = stateName; }
	}
}
