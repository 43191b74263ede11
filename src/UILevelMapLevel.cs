using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A level node of the map: its number, stars, lock and the name and photo of the level leader. A
/// click highlights the level through the manager (a click on the highlighted one plays it). An
/// unlock marked by the manager (locked = false, showUnlockTime) is a node event: the lock opens
/// at showUnlockTime.
/// </summary>
public class UILevelMapLevel : UILevelMapNodeBase {

	public int levelIndex = -1;
	public UILabel labelNumber;
	public GameObject lockIcon;
	public GameObject[] stars;
	public GameObject diamond;
	public GameObject highlightObject;
	public float highlightScale = 1.2f;

	public GameObject leaderHolder;
	public UILabel leaderName;
	public UITexture leaderPhoto;

	[HideInInspector] public bool locked = true;
	/// <summary>
	/// Time at which a pending unlock is shown; -1 when none is pending.
	/// </summary>
	[HideInInspector] public float showUnlockTime = -1f;

	private Level _level;
	private UserInfo _leader;

	/// <summary>
	/// The level of LevelData at levelIndex, looked up on first use.
	/// </summary>
	public Level level {
		get {
			if (_level == null && levelIndex >= 0) {
				_level = LevelData.Instance.GetLevelByIndex(levelIndex);
			}
			return _level;
		}
	}

	public override void Start() {
		base.Start();
		UIWobbleButton wobbleButton = GetComponent<UIWobbleButton>();
		if (wobbleButton != null) {
			EventDelegate.Add(wobbleButton.onClickUpAnimationStarted, OnWobbleButtonClick);
		}
		UpdateData();
	}

	public override void UpdateData() {
		if (level == null) {
			return;
		}
		if (showUnlockTime < 0) {
			locked = PlayerData.Instance.IsLocked(level.ID);
		}
		// The lock stays shown until a pending unlock has been performed.
		bool lockShown = locked || showUnlockTime >= 0;
		if (labelNumber != null) {
			labelNumber.text = level.IndexWithinWorld.ToString();
		}
		if (lockIcon != null) {
			lockIcon.SetActive(lockShown);
			lockIcon.transform.localScale = Vector3.one;
		}
		IList<bool> earned = PlayerData.Instance.GetStars(level.ID);
		for (int i = 0; stars != null && i < stars.Length; i++) {
			stars[i].SetActive(!lockShown && i < earned.Count && earned[i]);
		}
		if (diamond != null) {
			diamond.SetActive(!lockShown && PlayerData.Instance.GetDiamondCount(level.ID) > 0);
		}
	}

	public override float WantsToPerformEvent() {
		return showUnlockTime >= 0 ? showUnlockTime : -1f;
	}

	/// <summary>
	/// Clears the pending unlock at once, so the manager moves on to the next node, and opens the
	/// lock when its time has come.
	/// </summary>
	public override void PerformEvent() {
		float unlockTime = showUnlockTime;
		showUnlockTime = -1f;
		if (gameObject.activeInHierarchy) {
			StartCoroutine(OpenLock(unlockTime));
		} else {
			UpdateData();
		}
	}

	private IEnumerator OpenLock(float unlockTime) {
		while (Time.time < unlockTime) {
			yield return null;
		}
		MasterAudio.PlaySound(Sounds.GUISounds.CheckPointPositive);
		if (lockIcon != null) {
			TweenScale.Begin(lockIcon, 0.3f, Vector3.zero).method = UITweener.Method.EaseIn;
			yield return new WaitForSeconds(0.3f);
		}
		UpdateData();
	}

	public void Highlight(bool highlighted) {
		if (highlightObject != null) {
			highlightObject.SetActive(highlighted);
		}
		TweenScale.Begin(gameObject, 0.2f, Vector3.one * (highlighted ? highlightScale : 1f));
	}

	/// <summary>
	/// The leader is the best record score of the level; locked levels and levels without scores
	/// show none.
	/// </summary>
	public void setUpLevelLeader() {
		_leader = null;
		if (level != null && !PlayerData.Instance.IsLocked(level.ID)) {
			List<RecordScore> scores = new List<RecordScore>(PlayerData.Instance.GetRecordScores(level.ID));
			if (scores.Count > 0) {
				scores.Sort(PlayerLevelData.CompareScores);
				_leader = scores[0].userInfo;
			}
		}
		if (leaderHolder != null) {
			leaderHolder.SetActive(_leader != null);
		}
		setUpLevelLeaderNameAndPhoto();
	}

	/// <summary>
	/// Reads the leader again from the user cache, so a changed name or look is shown.
	/// </summary>
	public void setUpLevelLeaderNameAndPhoto() {
		if (_leader == null) {
			return;
		}
		UserInfo cached = UserInfoCache.Instance.GetUserInfo(_leader.ObjectId);
		if (cached != null) {
			_leader = cached;
		}
		if (leaderName != null) {
			leaderName.text = BBMisc.getCleanedUpNickname(_leader.name);
		}
		if (leaderPhoto != null) {
			Texture2D realPhoto = null;
			if (BBConfig.GetInt(BBConfig.USE_REALNAMES) == BBConfig.USE_REALNAMES_YES) {
				realPhoto = _leader.realPhoto;
			}
			if (realPhoto != null) {
				leaderPhoto.mainTexture = realPhoto;
			} else {
				ReplayBirdPhotoBoothController.MakeTexture2D(ReplayBirdPhotoBoothController.CameraAngle.Stylish, BirdAppearanceData.CreateFromUser(_leader), leaderPhoto);
			}
		}
	}

	public void OnWobbleButtonClick() {
		if (level != null && UILevelMapManager.Instance != null) {
			UILevelMapManager.Instance.HighlightLevelFromTouch(level);
		}
	}
}
