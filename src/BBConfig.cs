using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's settings: each key is a PlayerPrefs key, read with its default from the table below
/// until something stores another value.
/// </summary>
public static class BBConfig
{
	public const string SOUND = "config_sound";
	public const string FREE_LITKU_LIMIT = "config_free_litku_limit";
	public const string EVERY_NTH_MOST_POPULAR_BOOSTER_TIP = "config_every_nth_most_popular_booster_tip";
	public const string EVERY_NTH_GENERAL_BOOSTER_TIP = "config_every_nth_general_booster_tip";
	public const string MAX_SHOW_ENDSCREEN_RESTART_TIP = "config_max_show_endscreen_restart_tip";
	public const string USE_REALNAMES = "config_use_realnames";
	public const string GEAR_BOOST_0 = "config_gear_boost_0";
	public const string GEAR_BOOST_1 = "config_gear_boost_1";
	public const string GEAR_BOOST_2 = "config_gear_boost_2";
	public const string GEAR_BOOST_3 = "config_gear_boost_3";

	public const int USE_REALNAMES_NO = 0;
	public const int USE_REALNAMES_YES = 1;

	public const string INVITE_FACEBOOK_TITLE = "Invite friends";
	public const string INVITE_FACEBOOK_MESSAGE = "Come fly with me on Bobo Island!";

	// Defaults; 0 turns a limit or a tip off. Gear boosts are percents of the ground top speed.
	static readonly Dictionary<string, int> defaults = new Dictionary<string, int> {
		{ SOUND, 1 },
		{ FREE_LITKU_LIMIT, 500 },
		{ EVERY_NTH_MOST_POPULAR_BOOSTER_TIP, 3 },
		{ EVERY_NTH_GENERAL_BOOSTER_TIP, 5 },
		{ MAX_SHOW_ENDSCREEN_RESTART_TIP, 3 },
		{ USE_REALNAMES, USE_REALNAMES_YES },
		{ GEAR_BOOST_0, 0 },
		{ GEAR_BOOST_1, 5 },
		{ GEAR_BOOST_2, 10 },
		{ GEAR_BOOST_3, 15 },
	};

	public static int GetInt(string key)
	{
		int defaultValue;
		defaults.TryGetValue(key, out defaultValue);
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void Set(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
