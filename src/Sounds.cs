/*
 * Global sound switch and catalogue of sound names. Toggle turns sound on or off by setting the
 * MasterAudio mixer mute, master and playlist volumes, the AudioListener volume and the Toggled
 * flag together, optionally restarts the theme playlist, and then records the choice with
 * BBConfig. The nested structs hold MasterAudio sound group and variation names as public static
 * strings that other scripts pass to MasterAudio calls. These strings are neither const nor
 * readonly, so any code can reassign them at runtime.
 */
using UnityEngine;

public class Sounds {

	/// <summary>
	/// Backing field of Toggled; being public, it can also be written directly, bypassing the
	/// property, and Toggle keeps it in step with the audio state.
	/// </summary>
	public static bool toggle = true;
	public static bool Toggled{
		get{
			return toggle;
		}
		set{
			toggle = value;
		}
	}
	
	/// <summary>
	/// Fade time in seconds that PenguinBattleScript uses when it fades out the Egypt ambience as a
	/// zone is entered.
	/// </summary>
	public static float FadeOutAfterTriggeredMusic = 1;
	
	/// <summary>
	/// Turning on sets each level to 1 and unmutes; turning off sets them to 0, mutes the mixer and
	/// stops the theme playlist. Either way the value is stored through BBConfig.Set under
	/// BBConfig.SOUND afterwards.
	/// </summary>
	public static void Toggle(bool toggleOn, bool TriggerTheme) { 
		if (toggleOn) {
        	MasterAudio.MixerMuted = false;
            MasterAudio.MasterVolumeLevel = 1;
			Sounds.Toggled = true;
			AudioListener.volume = 1;
			MasterAudio.PlaylistMasterVolume = 1;
			// With TriggerTheme true, a random clip of the theme playlist controller starts as
			// soon as sound comes back; false leaves the music silent.
			if(TriggerTheme)
            	MasterAudio.TriggerRandomPlaylistClip(Sounds.ThemeMusicPrefab);
        } else {
            MasterAudio.MasterVolumeLevel = 0;
 			AudioListener.volume = 0;
            Sounds.Toggled = false;
            MasterAudio.MixerMuted = true;
            // The theme playlist is stopped, not just silenced, so turning sound back on restarts
            // music only when TriggerTheme asks for a clip.
            MasterAudio.StopPlaylist (ThemeMusicPrefab);
            MasterAudio.PlaylistMasterVolume = 0;
        }
		BBConfig.Set(BBConfig.SOUND, toggleOn);
    }
	/// <summary>
	/// Name compared with PlaylistController names by the theme scripts and passed to MasterAudio
	/// by Toggle; it must match the controller object's name.
	/// </summary>
	public static string ThemeMusicPrefab = "ThemeMusicPlaylistController_pf";
	/// <summary>
	/// Playlist that startMusic switches the theme controller to.
	/// </summary>
	public static string ThemeMusicPlaylist = "ThemeMusic";

    /// <summary>
    /// Short form that always restarts the theme on turning on; LevelSelectionAudioScript's
    /// coroutines call it.
    /// </summary>
    public static void Toggle(bool toggleOn) { 
    	Toggle(toggleOn, true);
    }
    /// <summary>
    /// Egypt outdoor ambience names; PenguinBattleScript fades out Music and Detail from here and
    /// from AmbienceEgyptInterior when a penguin zone is entered.
    /// </summary>
    public struct AmbienceEgyptExterior {
        public static string GROUPNAME = "AmbienceEgyptExterior";
        public static string Background = "amb_desert_bg";
        public static string Detail = "amb_desert_detail";
        public static string Music = "ingame_desert";
    }

    /// <summary>
    /// Indoor counterpart of the Egypt exterior names, with its own values.
    /// </summary>
    public struct AmbienceEgyptInterior {
        public static string GROUPNAME = "AmbienceEgyptInterior";
        public static string Background = "amb_desert_interior_bg";
        public static string Detail = "amb_desert_interior_detail";
        public static string Music = "ingame_interior_desert";
    }

