// Stand-in for UnityEngine: touches, keys and mouse as plain state that the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		public static Touch[] touches { get; set; }
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; set; }

		static Input() { ResetState(); }

		// Key names as in Input.GetKey(string): "a", "1", "space"...; mouse buttons are "mouse 0", "mouse 1"...
		static string Name(KeyCode key)
		{
			string s = key.ToString();
			return s.StartsWith("Alpha") ? s.Substring(5) : s.ToLowerInvariant();
		}

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(Name(key)); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }

		// For the host and tests: press or release; the Down/Up state lasts until the end of the next frame.
		public static void SetKey(string name, bool pressed)
		{
			if (pressed == held.Contains(name)) return;
			if (pressed) { held.Add(name); down.Add(name); }
			else { held.Remove(name); up.Add(name); }
		}
		public static void SetKey(KeyCode key, bool pressed) { SetKey(Name(key), pressed); }
		public static void SetMouseButton(int button, bool pressed) { SetKey("mouse " + button, pressed); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void ResetState()
		{
			held.Clear();
			EndFrame();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
