// Stand-in for UnityEngine: the host loop that does what the Unity player does (no script calls it; the host and the tests do).
//
// Step(frames) runs whole frames: Time moves by 1/60 s (scaled by Time.timeScale), then pending async level loads,
// Start of new scripts, the fixed steps due (FixedUpdate, Rigidbody.StepAll, WaitForFixedUpdate coroutines),
// Update, coroutines and invokes, LateUpdate, WaitForEndOfFrame coroutines, and last the destroys that are due.
// Time.fixedDeltaTime starts at 1/60 s, so at timeScale 1 each frame runs one fixed step.
//
// Reset() clears all objects (they then compare equal to null), coroutines, PlayerPrefs, Time, Input, Screen,
// Application, Scenes and Resources; then it calls by reflection every `static void ResetStandIn()` method
// (any access level, no parameters) declared on any type of the Stubs assembly, so that each stand-in with
// static state (physics, NGUI, MasterAudio, Parse...) resets itself.
//
// Scenes maps a level name to the code that builds its objects (Application.LoadLevel* runs it).
// Resources maps a Resources.Load path to its prefab. A registered prefab is an asset: its scripts get no
// Awake, Start or Update and Find does not see it (add its components after registering it, so that
// they get no Awake either); Instantiate makes live copies of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static List<MethodInfo> resetters;
		static int tick;
		[ThreadStatic] internal static bool creating;
		internal static bool inFixed;

		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++)
			{
				Time.Advance();
				foreach (AsyncOperation op in pendingLoads.ToArray())
				{
					pendingLoads.Remove(op);
					LoadScene(op.scene, op.additive);
					op.done = true;
				}
				RunStarts();
				while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
				{
					Time.fixedNow += Time.fixedDeltaTime;
					inFixed = true;
					try
					{
						CallAll("FixedUpdate");
						Rigidbody.StepAll(Time.fixedDeltaTime);
						RunRoutines(typeof(WaitForFixedUpdate));
					}
					finally { inFixed = false; }
				}
				RunStarts();
				CallAll("Update");
				RunRoutines(null);
				RunInvokes();
				CallAll("LateUpdate");
				RunRoutines(typeof(WaitForEndOfFrame));
				RunDestroys();
				routines.RemoveAll(c => c.done);
				Input.EndFrame();
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			pendingLoads.Clear();
			Scenes.Clear();
			Resources.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			inFixed = false;
			PlayerPrefs.DeleteAll();
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			Application.ResetState();
			UnityEngine.Resources.ResetState();
			foreach (MethodInfo m in Resetters()) m.Invoke(null, null);
		}

		static List<MethodInfo> Resetters()
		{
			if (resetters != null) return resetters;
			List<MethodInfo> found = new List<MethodInfo>();
			Type[] types;
			try { types = typeof(Engine).Assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type t in types)
			{
				if (t == null || t.ContainsGenericParameters) continue;
				MethodInfo m = t.GetMethod("ResetStandIn", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null && m.ReturnType == typeof(void)) found.Add(m);
			}
			return resetters = found;
		}

		// Sends OnApplicationPause(paused) to every live script, as when the app goes to and back from the background.
		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

		internal static void Quit()
		{
			QuitRequested = true;
			SendToAll("OnApplicationQuit", null);
		}

		// A prefab registered in Resources (or a Resources placeholder), children included.
		internal static bool IsAsset(GameObject g)
		{
			GameObject root = g.transform.root.gameObject;
			if (root.asset) return true;
			foreach (Object o in Resources.Values)
			{
				GameObject p = o is Component ? ((Component)o).go : o as GameObject;
				if (ReferenceEquals(p, root)) return true;
			}
			return false;
		}

		internal static Component Create(Type type)
		{
			creating = true;
			try { return (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { creating = false; }
		}

		// A component whose object is (or becomes) active: Awake once, then OnEnable when enabled.
		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		internal static void Activation(GameObject g, bool on)
		{
			if (IsAsset(g)) return;
			foreach (Component c in g.components.ToArray())
			{
				if (c.destroyed) continue;
				if (on) { Wake(c); continue; }
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.enabled && mb.awoken) Messages.Call(mb, "OnDisable");
				StopRoutines(mb, r => r.invoke == null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.go == null || !mb.go.activeInHierarchy || IsAsset(mb.go)) return;
			if (!mb.awoken) Wake(mb);
			else Messages.Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		// The live scripts, in object order; `started` ones only for the update messages.
		static List<MonoBehaviour> Live(bool startedOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy || IsAsset(g)) continue;
				foreach (Component c in g.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.awoken && (!startedOnly || mb.started)) list.Add(mb);
				}
			}
			return list;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Live(false))
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in Live(true)) if (Runs(mb)) Messages.Call(mb, message);
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in Live(false)) if (!mb.destroyed && mb.go.activeInHierarchy) Messages.Call(mb, message, arg, arg != null);
		}

		// Application.LoadLevel*: a full load first destroys every root object not kept by DontDestroyOnLoad.
		internal static void LoadScene(string name, bool additive)
		{
			if (!additive)
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent == null && !g.keep && !IsAsset(g)) DestroyNow(g);
			int index = new List<string>(Scenes.Keys).IndexOf(name);
			// As in Unity, an additive load leaves the loaded level's name and index as they were.
			if (!additive)
			{
				Application.loadedLevelName = name;
				Application.loadedLevel = index;
			}
			Action build;
			if (Scenes.TryGetValue(name, out build) && build != null) build();
			SendToAll("OnLevelWasLoaded", index);
		}

		internal static void QueueDestroy(Object obj, float delay) { doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + delay)); }

		static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= Time.now + 1e-6);
				if (due.Count == 0) return;
				doomed.RemoveAll(d => d.Value <= Time.now + 1e-6);
				foreach (KeyValuePair<Object, double> d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform) g = comp.go;
			else if (comp != null)
			{
				if (comp.go != null)
				{
					Retire(comp);
					comp.go.components.Remove(comp);
				}
				comp.destroyed = true;
				return;
			}
			if (g == null)
			{
				obj.destroyed = true;
				return;
			}
			List<GameObject> tree = g.Tree(false);
			foreach (GameObject o in tree)
				foreach (Component c in o.components.ToArray()) Retire(c);
			foreach (GameObject o in tree)
			{
				foreach (Component c in o.components) c.destroyed = true;
				o.destroyed = true;
				objects.Remove(o);
			}
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
		}

		// OnDisable (when it was on), OnDestroy (when it had woken), and its coroutines and invokes end.
		static void Retire(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (mb.awoken && mb.enabled && mb.go.activeInHierarchy) Messages.Call(mb, "OnDisable");
			if (mb.awoken) Messages.Call(mb, "OnDestroy");
			StopRoutines(mb, r => true);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, method);
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			Coroutine c = new Coroutine(owner, null, null);
			c.invoke = method;
			c.until = Time.now + time;
			c.rate = rate;
			routines.Add(c);
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in routines) if (c.owner == (object)owner && which(c)) c.done = true;
		}

		internal static bool HasRoutine(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in routines) if (!c.done && c.owner == (object)owner && which(c)) return true;
			return false;
		}

		// Runs the coroutine up to its next wait; a yielded IEnumerator runs nested, at once.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.wait = y;
				c.frame = Time.frameCount;
				c.tick = tick;
				if (y is WaitForSeconds) c.until = Time.now + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		// phase: typeof(WaitForFixedUpdate), typeof(WaitForEndOfFrame), or null for the frame's coroutines.
		static void RunRoutines(Type phase)
		{
			int start = ++tick;
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.invoke != null) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				object w = c.wait;
				bool ready;
				if (phase != null) ready = w != null && w.GetType() == phase && c.tick < start;
				else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || Time.frameCount <= c.frame) ready = false;
				else if (w is WaitForSeconds) ready = Time.now + 1e-6 >= c.until;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = true;
				if (ready) Advance(c);
			}
		}

		static void RunInvokes()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.invoke == null) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (Time.now + 1e-6 < c.until) continue;
				if (c.rate > 0f) c.until += c.rate;
				else c.done = true;
				Messages.Call(c.owner, c.invoke);
			}
		}
	}
}
