/*
 * Spins the visual mesh each frame, switches the bird substate on contact and exit, and pushes the
 * player sideways during contact.
 */
using UnityEngine;

public class RotatingWheel : MonoBehaviour 
{	
	public GameObject visualMesh;
	
	public float speed = 2f;
	
	public float visualSpeed = 30f;
	
	private bool triggered;
	
	void Update()
	{
		visualMesh.transform.Rotate(0, -speed*visualSpeed * Time.deltaTime,0);	
	}
	
	void FixedUpdate()
	{
		// Clearing the flag each physics step allows at most one push per step.
		triggered = false;
	}
	
	void OnCollisionEnter(Collision c)
	{
		if (c.gameObject.layer != 11)
			return;//if not player then return...
		
		PlayerBirdScript.Instance.changeBirdSubState(BirdSubState.MovingPlatform);	
	}
	
	void OnCollisionExit(Collision c)
	{
		if (c.gameObject.layer != 11)
			return;//if not player then return...
		
		PlayerBirdScript.Instance.changeBirdSubState(BirdSubState.Normal);	
	}	
	
	void OnCollisionStay(Collision c)
	{
		if (triggered)
			return;
		
		if (c.gameObject.layer != 11)
			return;//if not player then return...
		
		
		triggered = true;
		Vector3 dir = PlayerBirdScript.Instance.transform.position - transform.position;
		
		// Crossing with forward gives (y, -x, 0), a tangent in the XY plane. For example, an
		// offset of (1,0,0) gives a push along (0,-1,0), and the push grows with distance.
		dir = Vector3.Cross(dir, Vector3.forward);
		
		PlayerBirdScript.Instance.rigidbody.AddForce(dir*Time.fixedDeltaTime*speed,ForceMode.VelocityChange);
	}

}
