using System.Collections.Generic;
using UnityEngine;
using Parse;

/// <summary>
/// Backend record of one player: names, owned products (product id -> count, 1 = owned), worn gear
/// (BirdGearPart name -> product id), the account balances of coins and litku and the linked
/// external accounts. The own record is kept by PlayerData; the others come from the server into
/// UserInfoCache. JSONify and the TJSON constructor use the same keys.
/// </summary>
[ParseClassName("UserInfo")]
public class UserInfo : ParseObject
{
	private const string OBJECTID_KEY = "objectId";
	private const string NAME_KEY = "name";
	private const string DISPLAYNAME_KEY = "displayName";
	private const string FURTHEST_LEVEL_KEY = "furthestLevel";
	private const string PRODUCTS_KEY = "products";
	private const string GEAR_KEY = "gear";
	private const string BOBOPULT_KEY = "bobopult";
	private const string FREECOINS_KEY = "freeCoins";
	private const string BOUGHTCOINS_KEY = "boughtCoins";
	private const string FREELITKU_KEY = "freeLitku";
	private const string BOUGHTLITKU_KEY = "boughtLitku";
	private const string EXTERNAL_KEY = "externalUsers";

	private const string DEFAULT_HAT = "hat_basic";
	private const string DEFAULT_FENDER = "fender_basic";
	private const string DEFAULT_BOBOPULT = "bobopult_basic";

	private bool _isDirty;
	private Texture2D _realPhoto;

	public UserInfo() : base() {}

	public UserInfo(string aObjectId, string aName) : base()
	{
		ObjectId = aObjectId;
		name = aName;
	}

	public UserInfo(TJSON json) : this(json.GetString(OBJECTID_KEY), json.GetString(NAME_KEY))
	{
		if (json.ContainsKey(DISPLAYNAME_KEY)) displayName = json.GetString(DISPLAYNAME_KEY);
		if (json.ContainsKey(FURTHEST_LEVEL_KEY)) SetProperty<int>(json.GetInt(FURTHEST_LEVEL_KEY), FURTHEST_LEVEL_KEY);
		if (json.ContainsKey(BOBOPULT_KEY)) SetProperty<string>(json.GetString(BOBOPULT_KEY), BOBOPULT_KEY);
		freeCoins = json.ContainsKey(FREECOINS_KEY) ? json.GetInt(FREECOINS_KEY) : 0;
		boughtCoins = json.ContainsKey(BOUGHTCOINS_KEY) ? json.GetInt(BOUGHTCOINS_KEY) : 0;
		freeLitku = json.ContainsKey(FREELITKU_KEY) ? json.GetInt(FREELITKU_KEY) : 0;
		boughtLitku = json.ContainsKey(BOUGHTLITKU_KEY) ? json.GetInt(BOUGHTLITKU_KEY) : 0;
		TJSON productsJSON = json.ContainsKey(PRODUCTS_KEY) ? json.GetTJSON(PRODUCTS_KEY) : null;
		if (productsJSON != null)
		{
			foreach (string key in productsJSON.Keys())
			{
				products[key] = productsJSON.GetInt(key);
			}
		}
		TJSON gearJSON = json.ContainsKey(GEAR_KEY) ? json.GetTJSON(GEAR_KEY) : null;
		if (gearJSON != null)
		{
			foreach (string key in gearJSON.Keys())
			{
				gear[key] = gearJSON.GetString(key);
			}
		}
		TJSON externalJSON = json.ContainsKey(EXTERNAL_KEY) ? json.GetTJSON(EXTERNAL_KEY) : null;
		if (externalJSON != null)
		{
			foreach (string key in externalJSON.Keys())
			{
				externalUsers[key] = externalJSON.GetString(key);
			}
		}
		_isDirty = false;
	}

	public TJSON JSONify()
	{
		TJSON json = new TJSON();
		json.Add(OBJECTID_KEY, ObjectId);
		json.Add(NAME_KEY, name);
		if (GetProperty<string>(DISPLAYNAME_KEY) != null) json.Add(DISPLAYNAME_KEY, displayName);
		json.Add(FURTHEST_LEVEL_KEY, GetProperty<int>(FURTHEST_LEVEL_KEY));
		json.Add(BOBOPULT_KEY, CurrentBobopult);
		json.Add(FREECOINS_KEY, freeCoins);
		json.Add(BOUGHTCOINS_KEY, boughtCoins);
		json.Add(FREELITKU_KEY, freeLitku);
		json.Add(BOUGHTLITKU_KEY, boughtLitku);
		json.Add(PRODUCTS_KEY, new Dictionary<string, int>(products));
		json.Add(GEAR_KEY, new Dictionary<string, string>(gear));
		json.Add(EXTERNAL_KEY, new Dictionary<string, string>(externalUsers));
		return json;
	}

	[ParseFieldName("name")]
	public string name
	{
		get { return GetProperty<string>(NAME_KEY); }
		set { SetProperty<string>(value, NAME_KEY); _isDirty = true; }
	}

	/// <summary>
	/// The name shown to others; falls back to name when none was given.
	/// </summary>
	[ParseFieldName("displayName")]
	public string displayName
	{
		get
		{
			string result = GetProperty<string>(DISPLAYNAME_KEY);
			return string.IsNullOrEmpty(result) ? name : result;
		}
		set { SetProperty<string>(value, DISPLAYNAME_KEY); _isDirty = true; }
	}

