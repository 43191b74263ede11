/*
 * Gives gameplay and UI code one static place to publish and subscribe to game events. Each event
 * is a static multicast delegate paired with a Fire method, or SetEnvMode for EnvModeChange. The
 * Fire method calls every handler at once, on the caller's thread, in the order they subscribed.
 * It does nothing when there are no subscribers. Because the events are static, they hold
 * references to their subscribers until those subscribers remove themselves, as GameSounds does in
 * OnDestroy. A handler that throws stops the handlers after it and passes the exception back to
 * whoever fired the event.
 */
using UnityEngine;

public class EnvironmentManager {
	/// <summary>
	/// Raised only through SetEnvMode, since OnEnvModeChange is private; the mode string is passed
	/// on unchanged.
	/// </summary>
	public static event EnvModeHandler EnvModeChange;

	public delegate void EnvModeHandler(string envMode);

	/// <summary>
	/// The null check skips the call when nobody has subscribed; invoking an empty event field
	/// would throw a NullReferenceException.
	/// </summary>
	private static void OnEnvModeChange(string mode)
	{
		if( EnvModeChange != null ) {
			EnvModeChange(mode);
		}
	}

	public static void SetEnvMode(string envMode)
	{
		OnEnvModeChange(envMode);
	}

	/// <summary>
	/// Handlers receive both the previous and the new state, so they can react to particular
	/// transitions instead of only to the resulting state.
	/// </summary>
	public static event PlayerModeHandler PlayerModeChange;

	public delegate void PlayerModeHandler(BirdState oldPlayerMode, BirdState newPlayerMode);

	public static void FirePlayerModeChange(BirdState oldPlayerMode, BirdState newPlayerMode)
	{
		if( PlayerModeChange != null ) {
			PlayerModeChange(oldPlayerMode, newPlayerMode);
		}
	}

	public static event PlayerSubStateHandler PlayerSubStateChange;

	public delegate void PlayerSubStateHandler(BirdSubState oldPlayerSubState, BirdSubState newPlayerSubState);

	public static void FirePlayerSubStateChange(BirdSubState oldPlayerSubState, BirdSubState newPlayerSubState)
	{
		if( PlayerSubStateChange != null ) {
			PlayerSubStateChange(oldPlayerSubState, newPlayerSubState);
		}
	}

	/// <summary>
	/// Fired with no arguments; GameSounds uses it to clear its level-end flag when a new level
	/// starts.
	/// </summary>
	public static event PlayerMovedFirstTimeInLevelDelegate PlayerMovedFirstTimeInLevelEvent;

	public delegate void PlayerMovedFirstTimeInLevelDelegate();

	public static void FirePlayerMovedFirstTimeInLevelEvent()
	{
		if( PlayerMovedFirstTimeInLevelEvent != null ) {
			PlayerMovedFirstTimeInLevelEvent();
		}
	}

	/// <summary>
	/// The int is passed through unchanged; this class gives it no meaning or range.
	/// </summary>
	public static event PlayerNitroDelegate PlayerNitroEvent;

	public delegate void PlayerNitroDelegate(int buttonState);

	public static void FirePlayerNitroEvent(int buttonState)
	{
		if( PlayerNitroEvent != null ) {
			PlayerNitroEvent(buttonState);
		}
	}

	public static event GenericVoidDelegate NitroPressedEvent;

	/// <summary>
	/// Shared by several argument-free events (nitro pressed, gear shop hidden, replay loaded,
	/// snowball hit, camera drag, identity and friends changes), so one handler method can
	/// subscribe to any of them.
	/// </summary>
	public delegate void GenericVoidDelegate();

	public static void FireNitroPressedEvent()
	{
		if( NitroPressedEvent != null ) {
			NitroPressedEvent();
		}
	}

	public static event PlayerSpeedZoneDelegate PlayerSpeedZoneEvent;

	public delegate void PlayerSpeedZoneDelegate(bool isActive);

	public static void FirePlayerSpeedZoneEvent(bool isActive)
	{
		if( PlayerSpeedZoneEvent != null ) {
			PlayerSpeedZoneEvent(isActive);
		}
	}

	/// <summary>
	/// GameSounds subscribes here to stop its timed ambience and music once a level is finished.
	/// </summary>
	public static event PlayerReachedTentDelegate PlayerReachedTentEvent;

	public delegate void PlayerReachedTentDelegate(GameScore gameScore);

	public static void FirePlayerReachedTentEvent(GameScore gameScore)
	{
		if( PlayerReachedTentEvent != null ) {
			PlayerReachedTentEvent(gameScore);
		}
	}

	public static event NoFuelForBobopultDelegate NoFuelForBobopultEvent;

	public delegate void NoFuelForBobopultDelegate(int neededFuel);

	public static void FireNoFuelForBobopultEvent(int neededFuel)
	{
		if( NoFuelForBobopultEvent != null ) {
			NoFuelForBobopultEvent(neededFuel);
		}
	}

	public static event PlayerDiedDelegate PlayerDiedEvent;

	public delegate void PlayerDiedDelegate(DeadParams deadParams);

	public static void FirePlayerDiedEvent(DeadParams deadParams)
	{
		if( PlayerDiedEvent != null ) {
			PlayerDiedEvent(deadParams);
		}
	}

