// Stand-in for UnityEngine: a background load; a level load is done on the next frame of the loop.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool additive, done;

		public bool isDone { get { return done; } }
	}
}
