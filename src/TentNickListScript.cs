using UnityEngine;

/// <summary>
/// The tent's flag, raised flagStep higher for each player who has finished (up to maxSteps).
/// </summary>
public class TentNickListScript : MonoBehaviour
{
	public float flagStep = 0.5f;
	public int maxSteps = 5;

	private GameObject flag;
	private Vector3 flagStartPosition;
	private int flagSteps;

	public void setFlagReference(GameObject flag)
	{
		this.flag = flag;
		flagStartPosition = flag.transform.localPosition;
		flagSteps = 0;
	}

	public void setFlagUp()
	{
		if (flag == null || flagSteps >= maxSteps) return;
		flagSteps++;
		flag.transform.localPosition = flagStartPosition + Vector3.up * flagStep * flagSteps;
	}
}
