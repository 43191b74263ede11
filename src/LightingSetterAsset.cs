using UnityEngine;

/// <summary>
/// Lighting moods of the levels: the current level's own mood, and setting a mood's ambient light.
/// </summary>
public class LightingSetterAsset : ScriptableObject
{
	public enum LightingMood { Day, Night }

	static LightingSetterAsset _instance;

	public Color dayAmbientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
	public Color nightAmbientLight = new Color(0.2f, 0.22f, 0.35f, 1f);

	/// <summary>
	/// The asset under Resources if there is one, else one with the default colours.
	/// </summary>
	public static LightingSetterAsset Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load("LightingSetterAsset", typeof(LightingSetterAsset)) as LightingSetterAsset;
				if (_instance == null)
				{
					_instance = ScriptableObject.CreateInstance<LightingSetterAsset>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The current level's mood as LevelData gives it ("Night" or else Day); Day outside levels.
	/// </summary>
	public LightingMood GetLightingMood()
	{
		Level level = LevelData.Instance.CurrentLevel;
		if (level != null && level.LightingMood != null && level.LightingMood.ToLower() == "night")
		{
			return LightingMood.Night;
		}
		return LightingMood.Day;
	}

	public void SetMood(LightingMood aMood)
	{
		RenderSettings.ambientLight = aMood == LightingMood.Night ? nightAmbientLight : dayAmbientLight;
	}
}