	public static event GenericVoidDelegate GearShopHidEvent;
	public static void FireGearShopHidEvent()
	{
		if( GearShopHidEvent != null ) {
			GearShopHidEvent();
		}
	}

	public static event GenericVoidDelegate ReplayLoadedEvent;
	public static void FireReplayLoadedEvent()
	{
		if( ReplayLoadedEvent != null ) {
			ReplayLoadedEvent();
		}
	}

	/// <summary>
	/// All three screen events share one delegate taking the scene value; the before and after
	/// order depends on the order in which callers fire them.
	/// </summary>
	public static event ShowScreenDelegate ShowScreenBeforeEvent;
	public static event ShowScreenDelegate ShowScreenAfterEvent;
	public static event ShowScreenDelegate HideScreenBeforeEvent;
	public delegate void ShowScreenDelegate(MasterGUIController.UIScene s);
	public static void FireShowScreenBeforeEvent(MasterGUIController.UIScene s)
	{
		if( ShowScreenBeforeEvent != null ) {
			ShowScreenBeforeEvent(s);
		}
	}
	public static void FireShowScreenAfterEvent(MasterGUIController.UIScene s)
	{
		if( ShowScreenAfterEvent != null ) {
			ShowScreenAfterEvent(s);
		}
	}
	public static void FireHideScreenBeforeEvent(MasterGUIController.UIScene s)
	{
		if( HideScreenBeforeEvent != null ) {
			HideScreenBeforeEvent(s);
		}
	}

	public static event GenericVoidDelegate PlayerHitBySnowballEvent;
	/// <summary>
	/// The analytics call runs whether or not any handler subscribed, and it runs after all the
	/// handlers have returned.
	/// </summary>
	public static void FirePlayerHitBySnowballEvent()
	{
		if( PlayerHitBySnowballEvent != null ) {
			PlayerHitBySnowballEvent();
		}
		// The analytics event reads PlayerBirdScript.Instance, so a player instance must exist at
		// that point.
		Analytics.SendGADesignEvent(string.Format("Level:Hit:{0}", "Snowball"), 0, PlayerBirdScript.Instance.transform.position, false);
	}

	public static event GemStartedFollowingPlayer GemStartedFollowingPlayerEvent;
	public delegate void GemStartedFollowingPlayer(GameObject g);
	public static void FireGemStartedFollowingPlayerEvent(GameObject g)
	{
		if( GemStartedFollowingPlayerEvent != null ) {
			GemStartedFollowingPlayerEvent(g);
		}
	}
	/// <summary>
	/// Uses System.Action instead of a named delegate; any method taking a single GameObject can
	/// subscribe.
	/// </summary>
	public static event System.Action<GameObject> GemCollectedEvent;
	public static void FireGemCollectedEvent(GameObject g)
	{
		if( GemCollectedEvent != null ) {
			GemCollectedEvent(g);
		}
	}

	public static event GemGroupCollected GemGroupCollectedEvent;
	public delegate void GemGroupCollected(iceGemGroupScript IceGemGroupScript);
	public static void FireGemGroupCollectedEvent(iceGemGroupScript IceGemGroupScript)
	{
		if( GemGroupCollectedEvent != null ) {
			GemGroupCollectedEvent(IceGemGroupScript);
		}
	}

	/// <summary>
	/// The event field is named playerRescuedBobo, while its raiser is FireBoboRescuedEvent;
	/// subscribers must use the field name.
	/// </summary>
	public static event PlayerRescuedBobo playerRescuedBobo;
	public delegate void PlayerRescuedBobo();
	public static void FireBoboRescuedEvent()
	{
		if( playerRescuedBobo != null ) {
			playerRescuedBobo();
		}
	}

	public static event GenericVoidDelegate LevelPreviewCameraDraggedOrPinchedEvent;
	public static void FireLevelPreviewCameraDraggedOrPinchedEvent()
	{
		if( LevelPreviewCameraDraggedOrPinchedEvent != null ) {
			LevelPreviewCameraDraggedOrPinchedEvent();
		}
	}

	/// <summary>
	/// Handlers receive the bobopult level as it was when the event fired.
	/// </summary>
	public static event BobopultOverflowDelegate BobopultOverflowEvent;
	public delegate void BobopultOverflowDelegate(int currentBobopultLevel);
	public static void FireBobopultOverflowEvent(int currentBobopultLevel)
	{
		if( BobopultOverflowEvent != null ) {
			BobopultOverflowEvent( currentBobopultLevel );
		}
	}

	public static event GenericVoidDelegate PlayerIdentifyChangedEvent;
	public static void FirePlayerIdentifyChangedEvent()
	{
		if( PlayerIdentifyChangedEvent != null ) {
			PlayerIdentifyChangedEvent();
		}
	}

	public static event GenericVoidDelegate NewFriendsAddedEvent;
	public static void FireNewFriendsAddedEvent()
	{
		if( NewFriendsAddedEvent != null ) {
			NewFriendsAddedEvent();
		}
	}

	/// <summary>
	/// The bool tells handlers whether the game is now paused (true) or resumed (false).
	/// </summary>
	public static event System.Action<bool> PauseModeChangedEvent;
	public static void FirePauseModeChangedEvent( bool paused )
	{
		if( PauseModeChangedEvent != null ) {
			PauseModeChangedEvent( paused );
		}
	}
}