	/// <summary>
	/// The player's real photo from an external account, null until one was downloaded.
	/// </summary>
	public Texture2D realPhoto
	{
		get { return _realPhoto; }
		set { _realPhoto = value; }
	}

	/// <summary>
	/// Stored as a level id. With no level played yet, or an id LevelData doesn't know, this is
	/// the first level.
	/// </summary>
	public Level furthestLevelPlayed
	{
		get
		{
			Level level = LevelData.Instance.GetLevelByID(GetProperty<int>(FURTHEST_LEVEL_KEY));
			return level ?? LevelData.Instance.GetLevelByIndex(1);
		}
		set
		{
			SetProperty<int>(value.ID, FURTHEST_LEVEL_KEY);
			_isDirty = true;
		}
	}

	[ParseFieldName("products")]
	public IDictionary<string, int> products
	{
		get { return GetDictionary<int>(PRODUCTS_KEY); }
		set { SetProperty<IDictionary<string, int>>(value, PRODUCTS_KEY); _isDirty = true; }
	}

	[ParseFieldName("gear")]
	public IDictionary<string, string> gear
	{
		get { return GetDictionary<string>(GEAR_KEY); }
		set { SetProperty<IDictionary<string, string>>(value, GEAR_KEY); _isDirty = true; }
	}

	/// <summary>
	/// Platform name -> the user's id on that platform.
	/// </summary>
	private IDictionary<string, string> externalUsers
	{
		get { return GetDictionary<string>(EXTERNAL_KEY); }
	}

	private IDictionary<string, T> GetDictionary<T>(string aKey)
	{
		IDictionary<string, T> result = GetProperty<IDictionary<string, T>>(aKey);
		if (result == null)
		{
			result = new Dictionary<string, T>();
			SetProperty<IDictionary<string, T>>(result, aKey);
		}
		return result;
	}

	public int getProduct(string aProductID)
	{
		int count;
		return products.TryGetValue(aProductID, out count) ? count : 0;
	}

	public void setProduct(string aProductID, int aCount)
	{
		products[aProductID] = aCount;
		_isDirty = true;
	}

	public bool HasProduct(string aProductID)
	{
		return getProduct(aProductID) > 0;
	}

	/// <summary>
	/// The product worn on a part; the basic hat and fender when nothing is set.
	/// </summary>
	public string GetCurrentGear(BirdGearPart aPart)
	{
		string productID;
		if (gear.TryGetValue(aPart.ToString(), out productID) && !string.IsNullOrEmpty(productID))
		{
			return productID;
		}
		return aPart == BirdGearPart.Hat ? DEFAULT_HAT : DEFAULT_FENDER;
	}

	public string CurrentHat
	{
		get { return GetCurrentGear(BirdGearPart.Hat); }
	}

	public string CurrentFender
	{
		get { return GetCurrentGear(BirdGearPart.Wheels); }
	}

	[ParseFieldName("bobopult")]
	public string CurrentBobopult
	{
		get
		{
			string result = GetProperty<string>(BOBOPULT_KEY);
			return string.IsNullOrEmpty(result) ? DEFAULT_BOBOPULT : result;
		}
		set { SetProperty<string>(value, BOBOPULT_KEY); _isDirty = true; }
	}

	// Account balances as the server last reported them; ProductManager adds its pending changes.
	[ParseFieldName("freeCoins")]
	public int freeCoins
	{
		get { return GetProperty<int>(FREECOINS_KEY); }
		set { SetProperty<int>(value, FREECOINS_KEY); }
	}

	[ParseFieldName("boughtCoins")]
	public int boughtCoins
	{
		get { return GetProperty<int>(BOUGHTCOINS_KEY); }
		set { SetProperty<int>(value, BOUGHTCOINS_KEY); }
	}

	[ParseFieldName("freeLitku")]
	public int freeLitku
	{
		get { return GetProperty<int>(FREELITKU_KEY); }
		set { SetProperty<int>(value, FREELITKU_KEY); }
	}

	[ParseFieldName("boughtLitku")]
	public int boughtLitku
	{
		get { return GetProperty<int>(BOUGHTLITKU_KEY); }
		set { SetProperty<int>(value, BOUGHTLITKU_KEY); }
	}

	/// <summary>
	/// True after a change that UnityLayer.SaveUserInfo has not yet saved.
	/// </summary>
	public new bool IsDirty
	{
		get { return _isDirty; }
		internal set { _isDirty = value; }
	}

	/// <summary>
	/// The user's id on an external platform, or null when the account is not linked.
	/// </summary>
	public string GetExternalUser(ExternalConnectionManager.Platform aPlatform)
	{
		string id;
		return externalUsers.TryGetValue(aPlatform.ToString(), out id) ? id : null;
	}

	/// <summary>
	/// A Game Center account among the own player's external friends.
	/// </summary>
	public bool IsGCFriend
	{
		get { return GetExternalUser(ExternalConnectionManager.Platform.GameCenter) != null && UserInfoCache.Instance.ExternalFriends.Contains(this); }
	}

	public bool IFollowThis
	{
		get { return UserInfoCache.Instance.Following.Contains(this); }
	}

	public override string ToString()
	{
		return "[UserInfo: id=" + ObjectId + ", name=" + name + "]";
	}
}
