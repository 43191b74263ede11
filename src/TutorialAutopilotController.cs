/*
 * Drives the player's bird in a tutorial: after StartAutopilot it reapplies a fixed wheel torque
 * with the brakes off every frame, and after StartBraking it applies brakeTorque with zero wheel
 * torque.
 */
using UnityEngine;

public class TutorialAutopilotController : MonoBehaviour {

	public enum AutopilotMode { None, Moving, Braking };
	public float autopilotWheelTorque;
	public float brakeTorque;

	private AutopilotMode autopilotMode;
	
	// Use this for initialization
	void Start () {
		autopilotMode = AutopilotMode.None;
	}
	
	// Update is called once per frame
	void Update () {
		switch(autopilotMode)
		{
		case AutopilotMode.Moving:
			// Only Moving sets ignoreTorque; switching to Braking leaves it set.
			PlayerBirdScript.Instance.gameObject.GetComponent<BirdStateWheels>().ignoreTorque = true;
			PlayerBirdScript.Instance.ChangeBrakeTorque(0);
			PlayerBirdScript.Instance.ChangeWheelTorque(autopilotWheelTorque);
			break;
		case AutopilotMode.Braking:
			PlayerBirdScript.Instance.ChangeBrakeTorque(brakeTorque);
			PlayerBirdScript.Instance.ChangeWheelTorque(0);
			break;
		}
	}
	
	public void StartAutopilot()
	{
		autopilotMode = AutopilotMode.Moving;
	}
	
	public void StartBraking()
	{
		autopilotMode = AutopilotMode.Braking;
	}
}
