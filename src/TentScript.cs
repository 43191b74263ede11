using UnityEngine;

/// <summary>
/// The level's goal tent. It times the run, from the player's first move until the tent is
/// reached, and hands the bird the goal when the bird (layer 11) enters its trigger.
/// </summary>
public class TentScript : MonoBehaviour
{
	public static TentScript Instance;

	private float startTime = -1f;
	private float stopTime = -1f;

	/// <summary>
	/// Seconds of the run so far (0 before the first move), held once the tent is reached.
	/// </summary>
	public float TimeElapsed {
		get {
			if (startTime < 0f) return 0f;
			return (stopTime >= 0f ? stopTime : Time.time) - startTime;
		}
	}

	void Awake()
	{
		Instance = this;
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent += startTimer;
		EnvironmentManager.PlayerReachedTentEvent += stopTimer;
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent -= startTimer;
		EnvironmentManager.PlayerReachedTentEvent -= stopTimer;
	}

	void startTimer()
	{
		startTime = Time.time;
		stopTime = -1f;
	}

	void stopTimer(GameScore gameScore)
	{
		if (stopTime < 0f) stopTime = Time.time;
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.layer == 11 && PlayerBirdScript.Instance != null) {
			PlayerBirdScript.Instance.reachTent(this);
		}
	}
}