    /// <summary>
    /// Holds only a background, with the same value as AmbienceEgyptExterior.Background; the fields
    /// are separate, so changing one leaves the other.
    /// </summary>
    public struct AmbienceTutorial {
        public static string GROUPNAME = "AmbienceTutorial";
        public static string Background = "amb_desert_bg";
    }

    /// <summary>
    /// Ireland village ambience names; Music has the same value as AmbienceIrelandCoast.Music.
    /// </summary>
    public struct AmbienceIrelandVillage {
        public static string GROUPNAME = "AmbienceIrelandVillage";
        public static string Background = "amb_ireland_village_bg";
        public static string Detail = "amb_ireland_village_detail";
        public static string Music = "ingame_ireland";
    }
    /// <summary>
    /// Ireland castle ambience; its music value differs from the village and coast one.
    /// </summary>
    public struct AmbienceIrelandCastle {
        public static string GROUPNAME = "AmbienceIrelandCastle";
        public static string Background = "amb_ireland_castle_bg";
        public static string Detail = "amb_ireland_castle_detail";
        public static string Music = "ingame_interior_ireland";
    }

    /// <summary>
    /// Coast reuses the village background and music values but has its own detail sound.
    /// </summary>
    public struct AmbienceIrelandCoast {
        public static string GROUPNAME = "AmbienceIrelandCoast";
        public static string Background = "amb_ireland_village_bg";
        public static string Detail = "amb_ireland_coast_detail";
        public static string Music = "ingame_ireland";
    }

    /// <summary>
    /// Beacon Island action sounds for the beacon, gas charge and loss, and parachute events.
    /// </summary>
    public struct BeaconIslandActions {
        public static string GROUPNAME = "BeaconIslandActions";
        public static string Activated = "bi_beacon_activated";
        public static string GasCharge = "bi_gas_charge";
        public static string GasChargeLoop = "bi_gas_charge_loop";
        public static string GasLose = "bi_gas_level_fall";
        public static string ParachuteHitSand = "bi_parachute_hit_sand";
        public static string ParachuteCollect = "bi_parachute_hit_tent_ok";
        public static string ParachuteMiss = "bi_parachute_hit_tent_not_ok";
        public static string ParachuteOpen = "bi_parachute_open";
    }
    /// <summary>
    /// Beacon Island background ambience only.
    /// </summary>
    public struct BeaconIslandAmbiences{
    	public static string GROUPNAME = "BeaconIslandAmbiences";
    	public static string Background = "amb_beacon_island_bg";
    }
    /// <summary>
    /// Default bird sounds: movement, one landing name per surface, death and freezing, boosters,
    /// and voice lines.
    /// </summary>
    public struct BirdDefaultSounds {
        public static string GROUPNAME = "BirdDefaultSounds";

        public static string AddAir = "add_air";
        public static string BirdExplosion = "bird_explosion";
        public static string BirdFreezeLiquid = "bird_freeze_liquid";
        public static string Brake = "brake";
        public static string EngineDrive = "engine_drive";
        public static string EngineFlySteady = "engine_fly_steady";
        public static string Jump = "jump";
        public static string LandOnGrass = "land_grass";
        public static string LandOnIce = "land_ice";
        public static string LandOnRock = "land_rock";
        public static string LandOnSand = "land_sand";
        public static string LandOnWater = "land_water";
        public static string LandLiquid = "land_liquid";
        public static string LandOnWood = "land_wood";
        public static string LandOnBobo = "land_bobopult";
        public static string LandOnBoboGhost = "land_ghost_bobopult";
        
        public static string BirdDeath = "bird_death";
        public static string BirdFreezes = "bird_frozes";

        public static string BoosterAcceleration = "booster_acceleration";
        public static string BoosterGemMagnet = "booster_gem_magnet";
        public static string BoosterHelium = "booster_helium";
        public static string BoosterNitro = "booster_nitro";
        public static string BoosterSprings = "booster_springs";

