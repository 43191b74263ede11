using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recorded run of the player's bird on a level: its gear, and the bird's position and roll
/// sampled over the time since the run started.
/// </summary>
public class Replay
{
	private int _levelID;
	private BirdAppearanceData _appearance;
	private List<object> _frames = new List<object>();

	public Replay(int aLevelID, BirdAppearanceData aAppearance)
	{
		_levelID = aLevelID;
		_appearance = aAppearance;
	}

	public int LevelID
	{
		get { return _levelID; }
	}

	public void AddFrame(float aTime, Vector3 aPosition, float aRotationZ)
	{
		_frames.Add(new List<object> { aTime, aPosition.x, aPosition.y, aPosition.z, aRotationZ });
	}

	/// <summary>
	/// {"level": id, "gear": {"Hat": .., "Wheels": ..}, "frames": [[time, x, y, z, roll], ...]}
	/// </summary>
	public string ToJSONString()
	{
		TJSON json = new TJSON();
		json.Add("level", _levelID);
		json.Add("gear", _appearance.ToJSON());
		json.Add("frames", _frames);
		return json.GetJSONinSingleString();
	}
}
