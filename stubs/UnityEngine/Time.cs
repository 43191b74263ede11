// Stand-in for UnityEngine: the clock of the Engine loop: each frame is 1/60 s, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double now, fixedNow, realNow;
		static float frameDelta = Frame, scale = 1f, fixedDelta = Frame;

		// Inside FixedUpdate, time and deltaTime are the fixed ones, as in Unity.
		public static float time { get { return (float)(Engine.inFixed ? fixedNow : now); } }
		public static float deltaTime { get { return Engine.inFixed ? fixedDelta : frameDelta; } }
		public static float fixedTime { get { return (float)fixedNow; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value > 0f ? value : Frame; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static float unscaledDeltaTime { get { return Frame; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			frameDelta = Frame * scale;
			now += frameDelta;
			realNow += Frame;
		}

		internal static void ResetState()
		{
			now = fixedNow = realNow = 0;
			frameDelta = fixedDelta = Frame;
			scale = 1f;
			frameCount = 0;
		}
	}
}
