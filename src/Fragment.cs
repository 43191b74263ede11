/*
 * Maps a Parse "Fragment" object with an ID, a name, a description and a list of reward strings.
 * It converts the fragment to and from TJSON using the same keys, and finds its parent treasure by
 * trimming the ID. The nested Egypt and Ireland structs hold treasure ID constants. Every
 * constructor fills data through the properties, so the values land in the Parse object's fields.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using Debug = LORNEREX.Debug;

[ParseClassName("Fragment")]
public class Fragment : ParseObject {
	/// <summary>
	/// These keys are shared by the Parse property accessors and by the TJSON reader and writer, so
	/// renaming one changes both the stored field and the JSON form.
	/// </summary>
	private const string FRAGMENTID_KEY 				= "fragmentID";
	private const string NAME_KEY 						= "name";
	private const string DESCRIPTION_KEY 				= "description";
	private const string REWARDS_KEY 					= "rewards";

	

	/// <summary>
	/// Treasure ID constants. Each Treasure_n_m holds the string "egypt_tn_m", and Ireland follows
	/// the same pattern with "ireland_".
	/// </summary>
	public struct Egypt
	{
		public const string Treasure_1_1 = "egypt_t1_1";
		public const string Treasure_1_2 = "egypt_t1_2";
		public const string Treasure_1_3 = "egypt_t1_3";
		public const string Treasure_2_1 = "egypt_t2_1";
		public const string Treasure_2_2 = "egypt_t2_2";
		public const string Treasure_2_3 = "egypt_t2_3";
		public const string Treasure_3_1 = "egypt_t3_1";
		public const string Treasure_3_2 = "egypt_t3_2";
		public const string Treasure_3_3 = "egypt_t3_3";
		public const string Treasure_4_1 = "egypt_t4_1";
		public const string Treasure_4_2 = "egypt_t4_2";
		public const string Treasure_4_3 = "egypt_t4_3";
		public const string Treasure_5_1 = "egypt_t5_1";
		public const string Treasure_5_2 = "egypt_t5_2";
		public const string Treasure_5_3 = "egypt_t5_3";
		public const string Treasure_5_4 = "egypt_t5_4";
	}

	public struct Ireland
	{
		public const string Treasure_1_1 = "ireland_t1_1";
		public const string Treasure_1_2 = "ireland_t1_2";
		public const string Treasure_1_3 = "ireland_t1_3";
		public const string Treasure_2_1 = "ireland_t2_1";
		public const string Treasure_2_2 = "ireland_t2_2";
		public const string Treasure_2_3 = "ireland_t2_3";
		public const string Treasure_3_1 = "ireland_t3_1";
		public const string Treasure_3_2 = "ireland_t3_2";
		public const string Treasure_3_3 = "ireland_t3_3";
		public const string Treasure_4_1 = "ireland_t4_1";
		public const string Treasure_4_2 = "ireland_t4_2";
		public const string Treasure_4_3 = "ireland_t4_3";
		public const string Treasure_5_1 = "ireland_t5_1";
		public const string Treasure_5_2 = "ireland_t5_2";
		public const string Treasure_5_3 = "ireland_t5_3";
		public const string Treasure_5_4 = "ireland_t5_4";
	}

	public Fragment () : base() {}
	
	public Fragment (string aID, string aName, string aDescription, IList<string> aRewards) : base() {
		fragmentID = aID;
		name = aName;
		description = aDescription;
		rewards = aRewards;
	}

	/// <summary>
	/// A fresh list is assigned before it is filled, so the Parse field holds the list built here.
	/// Each reward entry is turned into a string with ToString, so non-string JSON values still
	/// become strings.
	/// </summary>
	public Fragment (TJSON json) : base() {
		fragmentID = json.GetString(FRAGMENTID_KEY);
		name = json.GetString(NAME_KEY);
		description = json.GetString(DESCRIPTION_KEY);
		rewards = new List<string>();
		List<object> rewardList = json.GetList(REWARDS_KEY);
		foreach (object obj in rewardList) {
			rewards.Add(obj.ToString());
		}
	}

	/// <summary>
	/// Writes the same four keys that the TJSON constructor reads, so the output can be passed back
	/// to it to rebuild the fragment.
	/// </summary>
	public TJSON JSONify() {
		TJSON json = new TJSON ();
		json.Add (FRAGMENTID_KEY, fragmentID);
		json.Add (NAME_KEY, name);
		json.Add (DESCRIPTION_KEY, description);
		json.Add (REWARDS_KEY, rewards);
		return json;
	}

	public override string ToString ()
	{
		return "[Fragment: id=" + fragmentID + ", name:" + name + ", desc:" + description + "]";
	}

	[ParseFieldName("fragmentID")]
	public string fragmentID {
		get { return GetProperty<string> (FRAGMENTID_KEY); }
		set { SetProperty<string> (value, FRAGMENTID_KEY); }
	}

	[ParseFieldName("name")]
	public string name {
		get { return GetProperty<string> (NAME_KEY); }
		set { SetProperty<string> (value, NAME_KEY); }
	}

	[ParseFieldName("description")]
	public string description {
		get { return GetProperty<string> (DESCRIPTION_KEY); }
		set { SetProperty<string> (value, DESCRIPTION_KEY); }
	}

	[ParseFieldName("rewards")]
	public IList<string> rewards {
		get { return GetProperty<IList<string>> (REWARDS_KEY); }
		set { SetProperty<IList<string>> (value, REWARDS_KEY); }
	}

	/// <summary>
	/// The treasure name is the ID up to its last underscore; for example, "a_b_c" gives "a_b". An
	/// ID with no underscore makes LastIndexOf return -1, and Substring then throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Treasure ParentTreasure {
		get {
			string treasureName = fragmentID.Substring (0, fragmentID.LastIndexOf ("_"));
			Debug.LogDebug ("Find parent treasure with name " + treasureName, Debug.cat.Level);
			return TreasureManager.Instance.GetTreasure (treasureName);
		}
	}
}
