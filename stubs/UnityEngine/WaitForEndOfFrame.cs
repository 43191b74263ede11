// Stand-in for UnityEngine: a coroutine wait until the end of the frame, after LateUpdate.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
