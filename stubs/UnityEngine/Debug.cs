// Stand-in for UnityEngine: the log: "[Log|Warning|Error|Exception] message" on standard output and to the log callbacks.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		[ThreadStatic] static bool inCallback;

		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, ""); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, ""); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + type + "] " + text);
			if (inCallback) return; // a handler that logs does not loop
			Application.LogCallback[] handlers;
			lock (Application.logCallbacks) handlers = Application.logCallbacks.ToArray();
			inCallback = true;
			try { foreach (Application.LogCallback h in handlers) h(text, stackTrace, type); }
			finally { inCallback = false; }
		}
	}
}
