/*
 * Autopilot coroutine started on enable. It faces the player bird right and drives it with
 * autopilotWheelTorque and no brake until it passes driveTarget. It then brakes hard, waits one
 * second, hands torque control back to BirdStateWheels and disables itself.
 */
using UnityEngine;
using System.Collections;

public class BBDriveToTarget : MonoBehaviour {
	
	public Transform driveTarget;
	public float autopilotWheelTorque;
	private float brakeTorque = 100000;
	
	void OnEnable()
	{
		StartCoroutine( DoStuff() );
	}
	
	IEnumerator DoStuff()
	{
		PlayerBirdScript.Instance.changeBirdBodyDirection(PlayerBirdScript.Directions.Right, false);
		
		// The loop runs while x is at or left of the target, so a bird already past it goes
		// straight to braking.
		while(PlayerBirdScript.Instance.transform.position.x <= driveTarget.position.x)
		{
			PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().ignoreTorque = true;
			// very simple but sufficient
			PlayerBirdScript.Instance.ChangeBrakeTorque(0f);
			PlayerBirdScript.Instance.ChangeWheelTorque(autopilotWheelTorque);
			
			yield return new WaitForEndOfFrame();
		}
		
		PlayerBirdScript.Instance.ChangeBrakeTorque(brakeTorque);
		PlayerBirdScript.Instance.ChangeWheelTorque(0f);
		
		yield return new WaitForSeconds(1f);
        PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().ignoreTorque = false;
        enabled = false;
	}
	
}
