/*
 * Adds torque about the rigidbody's local up axis each frame, with angular speed capped at speed;
 * pressing A applies the cap again.
 */
using UnityEngine;

public class RotatingGearPhysics : MonoBehaviour {
	public float speed = 3f;
	
	void Start()
	{
		resetVelocity();
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
			resetVelocity();
		
		rigidbody.AddRelativeTorque(Vector3.up*10*Time.deltaTime, ForceMode.VelocityChange);
	}
	
	void resetVelocity()
	{
		rigidbody.maxAngularVelocity = speed;
	}
}
