// Stand-in for UnityEngine: the base of scripts: coroutines and invokes run by the Engine loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Scripts are made by AddComponent or Instantiate only, as in Unity.
		public MonoBehaviour()
		{
			// Unity only logs a warning for a MonoBehaviour made with new and still creates an
			// unattached object, whereas this stub throws.
			if (!Engine.creating) throw new InvalidOperationException(GetType().Name + " is a MonoBehaviour: create it with AddComponent, not new.");
			Engine.creating = false;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messages.Invoke(this, methodName, value, value != null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartRoutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, c => c.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopRoutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopRoutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopRoutines(this, c => c.invoke == null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.StopRoutines(this, c => c.invoke != null); }
		public void CancelInvoke(string methodName) { Engine.StopRoutines(this, c => c.invoke == methodName); }
		public bool IsInvoking() { return Engine.HasRoutine(this, c => c.invoke != null); }
		public bool IsInvoking(string methodName) { return Engine.HasRoutine(this, c => c.invoke == methodName); }
	}
}
