// Stand-in for UnityEngine: the priority of background loading (kept, no effect).
namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2,
		High = 4
	}
}
