/*
 * Picks and plays ambient sound for the current level area through MasterAudio, from one
 * GameSounds object that stays alive across scene loads. Two static values control the choice:
 * levelset (region) and inAudio (area). MasterAudio custom events and direct calls to InsideAudio,
 * OutsideAudio and TutorialAudio change them. The matching Play method starts a looping background
 * only if the stored handle sfxBG is not still playing. Two repeating timers add detail sounds and
 * music for the current region and area. They skip the tutorial, penguin battles, cutscene camera
 * views, triggered in-game music, and the gap between reaching the tent and the next level's first
 * move.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GameSounds : MonoBehaviour, ICustomEventReceiver {
	
	//public vars
	
	public const int STAR_REACH_GOAL = 0;
	public const int STAR_TIME = 1;
	public const int STAR_GEMS_COLLECTED = 2;
	
	/// <summary>
	/// The values inAudio can hold. Every Play and random-clip method branches on them, and
	/// TUTORIAL also blocks area switches and both timers.
	/// </summary>
	public const int NONE = 0;
	public const int INSIDE_AUDIO = 1;
	public const int OUTSIDE_AUDIO = 2;
	public const int TUTORIAL = 3;
	public const int OTHER_1_AUDIO = 4;
	
	/// <summary>
	/// The values levelset can hold; in the switch statements here, any other value plays nothing.
	/// </summary>
	public const int EGYPT = 1;
	public const int IRELAND = 2;
	
	/// <summary>
	/// Read only in Start, so changing it later neither starts nor stops the music timer.
	/// </summary>
	public bool playInGameMusics = true;
	public static int levelset;
	/// <summary>
	/// Within this class, locked is set only by the IrelandCastle event and is never cleared.
	/// </summary>
	public static bool locked;
	public static int inAudio = 0;
	
	private static GameSounds instance;
	/// <summary>
	/// Handle to the background loop that is playing now. Clearing it to null is what lets the next
	/// Play method start a different loop, since each Play method only replaces a handle that is
	/// missing or silent.
	/// </summary>
	private PlaySoundResult sfxBG;
	
	private bool levelEnd = false;
	
	private void Awake()
	{
		// A second GameSounds throws instead of being destroyed. Because DontDestroyOnLoad keeps
		// the first one, loading any scene that also contains this component raises the exception
		// in the newcomer's Awake.
		if( instance != null ) {
			throw new System.Exception("Tried to initialize GameSounds more than once" );
		}
		inAudio = NONE;
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Must be set here because OnEnable runs right after Awake and registers with MasterAudio
		// using go.
		go = gameObject;
	}
	
	public static GameSounds Instance
	{
		get{
			return instance;
		}
	}
	
		
	/// <summary>
	/// Custom event names this receiver accepts; SubscribesToEvent answers from this list, and
	/// Start checks that each one exists in MasterAudio.
	/// </summary>
	private List<string> eventsSubscribedTo = new List<string>
	{
		"IrelandVillage",
		"IrelandCastle",
		"IrelandCoast",
	};
	
	private GameObject go;
	
	[HideInInspector]
	public bool GemParAudio;
	
	// Use this for initialization
	void Start () {
		CheckForIllegalCustomEvents();
		GemParAudio = false;
		
		levelEnd = false;
		
		// listen for player reaching tent to turn off the ambient clips
		EnvironmentManager.PlayerReachedTentEvent += HandlePlayerReachedTentEvent;
		// This object outlives the level, so the next level's first move turns them back on.
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent += HandlePlayerMovedFirstTimeInLevelEvent;

		// start ambience default
		StartCoroutine( "SetAmbienceDefault" );
		
		// InvokeRepeating finds methods by name, so renaming PlayRandomMusicClip or
		// PlayRandomAmbienceClip silently stops them. Music first fires after 10 s and then every
		// 10 s; ambience first fires after 5 s and then every 30 s.
		if( playInGameMusics ) {
			InvokeRepeating( "PlayRandomMusicClip", 10f, 10f );
		}

		InvokeRepeating( "PlayRandomAmbienceClip", 5f, 30f );
	}
	
	public void CheckForIllegalCustomEvents()
	{
		for (int i = 0; i < eventsSubscribedTo.Count; i++)
		{
			var evName = eventsSubscribedTo[i];
			if (!MasterAudio.CustomEventExists(evName))
			{
				Debug.LogError("Custom Event, listened to by '" + name + "', could not be found in MasterAudio.");
			}
		}
	}
	
	/// <summary>
	/// Any name not listed sets levelset to EGYPT. IrelandVillage changes only the region and
	/// leaves inAudio alone. Castle and coast fade a background other than their own before theirs.
	/// ResetMusic runs for every event.
	/// </summary>
	public void ReceiveEvent( string customEventName )
	{
		switch(customEventName)
		{
		case "IrelandVillage":
			levelset = IRELAND;
			break;
		case "IrelandCastle":
			// For example, entering the castle from the coast (inAudio OTHER_1_AUDIO) fades the
			// coast loop; a repeated castle event while already inside keeps the loop playing.
			if( levelset != IRELAND || inAudio != INSIDE_AUDIO ) {
				FadeOutBackground();
			}
			levelset = IRELAND;
			inAudio = INSIDE_AUDIO;
			locked = true;
			PlayInsideAudio();
			break;
		case "IrelandCoast":
			// The coast plays the village background, so only the others fade.
			if( levelset != IRELAND || ( inAudio != OUTSIDE_AUDIO && inAudio != OTHER_1_AUDIO ) ) {
				FadeOutBackground();
			}
			levelset = IRELAND;
			inAudio = OTHER_1_AUDIO;
			PlayOther1Audio();
			break;
		default:
			levelset = EGYPT;
			break;
			}
        
		// Called with the raw event name, including names that fell to the default case.
		BirdAudioController.Instance.ResetMusic(customEventName);
	}
	
	private void FadeOutBackground()
	{
		// The fading clip still reports isPlaying, so sfxBG is cleared for the next background.
		if( sfxBG != null && sfxBG.ActingVariation != null ) {
			// Fades to silence over 0.5 seconds.
			sfxBG.ActingVariation.FadeToVolume( 0f, 0.5f );
		}
		sfxBG = null;
	}
	
	public bool SubscribesToEvent(string customEventName)
	{
		// Null or empty names are rejected before the list lookup.
		if (string.IsNullOrEmpty(customEventName))
		{
			return false;
		}

		return eventsSubscribedTo.Contains(customEventName);
	}
	
	public void RegisterReceiver()
	{
		MasterAudio.AddCustomEventReceiver(this, go);
	}
	
	public void UnregisterReceiver()
	{
		MasterAudio.RemoveCustomEventReceiver(this);
	}
	
	void OnEnable()
	{
		// Each time the object is enabled, the state returns to Egypt with no area, so
		// SetAmbienceDefault or the next event chooses the area again.
		inAudio = NONE;
		levelset = EGYPT;
		RegisterReceiver();
	}
	
	void OnDisable()
	{
		UnregisterReceiver();
	}

	void OnDestroy() {
		// Removing these handlers matters because the static events would otherwise keep calling
		// this object after it is destroyed; clearing instance lets a later GameSounds pass the
		// Awake check.
		EnvironmentManager.PlayerReachedTentEvent -= HandlePlayerReachedTentEvent;
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent -= HandlePlayerMovedFirstTimeInLevelEvent;
		instance = null;
	}

	/// <summary>
	/// Stops only Egypt sound groups, chosen by inAudio alone; NONE, TUTORIAL and OTHER_1_AUDIO
	/// stop nothing.
	/// </summary>
	public void StopAllSounds() {
		if( inAudio == OUTSIDE_AUDIO ) {
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptExterior.Background );
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptExterior.Detail );
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptExterior.Music );
		}
		else if( inAudio == INSIDE_AUDIO ) {
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptInterior.Background );
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptInterior.Detail );
			MasterAudio.StopAllOfSound( Sounds.AmbienceEgyptInterior.Music );
		}
	}

	// turn off ambient clips when the player reaches the tent
	private void HandlePlayerReachedTentEvent( GameScore gameScore ) {
		levelEnd = true;
	}
	
	private void HandlePlayerMovedFirstTimeInLevelEvent() {
		levelEnd = false;
	}
	
	public void starReached( int number )
	{
		// The index is zero-based: number 0 builds "star_01" and number 2 builds "star_03", which
		// is passed as the last argument to PlaySound.
		string starName = "star_0" + ( number + 1 );
		MasterAudio.PlaySound( Sounds.GUISounds.Star, 1.0f, null, 0, starName );
	}
	
	public void GemParReached()
	{
		// A level with no gem par plays nothing and leaves GemParAudio false.
		if( LevelData.Instance.CurrentLevel.ParTokens == 0 ) {
			return;
		}
		
		MasterAudio.PlaySound( Sounds.GUISounds.GemPar );
		GemParAudio = true;
	}
	
	public void TimeParFailed()
	{
		if( LevelData.Instance.CurrentLevel.ParSeconds == 0 ) {
			return;
		}
		
		MasterAudio.PlaySound( Sounds.GUISounds.TimeParFailed );
	}
	
	IEnumerator SetAmbienceDefault()
	{
		// The 0.5 s wait lets a custom event or an InsideAudio or TutorialAudio call made in that
		// window set the area first; only if inAudio is still NONE does the exterior ambience
		// start.
		yield return new WaitForSeconds(0.5f);
		if( inAudio == NONE ) {
			OutsideAudio();
		}
	}
	
	public void InsideAudio()
	{
		if( inAudio == INSIDE_AUDIO || inAudio == TUTORIAL ) {
			return;
		}
		else if( inAudio == OUTSIDE_AUDIO ) {
			MasterAudio.FadeOutAllOfSound( levelset == IRELAND ? Sounds.AmbienceIrelandVillage.Background : Sounds.AmbienceEgyptExterior.Background, 0.5f );
			sfxBG = null;
		}
		
		inAudio = INSIDE_AUDIO;
		PlayInsideAudio();
	}
	
	public void PlayInsideAudio()
	{
		// The checks short-circuit from left to right, so each member is read only after the one
		// before it was found non-null.
		if( sfxBG == null || sfxBG.ActingVariation == null || sfxBG.ActingVariation.audio == null || !sfxBG.ActingVariation.audio.isPlaying ) {
			switch( levelset ){
			case EGYPT:
				sfxBG = MasterAudio.PlaySound( Sounds.AmbienceEgyptInterior.Background );
				break;
			case IRELAND:
				sfxBG = MasterAudio.PlaySound( Sounds.AmbienceIrelandCastle.Background );
				break;
			}
		}
	}
	
	public void PlayOther1Audio()
	{
		if( sfxBG == null || sfxBG.ActingVariation == null || sfxBG.ActingVariation.audio == null || !sfxBG.ActingVariation.audio.isPlaying ) {
			switch( levelset ){
			case IRELAND:
				sfxBG = MasterAudio.PlaySound( Sounds.AmbienceIrelandCoast.Background );
				break;
			}
		}
	}
	
	public void OutsideAudio()
	{
		// OTHER_1_AUDIO also blocks this switch, so once the coast event has run, an OutsideAudio
		// call leaves the coast loop playing.
		if( inAudio == OUTSIDE_AUDIO ||  inAudio == TUTORIAL || inAudio == OTHER_1_AUDIO ) {
			return;
		}
		else if( inAudio == INSIDE_AUDIO ) {
			MasterAudio.FadeOutAllOfSound( levelset == IRELAND ? Sounds.AmbienceIrelandCastle.Background : Sounds.AmbienceEgyptInterior.Background, 0.5f );
			sfxBG = null;
		}
		
		inAudio = OUTSIDE_AUDIO;
		PlayOutSideAudio();
	}
	
	public void PlayOutSideAudio()
	{
		if( sfxBG == null || sfxBG.ActingVariation == null || sfxBG.ActingVariation.audio == null || !sfxBG.ActingVariation.audio.isPlaying ) {
			switch( levelset ){
			case EGYPT:
				sfxBG = MasterAudio.PlaySound( Sounds.AmbienceEgyptExterior.Background );
				break;
			case IRELAND:
				sfxBG = MasterAudio.PlaySound( Sounds.AmbienceIrelandVillage.Background );
				break;
			}
		}
	}
	
	public void TutorialAudio()
	{
		// Sets TUTORIAL without fading anything; the tutorial loop starts only if the current
		// sfxBG has stopped.
		inAudio = TUTORIAL;
		PlayTutorialAudio();
	}
	
	public void PlayTutorialAudio()
	{
		if( sfxBG == null || sfxBG.ActingVariation == null || sfxBG.ActingVariation.audio == null || !sfxBG.ActingVariation.audio.isPlaying ) {
			sfxBG = MasterAudio.PlaySound( Sounds.TutorialSounds.ambienceBG );
		}
	}
	


	private void PlayRandomAmbienceClip() {

		if( inAudio == TUTORIAL ) {
			return;
		}
		
		// don't trigger random ambient when playing Penguin Shortcut Battle
		if( PenguinBattleScript.IsPlaying() )
		{
			return;
		}
		
		// levelEnd is true from reaching the tent until the first move in the next level.
		if( levelEnd || InGameMusicTriggerer.musicTriggered ) {
			return;
		}
		
		TCamera gamerCam = TCamera.Instance;
		if( gamerCam != null && gamerCam.isInSpecialView()) {
			// skip if we're in cutscenes
			return;	
		}
		
		switch( levelset )
		{
		// Egypt has no OTHER_1_AUDIO branch, so in that state with this region no detail clip
		// plays.
		case EGYPT:
			if( inAudio == INSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceEgyptInterior.Detail );
			}
			else if( inAudio == OUTSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceEgyptExterior.Detail );
			}
			break;
		case IRELAND:
			if( inAudio == INSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandCastle.Detail );
			}
			else if( inAudio == OUTSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandVillage.Detail );
			}
			else if( inAudio == OTHER_1_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandCoast.Detail );
			}
			break;
		}
	}
	
	
	
	
	private void PlayRandomMusicClip() {
		
		if( inAudio == TUTORIAL ) {
			return;
		}
		
		// don't trigger random music when playing Penguin Shortcut Battle
		if( PenguinBattleScript.IsPlaying() )
		{
			return;
		}
		
		// This reads PlayerBirdScript.Instance without a null check, so a player must exist
		// whenever the timer fires after the earlier checks pass.
		if( PlayerBirdScript.Instance.birdState == BirdState.Start )
		{
			return;
		}
		
		if( levelEnd || InGameMusicTriggerer.musicTriggered ) {
			return;
		}
		
		TCamera gamerCam = TCamera.Instance;
		if( gamerCam != null && gamerCam.isInSpecialView()) {
			// skip if we're in cutscenes
			return;
		}
		
			
		switch( levelset )
		{
		case EGYPT:
			if( inAudio == INSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceEgyptInterior.Music );
			}
			else if( inAudio == OUTSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceEgyptExterior.Music );
			}
			break;
		case IRELAND:
			if( inAudio == INSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandCastle.Music );
			}
			else if( inAudio == OUTSIDE_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandVillage.Music );
			}
			else if( inAudio == OTHER_1_AUDIO ) {
				MasterAudio.PlaySound( Sounds.AmbienceIrelandCoast.Music );
			}
			break;
		}
	}
}
