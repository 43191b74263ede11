// Stand-in for UnityEngine: which other animations Animation.Play stops.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
