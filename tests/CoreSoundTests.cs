/*
 * Tests of the game's sound layer as it runs on MasterAudio: the global sound switch, the level
 * ambience with its cave, region and castle switches, the level music with its launch intro and
 * in-air fades, the theme on the menus, and the components that play or stop sounds on triggers.
 * Each test builds its own scene objects and playlists through the static helpers, then steps the
 * engine and checks which MasterAudio groups have voices and which of those are sounding. Played
 * only asks whether a group has any voice at all, Playing whether one of its voices plays now, and
 * Voice reads the first voice.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class CoreSoundTests : GameTest
{
	public CoreSoundTests()
	{
		// Every test here runs with the state machine in level play; Dispose moves it back to the
		// start screen.
		BBStateMachine.ChangeState("level_playing");
	}

	public override void Dispose()
	{
		// The sound switch and the ambience mode are the game's static state; the next test starts
		// with them as a new run has them.
		Sounds.toggle = true;
		GameSounds.locked = false;
		GameSounds.inAudio = GameSounds.NONE;
		GameSounds.levelset = 0;
		BBStateMachine.ChangeState("startscreen");
		base.Dispose();
	}

	// A playlist of songs of the given length, as the MasterAudio prefab holds it.
	static void AddPlaylist(string name, float length, params string[] songs)
	{
		// Each song becomes one MusicSetting whose clip carries only a name and a length; tests
		// find songs again by that clip name through CurrentPlaylistClip.
		Playlist playlist = new Playlist(name);
		foreach (string song in songs)
		{
			MusicSetting setting = new MusicSetting();
			setting.clip = new AudioClip();
			setting.clip.name = song;
			setting.clip.length = length;
			playlist.MusicSettings.Add(setting);
		}
		// The playlist goes into MasterAudio's global list, where playlist controllers look
		// playlists up by name.
		MasterAudio.MusicPlaylists.Add(playlist);
	}

	static PlaylistController Controller(string name, string playlist)
	{
		// Music later finds the controller by its GameObject name through
		// PlaylistController.InstanceByName, so the name must be the prefab name the game code
		// asks for.
		PlaylistController pc = new GameObject(name).AddComponent<PlaylistController>();
		// A null playlist leaves the controller stopped until the code under test picks one; the
		// launch test checks exactly that before the bird is fired.
		if (playlist != null) pc.ChangePlaylist(playlist, false);
		return pc;
	}

	static bool Played(string group)
	{
		// True once the group has any voice, even one that has stopped since; Playing below needs
		// a voice that is sounding now.
		return MasterAudio.GetGroupInfo(group)._sources.Count > 0;
	}

	static bool Playing(string group)
	{
		return MasterAudio.GetGroupInfo(group)._sources.Exists(s => s.variation.IsPlaying);
	}

	static SoundGroupVariation Voice(string group)
	{
		// Indexing the first source throws when the group has none, so call this only after the
		// group has played.
		return MasterAudio.GetGroupInfo(group)._sources[0].variation;
	}

	static Collider Bird()
	{
		// The name and layer 11 together mark the bird's body collider; the speech popup tests
		// show another layer 11 collider with a different name being ignored.
		GameObject bird = new GameObject("bodyTrigger");
		bird.layer = 11;
		return bird.AddComponent<BoxCollider>();
	}

	[Fact]
	public void TheSoundSwitchSavesTheChoiceAndMutesOrRestoresTheVolumesAndTheTheme()
	{
		// The theme is loaded first so that turning sound back on has a clip to restart, which the
		// last assertion reads by name.
		AddPlaylist(Sounds.ThemeMusicPlaylist, 0f, "theme");
		PlaylistController theme = Controller(Sounds.ThemeMusicPrefab, Sounds.ThemeMusicPlaylist);

		// Both directions are checked in full, so a switch that saves the 0 or 1 under
		// BBConfig.SOUND but leaves any one of mixer, master, playlist or listener volume, or the
		// theme, unchanged fails here.
		Sounds.Toggle(false);
		Assert.False(Sounds.Toggled);
		Assert.Equal(0, BBConfig.GetInt(BBConfig.SOUND));
		Assert.True(MasterAudio.MixerMuted);
		Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
		Assert.Equal(0f, MasterAudio.PlaylistMasterVolume);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, theme.PlaylistState);

		Sounds.Toggle(true);
		Assert.True(Sounds.Toggled);
		Assert.Equal(1, BBConfig.GetInt(BBConfig.SOUND));
		Assert.False(MasterAudio.MixerMuted);
		Assert.Equal(1f, MasterAudio.MasterVolumeLevel);
		Assert.Equal(1f, MasterAudio.PlaylistMasterVolume);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("theme", theme.CurrentPlaylistClip.name);
	}

	// A level's audio: the camera, the music's playlist controllers, GameSounds and the bird.
	static BirdAudioController Level()
	{
		// The camera is tagged MainCamera, the tag Unity's Camera.main looks for.
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		// Intro clips get length 1 and the looped music 0; the intro playlist has two songs so the
		// random pick can be checked, and the Egypt music three tracks reached by their relaxed,
		// normal and intense names.
		AddPlaylist(BirdAudioController.EgyptIntroPlaylist, 1f, "egypt_intro_a", "egypt_intro_b");
		AddPlaylist(BirdAudioController.EgyptMusicPlaylist, 0f, "egypt_relaxed", "egypt_normal", "egypt_intense");
		AddPlaylist(BirdAudioController.IrelandMusicInsidePlaylist, 0f, "castle_relaxed", "castle_normal");
		// Both music controllers start without a playlist; after the launch event
		// BirdAudioController has put the intro and then the Egypt music on them.
		Controller(BirdAudioController.GameMusicPrefab, null);
		Controller(BirdAudioController.GameIntroMusicPrefab, null);
		new GameObject("GameSounds").AddComponent<GameSounds>();
		GameObject bird = new GameObject("Bird");
		bird.AddComponent<AudioListener>();
		bird.AddComponent<BirdBoosterParameters>();
		bird.AddComponent<PlayerBirdScript>();
		return bird.AddComponent<BirdAudioController>();
	}

	static PlaylistController Music(string prefab)
	{
		return PlaylistController.InstanceByName(prefab);
	}

	[Fact]
	public void TheLevelAmbienceStartsOutsideTheCaveTakesItInsideAndBackAndAStarPlaysItsVariation()
	{
		// No trigger state is prepared: cave entry and exit are sent by hand as trigger messages
		// with the bird's body collider.
		GameSounds sounds = new GameObject("GameSounds").AddComponent<GameSounds>();
		GameObject cave = new GameObject("Cave");
		cave.AddComponent<InCaveTriggerScript>();
		Collider bird = Bird();
		// The exterior background starts late: no voice after 25 steps, but one by 35, when
		// GameSounds reports OUTSIDE_AUDIO.
		Engine.Step(25);
		Assert.False(Played(Sounds.AmbienceEgyptExterior.Background));
		Engine.Step(10);
		Assert.Equal(GameSounds.OUTSIDE_AUDIO, GameSounds.inAudio);
		Assert.True(Played(Sounds.AmbienceEgyptExterior.Background));

		// Entering the cave switches at once, without a step, to the interior background and
		// INSIDE_AUDIO; leaving five steps later brings the exterior background back.
		cave.SendMessage("OnTriggerEnter", bird);
		Assert.Equal(GameSounds.INSIDE_AUDIO, GameSounds.inAudio);
		Assert.True(Playing(Sounds.AmbienceEgyptInterior.Background));
		Engine.Step(5);
		cave.SendMessage("OnTriggerExit", bird);
		Assert.Equal(GameSounds.OUTSIDE_AUDIO, GameSounds.inAudio);
		Assert.True(Playing(Sounds.AmbienceEgyptExterior.Background));

		// STAR_GEMS_COLLECTED must play the star_03 variation of the GUI star group, not just any
		// variation of it.
		sounds.starReached(GameSounds.STAR_GEMS_COLLECTED);
		Assert.Contains(MasterAudio.GetGroupInfo(Sounds.GUISounds.Star)._sources, s => s.variation.IsPlaying && s.variation.name == "star_03");
	}

	[Fact]
	public void TheLaunchPlaysAnIntroThenTheLevelMusicLoopsOnItsNormalTrack()
	{
		BirdAudioController audio = Level();
		// One step after building the level the game music is still stopped: nothing plays before
		// the bird is launched.
		Engine.Step();
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, Music(BirdAudioController.GameMusicPrefab).PlaylistState);

		// The change from Start to BobopultLaunched starts an intro on the intro controller, one
		// of the two egypt_intro_ songs.
		EnvironmentManager.FirePlayerModeChange(BirdState.Start, BirdState.BobopultLaunched);
		Assert.StartsWith("egypt_intro_", Music(BirdAudioController.GameIntroMusicPrefab).CurrentPlaylistClip.name);
		// After 62 steps the intro is over, introPlayed is set and the game music loops its middle
		// track, egypt_normal, neither the first nor the last.
		Engine.Step(62);
		Assert.True(BirdAudioController.introPlayed);
		Assert.Equal("egypt_normal", Music(BirdAudioController.GameMusicPrefab).CurrentPlaylistClip.name);
		Assert.True(audio.IsPlaying());
	}

	[Fact]
	public void EveryIntroCanBeChosenAndTheLastTrackOfTheLevelMusicPlays()
	{
		BirdAudioController audio = Level();
		Engine.Step();
		List<string> intros = new List<string>();
		// PlayIntro is called 40 times and the distinct clip names collected; both intro songs
		// must turn up, so a pick that always lands on one of them fails.
		for (int i = 0; i < 40; i++)
		{
			audio.PlayIntro();
			string intro = Music(BirdAudioController.GameIntroMusicPrefab).CurrentPlaylistClip.name;
			if (!intros.Contains(intro)) intros.Add(intro);
		}
		Assert.Equal(2, intros.Count);

		EnvironmentManager.FirePlayerModeChange(BirdState.Start, BirdState.BobopultLaunched);
		Engine.Step(62);
		// MUSIC_INTENSIVE selects the third of the three Egypt tracks, egypt_intense.
		audio.LoopMusic(BirdAudioController.MUSIC_INTENSIVE);
		Assert.Equal("egypt_intense", Music(BirdAudioController.GameMusicPrefab).CurrentPlaylistClip.name);
	}

	[Fact]
	public void TheCastleEventTakesAmbienceAndMusicInsideIrelandAndLocksTheCaves()
	{
		Level();
		GameObject cave = new GameObject("Cave");
		cave.AddComponent<InCaveTriggerScript>();
		// 40 steps let GameSounds start its default ambience before the event switches it.
		Engine.Step(40);

		// The IrelandCastle custom event alone sets the level set to IRELAND, the ambience to
		// inside with the castle background, the game music to the Ireland inside playlist and the
		// gem sound group to Ireland's.
		MasterAudio.FireCustomEvent("IrelandCastle", Vector3.zero);
		Assert.Equal(GameSounds.IRELAND, GameSounds.levelset);
		Assert.Equal(GameSounds.INSIDE_AUDIO, GameSounds.inAudio);
		Assert.True(Playing(Sounds.AmbienceIrelandCastle.Background));
		Assert.Equal(BirdAudioController.IrelandMusicInsidePlaylist, Music(BirdAudioController.GameMusicPrefab).CurrentPlaylist.playlistName);
		Assert.Equal(Sounds.EnvironmentSounds.Gem_ireland, LevelsetConfigureScript.GetGemGroup());

		// After the castle event a cave exit no longer switches back: GameSounds.inAudio stays
		// INSIDE_AUDIO.
		cave.SendMessage("OnTriggerExit", Bird());
		Assert.Equal(GameSounds.INSIDE_AUDIO, GameSounds.inAudio);
	}

	// The backgrounds loop, as the audio prefab's variations do: each group gets a free looping voice.
	static void LoopingBackgrounds(params string[] groups)
	{
		foreach (string group in groups)
		{
			// Playing once creates the group's voice; stopping it right away leaves the group
			// silent, so each later Playing check sees only what the code under test started.
			SoundGroupVariation voice = MasterAudio.PlaySound(group).ActingVariation;
			voice.audio.loop = true;
			voice.Stop();
		}
	}

	[Fact]
	public void InIrelandTheCaveAndTheRegionEventsFadeTheBackgroundThatPlaysAndStartTheirOwn()
	{
		string village = Sounds.AmbienceIrelandVillage.Background, castle = Sounds.AmbienceIrelandCastle.Background;
		LoopingBackgrounds(village, castle);
		Level();
		GameObject cave = new GameObject("Cave");
		cave.AddComponent<InCaveTriggerScript>();
		// The village event comes first, so the cave and the later region events each have a
		// playing background to fade; every switch gets 40 steps to finish its fade before both
		// groups are checked.
		MasterAudio.FireCustomEvent("IrelandVillage", Vector3.zero);
		Engine.Step(40);
		Assert.True(Playing(village));

		// Inside a cave in Ireland the castle background replaces the village's, and leaving the
		// cave restores the village.
		cave.SendMessage("OnTriggerEnter", Bird());
		Engine.Step(40);
		Assert.True(Playing(castle));
		Assert.False(Playing(village));
		cave.SendMessage("OnTriggerExit", Bird());
		Engine.Step(40);
		Assert.True(Playing(village));
		Assert.False(Playing(castle));

		// The region events then move between castle and coast, each fading out whichever
		// background played before.
		MasterAudio.FireCustomEvent("IrelandCastle", Vector3.zero);
		Engine.Step(40);
		Assert.True(Playing(castle));
		Assert.False(Playing(village));
		MasterAudio.FireCustomEvent("IrelandCoast", Vector3.zero);
		Engine.Step(40);
		Assert.True(Playing(Sounds.AmbienceIrelandCoast.Background));
		Assert.False(Playing(castle));
	}

	[Fact]
	public void MusicFadesOutHighInTheAirAndComesBackWhenTheBirdDoes()
	{
		Level();
		Engine.Step();
		EnvironmentManager.FirePlayerModeChange(BirdState.Start, BirdState.BobopultLaunched);
		Engine.Step(62);
		PlaylistController music = Music(BirdAudioController.GameMusicPrefab);

		// 180 steps into a fade out the playlist volume lies between 0.3 and 0.5; fading in for
		// 240 steps brings it back to exactly 1 with the music still playing.
		BirdAudioController.Instance.FadeOutTheMusicInAir();
		Engine.Step(180);
		Assert.InRange(music.playlistVolume, 0.3f, 0.5f);
		BirdAudioController.Instance.FadeInTheMusicInAir();
		Engine.Step(240);
		Assert.Equal(1f, music.playlistVolume);
		Assert.Equal(PlaylistController.PlaylistStates.Playing, music.PlaylistState);

		// A full fade out stops the music only between 300 and 330 steps after it starts.
		BirdAudioController.Instance.FadeOutTheMusicInAir();
		Engine.Step(300);
		Assert.Equal(PlaylistController.PlaylistStates.Playing, music.PlaylistState);
		Engine.Step(30);
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, music.PlaylistState);
	}

	[Fact]
	public void TheLevelMapPlaysTheThemeQuietlyWithItsAmbienceAndFadesItOutWhenLeft()
	{
		AddPlaylist(Sounds.ThemeMusicPlaylist, 0f, "theme");
		// The theme controller starts without a playlist; LevelSelectionAudioScript picks the
		// theme itself and plays it at volume 0.3.
		PlaylistController theme = Controller(Sounds.ThemeMusicPrefab, null);
		GameObject map = new GameObject("LevelSelectionAudio");
		map.AddComponent<LevelSelectionAudioScript>();
		Engine.Step();
		Assert.Equal("theme", theme.CurrentPlaylistClip.name);
		Assert.Equal(0.3f, theme.playlistVolume);
		// The Egypt level selection ambience details have played by 360 steps later.
		Engine.Step(360);
		Assert.True(Played(Sounds.LevelSelectionAmbienceEgypt.Details));

		// Destroying the map's audio object starts a fade: the theme still plays 30 steps on, is
		// stopped 70 steps on, and by then its playlist volume is back at 1.
		Object.Destroy(map);
		Engine.Step(30);
		Assert.Equal(PlaylistController.PlaylistStates.Playing, theme.PlaylistState);
		Engine.Step(40);
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, theme.PlaylistState);
		Assert.Equal(1f, theme.playlistVolume);
	}

	[Fact]
	public void TheBeaconIslandThemeStartsAtItsStartTimeAndFadesOutOverThreeSeconds()
	{
		AddPlaylist(Sounds.ThemeMusicPlaylist, 0f, "theme");
		PlaylistController theme = Controller(Sounds.ThemeMusicPrefab, null);
		// ThemeStart is a static setting that startMusic seeks the theme clip to: 12 here, so
		// audio.time reads 12.
		BeaconIslandAudioScript.ThemeStart = 12f;
		BeaconIslandAudioScript.startMusic();
		Assert.Equal("theme", theme.CurrentPlaylistClip.name);
		Assert.Equal(12f, theme.audio.time);

		// The fade out ends between 170 and 190 steps after the call, and once stopped the
		// controller's volume is reset to 1.
		BeaconIslandAudioScript.FadeOutThemeMusic();
		Engine.Step(170);
		Assert.Equal(PlaylistController.PlaylistStates.Playing, theme.PlaylistState);
		Engine.Step(20);
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, theme.PlaylistState);
		Assert.Equal(1f, theme.playlistVolume);
	}

	[Fact]
	public void TheLevelClearedScreenBringsBackTheLevelsAmbienceWhenItHasStopped()
	{
		new GameObject("GameSounds").AddComponent<GameSounds>();
		new GameObject("LevelClearedAudio").AddComponent<LevelClearedAudioScript>();
		// After 40 steps the exterior background has a voice; it is looped and stopped by hand, so
		// only LevelClearedAudioScript can start it again, which it must do within 30 steps.
		Engine.Step(40);
		Voice(Sounds.AmbienceEgyptExterior.Background).audio.loop = true;
		MasterAudio.StopAllOfSound(Sounds.AmbienceEgyptExterior.Background);
		Assert.False(Playing(Sounds.AmbienceEgyptExterior.Background));

		Engine.Step(30);
		Assert.True(Playing(Sounds.AmbienceEgyptExterior.Background));
	}

	[Fact]
	public void ATriggerSoundPlaysEachTimeItIsEnabledAndAStopSoundFadesTheTutorialSoundsOfItsTarget()
	{
		GameObject zeppelin = new GameObject("Zeppelin");
		TriggerSound cue = new GameObject("Cue").AddComponent<TriggerSound>();
		// The group is named by its string; play3d with a target makes the voice follow the
		// zeppelin's transform.
		cue.soundName = "TutorialSounds_pf";
		cue.play3d = true;
		cue.targetTransform = zeppelin.transform;
		Assert.False(Played("TutorialSounds_pf"));
		// One step runs the trigger: it plays the sound and disables itself, so the sound plays
		// once per enable.
		Engine.Step();
		SoundGroupVariation voice = Voice("TutorialSounds_pf");
		Assert.True(voice.IsPlaying);
		Assert.Same(zeppelin.transform, voice.ObjectToFollow);
		Assert.False(cue.enabled);
		// The first voice is looped so it is still busy when the cue is enabled again; the second
		// play then has its own voice, giving two sources.
		voice.audio.loop = true;
		cue.enabled = true;
		Assert.Equal(2, MasterAudio.GetGroupInfo("TutorialSounds_pf")._sources.Count);

		GameObject stopper = new GameObject("Stop");
		// The stopper is built inactive and its target set before activation, so the target is
		// known when it runs on activation, after which it has disabled itself.
		stopper.SetActive(false);
		StopSound stop = stopper.AddComponent<StopSound>();
		stop.targetTransform = zeppelin.transform;
		stopper.SetActive(true);
		Assert.False(stop.enabled);
		// The tutorial group's fade leaves the looped voice playing at 30 steps and silent by 70,
		// with no voice of the group playing then.
		Engine.Step(30);
		Assert.True(voice.IsPlaying);
		Engine.Step(40);
		Assert.False(Playing("TutorialSounds_pf"));
	}

	[Fact]
	public void ABirdZonePlaysItsSoundOnThePlaneWhileTheBirdIsInsideAndAParticleBurstPlaysOnce()
	{
		string airflow = Sounds.EnvironmentSounds.SpeedZoneAirflow;
		GameObject zone = new GameObject("AirflowZone");
		// The zone sits at z 7, and its sound is expected at (4, 2, 0): the same x and y with z
		// set to 0.
		zone.transform.position = new Vector3(4f, 2f, 7f);
		zone.AddComponent<BirdTriggerAudio>().soundName = airflow;
		Collider bird = Bird();
		// A collider that is not the bird's body, here a crate, must not start the sound.
		zone.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.False(Played(airflow));
		zone.SendMessage("OnTriggerEnter", bird);
		// A second enter while the sound plays must not add a voice, so the group keeps exactly
		// one source.
		zone.SendMessage("OnTriggerEnter", bird);
		Assert.Single(MasterAudio.GetGroupInfo(airflow)._sources);
		Assert.True(Voice(airflow).IsPlaying);
		Assert.Equal(new Vector3(4f, 2f, 0f), Voice(airflow).transform.position);
		zone.SendMessage("OnTriggerExit", bird);
		Assert.False(Voice(airflow).IsPlaying);

		string steam = Sounds.EnvironmentSounds.SteamRelease;
		GameObject vent = new GameObject("SteamVent");
		ParticleSystem particles = vent.AddComponent<ParticleSystem>();
		// Emission is off so the only particles are the ones the test emits.
		particles.enableEmission = false;
		BirdTriggerAudioFromParticleSystem puff = vent.AddComponent<BirdTriggerAudioFromParticleSystem>();
		puff.soundName = steam;
		puff.pSystem = particles;
		// With no live particles a stay plays nothing.
		vent.SendMessage("OnTriggerStay", bird);
		Assert.False(Played(steam));
		particles.Emit(2);
		vent.SendMessage("OnTriggerStay", bird);
		Assert.True(Playing(steam));
		// Three steps later, with the same two particles still alive, another stay must not replay
		// the sound, and the first play has already ended.
		Engine.Step(3);
		vent.SendMessage("OnTriggerStay", bird);
		Assert.False(Playing(steam));
		// Clearing the particles and sending a stay with none rearms the trigger, so the next
		// burst, even of one particle, plays again.
		particles.Clear();
		vent.SendMessage("OnTriggerStay", bird);
		particles.Emit(1);
		vent.SendMessage("OnTriggerStay", bird);
		Assert.True(Playing(steam));
	}

	[Fact]
	public void AnEncounterTriggerFadesTheAmbienceThenPlaysItsMusicOnceAndHoldsOffRandomSoundsForTenSeconds()
	{
		string music = Sounds.AmbienceEgyptExterior.Music;
		InGameMusicTriggerer encounter = new GameObject("Encounter").AddComponent<InGameMusicTriggerer>();
		// interior false selects the exterior ambience; its Detail group is started and looped
		// before the bird enters so its fade can be watched.
		encounter.interior = false;
		encounter.variationNames.Add("penguin_chase");
		Engine.Step();
		MasterAudio.PlaySound(Sounds.AmbienceEgyptExterior.Detail).ActingVariation.audio.loop = true;
		Collider bird = Bird();

		// Entering sets the static musicTriggered flag at once; after 30 steps the detail still
		// plays and the music group has no voice, by 40 the listed penguin_chase variation plays,
		// and by 70 the detail has faded out.
		encounter.SendMessage("OnTriggerEnter", bird);
		Assert.True(InGameMusicTriggerer.musicTriggered);
		Engine.Step(30);
		Assert.True(Playing(Sounds.AmbienceEgyptExterior.Detail));
		Assert.False(Played(music));
		Engine.Step(10);
		Assert.Equal("penguin_chase", Voice(music).name);
		Engine.Step(30);
		Assert.False(Playing(Sounds.AmbienceEgyptExterior.Detail));

		// The music is looped and stopped so that a replay on the second entry would show as
		// playing; 60 steps later it is still silent, so the encounter music plays only once.
		Voice(music).audio.loop = true;
		Voice(music).Stop();
		encounter.SendMessage("OnTriggerEnter", bird);
		Engine.Step(60);
		Assert.False(Voice(music).IsPlaying);
		// The flag clears by 550 more steps, 680 steps after the first entry (30 + 10 + 30 + 60 +
		// 550).
		Engine.Step(550);
		Assert.False(InGameMusicTriggerer.musicTriggered);
	}
}
