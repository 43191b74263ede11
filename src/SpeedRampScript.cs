using UnityEngine;


/// <summary>
/// Pushes the bird with MovingForce every physics tick after it has stayed inside for the delay.
/// </summary>
public class SpeedRampScript : MonoBehaviour 
{
	public float delay = 0.3f;
	
	//How fast the bird moves
	public Vector3 MovingForce;
	
	//Was or wasn't inside
	bool forceDirection;
	
	PlayerBirdScript	cc;			
	Transform 			bird;
	
	//Check how long we've already been inside
	float counter;
	
	
	// Use this for initialization
	void Start () 
	{
		// Caches the player when the ramp starts, so the player instance must already exist.
		cc = PlayerBirdScript.Instance;
		
		bird = cc.transform;
		
		forceDirection = false;
	}
	
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		//If the collider hit stuff, we add force towards bird to move it faster
		if(forceDirection)
		{
			// Counts up the delay; with 0.3 s and a 0.02 s tick, the force starts after about 15
			// ticks.
			if(counter < delay)
			{
				counter += Time.deltaTime;
			}else{
				bird.rigidbody.AddForce(MovingForce);
			}
		}
	}
	
	void OnTriggerExit(Collider c) 
	{		
		if (c.gameObject.name == "bodyTrigger") 
		{	
			endEffect();
		}
	}
	
	void OnTriggerStay(Collider c) 
	{		
		if (c.gameObject.name == "bodyTrigger") 
		{	
			// Stay also calls start, so the effect restarts if the state was cleared while the
			// bird was still inside.
			startEffect();
		}
	}
	
	void OnTriggerEnter(Collider c) 
	{		
		if (c.gameObject.name == "bodyTrigger") 
		{	
			startEffect();
		}
	}
	
	void startEffect(){
		
		if(forceDirection == false)
		{
			counter = 0;
			forceDirection = true;
					
			cc.changeBirdSubState(BirdSubState.SpeedRamp);
		}
	}

	void endEffect(){
		if(forceDirection == true)
		{
			forceDirection = false;
			cc.changeBirdSubState(BirdSubState.Normal);
		}
	}
}
