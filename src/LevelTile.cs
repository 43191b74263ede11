/*
 * Shows one level as a pooled, tappable tile. InitButton sets its number, lock state, background
 * variant, earned stars and the world's star count against the unlock requirement, and hooks the
 * wobble button's events. Glint and StopGlinting switch the glows and the bounce on or off, and
 * Update turns the glows each frame. A press plays the select or forbidden sound; when the tween
 * ends, an unlocked tile sends LevelSelected with its level to its parents.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class LevelTile : MonoBehaviour {
	
	
	private UILabel _levelNumber;
	private Level _level;
	
	private bool _isLocked;
	
	private GameObject _lockedIcon;
	private GameObject _openIcon;
	
	private GameObject _specialGlow;
	private GameObject _specialGlowSmall;
	
	
	private GameObject _specialLockedIcon;
	private GameObject _specialOpenIcon;
	
	private UILabel _starCount;
	
	private GameObject _medal;
	private int _standing;
	
	private GameObject _star1;
	private GameObject _star2;
	private GameObject _star3;
	
	public float glowRotationsPerMinute = 3f;
	public Vector3 glowRotation = new Vector3(0f,0f,6f);
	
	public float glowSmallRotationsPerMinute = 9f;
	public Vector3 glowSmallRotation = new Vector3(0f,0f,-6f);
	private bool _rotateGlows = false;

	
	void Awake() {
		
		_levelNumber = transform.Find("LevelNumber").GetComponent<UILabel>();
		
		_lockedIcon = transform.Find("LockedBackground").gameObject;
		
		_openIcon = transform.Find("OpenBackground").gameObject;
		
		_specialGlow = transform.Find("Glow").gameObject;
		_specialGlow.SetActive(false);
		
		_specialGlowSmall = transform.Find("GlowSmall").gameObject;
		_specialGlowSmall.SetActive(false);
		
		
		_specialLockedIcon = transform.Find("LockedSpecialBackground").gameObject;
		
		_specialOpenIcon = transform.Find("OpenSpecialBackground").gameObject;
		
		_starCount = transform.Find("StarCount").GetComponent<UILabel>();
		
		_star1 = transform.Find("Star1").gameObject;
		_star2 = transform.Find("Star2").gameObject;
		_star3 = transform.Find("Star3").gameObject;
		
		_medal = transform.Find("Medal").gameObject;
		
	}
	
	public void InitButton(Level aLevel, bool aIsLocked, IList<bool> aStars, int aWorldStars){
		// Each call resets all visible state, since a pooled tile may still show a previous
		// level's stars or medal; aStars must hold at least three entries.
		_level = aLevel;
		_isLocked = aIsLocked;
		
		_levelNumber.text = aLevel.Index.ToString();
		_levelNumber.gameObject.SetActive(!_isLocked); 
			
		_lockedIcon.SetActive(_isLocked && !aLevel.IsSpecial);
		_openIcon.SetActive(!_isLocked && !aLevel.IsSpecial);
			
		_specialLockedIcon.SetActive(_isLocked && aLevel.IsSpecial);
		_specialOpenIcon.SetActive(!_isLocked && aLevel.IsSpecial);
		
		// The counter shows world stars over the level's requirement, such as 14/20, and appears
		// only on a locked special level.
		_starCount.text = aWorldStars+"/"+aLevel.StarsToUnlock;
		_starCount.gameObject.SetActive(_isLocked && aLevel.IsSpecial);
		
		_star1.SetActive(!_isLocked && aStars[0]);
		_star2.SetActive(!_isLocked && aStars[1]);
		_star3.SetActive(!_isLocked && aStars[2]);
		
		_medal.SetActive(false);
		_standing = -1;
		
		transform.GetComponent<BounceComponent>().ResetToOriginalPosition();
		
		// The down handler stays registered, while the click handler is one-shot, so InitButton
		// adds it again on each use.
		EventDelegate.Add(transform.GetComponent<UIWobbleButton>().onButtonDownStarted, LevelButtonDown, false);
		EventDelegate.Add(transform.GetComponent<UIWobbleButton>().onTweenFinished, LevelButtonClicked, true);
	}
	
	void Destroy() {
		EventDelegate.Remove(transform.GetComponent<UIWobbleButton>().onButtonDownStarted, LevelButtonDown);
	}
	
	public Level Level {
		get {
			return _level;
		}
	}
	
	public void Glint() {
		_specialGlow.SetActive(true);
		_specialGlowSmall.SetActive(true);
		_rotateGlows = true;
		transform.GetComponent<BounceComponent>().Play(true);
	}
	
	public void StopGlinting() {
		_specialGlow.SetActive(false);
		_specialGlowSmall.SetActive(false);
		_rotateGlows = false;
		transform.GetComponent<BounceComponent>().StopLooping();
	}
	
	void Update() {
		
		if (_rotateGlows) {
			// Degrees per second are glowRotation times rpm: 6 x 3 = 18 degrees a second, 1080 a
			// minute, three turns; the small glow turns -54 degrees a second, nine turns a minute
			// the other way.
			_specialGlow.transform.Rotate(glowRotation * glowRotationsPerMinute * Time.deltaTime);
			_specialGlowSmall.transform.Rotate(glowSmallRotation * glowSmallRotationsPerMinute * Time.deltaTime);
		}
	}
	
	public void SetStanding(int aStanding) {
		
		if (_standing == aStanding) {
			return;
		}
	}
	
	public void LevelButtonDown() {
		if (PlayerData.Instance.IsLocked(_level.ID)) {
			MasterAudio.PlaySound(Sounds.GUISounds.ForbiddenSelect);
			return;
		} 
		MasterAudio.PlaySound(Sounds.GUISounds.Select);
	}
	
	public void LevelButtonClicked(){
		Debug.Log ("Level "+_level.SceneName+" load");
		
		// The lock is checked again at click time against PlayerData rather than the state stored
		// by InitButton.
		if (PlayerData.Instance.IsLocked(_level.ID)) {
			return;
		}
		
		SendMessageUpwards("LevelSelected", _level);
	}
}
