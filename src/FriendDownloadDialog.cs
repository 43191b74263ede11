using UnityEngine;

/// <summary>
/// Shown after an external platform connects, while the scores of the new friends download. It
/// closes itself when PlayerData has the new scores, or after a timeout when they don't come.
/// </summary>
public class FriendDownloadDialog : MonoBehaviour
{
	public float timeout = 10f;

	private ExternalConnection _connection;

	public void Init(ExternalConnection aConnection)
	{
		_connection = aConnection;
		LORNEREX.Debug.LogDebug("Downloading friends of " + _connection, LORNEREX.Debug.cat.Networking);
		PlayerData.ScoresUpdatedEvent += Close;
		Invoke("Close", timeout);
		UnityLayer.GetLevelScores();
	}

	void OnDestroy()
	{
		PlayerData.ScoresUpdatedEvent -= Close;
	}

	private void Close()
	{
		PlayerData.ScoresUpdatedEvent -= Close;
		CancelInvoke("Close");
		Destroy(gameObject);
	}
}
