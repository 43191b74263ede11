/*
 * Drives the bird's sound effects and the level music through MasterAudio. A separate intro
 * playlist controller plays a randomly chosen clip, and when a clip whose name contains "_intro"
 * ends, the game playlist takes over, with LoopMusic choosing clips by number. EnvironmentManager
 * events start and stop the engine, flight, landing, basket and death sounds, while Update
 * re-pitches the engine loops from the bird's motor torque. Static flags such as gameMusicStopped,
 * introPlayed and musicStoppedInAir are shared between calls and gate most music methods. Music
 * fades out while airborne and restarts later through timed Invoke calls.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LORNEREX;

public class BirdAudioController : MonoBehaviour {

	public float motorAudioPosition;
    public float sfxVolume;
    public float musicVolume;
    public float VoVolume;
	/// <summary>
	/// Delay in seconds before FadeOutTheMusicInAir schedules PlayMusic; it is longer than the 5.2
	/// s StopMusic delay, so the stop always runs first.
	/// </summary>
	public static float HowLongTakesAfterForceStartMusic = 10;
	
	/// <summary>
	/// Keeps the default 0, which LoopMusic treats as pause; every other value n selects the
	/// playlist's clip n-1, so MUSIC_NORMAL (2) plays the second clip.
	/// </summary>
	public static int MUSIC_NOT_PLAYED;
	public static int MUSIC_NOT_INTENSIVE 			= 1;
	public static int MUSIC_NORMAL				 	= 2;
	public static int MUSIC_INTENSIVE 				= 3;
	public static int MUSIC_RELAXED 				= 4;

    /// <summary>
    /// The main and intro playlist names in use. Awake sets the Egypt ones and ResetMusic switches
    /// them to Ireland; being static, they are shared by every instance.
    /// </summary>
    public static string GameMusicPlaylist;
    public static string GameMusicPrefab = "GameMusicPlaylistController_pf";
	public static string GameIntroMusicPrefab = "GameIntroMusicPlaylistController_pf";
    public static string GameIntroPlaylist;
    public static string EgyptMusicPlaylist ="EgyptGameMusicOutside";
	public static string EgyptIntroPlaylist ="EgyptIntros";
    public static string IrelandMusicOutsidePlaylist = "IrelandGameMusicOutside";
    public static string IrelandMusicInsidePlaylist = "IrelandGameMusicInside";
	public static string IrelandIntroOutsidePlaylist = "IrelandOutsideIntros";
	public static string IrelandIntroInsidePlaylist = "IrelandInsideIntros";
	public static float introVolume = 1;
    /// <summary>
    /// Both controllers are fetched by prefab name in Awake, and the music methods look them up
    /// again by this object's name.
    /// </summary>
    private PlaylistController GameMusicPlayListController;
	private PlaylistController GameIntroPlayListController;

    /// <summary>
    /// Set by SongEnded when any intro song finishes; while true, PlayMusic does nothing. Start
    /// resets it to false.
    /// </summary>
    public static bool introPlayed = false;

    private PlayerBirdScript playerBirdScript;
    /// <summary>
    /// Ground material codes returned by GroundMaterial and compared in PlayerModeChanged; WOOD
    /// keeps the default value 0.
    /// </summary>
    private int WOOD;
    private int METAL = 1;
    private int STONE = 2;
    private int SAND = 3;
    private int LIQUID = 4;
    private int ICE = 5;

    /// <summary>
    /// Results of MasterAudio.PlaySound kept so Update can re-pitch the running engine variations
    /// and BirdBrakes can tell whether a brake sound is still playing.
    /// </summary>
    private PlaySoundResult enginesSFX;
    private PlaySoundResult enginesBoosterSFX;
    private PlaySoundResult brakesSfx;
    private PlaySoundResult birdVO;

    /// <summary>
    /// Accumulates frame time so Update re-pitches about every 0.05 s rather than on every frame.
    /// </summary>
    private float timer;

    private GameObject pController;

    public string birdString = "bird_eye_L__GF";

    /// <summary>
    /// Registers the singleton and selects the Egypt playlists. SongEnded is hooked to the intro
    /// controller here, so the end of an intro hands over to the game playlist.
    /// </summary>
    void Awake() {

        _instance = this;


        levelset = EGYPT;
        GameMusicPlayListController = PlaylistController.InstanceByName(GameMusicPrefab);
        GameIntroPlayListController = PlaylistController.InstanceByName(GameIntroMusicPrefab);
        GameIntroPlayListController.SongEnded += SongEnded;
        GameMusicPlaylist = EgyptMusicPlaylist;
        GameIntroPlaylist = EgyptIntroPlaylist;
    }

    /// <summary>
    /// Music starts stopped: StopGameMusic sets gameMusicStopped, so LoopMusic ignores calls until
    /// PlayMusic or FadeInTheMusicInAir clears the flag. The event subscriptions made here are
    /// removed in OnDestroy.
    /// </summary>
    void Start() {
        StopGameMusic();
        transform.GetComponent<AudioListener>().enabled = true;

        playerBirdScript = PlayerBirdScript.Instance;

        EnvironmentManager.PlayerModeChange += PlayerModeChanged;
        EnvironmentManager.PlayerNitroEvent += PlayerNitro;
        EnvironmentManager.PlayerDiedEvent += PlayerDied;
        // Fallback volume that PlayIntro and LoopMusic apply when a controller's playlistVolume is
        // 0.
        vol = 1;
        GameMusicPlayListController.ChangePlaylist(EgyptMusicPlaylist,false);
        introPlayed = false;
    }

    public static BirdAudioController Instance {
		get {
			return _instance;
		}
	}

    /// <summary>
    /// Called by the intro controller whenever a song ends. Any ending marks the intro as played,
    /// but only a song named with "_intro" switches the game controller to GameMusicPlaylist and
    /// starts its second clip.
    /// </summary>
    private void SongEnded(string song)
    {
        introPlayed = true;
        if (song.Contains("_intro"))
        {
            GameMusicPlayListController.ChangePlaylist(GameMusicPlaylist, false);
			LoopMusic(MUSIC_NORMAL);
        }
    }

	/// <summary>
	/// Stops both playlists and sets the static flag that makes LoopMusic return early.
	/// </summary>
	public void StopGameMusic() 
	{
		MasterAudio.StopPlaylist(GameMusicPlayListController.name);
		MasterAudio.StopPlaylist(GameIntroPlayListController.name);
		gameMusicStopped = true;
	}

    /// <summary>
    /// Each group is checked for existence first, so levels lacking a group skip it. Engine and
    /// basic booster loops stop at once; magnet and springs sounds fade out over half a second.
    /// </summary>
    public void stopAllBirdSounds() {
        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.EngineDrive)) {
            MasterAudio.StopAllOfSound(Sounds.BirdDefaultSounds.EngineDrive);
        }

        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.EngineFlySteady)) {
            MasterAudio.StopAllOfSound(Sounds.BirdDefaultSounds.EngineFlySteady);
        }

        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.BoosterAcceleration)) {
            MasterAudio.StopAllOfSound(Sounds.BirdDefaultSounds.BoosterAcceleration);
        }

        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.BoosterHelium)) {
            MasterAudio.StopAllOfSound(Sounds.BirdDefaultSounds.BoosterHelium);
        }

        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.BoosterGemMagnet)) {
            MasterAudio.FadeOutAllOfSound(Sounds.BirdDefaultSounds.BoosterGemMagnet, .5f);
        }

        if (MasterAudio.SoundGroupExists(Sounds.BirdDefaultSounds.BoosterSprings)) {
            MasterAudio.FadeOutAllOfSound(Sounds.BirdDefaultSounds.BoosterSprings, .5f);
        }
    }

    void Update() {
        
        timer += Time.deltaTime;
        // Mathf.Lerp clamps its factor to 0..1, so torque 0 gives pitch 1, torque 15 gives 1.5,
        // and torque 30 or more gives 2.
        if (timer > .05f) {
            timer = 0f;
            //pitch the engine sfx between 1 and 2 depending if accelerating or not
            motorAudioPosition = playerBirdScript.fakeMotorAudioTorque;

            // The null checks cover an engine sound that has not been started yet, or a variation
            // with no audio source.
            if (enginesSFX != null && enginesSFX.ActingVariation != null && enginesSFX.ActingVariation.audio != null) {
                enginesSFX.ActingVariation.audio.pitch = Mathf.Lerp(1, 2, (motorAudioPosition / 30f));
            }

            // The booster loop is only re-pitched while the acceleration booster is active.
            if (playerBirdScript.birdBoosterParameters.useAcceleration && enginesBoosterSFX != null && enginesBoosterSFX.ActingVariation != null && enginesBoosterSFX.ActingVariation.audio != null) {
                enginesBoosterSFX.ActingVariation.audio.pitch = Mathf.Lerp(1, 2, (motorAudioPosition / 30f));
            }
        }
    }
	
	/// <summary>
	/// Turns the echo and low-pass filters on or off for every playlist controller that has them.
	/// FadeOutTheMusicInAir enables the filters and FadeInTheMusicInAir disables them.
	/// </summary>
	void ReggaeEndTriggered(bool b)
	{
		foreach (PlaylistController clc in PlaylistController.Instances)
		{
			if (clc.GetComponent<AudioEchoFilter>() != null)
			{
				clc.GetComponent<AudioEchoFilter>().enabled = b;
			}
			if (clc.GetComponent<AudioLowPassFilter>() != null)
			{
				clc.GetComponent<AudioLowPassFilter>().enabled = b;
			}
		}
	}
    
    /// <summary>
    /// Returns at once when sounds are toggled off. For each controller named after the game music
    /// prefab, it fades the stored game controller to silence over 0.5 s; the callback then
    /// restores volume 1 and stops the playlist.
    /// </summary>
    public void FadeOutMusic()
    {
		if (GameMusicPrefab == null || !Sounds.Toggled) return;
        //FadeToVolume With new param - action when fade complete (reset)
        foreach (PlaylistController clc in PlaylistController.Instances)
        {
            if (clc.name != GameMusicPrefab)
                continue;

            GameMusicPlayListController.FadeToVolume(0, .5f, () =>
                {
                    GameMusicPlayListController.playlistVolume = 1;
                    GameMusicPlayListController.StopPlaylist(false);
                }
            );
        }
    }

    /// <summary>
    /// Selects playlists by scene name. "IrelandCastle" takes the inside playlists, while
    /// "IrelandVillage" and "IrelandCoast" take the outside ones. Any other name leaves levelset
    /// and the playlists unchanged. A 0.3 s fade is started, then the volume is set back to 1
    /// straight away.
    /// </summary>
    public void ResetMusic(string ls)
    {
		if (GameMusicPlayListController == null || !Sounds.Toggled) return;
        GameMusicPlayListController.FadeToVolume(0, .3f);
        GameMusicPlayListController.playlistVolume = 1;
        switch (ls) {
            case "IrelandCastle":
                levelset = IRELAND;
                GameMusicPlaylist = IrelandMusicInsidePlaylist;
                GameIntroPlaylist = IrelandIntroInsidePlaylist;
                GameMusicPlayListController.ChangePlaylist(IrelandMusicInsidePlaylist, false);
                GameIntroPlayListController.ChangePlaylist(IrelandIntroInsidePlaylist, false);
                break;
            case "IrelandVillage":
            case "IrelandCoast":
                levelset = IRELAND;
                GameMusicPlaylist = IrelandMusicOutsidePlaylist;
                GameIntroPlaylist = IrelandIntroOutsidePlaylist;
                GameMusicPlayListController.ChangePlaylist(IrelandMusicOutsidePlaylist, false);
                GameIntroPlayListController.ChangePlaylist(IrelandIntroOutsidePlaylist, false);
                break;
        }
    }

	/// <summary>
	/// A positive nro starts the catapult jam for the level set: desert for Egypt, and for Ireland
	/// the inside jam when GameSounds.inAudio is 1, otherwise the outside one. Zero or a negative
	/// nro stops all three jams. Nothing happens when inAudio is 1 in Egypt or inAudio is 3.
	/// </summary>
	public void LoopCatabultMusic(int nro)
	{
		if ((GameSounds.inAudio == 1 & levelset == EGYPT) | GameSounds.inAudio == 3) return;
		if (nro > 0)
		{
			if (levelset == EGYPT) MasterAudio.PlaySoundAndForget(Sounds.EnvironmentSounds.IngameMusicCatapultDesertJam);
			if (levelset == IRELAND)
			if (GameSounds.inAudio == 1)
			MasterAudio.PlaySoundAndForget(Sounds.EnvironmentSounds.IngameMusicCatapultIrelandJamInside);
			else
			MasterAudio.PlaySoundAndForget(Sounds.EnvironmentSounds.IngameMusicCatapultIrelandJamOutside);
		}
		else
		{
			MasterAudio.StopAllOfSound(Sounds.EnvironmentSounds.IngameMusicCatapultDesertJam);
			MasterAudio.StopAllOfSound(Sounds.EnvironmentSounds.IngameMusicCatapultIrelandJamOutside);
			MasterAudio.StopAllOfSound(Sounds.EnvironmentSounds.IngameMusicCatapultIrelandJamInside);
		}

	}

	/// <summary>
	/// Makes sure the intro controller holds GameIntroPlaylist, collects its clip names and
	/// triggers one at random. The playlist needs at least one clip, because ls[0] is read before
	/// the choice.
	/// </summary>
	public void PlayIntro()
	{
		if ((GameSounds.inAudio == 1 && levelset == EGYPT) || GameSounds.inAudio == 3) return;

		PlaylistController pc = PlaylistController.InstanceByName(GameIntroPlayListController.name);
		if (pc.CurrentPlaylist == null || pc.CurrentPlaylist.playlistName != GameIntroPlaylist)
			pc.ChangePlaylist(GameIntroPlaylist, false);

		List<string> ls = new List<string>();
		var conf = pc.CurrentPlaylist.MusicSettings;
		foreach (var cf in conf)
		{
			ls.Add(cf.clip.name);
		}
		// Random.Range with ints excludes the upper bound, so index is 1..Count: any clip can play.
		var index = UnityEngine.Random.Range(1, ls.Count + 1);
		// introVolume is applied, but a value of 0 falls back to vol.
		pc.playlistVolume = introVolume;
        if (pc.playlistVolume == 0)
        {
            pc.playlistVolume = vol;
        }

		string song = ls[0];

		switch (index)
		{

			case 0:
				pc.StopPlaylist();
				return;
			default:
				song = ls[index - 1];

				break;
		}
		// If the random pick is already the current clip, nothing is retriggered.
		if (pc.CurrentPlaylistClip != null && pc.CurrentPlaylistClip.name == song) return;
		pc.TriggerPlaylistClip(song);
	}

    /// <summary>
    /// Set by BirdBored and cleared by any non-zero LoopMusic call.
    /// </summary>
    private static bool alreadyBored = false;

    /// <summary>
    /// Keeps FadeOutTheMusicInAir from restarting while its fade is pending; FadeInTheMusicInAir
    /// and any non-zero LoopMusic call clear it.
    /// </summary>
    private static bool musicStoppedInAir = false;

    private static float vol;
	
	/// <summary>
	/// Set by StopGameMusic; while true, LoopMusic returns immediately. PlayMusic and
	/// FadeInTheMusicInAir clear it.
	/// </summary>
	private static bool gameMusicStopped = false;

	/// <summary>
	/// These two flags make the basket method act only once per round; PlayerModeChanged clears
	/// them when the bird enters BirdState.Start.
	/// </summary>
	private static bool bobopultMusicLooping = false;

	private static bool ghostBirdPlayingInsideBasket = false;

	/// <summary>
	/// Example: counts of 1, 2 and 3 on successive calls start the catapult jam on the first call
	/// and the basket voice-over once, at count 2.
	/// </summary>
	public void PlaySoundsWhenBirdWaitsInsideBasket(int birdsCountInBasket)
	{
		if (!bobopultMusicLooping)
		{
			LoopCatabultMusic(1); // start catabult music only when we are on bird selection screen
			bobopultMusicLooping = true;
		}

		if (!ghostBirdPlayingInsideBasket && birdsCountInBasket > 1)
		{ // every time another bird joins a basket
			MasterAudio.PlaySound(Sounds.EnvironmentSounds.BirdVOInsideBasket);
			ghostBirdPlayingInsideBasket = true;
		}
	}

    /// <summary>
    /// Plays the game playlist's clip nro-1 while keeping the playback position, or pauses the
    /// playlist when nro is 0. Any non-zero nro also clears the in-air and bored flags.
    /// </summary>
    public void LoopMusic(int nro)
    {
		if (gameMusicStopped || !Sounds.Toggled)
        {
        	return;
        }
		if ((levelset == EGYPT && GameSounds.inAudio == 1) || GameSounds.inAudio == 3) return;

	    if (nro != 0) {
			musicStoppedInAir = false;
            alreadyBored = false;
	    }

		LORNEREX.Debug.LogInfo("LoopMusic " + nro, LORNEREX.Debug.cat.M);

		float t;
        // If the game controller has drifted to another playlist, it is switched back before the
        // clip names are read.
        PlaylistController pc = PlaylistController.InstanceByName(GameMusicPlayListController.name);
        if (pc.CurrentPlaylist == null || pc.CurrentPlaylist.playlistName != GameMusicPlaylist)
			pc.ChangePlaylist(GameMusicPlaylist, false);
        if (pc.playlistVolume == 0)
        {
            pc.playlistVolume = vol;
        }
		List<string> ls = new List<string>();
		var conf = pc.CurrentPlaylist.MusicSettings;
		foreach (var cf in conf)
		{
			ls.Add(cf.clip.name);
		}

		string song = ls[0];
        switch (nro)
        {
			// Pausing also turns off the filters enabled by FadeOutTheMusicInAir.
			case 0:
                pc.PausePlaylist();
                if (pc.GetComponent<AudioEchoFilter>() != null)
                {
                    pc.GetComponent<AudioEchoFilter>().enabled = false;
                }
                if (pc.GetComponent<AudioLowPassFilter>() != null)
                {
                    pc.GetComponent<AudioLowPassFilter>().enabled = false;
                }
                return;
            default:
				// nro maps to clip nro-1 while the playlist has that many clips; otherwise song
				// stays on the first clip.
				if (nro <= ls.Count)
				song = ls[nro - 1];

                break;
        }
		// Requesting the clip that is already current returns early, leaving its position
		// untouched.
		if (pc.CurrentPlaylistClip != null && pc.CurrentPlaylistClip.name == song)
			return;
		// The time is read before the switch and written to the new source afterwards, so 42.3 s
		// into the old clip becomes 42.3 s into the new one.
		t = pc.CurrentPlaylistSource.time;
		pc.TriggerPlaylistClip(song);
		LORNEREX.Debug.LogInfo("LoopMusic - triggering: " + song, LORNEREX.Debug.cat.M);
		pc.CurrentPlaylistSource.time = t;
    }
	

	
	
    /// <summary>
    /// Pending StopMusic and PlayMusic calls are cancelled so repeated triggers do not stack
    /// timers. The filters are enabled and all playlists fade to 0 over 5 s. StopMusic runs at 5.2
    /// s, just after the fade, and PlayMusic follows after HowLongTakesAfterForceStartMusic.
    /// </summary>
    public void FadeOutTheMusicInAir()
    {
        if (!Sounds.Toggled || (GameSounds.inAudio == 1 && levelset == EGYPT) || PenguinBattleScript.triggered || GameSounds.inAudio == 3) return;
        if (musicStoppedInAir) return;
		CancelInvoke("StopMusic");
		CancelInvoke("PlayMusic");
		musicStoppedInAir = true;
		ReggaeEndTriggered(true);
		Invoke("StopMusic", 5.2f);
        MasterAudio.FadeAllPlaylistsToVolume(0f, 5f);
        Invoke("PlayMusic", HowLongTakesAfterForceStartMusic);
    }

    /// <summary>
    /// Reverses FadeOutTheMusicInAir: cancels both pending calls, clears the stop flags, disables
    /// the filters, and fades all playlists back to full volume over 1 s.
    /// </summary>
    public void FadeInTheMusicInAir()
    {
        if (!Sounds.Toggled || (GameSounds.inAudio == 1 && levelset == EGYPT)  || PenguinBattleScript.triggered || GameSounds.inAudio == 3) return;
        gameMusicStopped = false; // flag for resetSongs()
		CancelInvoke("StopMusic");
		CancelInvoke("PlayMusic");
        musicStoppedInAir = false;
		ReggaeEndTriggered(false);
		MasterAudio.FadeAllPlaylistsToVolume(1f, 1f); // when red ballon music fades out to black, turn volume back up to 1
    }

    /// <summary>
    /// Returns false as soon as a controller named after the game music prefab is stopped. With no
    /// such controller, or none of them stopped, it returns true.
    /// </summary>
    public bool IsPlaying()
    {
        foreach (PlaylistController clc in PlaylistController.Instances)
        {
            if (clc.name != GameMusicPrefab)
                continue;
            if (clc.PlaylistState == PlaylistController.PlaylistStates.Stopped)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Starts only the intro; the game playlist follows through SongEnded. Once an intro has ended,
    /// this does nothing until Start resets introPlayed.
    /// </summary>
    public void PlayMusic()
    {
        if (introPlayed)
        {
            return;
        }
		if (GameSounds.inAudio == 1 && levelset == EGYPT) return;
		gameMusicStopped = false; // flag for resetSongs() (for volume reset purpose)
        PlayIntro();
	}

    /// <summary>
    /// Coroutine that waits 5 s, then calls PlayMusic if the game music reports stopped.
    /// </summary>
    IEnumerator ForcePlayMusic()
    {
        yield return new WaitForSeconds(5f);
        if (!IsPlaying())
            PlayMusic();
    }

	/// <summary>
	/// The state checks are separate ifs, not else-ifs, so a change to Wheels runs the landing
	/// block first and the engine block afterwards.
	/// </summary>
	private void PlayerModeChanged(BirdState oldBirdState, BirdState newBirdState)
	{
		if (newBirdState == BirdState.Start)
		{
			bobopultMusicLooping = false;
			ghostBirdPlayingInsideBasket = false;
		}

		// On launch, the catapult jam stops. If the game music is stopped, the basket voice-over
		// is swapped for the launch voice-over and the intro starts.
		if (newBirdState == BirdState.BobopultLaunched)
		{
			LoopCatabultMusic(0);
			if (!IsPlaying())
			{
				if (ghostBirdPlayingInsideBasket)
				{
					MasterAudio.StopAllOfSound(Sounds.EnvironmentSounds.BirdVOInsideBasket);
					MasterAudio.PlaySound(Sounds.EnvironmentSounds.BirdVOLaunched);
				}
				PlayMusic();
			}
		}

		if (newBirdState == BirdState.Wheels)
		{
            // A landing sound plays only above speed 0.5 (squared magnitude 0.25). METAL reuses
            // the rock sound, and LIQUID has no landing sound.
            if (transform.rigidbody.velocity.sqrMagnitude > .25f) {
                var mat = GroundMaterial();
                if (mat == SAND) {
                    MasterAudio.PlaySound(Sounds.BirdDefaultSounds.LandOnSand);
                } if (mat == WOOD) {
                    MasterAudio.PlaySound(Sounds.BirdDefaultSounds.LandOnWood);
                } if (mat == STONE) {
                    MasterAudio.PlaySound(Sounds.BirdDefaultSounds.LandOnRock);
                } if (mat == METAL) {
                    MasterAudio.PlaySound(Sounds.BirdDefaultSounds.LandOnRock);
                } if (mat == ICE) {
                    MasterAudio.PlaySound(Sounds.BirdDefaultSounds.LandOnIce);
                }
            }
		}

		if (newBirdState == BirdState.WheelsNotGrounded)
		{
            MasterAudio.StopAllOfSound(Sounds.BirdDefaultSounds.EngineFlySteady);
            MasterAudio.FadeOutAllOfSound(Sounds.BirdDefaultSounds.BoosterHelium, .5f);
            MasterAudio.FadeOutAllOfSound(Sounds.BirdDefaultSounds.BoosterAcceleration, .5f);
		}

		if (newBirdState == BirdState.Air)
		{
            stopAllBirdSounds();
            StartFlyingSFX();
        }
		
		if (newBirdState == BirdState.Wheels)
		{
            stopAllBirdSounds();
            StartEngineSFX();
        }
	}

    public void OnJump() {
        if (playerBirdScript.birdBoosterParameters.useSprings) {
            MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BoosterSprings);
        } else {
            MasterAudio.PlaySound(Sounds.BirdDefaultSounds.Jump);
        }
    }

    /// <summary>
    /// A new brake sound starts only after the previous one has finished, so holding the brake does
    /// not layer copies.
    /// </summary>
    public void BirdBrakes() {
        if (brakesSfx != null && brakesSfx.ActingVariation != null && brakesSfx.ActingVariation.audio != null && brakesSfx.ActingVariation.audio.isPlaying) {
            return;
        }
        brakesSfx = MasterAudio.PlaySound(Sounds.BirdDefaultSounds.Brake);
    }

	/// <summary>
	/// Skipped until MasterAudio reports its sounds are ready. It stops each existing ambience
	/// background, then the bird sounds.
	/// </summary>
	public void ResetSounds()
	{
		if (!MasterAudio.SoundsReady) return;
		if (MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptExterior.Background))
			MasterAudio.StopAllOfSound (Sounds.AmbienceEgyptExterior.Background);
		if (MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptInterior.Background))
			MasterAudio.StopAllOfSound (Sounds.AmbienceEgyptInterior.Background);
		if (MasterAudio.SoundGroupExists(Sounds.AmbienceIrelandVillage.Background))
			MasterAudio.StopAllOfSound (Sounds.AmbienceIrelandVillage.Background);
		stopAllBirdSounds();
	}

    
    public void OnDestroy() {
        EnvironmentManager.PlayerModeChange -= PlayerModeChanged;
        EnvironmentManager.PlayerNitroEvent -= PlayerNitro;
        EnvironmentManager.PlayerDiedEvent -= PlayerDied;

        FadeOutMusic();
        _instance = null;
    }


	/// <summary>
	/// Both results are stored so Update can re-pitch them; the booster loop starts only with the
	/// acceleration booster.
	/// </summary>
	public void StartEngineSFX() {
        enginesSFX = MasterAudio.PlaySound(Sounds.BirdDefaultSounds.EngineDrive);
        if (playerBirdScript.birdBoosterParameters.useAcceleration) {
            enginesBoosterSFX = MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BoosterAcceleration);
        }
    }

    /// <summary>
    /// The helium booster sound replaces the normal flying loop rather than playing on top of it.
    /// </summary>
    public void StartFlyingSFX() {
        if (playerBirdScript.birdBoosterParameters.useExtraBalloon) {
            MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BoosterHelium);
        } else {
            MasterAudio.PlaySound(Sounds.BirdDefaultSounds.EngineFlySteady);
        }
    }
	
	/// <summary>
	/// Only Bored is handled. Unless alreadyBored is set, it starts BirdBored by name with zero
	/// delay.
	/// </summary>
	public void BirdVoiceOver(BirdAnimationController.VoiceOvers vo)
	{
		switch(vo)
		{
		case BirdAnimationController.VoiceOvers.Bored:
			if(!alreadyBored) // we don't want that sound to repeat if bired falls multiple times
			{
				StartCoroutine("BirdBored", 0.0f);
			}
			break;
		}
	}
	
	/// <summary>
	/// Sets the bored flag, then asks LoopMusic for MUSIC_NOT_INTENSIVE, the playlist's first clip.
	/// </summary>
	public IEnumerator BirdBored(float time)
	{
		yield return new WaitForSeconds(time);
		alreadyBored = true;
        LoopMusic(MUSIC_NOT_INTENSIVE);
	}
	
	public IEnumerator BirdExcited(float time)
	{
		yield return new WaitForSeconds(time);

	}
	public IEnumerator BirdFall(float time)
	{
		yield return new WaitForSeconds(time);

	}
	public IEnumerator BirdGemParVO(float time)
	{
		yield return new WaitForSeconds(time);
		
	}
	public IEnumerator BirdTimeFailedVO(float time)
	{
		yield return new WaitForSeconds(time);
		
	}
	public void FadeFalling()
	{
		
	}
	
	/// <summary>
	/// The nitro sound plays only for button state 0.
	/// </summary>
	private void PlayerNitro(int buttonState)
	{
		if(buttonState == 0)
		{
			MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BoosterNitro);
		}
	}

	private static BirdAudioController _instance;
	
	/// <summary>
	/// EGYPT (1) or IRELAND (2); set in Awake and ResetMusic, and tested by the music methods.
	/// </summary>
	private int levelset;

    private int EGYPT = 1;
    private int IRELAND = 2;
	
	/// <summary>
	/// Casts a ray up to 6 units down from 2 units above the bird, ignoring layer 11, so it reaches
	/// ground up to 4 units below. The hit's tag picks the material; a miss or an unknown tag
	/// counts as SAND.
	/// </summary>
	private int GroundMaterial() {
		LayerMask mask = ~(1 << 11);

        Ray ray = new Ray(transform.position + (Vector3.up + Vector3.up), Vector3.down * 6f);

        RaycastHit hit;
        Physics.Raycast(ray, out hit, 6f, mask);
        if (hit.transform != null) {
            if (hit.transform.gameObject.tag == "a_TrackSand") {
                return SAND;
            } else if (hit.transform.gameObject.tag == "a_Platform_Wood") {
                return WOOD;
            } else if (hit.transform.gameObject.tag == "a_Platform_Stone") {
                return STONE;
            } else if (hit.transform.gameObject.tag == "a_Platform_Metal") {
                return METAL;
            } else if (hit.transform.gameObject.tag == "a_Liquid") {
                return LIQUID;
            } else if (hit.transform.gameObject.tag == "fr_IceCube") {
                return ICE;
            }
        }

        return SAND;
	}

	/// <summary>
	/// Invoked by name from FadeOutTheMusicInAir: stops every playlist, then LoopMusic(0) pauses
	/// the game playlist and disables its filters.
	/// </summary>
	void StopMusic()
	{
		MasterAudio.StopAllPlaylists();
		Instance.LoopMusic(MUSIC_NOT_PLAYED);
	}

	void PlayerDied(DeadParams deadParams)
	{
		// Water deaths get no death sound; all bird loops stop either way.
		if (deadParams.dieReason != DeadParams.DieReason.Water) MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BirdDeath);
        stopAllBirdSounds();
	}
}
