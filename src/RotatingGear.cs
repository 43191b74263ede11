using UnityEngine;

public class RotatingGear : MonoBehaviour
{
	public float speed = 20f;
	
	void Update()
	{
		// Degrees per second about the local Y axis; at the default 20 a full turn takes 18
		// seconds.
		transform.Rotate(0, speed * Time.deltaTime,0);	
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

}
