/*
 * On enable, freezes the player bird's rigidbody by turning off gravity, making it kinematic and
 * zeroing its velocity, then disables itself.
 */
using UnityEngine;

public class BBChangeBirdToStatic : MonoBehaviour {

	private GameObject bird;

	void OnEnable(){

		PlayerBirdScript.Instance.rigidbody.useGravity = false;
		PlayerBirdScript.Instance.rigidbody.isKinematic = true;
		PlayerBirdScript.Instance.rigidbody.velocity = Vector3.zero;

		enabled = false;

	}
	
}
