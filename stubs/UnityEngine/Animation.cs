// Stand-in for UnityEngine: legacy animation as state. Its clips' states play for their length on the loop's
// clock (see AnimationState); nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		WrapMode m_WrapMode;
		List<AnimationState> m_States = new List<AnimationState>();
		int statesOf;

		// The states belong to one component: a copy made by Instantiate takes copies of them on first use.
		List<AnimationState> States
		{
			get
			{
				if (statesOf != GetInstanceID())
				{
					List<AnimationState> own = new List<AnimationState>();
					foreach (AnimationState s in m_States) own.Add(s.CopyFor(this));
					m_States = own;
					statesOf = GetInstanceID();
				}
				return m_States;
			}
		}

		// Also sets it on every state, as in Unity.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState s in States) s.wrapMode = value;
			}
		}

		public AnimationState this[string name] { get { return Find(name); } }

		AnimationState Find(string name)
		{
			foreach (AnimationState s in States)
				if (s.name == name) return s;
			if (clip != null && clip.name == name)
			{
				AddClip(clip, name);
				return Find(name);
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.Playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.Playing;
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }

		// Stops the others (of its layer, or all), then plays the state from where it stands.
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Stop();
			state.weight = 1f;
			state.Begin(0f);
			return true;
		}

		// The fade is not simulated: the others stop at once.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		// The fade is not simulated: the weight is set at once; a weight of 0 pauses the state.
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = Find(animation);
			if (state == null) return;
			state.weight = targetWeight;
			if (targetWeight > 0f) state.Begin(0f); else state.enabled = false;
		}

		// Plays once the states of its layer that are playing now have ended (never if one of them loops).
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null) return null;
			float delay = 0f;
			foreach (AnimationState s in States)
			{
				if (s == state || s.layer != state.layer || !s.Playing) continue;
				if (s.EffectiveWrap != WrapMode.Once || s.speed == 0f) return state;
				float left = s.speed > 0f ? (s.length - s.time) / s.speed : s.time / -s.speed;
				delay = System.Math.Max(delay, left);
			}
			state.weight = 1f;
			state.Begin(delay);
			return state;
		}

		public void Stop() { foreach (AnimationState s in States) s.Stop(); }
		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.Stop();
		}

		public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.time = 0f;
		}

		// Nothing is posed here.
		public void Sample() { }
	}
}
