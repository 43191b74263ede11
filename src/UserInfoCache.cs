using System.Collections.Generic;

/// <summary>
/// Every UserInfo known in this run, by ObjectId: the own player, the owners of loaded scores and
/// the social lists the server sends. A user sent again replaces the cached record, except the
/// own one, which PlayerData keeps.
/// </summary>
public class UserInfoCache
{
	private static UserInfoCache _instance;

	private Dictionary<string, UserInfo> _userInfos = new Dictionary<string, UserInfo>();
	private List<UserInfo> _externalFriends = new List<UserInfo>();
	private List<UserInfo> _following = new List<UserInfo>();
	private List<UserInfo> _followers = new List<UserInfo>();
	private List<UserInfo> _followSuggestions = new List<UserInfo>();

	public static UserInfoCache Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserInfoCache();
			}
			return _instance;
		}
	}

	public Dictionary<string, UserInfo> UserInfos
	{
		get { return _userInfos; }
	}

	public int Count
	{
		get { return _userInfos.Count; }
	}

	public List<UserInfo> ExternalFriends
	{
		get { return _externalFriends; }
	}

	public List<UserInfo> Following
	{
		get { return _following; }
	}

	public List<UserInfo> Followers
	{
		get { return _followers; }
	}

	public List<UserInfo> FollowSuggestions
	{
		get { return _followSuggestions; }
	}

	/// <summary>
	/// Null for a null or unknown id.
	/// </summary>
	public UserInfo GetUserInfo(string aObjectId)
	{
		UserInfo result;
		if (aObjectId != null && _userInfos.TryGetValue(aObjectId, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns the cached record for the user's id. A user without an id is not cached.
	/// </summary>
	internal UserInfo Add(UserInfo aUser)
	{
		if (aUser == null || aUser.ObjectId == null)
		{
			return aUser;
		}
		UserInfo own = PlayerData.OwnUser;
		if (own != null && own != aUser && own.ObjectId == aUser.ObjectId)
		{
			return own;
		}
		UserInfo cached = GetUserInfo(aUser.ObjectId);
		_userInfos[aUser.ObjectId] = aUser;
		ReplaceIn(_externalFriends, cached, aUser);
		ReplaceIn(_following, cached, aUser);
		ReplaceIn(_followers, cached, aUser);
		ReplaceIn(_followSuggestions, cached, aUser);
		return aUser;
	}

	private static void ReplaceIn(List<UserInfo> aList, UserInfo aOld, UserInfo aNew)
	{
		int index = aOld != null ? aList.IndexOf(aOld) : -1;
		if (index >= 0)
		{
			aList[index] = aNew;
		}
	}
}
