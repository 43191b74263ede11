/*
 * Drives a bird model shown in the gear shop: it spins slowly about its Y axis, can be dragged to
 * spin faster or be stopped, and on its own timers changes facial feeling and eye direction and
 * plays short wing flaps. All timing uses unscaled time, so it is unaffected by Time.timeScale.
 * Drag messages set spinDelta, which Update both applies and eases back; a slow release stops the
 * spin, and a coroutine restarts it after a pause. When an appearance controller is assigned, the
 * hat and fender it shows follow player identity changes.
 */
using UnityEngine;
using System.Collections;
using LORNEREX;

public class GearShopBirdSpinner : MonoBehaviour
{
	private const float CHANGE_FEELING_SECONDS = 10f;
	private const float CHANGE_EYE_POSITION_SECONDS = 4f;
	private const float PLAY_FLY_ANIMATION_SECONDS = 12f;
	
	/// <summary>
	/// Resting spin factor; Update turns by spinDelta * -15 degrees per second, so 2 gives 30
	/// degrees per second.
	/// </summary>
	private const float NORMAL_SPIN_DELTA = 2;
	
	public BirdAppearanceController appearanceController;
		
	public AudioClip _spinAudio1;
	public AudioClip _spinAudio2;
	public AudioClip _spinAudio3;
	
	private float spinDelta;
	private float nextFeelingChangeSeconds;
	private float nextEyePositionChangeSeconds;
	private float nextFlyAnimationPlaySeconds;
	private bool angerActivated;
	
	private BirdAnimationController animationController;
	
		
	
	// Use this for initialization
	void Start ()
	{
		if (appearanceController != null)
		{
			EnvironmentManager.PlayerIdentifyChangedEvent += playerIdentifyChanged;
		}
		
		animationController = GetComponent<BirdAnimationController>();
				
		spinDelta = NORMAL_SPIN_DELTA;
		// The first feeling change comes after 2 seconds, the first eye change on the first frame,
		// and the first wing flap after 15 seconds.
		nextFeelingChangeSeconds = NORMAL_SPIN_DELTA;
		nextEyePositionChangeSeconds = 0;
		nextFlyAnimationPlaySeconds = CHANGE_FEELING_SECONDS + 5;
	}
	
	private void OnDestroy() {
		EnvironmentManager.PlayerIdentifyChangedEvent -= playerIdentifyChanged;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate(new Vector3(0f, Time.unscaledDeltaTime * spinDelta * -15f, 0f));
		
		// Faster spins from dragging ease down toward 3.3 (1.65 times the normal factor) and keep
		// their direction, rather than returning to 2; each frame closes 2 * deltaTime of the gap.
		float lowestSpeed = NORMAL_SPIN_DELTA * 1.65f;
		float speedSlowDownTime = 2f;
				
		if (Mathf.Abs(spinDelta) > lowestSpeed)
		{
			float sign = Mathf.Sign(spinDelta) * lowestSpeed;
			
			spinDelta = Mathf.Lerp(spinDelta, sign, Time.unscaledDeltaTime * speedSlowDownTime);
		}
				
		nextFeelingChangeSeconds -= Time.unscaledDeltaTime;
		if (nextFeelingChangeSeconds <= 0)
		{
			ChangeFeeling();
			// Each timer is reset to its base period scaled by a random 0.9 to 1.1, so the
			// behaviours drift apart instead of firing together.
			nextFeelingChangeSeconds = CHANGE_FEELING_SECONDS * Random.Range(0.9f, 1.1f);
		}

		nextEyePositionChangeSeconds -= Time.unscaledDeltaTime;
		if (nextEyePositionChangeSeconds <= 0)
		{
			ChangeEyePosition();
			nextEyePositionChangeSeconds = CHANGE_EYE_POSITION_SECONDS * Random.Range(0.9f, 1.1f);
		}
		
		nextFlyAnimationPlaySeconds -= Time.unscaledDeltaTime;
		if (nextFlyAnimationPlaySeconds <= 0)
		{
			PlayFlyAnimation();
			nextFlyAnimationPlaySeconds = PLAY_FLY_ANIMATION_SECONDS * Random.Range(0.9f, 1.1f);
		}
	}
	
	/// <summary>
	/// Plays the flap for the given seconds now and pushes the next automatic flap a full period
	/// away.
	/// </summary>
	public void playFlyAnimationInstantly(float seconds)
	{
		PlayFlyAnimation(seconds);
		nextFlyAnimationPlaySeconds = PLAY_FLY_ANIMATION_SECONDS;
	}
	
	private void ChangeFeeling()
	{
		// Chances: Happy 50%, Excited 35%, neutral 15%.
		float a = Random.value;
		if (a < 0.5f)
		{
			animationController.RequestFeeling(BirdAnimationController.MorphAnimation.Happy, false);
		}
		else if (a < 0.85f)
		{
			animationController.RequestFeeling(BirdAnimationController.MorphAnimation.Excited, false);
		}
		else
		{		// make sure he sometimes has a 'normal' expression
			animationController.RequestFeeling(BirdAnimationController.MorphAnimation.None, false);
		}

	}

