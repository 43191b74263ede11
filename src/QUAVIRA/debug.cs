/*
 * Prints log messages to Unity's console, sharing static settings across all callers. The shorter
 * log overloads fill in category 0, level 0 and a null context and end in the four-argument form.
 * When debuggerActive is false, every message is printed plainly with a timestamp and category
 * number. When it is true, messages are filtered by level and category bit, then colored per
 * category and tagged with the context's root object name.
 */
using UnityEngine;

namespace QUAVIRA {
public static class debug
{
	public static bool debuggerActive = false;
	/// <summary>
	/// Messages with a level above this are dropped; with 5, a level-8 message is skipped but level
	/// 2 is printed.
	/// </summary>
	public static int debugLevel = 9;
	/// <summary>
	/// A context whose own name or root name equals this gets colors[0] instead of its category
	/// color.
	/// </summary>
	public static string importantGO = "";
	/// <summary>
	/// Bit n enables category n; a long holds a bit for each category, and all are set by default.
	/// </summary>
	public static long debugFlags = ~0L;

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
	/// Indexed by category number, so entry n belongs to cat value n; both lists have 43 entries.
	/// </summary>
	public static string[] colors = {
		"FF0000",
		"FF9933",
		"669999",
		"52CC29",
		"99CCFF",
		"FFFF00",
		"CC6699",
		"D96EBF",
		"66FFCC",
		"FFFFFF",
		"666699",
		"AC5930",
		"BAC74A",
		"E38B81",
		"99FF99",
		"FF6666",
		"6699FF",
		"CCCC66",
		"CCCCCC",
		"FF99CC",
		"33CCCC",
		"CC9966",
		"9999FF",
		"66CC66",
		"FFCC66",
		"CC66FF",
		"999999",
		"FF9966",
		"66FFFF",
		"CCFF99",
		"FF66CC",
		"B3B3B3",
		"3399FF",
		"E6E6E6",
		"FFB366",
		"9966CC",
		"80CC80",
		"CC8080",
		"A6A6A6",
		"66B3B3",
		"FFD966",
		"B366FF",
		"80B3FF"
	};

	public static void log(object str) {
		log(0, str, 0);
	}

	public static void log(object str, GameObject context) {
		log(0, str, 0, context);
	}

	public static void log(int type, object str) {
		log(type,str,0);
	}

	public static void log(int type, object str, int lvl) {
		log(type, str, lvl, null);
	}

	public static void log(int type, object str, int lvl, GameObject context) {
		if(!debuggerActive) {
			Debug.Log (string.Format("{0:000.000} [{1}]> {2}", Time.realtimeSinceStartup, type, str.ToString()));		// debug.log at least something
		}else{
			if(lvl > debugLevel)
				return;
			// For example, type 3 gives flag 8, which passes only when bit 3 of debugFlags is set.
			long flag = (1L << type);		// skip categories whose flag is not set
			if ((debugFlags & flag) == 0)
				return;
	
			str = str.ToString ();
			string name = " ";
			if(context)
				name +=	context.transform.root.gameObject.name;

			string col = colors[type];
			if(context!=null) {
				if(context.name == importantGO || context.transform.root.gameObject.name == importantGO) 
					col = colors[0];
			}
			string acc = "\t";
			acc += "-{" + lvl + "} "; 
			cat catgory = (cat)type;
			string c = catgory.ToString();
			// With a newline, the text before it becomes firstLine and that newline is dropped;
			// without one, firstPos is -1, so Substring(0) keeps the whole text.
			int firstPos = str.ToString().IndexOf("\n");
			string firstLine = "";
			if(firstPos != -1) firstLine = str.ToString().Substring(0,firstPos);
			str = str.ToString().Substring(firstPos+1);
			// For example: "012.345\t <color=#52CC29>[CAMERA] \t-{2} </color>text<i>\t\t\t[
			// Root]</i>".
			str = string.Format("{0:000.000}", Time.realtimeSinceStartup) + "\t <color=#"+col+">[" + c + "] " + acc + "</color>"+ firstLine + str + "<i>\t\t\t["+name+"]</i>\n";
			Debug.Log(str,context);		
		}
	}
}
}
