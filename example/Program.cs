using System;
using UnityEngine;

/// <summary>
/// The host's part of the Unity player: the scenes are not written, so it builds the objects that
/// the boot scene and the screens it opens hold, then runs the loop.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// The empty panel's scene holds one root object, which MasterGUIController finds as "/EmptyPanel".
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() {
			new GameObject("EmptyPanel");
		};

		// The boot scene: one object with GameStartup.
		GameObject boot = new GameObject("GameStartup");
		boot.AddComponent<GameStartup>();

		GameObject panel = null;
		for (int frame = 0; frame < 600 && (panel == null || !panel.activeInHierarchy); frame++)
		{
			Engine.Step();
			panel = GameObject.Find("/EmptyPanel");
		}

		Console.WriteLine("-- in-game log (" + IngameLogger.Instance.NumPages + " pages; the player build compiles the game's own debug lines away) --");
		for (int page = 0; page < IngameLogger.Instance.NumPages; page++)
		{
			foreach (IngameLogEntry entry in IngameLogger.Instance.GetEntries(page))
			{
				Console.WriteLine("[" + entry.type + "] " + entry.logString);
			}
		}
		if (panel == null || !panel.activeInHierarchy)
		{
			Console.WriteLine("-- no screen shown --");
			return 1;
		}
		Console.WriteLine("-- screen shown: " + panel.name + " at " + panel.transform.localPosition + " --");
		return 0;
	}
}