        /// <summary>
        /// Every voice value here except VoiceGenericBlank uses the vo_girl prefix.
        /// </summary>
        public static string VoiceGenericBlank = "vo_generic_blank";
        public static string VoiceAngry = "vo_girl_angry";
        public static string VoiceBored = "vo_girl_bored";
        public static string VoiceCollision = "vo_girl_collision";
        public static string VoiceDamage = "vo_girl_damage";
        public static string VoiceDeath = "vo_girl_death";
        public static string VoiceExcited = "vo_girl_excited";
        public static string VoiceFall = "vo_girl_fall";
        public static string VoiceFlyingHigh = "vo_girl_flying_high";
        public static string VoiceGemPar = "vo_girl_gem_par";
        public static string VoiceGoodScore = "vo_girl_good_score";
        public static string VoiceGirlHappy = "vo_girl_happy";
        public static string VoiceIdle = "vo_girl_idle";
        public static string VoiceJump = "vo_girl_jump";
        public static string VoiceLevelEnd = "vo_girl_level_end";
        public static string VoiceSad = "vo_girl_sad";
        public static string VoiceSurprised = "vo_girl_surprised";
        public static string VoiceSuspicious = "vo_girl_suspicious";
    }

    /// <summary>
    /// Holds a single Egypt music name.
    /// </summary>
    public struct GameMusics {
        public static string GROUPNAME = "GameMusics";
        public static string egyptMusic = "egypt_music";
    }

    /// <summary>
    /// User interface sounds: selections, gem par and star feedback, counters, pop-ups, pausing and
    /// the rescue sound.
    /// </summary>
    public struct GUISounds {
        public static string GROUPNAME = "GUISounds";
        public static string BirdSpin = "bird_spin";
        public static string ClothesShuffle = "clothes_shuffle";
        public static string GemPar = "gem_par";
        public static string GemPar2 = "gem2_par";
        public static string GemPar3 = "gem3_par";
        public static string GhostAppear = "ghost_appear";
        public static string PurchaseSuccessful = "purchase_successful";
        public static string Star = "star";
        public static string TimeParFailed = "time_par_failed";
        public static string Select = "select";
        public static string MainPlayButton = "main_play_button";
        public static string Counter1 = "counter_01";
        public static string Counter2 = "counter_02";
        public static string Counter3 = "counter_03";
        public static string FocusBird = "focus_bird";
        public static string EnterTent = "enter_tent";
        public static string ForbiddenSelect = "forbidden_select";
        public static string GenericPopUp = "generic_pop_up";
        public static string OutOfJuice = "out_of_juice";
        public static string PageTurn = "page_turn";
        public static string Paused = "paused";
        public static string RestartGame = "restart_game";
        public static string ThemeSelectEgypt = "theme_select_egypt";
        public static string CheckPointPositive = "checkpoint_positive";
		public static string BobopultRescued = "boboRescued";
    }

