// Stand-in for UnityEngine: a running coroutine (a stack of nested IEnumerators), also used for pending Invokes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method, invoke;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame, tick;
		internal double until;
		internal float rate;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string method)
		{
			this.owner = owner;
			this.root = root;
			this.method = method;
			if (root != null) stack.Push(root);
		}
	}
}
