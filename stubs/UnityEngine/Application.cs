// Stand-in for UnityEngine: the application: level loads through Engine.Scenes, log callbacks, paths and settings.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static readonly List<LogCallback> logCallbacks = new List<LogCallback>();

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get { return Engine.pendingLoads.Count > 0; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		static Application() { ResetState(); }

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
		// As in Unity, an additive load takes effect at the end of the frame (here: at the start of the next step).
		public static void LoadLevelAdditive(string name) { LoadLater(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLater(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadLater(name, true); }
		static AsyncOperation LoadLater(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.scene = name;
			op.additive = additive;
			Engine.pendingLoads.Add(op);
			return op;
		}

		// Every Debug.Log* line goes to each registered handler; null removes them all.
		public static void RegisterLogCallback(LogCallback handler)
		{
			lock (logCallbacks)
			{
				if (handler == null) logCallbacks.Clear();
				else if (!logCallbacks.Contains(handler)) logCallbacks.Add(handler);
			}
		}

		// Nothing leaves the machine: the URL is recorded in Engine.OpenedUrls.
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
		public static void Quit() { Engine.Quit(); }

		internal static void ResetState()
		{
			loadedLevelName = "";
			loadedLevel = -1;
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.Normal;
			lock (logCallbacks) logCallbacks.Clear();
		}
	}
}