    /// <summary>
    /// Sounds of level objects and traps. GetGemGroup in LevelsetConfigureScript picks Gem or
    /// Gem_ireland from here by levelset; GemGroup is a separate name that method does not return.
    /// </summary>
    public struct EnvironmentSounds {
        public static string GROUPNAME = "EnvironmentSounds";
        public static string Bobobult = "bobobult";
        public static string BirdVOInsideBasket = "bird_inside_basket";
        public static string BirdVOLaunched = "bird_launched";
        public static string Gem = "gem";
        public static string GemGroup = "gem2";
        public static string Gem_ireland = "gem_ireland";
        public static string BoulderImpact = "boulder_impact";
        public static string BoulderLaunch = "boulder_launch";
        public static string BoulderRoll = "boulder_roll";
        public static string CrateBreak = "crate_break";
        public static string GargoyleBreath = "gargoyle_breath";
        public static string GhostBirdLanding = "ghost_bird_landing";
        public static string FirePit = "flamepit";
        public static string LiquidPool = "liquid_pool";
        public static string IceCubeBreak = "ice_cube_break";
        public static string IceCubeImpact = "ice_cube_impact";
        public static string IceCubeSlide = "ice_cube_slide";
        public static string IceSpikeFall = "ice_spike_fall";
        public static string IceSpikeTrapOff = "ice_spike_trap_off";
        public static string IceSpikeTrapOn = "ice_spike_trap_on";
        public static string IceSpikeLand = "ice_spike_land";
        public static string PistonFist = "piston_fist";
        public static string PistonImpact = "piston_impact";
        public static string PistonRotateHeavy = "piston_rotate_heavy";
        public static string PistonRotateLight = "piston_rotate_light";
        public static string RopeGrab = "rope_grab";
        public static string RopeSqueakHeavy = "rope_squeak_heavy";
        public static string RopeSqueakLight = "rope_squeak_light";
        public static string SignAppear = "sign_appear";
        public static string SpeedZoneAirflow = "speed_zone_airflow";
        public static string SpeedZonePushBird = "speed_zone_push_bird";
        public static string SteamContainerBubbling = "steam-container-bubbling";
        public static string SteamRelease = "steam-release";
        public static string StoneBlockBreak = "stoneblock_break";
        public static string StoneBlockLoosenUp = "stoneblock_loosen_up";
        public static string Torch = "torch";
        public static string WoodblockBreak = "woodblock_break";
        public static string SpringCrateTriggered = "springcrate_triggered";
        public static string StoneDoorTriggered = "stone_door_open";
		
		/// <summary>
		/// Catapult jam music: one name for the desert and two for Ireland, outside and inside.
		/// </summary>
		public static string IngameMusicCatapultDesertJam = "ingame_music_catapult_desert_jam";
		public static string IngameMusicCatapultIrelandJamOutside = "ingame_music_catapult_ireland_outside";
		public static string IngameMusicCatapultIrelandJamInside = "ingame_music_catapult_ireland_inside";
    }

    /// <summary>
    /// Level selection ambience; all three values equal the Egypt exterior background, detail and
    /// music names. LevelSelectionAudioScript plays Details and music from here.
    /// </summary>
    public struct LevelSelectionAmbienceEgypt {
        public static string GROUPNAME = "LevelSelectionAmbienceEgypt";
        public static string Background = "amb_desert_bg";
        public static string Details = "amb_desert_detail";
        public static string music = "ingame_desert";
    }

    /// <summary>
    /// Level cleared ambience names; these values are not shared with any other struct here.
    /// </summary>
    public struct LevelClearedAmbienceEgypt {
        public static string GROUPNAME = "LevelClearedAmbienceEgypt";
        public static string Background = "background";
        public static string exteriorMusic = "exterior_music";
        public static string interiorMusic = "interior_music";
    }

    /// <summary>
    /// Penguin voices, weapons and projectiles, plus the three music names PenguinBattleScript
    /// uses.
    /// </summary>
    public struct PenguinSounds {
        public static string GROUPNAME = "PenguinSounds";
        public static string PenguinGurgle = "vo_penguin_gurgle";
        public static string PenguinLaugh = "vo_penguin_laugh";
        public static string PenguinSquawk = "vo_penguin_squawk";
        public static string PenguinTalk = "vo_penguin_talk";
        public static string IceCannonRotate = "ice_cannon_rotate";
        public static string IceCannonShoot = "ice_cannon_shoot";
        public static string RapidShooterActivation = "rapid_shooter_activation";
        public static string RapidShooterImpactPlayer = "rapid_shooter_impact_player";
        public static string RapidShooterImpactWall = "rapid_shooter_impact_wall";
        public static string RapidShooterShoot = "rapid_shooter_shoot";
        public static string RapidShooterDie = "rapid_shooter_die";
        public static string RapidShooterReload = "rapid_shooter_loadgun";
        public static string SnowballFire = "snowball_fire";
        public static string SnowballImpactBird = "snowball_impact_bird";
        public static string SnowballImpactWall = "snowball_impact_wall";
        
