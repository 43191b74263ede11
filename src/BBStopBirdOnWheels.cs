/*
 * On enable, takes torque control from BirdStateWheels, applies a large brake with zero wheel
 * torque, waits one second, then hands control back and disables itself.
 */
using UnityEngine;
using System.Collections;

public class BBStopBirdOnWheels : MonoBehaviour {

	
	private float brakeTorque = 1000000;
	
	
	void OnEnable()
	{
		StartCoroutine( DoStuff() );
	}
	
	IEnumerator DoStuff()
	{
		PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().ignoreTorque = true;
		// very simple but sufficient
		PlayerBirdScript.Instance.ChangeBrakeTorque(brakeTorque);
		PlayerBirdScript.Instance.ChangeWheelTorque(0f);
		
		yield return new WaitForSeconds(1f);
		PlayerBirdScript.Instance.GetComponent<BirdStateWheels>().ignoreTorque = false;
        enabled = false;
	}
	
}
