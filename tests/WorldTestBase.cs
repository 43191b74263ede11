using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using DarkTonic.MasterAudio;

/// <summary>
/// Base of the tests of a level's world (traps, enemies, the zeppelin, the rescue and tutorial,
/// the scenery): builds in code what a level scene holds; a test fails on any error logged.
/// </summary>
public abstract class WorldTest : GameTest
{
	protected readonly List<string> errors = new List<string>();

	protected WorldTest()
	{
		StoreListsEveryCoinPack();
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			if (type == LogType.Exception || type == LogType.Error) errors.Add(condition);
		});
	}

	/// <summary>
	/// A job that runs as described logs no error or exception.
	/// </summary>
	public override void Dispose()
	{
		try {
			Assert.Empty(errors);
		} finally {
			base.Dispose();
		}
	}

	protected static GameObject Go(string name, GameObject parent = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>
	/// A prefab: an asset (registered in Resources) that gets no Awake or Update; Instantiate makes
	/// live copies of it.
	/// </summary>
	protected static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.Resources["prefabs/" + name] = go;
		return go;
	}

	protected static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// The player's bird on layer 11, held up (no gravity), with its "bodyTrigger" child; its Start
	/// runs on the next step.
	/// </summary>
	protected static PlayerBirdScript Bird(Vector3 position, bool wheels = false)
	{
		GameObject bird = Go("Bird", null, 11);
		bird.transform.position = position;
		bird.AddComponent<BoxCollider>();
		bird.AddComponent<Rigidbody>().useGravity = false;
		bird.AddComponent<InputButtons>();
		if (wheels) {
			Go("wheel", bird).AddComponent<WheelCollider>();
			bird.AddComponent<BirdBoosterParameters>();
			bird.AddComponent<BirdStateWheels>();
		}
		Go("bodyTrigger", bird, 11).AddComponent<BoxCollider>().isTrigger = true;
		return bird.AddComponent<PlayerBirdScript>();
	}

	protected static Collider BirdBody()
	{
		return PlayerBirdScript.Instance.transform.Find("bodyTrigger").collider;
	}

	/// <summary>
	/// The host's trigger messages to target (a component or an object), from the bird's body
	/// unless another collider is given.
	/// </summary>
	protected static void Enter(object target, Collider c = null)
	{
		Send(target, "OnTriggerEnter", c);
	}

	protected static void Exit(object target, Collider c = null)
	{
		Send(target, "OnTriggerExit", c);
	}

	static void Send(object target, string message, Collider c)
	{
		GameObject go = target as GameObject ?? ((Component)target).gameObject;
		go.SendMessage(message, c ?? BirdBody());
	}

	protected static Collider Other(int layer = 0, string name = "rock")
	{
		return Go(name, null, layer).AddComponent<SphereCollider>();
	}

	protected static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips) {
			AnimationClip c = Clip(anim, clip, 1f);
			if (anim.clip == null) anim.clip = c;
		}
		return anim;
	}

	/// <summary>
	/// How many voices the sound group has taken so far (a sound is over a frame after it starts).
	/// </summary>
	protected static int Played(string group)
	{
		return MasterAudio.GetGroupInfo(group)._sources.Count;
	}

	protected static SoundGroupVariation Voice(string group)
	{
		return MasterAudio.GetGroupInfo(group)._sources[0].variation;
	}

	protected static void Seconds(float seconds)
	{
		Engine.Step(Mathf.CeilToInt(seconds * 60f));
	}

	/// <summary>
	/// The run's score, with the floating text of a kill.
	/// </summary>
	protected static GameScore Score()
	{
		GameScore score = Add<GameScore>("GameScore");
		score.scorePenguinKillPrefab = Prefab("killText");
		score.scorePenguinKillPrefab.AddComponent<FloatingScoreScript>();
		return score;
	}

	/// <summary>
	/// The bird's music: the level playlist of five songs (not intensive, normal, intensive,
	/// relaxed, spare) and its controllers, on the bird; the music runs once it has faded in.
	/// </summary>
	protected static BirdAudioController Music()
	{
		Sounds.Toggled = true;
		GameSounds.inAudio = 0;
		PenguinBattleScript.triggered = false;
		Go(BirdAudioController.GameMusicPrefab).AddComponent<PlaylistController>();
		Go(BirdAudioController.GameIntroMusicPrefab).AddComponent<PlaylistController>();
		Playlist list = new Playlist(BirdAudioController.EgyptMusicPlaylist);
		foreach (string song in new string[] { "notIntensive", "normal", "intensive", "relaxed", "spare" }) {
			MusicSetting setting = new MusicSetting();
			setting.clip = new AudioClip();
			setting.clip.name = song;
			list.MusicSettings.Add(setting);
		}
		MasterAudio.MusicPlaylists.Add(list);
		PlayerBirdScript bird = PlayerBirdScript.Instance;
		if (bird.birdBoosterParameters == null) bird.birdBoosterParameters = bird.gameObject.AddComponent<BirdBoosterParameters>();
		bird.gameObject.AddComponent<AudioListener>();
		return bird.gameObject.AddComponent<BirdAudioController>();
	}

	protected static string Song()
	{
		AudioClip clip = PlaylistController.InstanceByName(BirdAudioController.GameMusicPrefab).CurrentPlaylistClip;
		return clip != null ? clip.name : null;
	}

	/// <summary>
	/// The level of that index and lighting mood is loaded (an empty scene).
	/// </summary>
	protected static void InLevel(int index, string mood = "Day")
	{
		LevelData.Instance.AddLevels(new List<Level> { new Level(1, "Level_test", index, "T", "", 0, 0, 0, 0, 1, false, "E", mood) });
		Application.LoadLevel("Level_test");
	}

	/// <summary>
	/// As a scene holds it: every unset public GameObject field gets an object, every unset public
	/// component field an object with that component, under parent.
	/// </summary>
	protected static void Fill(Component c, GameObject parent)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.GetValue(c) as UnityEngine.Object != null) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Go(f.Name, parent));
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(c, Go(f.Name, parent).AddComponent(f.FieldType));
		}
	}
}