        /// <summary>
        /// PenguinBattleScript stops all of this sound before playing it, so each final kill plays
        /// it from the start.
        /// </summary>
        public static string PenguinKilledMusic = "penguin_killed_music";
        public static string PenguinAppearsMusic = "penguin_appear_music";
        public static string PenguinAppearsMusicMassive = "penguin_appear_music_massive";
        
    }

    /// <summary>
    /// Treasure chest icon, loop and opening sounds.
    /// </summary>
    public struct TreasureSounds {
        public static string GROUPNAME = "TreasureSounds";
        public static string ChestIcon = "treasure_chest_icon";
        public static string ChestLoop = "treasure_chest_loop";
        public static string ChestOpen = "treasure_chest_open";
    }

    /// <summary>
    /// Shop music reuses the Egypt exterior music value; ShopAudioScript plays it.
    /// </summary>
    public struct ShopAmbience {
        public static string GROUPNAME = "ShopAmbience";
        public static string music = "ingame_desert";
    }

    /// <summary>
    /// Shop energy, professor question, purchase and wing flap sounds.
    /// </summary>
    public struct ShopSounds {
        public static string GROUPNAME = "ShopSounds";
        public static string EnergyFill = "shop_ener-q_fill_up";
        public static string ProfessorQuestionIn = "shop_ener-q_question_in";
        public static string ProfessorQuestionOut = "shop_ener-q_question_out";
        public static string EnergyUse = "shop_ener-q_use";
        public static string PurchaseOpen = "shop_owned";
        public static string Purchase = "shop_purchase";
        public static string WingFlap = "shop_wing_flap";
    }
	
	/// <summary>
	/// Tutorial sounds; the laser zap close, far engine and engine box shatter values match
	/// ZeppelinSounds entries but are separate fields.
	/// </summary>
	public struct TutorialSounds{
		public static string GROUPNAME = "TutorialSounds";
		public static string ambienceBG = "ambience_bg";
		public static string bombFall = "bomb_fall";
		public static string bombImpactClose = "bomb_impact_close";
		public static string bombImpactFar = "bomb_impact_far";
		public static string iceLaserZapClose = "ice_laser_zap_close";
		public static string iceLaserZapBobo = "ice_laser_zap_bobo";
		public static string iceLaserZapFar = "ice_laser_zap_far";
		public static string zeppelin_engine_far = "zeppelin_engine_far";
		public static string penguinAnnouncement = "penguin_announcement";
		public static string zeppelinCloseBackPropel = "zeppelin_close_back_propel";
		public static string zeppelinCloseFrontPropel = "zeppelin_close_front_propel";
		public static string zeppelinCloseEngineMiddle = "zeppelin_close_engine_middle";
		public static string zeppelinCloseEngineBack = "zeppelin_close_engine_back";
		public static string zeppelinCloseHullStress = "zeppelin_close_hull_stress";
		public static string engineBoxShatter = "engine_box_shatter";
		public static string tutorialIntro2Sound = "tutorial_intro2_sound";
		public static string ambIcebergAreaDetails = "amb_iceberg_area_details";
		public static string penguinCraneImpactCube = "penguin_crane_impact_cube";
		public static string penguinCraneMove = "penguin_crane_move";
		public static string penguinCranePull = "penguin_crane_pull";
	}
	
	/// <summary>
	/// Zeppelin fight sounds; PenguinWinLaugh is the only value here in mixed case.
	/// </summary>
	public struct ZeppelinSounds{
			public static string GROUPNAME = "ZeppelinSounds";
			public static string iceLaserZapClose = "ice_laser_zap_close";
			public static string zeppelin_engine_far = "zeppelin_engine_far";
			public static string engineBoxShatter = "engine_box_shatter";
			public static string zeppelinArrives = "zeppelin_arrives";
			public static string zeppelinHitBird = "zeppelin_hit_bird";
			public static string birdShootMissile = "bird_shoot_missile";
			public static string zeppelinHitted = "zeppelin_hitted";
			public static string birdTriggersMissile = "bird_triggers_missile";
			public static string PenguinWinLaugh = "PenguinWinLaugh";
	}
}
