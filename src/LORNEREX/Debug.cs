using System.Diagnostics;

namespace LORNEREX
{
	/// <summary>
	/// The debug class (just a mix of the functions, should be used with "using LORNEREX;")
	/// </summary>
	public abstract class Debug
	{
		// Enumeration of the debug categories
		public enum cat {
			LOG,
			GUI,
			INGAMEUI,
			CAMERA,
			SAVEDATA,
			NETWORK,
			ANALYTICS,
			GAME,
			BIRD,
			EDITOR,
			STATE,
			wobblebt,
			Level,
			IngameGUI,
			mainMenu,
			Default,
			Popup,
			IAP,
			General,
			UI,
			Physics,
			cam,
			Camera,
			default_log,
			GEAR_SHOP,
			Shop,
			Data,
			Animation,
			bb_log,
			Networking,
			Log,
			Backend,
			dialog,
			Misc,
			M,
			debug_default,
			actions,
			LEVEL_BIRD,
			Info5,
			INPUT_CONTROL,
			Gear,
			Error,
			ENV
		}

		/// <summary>
		/// Log the specified message, category and lvl
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="message">Message.</param>
		/// <param name="lvl">Lvl.</param>
		/// <param name="context">Context.</param>
		[Conditional("UNITY_EDITOR")]
	    public static void Log(QUAVIRA.debug.cat type, object message, int lvl, UnityEngine.GameObject context)
		{
			// The QUAVIRA enum order must match the LORNEREX one, since both are passed as plain
			// ints.
			QUAVIRA.debug.log ((int)type, message, lvl, context);
		}

		// -----------------------

		/// <summary>
		/// Logs the message at info level in the LOG category
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="category">Category.</param>
	    [Conditional("UNITY_EDITOR")]
		public static void Log(object message, cat category = cat.LOG)
		{
		    LogInfo(message);
		}

		// -----------------------

		/// <summary>
		/// Logs the message at fatal level
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="category">Category.</param>
        [Conditional("UNITY_EDITOR")]
        public static void LogFatal (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 0, context);
		}

		// -----------------------

		/// <summary>
		/// Logs the message at error level
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="category">Category.</param>
		[Conditional("UNITY_EDITOR")]
		public static void LogError (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 1, context);
		}

		// -----------------------

		[Conditional("UNITY_EDITOR")]
		public static void LogWarning (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 2, context);
		}

		// -----------------------

		[Conditional("UNITY_EDITOR")]
		public static void LogInfo (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 5, context);
		}

		// -----------------------

		[Conditional("UNITY_EDITOR")]
		public static void LogDebug (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 8, context);
		}

		// -----------------------

		[Conditional("UNITY_EDITOR")]
		public static void LogTrace (object message, cat category=cat.LOG, UnityEngine.GameObject context=null)
		{
			QUAVIRA.debug.log((int)category, message, 9, context);
		}
	}

}
