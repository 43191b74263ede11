/*
 * Builds one leaderboard box. `init` picks the newest cached copy of the user, instantiates a
 * gold, silver, bronze or plain prefab under this object by position, and fills that prefab's
 * RankListBoxRefs with rank, name, photo, XP, level and medal counts. It also shows at most one
 * platform icon. A player-identity event, subscribed from Start to OnDestroy, refreshes the name
 * and photo. When no real photo is used, a rendered bird image arrives later through a callback.
 */
using UnityEngine;
using LORNEREX;
using Debug = LORNEREX.Debug;

public class RankListBoxBaseScript : MonoBehaviour {
    /// <summary>
    /// Position 1 uses the gold prefab, 2 silver, 3 bronze, and anything else, including 0 or
    /// negative values, uses the plain prefab.
    /// </summary>
    public GameObject goldBoxPrefab;
    public GameObject silverBoxPrefab;
    public GameObject bronzeBoxPrefab;
    public GameObject otherBoxPrefab;

    /// <summary>
    /// Both fields are null until `init`. The identity handler checks `user`, and the photo methods
    /// depend on `refs`.
    /// </summary>
    private UserInfo user;
    private RankListBoxRefs refs;

    private void Start() {
        EnvironmentManager.PlayerIdentifyChangedEvent += playerIdentifyChanged;
    }

    private void OnDestroy() {
        EnvironmentManager.PlayerIdentifyChangedEvent -= playerIdentifyChanged;
    }

    /// <summary>
    /// Call this once per box: each call instantiates a new prefab child, and `refs` then points
    /// only at the newest one.
    /// </summary>
    public void init(MedalTableUser medalTableUser, int userPositionInList, int userPosition, bool localPlayer) {
        Debug.LogDebug("Adding new item to world top list: " + medalTableUser, Debug.cat.GUI, null);

        // replace user-object with the latest user object from cache since the one in the medal list may be old
        user = medalTableUser.User;
        UserInfo updatedUser = UserInfoCache.Instance.GetUserInfo(user.ObjectId);
        if (updatedUser != null) {
            user = updatedUser;
        }

        GameObject itemPrefab;
        if (userPosition == 1) {
            itemPrefab = goldBoxPrefab;
        } else if (userPosition == 2) {
            itemPrefab = silverBoxPrefab;
        } else if (userPosition == 3) {
            itemPrefab = bronzeBoxPrefab;
        } else {
            itemPrefab = otherBoxPrefab;
        }

        GameObject newItem = (GameObject)Instantiate(itemPrefab);
        // Parenting happens before local position and scale are set, so the new box lands at this
        // object's origin at unit scale.
        newItem.transform.parent = transform;
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localScale = Vector3.one;
        refs = newItem.GetComponent<RankListBoxRefs>();

        if (refs.rankLabel != null) {
            // The number is shown only when `userPosition` equals `userPositionInList`. For
            // example, with 5 and 5 the label reads "5", while with 5 and 6 it is blank.
            refs.rankLabel.text = userPosition == userPositionInList ? "" + userPosition : string.Empty;
        }

        setPlayerNameAndPhoto();
        refs.scoreLabel.text = medalTableUser.XP.ToString();
        // The label text is built in code: "Level " followed by the index within its world of the
        // furthest level the user has played.
        refs.levelLabel.text = "Level " + user.furthestLevelPlayed.IndexWithinWorld;

        setPositionCount(refs.medalGoldLabel, medalTableUser.GetPositionCount(1));
        setPositionCount(refs.medalSilverLabel, medalTableUser.GetPositionCount(2));
        setPositionCount(refs.medalBronzeLabel, medalTableUser.GetPositionCount(3));

        // Both icons are cleared first. Facebook is checked before Game Center, so a user linked
        // to both shows only the Facebook icon.
        refs.fbIcon.SetActive(false);
        refs.gcIcon.SetActive(false);
        if (user.GetExternalUser(ExternalConnectionManager.Platform.Facebook) != null) {
            refs.fbIcon.SetActive(true);
        } else if (user.GetExternalUser(ExternalConnectionManager.Platform.GameCenter) != null) {
            refs.gcIcon.SetActive(true);
        }
    }

    /// <summary>
    /// A count of zero or less is shown as "-", and any positive count as its number.
    /// </summary>
    private void setPositionCount(UILabel uiLabel, int positionCount) {
        if (positionCount > 0) {
            uiLabel.text = positionCount.ToString();
        } else {
            uiLabel.text = "-";
        }
    }

    private void playerIdentifyChanged() {
        if (user == null) {
            Debug.LogWarning("RankListItemScript.playerIdentifyChanged() called when 'user' is still null", Debug.cat.General, null);
            return;
        }
        setPlayerNameAndPhoto();
    }

    /// <summary>
    /// The nickname is cut when it is over 12 characters. A 15-character name becomes its first 11
    /// characters plus "..", 13 characters in all.
    /// </summary>
    private void setPlayerNameAndPhoto() {
        string rawName = BBMisc.getCleanedUpNickname(user.name);
        if (rawName.Length > 12) {
            rawName = rawName.Substring(0, 11) + "..";
        }

        refs.nameLabel.text = rawName;

        Texture2D realPhotoTexture = null;
        // A real photo is used only when the USE_REALNAMES config equals USE_REALNAMES_YES and the
        // user has one. Otherwise a bird portrait is rendered asynchronously.
        if (BBConfig.GetInt(BBConfig.USE_REALNAMES) == BBConfig.USE_REALNAMES_YES) {
            realPhotoTexture = user.realPhoto;
        }

        if (realPhotoTexture == null) {
            ReplayBirdPhotoBoothController.MakeTexture2D(ReplayBirdPhotoBoothController.CameraAngle.Stylish, BirdAppearanceData.CreateFromUser(user), photoRenderedCallback);
        } else {
            // A real photo is scaled to 0.8 and the rank widget gets depth 36. The rendered
            // portrait path sets scale 1 and depth 34.
            refs.picture.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            refs.rankWidget.depth = 36;
            refs.picture.mainTexture = realPhotoTexture;
        }
    }

    /// <summary>
    /// This may run after the box is destroyed. Unity's destroyed-object check makes `refs.picture`
    /// compare equal to null, and the method then only logs.
    /// </summary>
    private void photoRenderedCallback(Texture finishedTexture) {
        if (refs.picture == null) {
            Debug.LogWarning("RankListItemScript.photoRenderedCallback(" + finishedTexture + "): Item already destroyed", Debug.cat.GUI, null);
            return;
        }
        refs.picture.transform.localScale = Vector3.one;
        refs.rankWidget.depth = 34;
        refs.picture.mainTexture = finishedTexture;
    }
}
