/*
 * Inspector-visible behaviour that survives scene loads. Each of its read-only properties reads
 * live from the PlayerData or UserInfoCache singletons on access, so it shows the current user,
 * last level and social lists.
 */
using UnityEngine;
using System.Collections.Generic;
using LORNEREX;

public class UserInfoAggregateInspector : FullInspector.BaseBehavior {
    void Start() {
        DontDestroyOnLoad( gameObject );
    }

    public UserInfo OwnUser { get { return PlayerData.OwnUser; } }

    public string LastLeveLPlayed { get { return PlayerData.Instance.lastLevelPlayed.AnalyticsName; } }
    public List<UserInfo> Friends { get { return UserInfoCache.Instance.ExternalFriends; } }
    public List<UserInfo> Following { get { return UserInfoCache.Instance.Following; } }
    public List<UserInfo> Followers { get { return UserInfoCache.Instance.Followers; } }
    public List<UserInfo> SuggestedFollowers { get { return UserInfoCache.Instance.FollowSuggestions; } }

}
