using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the player's runs and answers which ghost replay is best on the current level. A run is
/// recorded from leaving the bobopult until the level_playing state ends, sampling the bird by a
/// coroutine on UnityLayer.
/// </summary>
public class ReplayManager
{
	private const string PLAYING_STATE = "level_playing";
	private const float SAMPLE_INTERVAL = 0.1f;

	private static ReplayManager _instance;

	private Replay _currentPlayerLatestReplay;
	private float _replayStartTime;
	private bool _isRecording;

	private ReplayManager()
	{
		BBStateMachine.StateChangedEvent += HandleStateChangedEvent;
	}

	public static ReplayManager Instance
	{
		get
		{
			EnsureInstanceIsReady();
			return _instance;
		}
	}

	public static void EnsureInstanceIsReady()
	{
		if (_instance == null)
		{
			_instance = new ReplayManager();
		}
	}

	/// <summary>
	/// The player's last run; before the first one, an empty replay of the current level.
	/// </summary>
	public Replay CurrentPlayerLatestReplay
	{
		get
		{
			if (_currentPlayerLatestReplay == null)
			{
				StartReplay();
			}
			return _currentPlayerLatestReplay;
		}
	}

	/// <summary>
	/// The best record score on the current level, or null when there is none.
	/// </summary>
	public RecordScore getBestReplay()
	{
		Level level = LevelData.Instance.CurrentLevel;
		if (level == null)
		{
			return null;
		}
		List<RecordScore> scores = new List<RecordScore>(PlayerData.Instance.GetRecordScores(level.ID));
		scores.Sort(PlayerLevelData.CompareScores);
		return scores.Count > 0 ? scores[0] : null;
	}

	/// <summary>
	/// Another player's replay stays locked until the player buys it, which ProductManager.UnlockGhost
	/// records as the product "ghost id_level id".
	/// </summary>
	public bool isReplayLocked(RecordScore aScore)
	{
		if (aScore == null || aScore.userInfo == null || aScore.userInfo.ObjectId == PlayerData.OwnUser.ObjectId)
		{
			return false;
		}
		return PlayerData.OwnUser.getProduct(aScore.userInfo.ObjectId + "_" + aScore.level) != 1;
	}

	private void HandleStateChangedEvent(string aFrom, string aTo)
	{
		if (aTo != PLAYING_STATE)
		{
			return;
		}
		if (aFrom == "level_bobopult" || _currentPlayerLatestReplay == null)
		{
			StartReplay();
		}
		UnityLayer layer = ProtectedSingleton<UnityLayer>.Instance;
		if (!_isRecording && layer != null)
		{
			_isRecording = true;
			layer.StartCoroutine(Record());
		}
	}

	private void StartReplay()
	{
		Level level = LevelData.Instance.CurrentLevel;
		_currentPlayerLatestReplay = new Replay(level != null ? level.ID : -1, BirdAppearanceData.CreateFromUser(PlayerData.OwnUser));
		_replayStartTime = Time.time;
	}

	private IEnumerator Record()
	{
		while (BBStateMachine.CurrentState == PLAYING_STATE)
		{
			PlayerBirdScript bird = PlayerBirdScript.Instance;
			if (bird != null)
			{
				_currentPlayerLatestReplay.AddFrame(Time.time - _replayStartTime, bird.transform.position, bird.transform.rotation.eulerAngles.z);
			}
			yield return new WaitForSeconds(SAMPLE_INTERVAL);
		}
		_isRecording = false;
	}
}