	private void ChangeEyePosition()
	{
		// Chances: Down 35%, Forward 30%, Up 20%, Idle 15%.
		float a = Random.value;
		if (a < 0.35f)
		{
			animationController.SetEyePosition(BirdAnimationController.EyePosition.Down);
		}
		else if (a < 0.65f)
		{
			animationController.SetEyePosition(BirdAnimationController.EyePosition.Forward);
		}
		else if (a < 0.85f)
		{
			animationController.SetEyePosition(BirdAnimationController.EyePosition.Up);
		}
		else
		{		// sometimes just let him use the expressions leftovers
			animationController.SetEyePosition(BirdAnimationController.EyePosition.Idle);	
		}
	}

	// plays the fly animation for a short time
	private void PlayFlyAnimation()
	{
		PlayFlyAnimation(Random.Range(0.75f, 1.75f));
	}

	private void PlayFlyAnimation(float seconds)
	{
		animationController.SetWingFlapAnimationSpeed(Random.Range(10f, 20f));
		animationController.PlayAnimation("bird_Fly");
		// Invoked by name, so renaming StopFlyAnimation stops this call from finding it.
		Invoke("StopFlyAnimation", seconds);
		
		MasterAudio.PlaySound(Sounds.ShopSounds.WingFlap);
	}

	// This function should not be called directly
	void StopFlyAnimation()
	{
		animationController.PlayAnimation("bird_Idle");
	}

	void DoRapidSpin()
	{
		// The factor does not stay at 150; Update eases it down toward 3.3.
		spinDelta = 150f;
	}

	void OnPress(bool isDown)
	{
		// A press clears the anger flag, so the next fast drag can show anger again, and it picks
		// a new feeling.
		if (isDown)
		{
			angerActivated = false;
			ChangeFeeling();
		}
	}
	
	/// <summary>
	/// Waits 3 seconds of real time, then eases spinDelta toward the normal factor, closing 3 *
	/// deltaTime of the gap each frame, until it reaches 1.8.
	/// </summary>
	IEnumerator StartRotationAfterStopCoroutine() {
		float waitTime = 3; // seconds
		float startTime = Time.realtimeSinceStartup;
		LORNEREX.Debug.LogInfo("- Waiting " + waitTime + " seconds, until starting spinning again", LORNEREX.Debug.cat.GEAR_SHOP);
		while (true) {
			float curTime = Time.realtimeSinceStartup - startTime;
			if (curTime >= waitTime) {
				break;
			} else {
				yield return new WaitForEndOfFrame();
			}
		}
		
		LORNEREX.Debug.LogInfo("- Starting to spin again", LORNEREX.Debug.cat.GEAR_SHOP);
		while (true) {
			spinDelta = Mathf.Lerp(spinDelta, NORMAL_SPIN_DELTA, Time.unscaledDeltaTime * 3);

			if (spinDelta >= NORMAL_SPIN_DELTA - 0.2f) {
				break;
			} else {
				yield return new WaitForEndOfFrame();
			}
		}

		LORNEREX.Debug.LogInfo("- Reached semi-correct spin speed", LORNEREX.Debug.cat.GEAR_SHOP);
	}
	
	void OnDragStart()
	{
		// Stopping by name works because the coroutine is started by name in OnDragEnd.
		StopCoroutine("StartRotationAfterStopCoroutine");
		PlayFlyAnimation();
	}
	

	void OnDragEnd()
	{
		LORNEREX.Debug.LogInfo("OnDragEnd: " + spinDelta, LORNEREX.Debug.cat.GEAR_SHOP);
		// A release at or below 1.5 counts as letting the bird stop; faster releases keep spinning
		// and slow down in Update.
		if (Mathf.Abs(spinDelta) <= NORMAL_SPIN_DELTA * .75f)
		{
			LORNEREX.Debug.LogInfo("- Stop spinning!", LORNEREX.Debug.cat.GEAR_SHOP);
			spinDelta = 0f;
			StopCoroutine("StartRotationAfterStopCoroutine");
			StartCoroutine("StartRotationAfterStopCoroutine");
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None; // no 'OnClick' events, just 'OnDrag'
		// Horizontal drags under one pixel are ignored; otherwise the drag amount becomes the spin
		// factor directly, so the spin direction follows the drag.
		if ((int)delta.x == 0)
		{
			return;
		}
		
		spinDelta = delta.x;
		// Anger shows once per press, for drags faster than 80.
		if (Mathf.Abs(spinDelta) > 80f)
		{
			if (!angerActivated)
			{
				LORNEREX.Debug.LogDebug("ANGER ACTIVATED ON SPINNER BIRD!", LORNEREX.Debug.cat.LEVEL_BIRD);
				angerActivated = true;
				
				animationController.RequestFeeling(BirdAnimationController.MorphAnimation.Anger, false);
			}
		}
	}
	
	// when player ID has changed, we need to update which hat and which fender the player spinner will show/present
	private void playerIdentifyChanged()
	{
		appearanceController.ChangePart (BirdGearPart.Hat, PlayerData.OwnUser.CurrentHat);
		appearanceController.ChangePart (BirdGearPart.Wheels, PlayerData.OwnUser.CurrentFender);
	}
}
