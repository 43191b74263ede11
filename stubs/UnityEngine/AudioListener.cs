// Stand-in for UnityEngine: the listener and the global volume and pause, as state.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;

		static void ResetStandIn()
		{
			volume = 1f;
			pause = false;
		}
	}
}
