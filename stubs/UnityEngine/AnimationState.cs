// Stand-in for UnityEngine: one clip's playback in an Animation. Its time runs from the loop's Time.time
// while it plays (no per-frame tick): a Once clip stops and rewinds when its time passes the end (or 0 when
// the speed is negative); Loop, PingPong and ClampForever clips play until stopped.
namespace UnityEngine
{
	public class AnimationState
	{
		internal Animation owner;
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float weight;
		public int layer;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;
		bool playing;
		float baseTime;
		float startTime;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = owner.wrapMode;
		}

		internal AnimationState CopyFor(Animation newOwner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			return s;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
			}
		}

		// The time by the clock, before any end is applied; a state queued for later holds until its start.
		float RunningTime { get { return baseTime + System.Math.Max(0f, Time.time - startTime) * speed; } }

		// Stops a Once state whose time has run past its end.
		void Settle()
		{
			if (!playing || EffectiveWrap != WrapMode.Once) return;
			float t = RunningTime;
			if (speed >= 0f ? t >= length : t <= 0f)
			{
				playing = false;
				baseTime = 0f;
			}
		}

		internal bool Playing { get { Settle(); return playing; } }

		public bool enabled
		{
			get { return Playing; }
			set
			{
				Settle();
				if (value == playing) return;
				if (value) startTime = Time.time; else baseTime = RunningTime;
				playing = value;
			}
		}

		public float time
		{
			get { Settle(); return playing ? RunningTime : baseTime; }
			set { baseTime = value; startTime = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Stop()
		{
			playing = false;
			baseTime = 0f;
		}

		// Starts (or holds for delay seconds, then starts) from the current time without rewinding.
		internal void Begin(float delay)
		{
			if (Playing) return;
			baseTime = time;
			startTime = Time.time + delay;
			playing = true;
		}
	}
}
