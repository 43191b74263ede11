using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The worlds and stages, built from LevelData's levels. A world holds 20 levels in four stages of
/// five (the treasure map draws a 15-star path, three stars a level); its stage goals give the
/// world's treasure fragments: the three star goals of stage n the pieces of treasure n, its
/// diamond goal piece n of the last, legendary treasure. The worlds are rebuilt when LevelData's
/// level count changes. The levels and gates themselves come from the level table that ships with
/// the game (FillLevelData).
/// </summary>
public class WorldData
{
	private const int LEVELS_PER_STAGE = 5;
	private const int STAGES_PER_WORLD = 4;
	private const int LEVELS_PER_WORLD = LEVELS_PER_STAGE * STAGES_PER_WORLD;

	// In level order; their treasures are named after them (egypt_t1, ireland_t1, ...).
	private static readonly string[] WORLD_TITLES = { "Egypt", "Ireland" };

	private const string LEVEL_TABLE_PATH = "levels";

	private static WorldData _instance;

	private List<World> _worlds = new List<World>();
	private List<Stage> _stages = new List<Stage>();
	private int _levelCount;

	private WorldData()
	{
		List<Level> levels = new List<Level>();
		foreach (Level level in LevelData.Instance.AllLevels)
		{
			if (level.Index >= 1)
			{
				levels.Add(level);
			}
		}
		levels.Sort((a, b) => a.Index - b.Index);
		_levelCount = LevelData.Instance.AllLevels.Count;
		int worldIndex = 0;
		List<Level> worldLevels = null;
		foreach (Level level in levels)
		{
			int index = (level.Index - 1) / LEVELS_PER_WORLD + 1;
			if (index != worldIndex)
			{
				AddWorld(worldIndex, worldLevels);
				worldIndex = index;
				worldLevels = new List<Level>();
			}
			worldLevels.Add(level);
		}
		AddWorld(worldIndex, worldLevels);
	}

	public static WorldData Instance
	{
		get
		{
			if (_instance == null || _instance._levelCount != LevelData.Instance.AllLevels.Count)
			{
				_instance = new WorldData();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Fills aLevelData from the table Resources/levels, one row a line in play order: "level,id,
	/// scene,index,title,description,stars to unlock,par tokens,par seconds,diamond score,version,
	/// bonus,type,mood,zeppelin" or "gate,id,title,index,stars to unlock,unlock seconds,to next
	/// world"; lines starting with # are comments. A gate holds the levels since the gate before
	/// it, and after it the levels up to the next gate. Levels from index 1 on are not debug levels.
	/// </summary>
	public static void FillLevelData(LevelData aLevelData)
	{
		TextAsset table = Resources.Load<TextAsset>(LEVEL_TABLE_PATH);
		if (table == null)
		{
			Debug.LogError("WorldData: no level table at Resources/" + LEVEL_TABLE_PATH);
			return;
		}
		aLevelData.newInitFromJSON();
		List<Level> levels = new List<Level>();
		List<Stargate> gates = new List<Stargate>();
		List<Level> sinceGate = new List<Level>();
		Stargate lastGate = null;
		foreach (string rawLine in table.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] f = line.Split(',');
			if (f[0] == "level" && f.Length >= 15)
			{
				Level level = new Level(int.Parse(f[1]), f[2], int.Parse(f[3]), f[4], f[5], int.Parse(f[6]), int.Parse(f[7]), int.Parse(f[8]), int.Parse(f[9]), int.Parse(f[10]), f[11] == "true", f[12], f[13], f[14] == "true");
				levels.Add(level);
				sinceGate.Add(level);
				if (lastGate != null)
				{
					lastGate.LevelsAfter.Add(level);
				}
				if (level.Index >= 1)
				{
					aLevelData.addNonDebugLevelCount(1);
				}
			}
			else if (f[0] == "gate" && f.Length >= 7)
			{
				lastGate = new Stargate(f[1], f[2], int.Parse(f[4]), int.Parse(f[3]), int.Parse(f[5]), sinceGate, f[6] == "true");
				gates.Add(lastGate);
				sinceGate = new List<Level>();
			}
			else
			{
				Debug.LogWarning("WorldData: skipped line \"" + line + "\"");
			}
		}
		aLevelData.AddLevels(levels);
		aLevelData.AddGates(gates);
	}

	public List<World> AllWorlds
	{
		get { return _worlds; }
	}

	/// <summary>
	/// 1-based; null when there is no such world.
	/// </summary>
	public World GetWorld(int aIndex)
	{
		foreach (World world in _worlds)
		{
			if (world.Index == aIndex)
			{
				return world;
			}
		}
		return null;
	}

	public World GetWorldByTitle(string aTitle)
	{
		foreach (World world in _worlds)
		{
			if (world.Title == aTitle)
			{
				return world;
			}
		}
		return null;
	}

	public World GetWorldForLevel(Level aLevel)
	{
		foreach (World world in _worlds)
		{
			if (aLevel != null && world.AllLevels.Contains(aLevel))
			{
				return world;
			}
		}
		return null;
	}

	/// <summary>
	/// Stages are numbered from 1 across all worlds; null when there is no such stage.
	/// </summary>
	public Stage GetStage(int aIndex)
	{
		foreach (Stage stage in _stages)
		{
			if (stage.Index == aIndex)
			{
				return stage;
			}
		}
		return null;
	}

	private void AddWorld(int aIndex, List<Level> aLevels)
	{
		if (aLevels == null)
		{
			return;
		}
		string title = aIndex <= WORLD_TITLES.Length ? WORLD_TITLES[aIndex - 1] : "World " + aIndex;
		World world = new World(aIndex, title, aLevels);
		_worlds.Add(world);
		for (int n = 1; n <= STAGES_PER_WORLD; n++)
		{
			List<Level> stageLevels = new List<Level>();
			foreach (Level level in aLevels)
			{
				if ((level.Index - 1) % LEVELS_PER_WORLD / LEVELS_PER_STAGE + 1 == n)
				{
					stageLevels.Add(level);
				}
			}
			if (stageLevels.Count == 0)
			{
				continue;
			}
			// Goals at one, two and three stars a level, and at a diamond score on every level.
			string prefix = world.TreasurePrefix;
			int count = stageLevels.Count;
			List<Goal> goals = new List<Goal>();
			goals.Add(new Goal(0, count, 0, new List<string> { prefix + n + "_1" }));
			goals.Add(new Goal(1, count * 2, 0, new List<string> { prefix + n + "_2" }));
			goals.Add(new Goal(2, count * 3, 0, new List<string> { prefix + n + "_3" }));
			goals.Add(new Goal(3, 0, count * 3, new List<string> { prefix + (STAGES_PER_WORLD + 1) + "_" + n }));
			_stages.Add(new Stage((aIndex - 1) * STAGES_PER_WORLD + n, title + " " + n, stageLevels, goals));
		}
	}
}
