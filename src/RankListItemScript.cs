/*
 * Fills a reusable leaderboard row in place. `init` takes the newest cached user, sets name,
 * photo, formatted XP and medal counts, and styles the row as the local player's or another
 * player's. It redoes platform icons and trophies only when the rank differs from the previous
 * call. A player-identity event, subscribed from Start to OnDestroy, refreshes name and photo.
 * Rendered bird portraits arrive later through a callback. Release stops the name's looping
 * wobble.
 */
using UnityEngine;
using LORNEREX;
using Debug = LORNEREX.Debug;

public class RankListItemScript : MonoBehaviour {
    private static readonly Color32 OWN_NAME_COLOR = new Color32(90, 155, 0, 255);
    private static readonly Color32 OWN_SCORE_COLOR = new Color32(125, 215, 0, 255);
    private static readonly Color32 OTHER_NAME_COLOR = new Color32(120, 60, 30, 255);
    private static readonly Color32 OTHER_SCORE_COLOR = new Color32(180, 130, 60, 255);

    public UISprite backgroundSprite;

    public UILabel nameLabel;
    public UILabel pointsLabel;
    public UITexture picture;
	
    public UISprite trophyGold;
    public UISprite trophySilver;
    public UISprite trophyBronze;
    public UISprite trophyOther;
    public UILabel trophyOtherLabel;

    public UILabel countGold;
    public UILabel countSilver;
    public UILabel countBronze;
    public GameObject separatorObject;
	
    public GameObject fbIcon;
    public GameObject gcIcon;

    private UserInfo user;
    /// <summary>
    /// Holds the rank from the last `init`. It starts at 0 and is compared on the next call to skip
    /// repeated icon and trophy work.
    /// </summary>
    private int rank;

    void Start() {
        EnvironmentManager.PlayerIdentifyChangedEvent += playerIdentifyChanged;
    }

    private void OnDestroy() {
        EnvironmentManager.PlayerIdentifyChangedEvent -= playerIdentifyChanged;
    }

    /// <summary>
    /// Can be called again on the same row. Name, photo, points, medal counts and colors are redone
    /// on every call.
    /// </summary>
    public void init(MedalTableUser medalTableUser, int rank, bool localPlayer, bool showSeparator) {
        user = medalTableUser.User;

        // replace user-object with the latest user object from cache since the one in the medal list may be old
        UserInfo updatedUser = UserInfoCache.Instance.GetUserInfo(user.ObjectId);
        if (updatedUser != null) {
            user = updatedUser;
        }

        setPlayerNameAndPhoto();

        // Formatted with the "N" numeric format using the shared NumberFormatInfo, which controls
        // the group and decimal separators.
        pointsLabel.text = medalTableUser.XP.ToString("N", MasterGUIController.numberFormatInfo);

        setPositionCount(countGold, medalTableUser.GetPositionCount(1));
        setPositionCount(countSilver, medalTableUser.GetPositionCount(2));
        setPositionCount(countBronze, medalTableUser.GetPositionCount(3));

        // The local player gets the "me" background, green name and score colors, and a playing
        // wobble on the name. Other players get the plain background, brown colors, and any wobble
        // loop stopped.
        if (localPlayer) {
            backgroundSprite.spriteName = "scorelist_userinfo_rank_me_bg_texture.psd";
            nameLabel.color = OWN_NAME_COLOR;
            pointsLabel.color = OWN_SCORE_COLOR;
            nameLabel.GetComponent<WobbleComponent>().Play(true);
        } else {
            backgroundSprite.spriteName = "scorelist_userinfo_rank_bg_texture.psd";
            nameLabel.color = OTHER_NAME_COLOR;
            pointsLabel.color = OTHER_SCORE_COLOR;
            nameLabel.GetComponent<WobbleComponent>().StopLooping(true);
        }
        // Everything after this point, including the platform icons, is set only when the rank
        // differs from the previous call.
        if (rank == this.rank) {
            return; // cache item-trophy-images, etc. from if rank has not changed
        }

        this.rank = rank;


        // Facebook takes priority over Game Center, so at most one icon is visible.
        fbIcon.SetActive(false);
        gcIcon.SetActive(false);
        if (user.GetExternalUser(ExternalConnectionManager.Platform.Facebook) != null) {
            fbIcon.SetActive(true);
        } else if (user.GetExternalUser(ExternalConnectionManager.Platform.GameCenter) != null) {
            gcIcon.SetActive(true);
        }

        // All trophies are hidden first, so only the one chosen below remains. A rank of 0 or less
        // leaves all of them hidden.
        NGUITools.SetActive(trophyGold.gameObject, false);
        NGUITools.SetActive(trophySilver.gameObject, false);
        NGUITools.SetActive(trophyBronze.gameObject, false);
        NGUITools.SetActive(trophyOther.gameObject, false);
        NGUITools.SetActive(trophyOtherLabel.gameObject, false);

        if (rank == 1) {
            NGUITools.SetActive(trophyGold.gameObject, true);
        } else if (rank == 2) {
            NGUITools.SetActive(trophySilver.gameObject, true);
        } else if (rank == 3) {
            NGUITools.SetActive(trophyBronze.gameObject, true);
        } else if (rank >= 4) {
            NGUITools.SetActive(trophyOther.gameObject, true);
            NGUITools.SetActive(trophyOtherLabel.gameObject, true);
            trophyOtherLabel.text = rank.ToString();
        }
    }

    /// <summary>
    /// Blanks both labels with a single space. It does not touch the photo, trophies or counts.
    /// </summary>
    public void initEmpty() {
        nameLabel.text = " ";
        pointsLabel.text = " ";
    }

    /// <summary>
    /// Stops the wobble started for a local-player row. NGUI does not stop it when the row is
    /// reused for another player unless `init` or this method runs.
    /// </summary>
    public void Release() {
        nameLabel.GetComponent<WobbleComponent>().StopLooping(true);
    }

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
    /// Names longer than 12 characters become 11 characters plus "..". Real photos are used only
    /// when the USE_REALNAMES config is on and the user has one. Otherwise a bird portrait is
    /// requested asynchronously.
    /// </summary>
    private void setPlayerNameAndPhoto() {
        string rawName = BBMisc.getCleanedUpNickname(user.name);
        if (rawName.Length > 12) {
            rawName = rawName.Substring(0, 11) + "..";
        }

        nameLabel.text = rawName;

        Texture2D realPhotoTexture = null;
        if (BBConfig.GetInt(BBConfig.USE_REALNAMES) == BBConfig.USE_REALNAMES_YES) {
            realPhotoTexture = user.realPhoto;
        }

        if (realPhotoTexture == null) {
            ReplayBirdPhotoBoothController.MakeTexture2D(ReplayBirdPhotoBoothController.CameraAngle.Stylish, BirdAppearanceData.CreateFromUser(user), photoRenderedCallback);
        } else {
            // Real photos are shown at 0.8 scale. The portrait callback resets the scale to 1.
            picture.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            picture.mainTexture = realPhotoTexture;
        }
    }

    private void photoRenderedCallback(Texture finishedTexture) {
        // A destroyed UITexture compares equal to null in Unity, so a late render result is only
        // logged.
        if (picture == null) {
            Debug.LogWarning("RankListItemScript.photoRenderedCallback(" + finishedTexture + "): Item already destroyed", Debug.cat.GUI, null);
            return;
        }
        Debug.LogTrace("RankListItemScript.photoRenderedCallback(" + finishedTexture + ")", Debug.cat.GUI, picture.gameObject);
        picture.transform.localScale = Vector3.one;
        picture.mainTexture = finishedTexture;
    }
}
