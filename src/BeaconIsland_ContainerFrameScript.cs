/*
 * Runs one falling supply container. init places it under a shared parent and stacks it above
 * START_Y by its index. The owner must call update every frame and drop its reference once update
 * returns true, which means the object has been destroyed. The container drops slowly under a
 * parachute to y 11, then loses the parachute and sends its sender label away, then falls fast. A
 * collected container hands off at y 6 to its floating text and a friend bird. A missed container
 * (BounceAway) switches at y 8 to a one-second arc toward a random sand point, then reports a
 * broken container.
 */
using UnityEngine;

public class BeaconIsland_ContainerFrameScript : MonoBehaviour
{
	public enum Mode
	{
		AddNormal,
		AddFull,
		BounceAway
	}
	enum State
	{
		Parachute,
		NoParachute,
		BounceAway
	}
	
	private const float START_Y = 25f;
	private const float PARACHUTE_LOSE_Y = 11f;
	private const float AVERAGE_SPACE_BETWEEN_CONTAINER = 7f;
	private const float PARACHUTE_DROP_SPEED = 4f;
	private const float NO_PARACHUTE_DROP_SPEED = 16f;
	
	public GameObject containerObject;
	public GameObject parachuteObject;
	public BeaconIsland_CF_SenderInfoScript senderInfoScript;
	public BeaconIsland_CF_FloatingTextScript floatingTextScript;	
	
	private Mode mode;
	private State state;
	
	private int showGivesLitku;
	private int freeLitkuAmountAfterThisContainer;
	
	private BeaconIsland_GeneratorScript generatorScript;
	private BeaconIsland_FriendBirdsScript friendBirdsScript;
	
	private UserInfo fromUserRef;
	
	private float moveState;
	private float rotateSpeed;
	
	private Vector3 moveFrom;
	private Vector3 moveTo;
	
	private float speedMultip;
	
	private PlaySoundResult sfx;
	
	private bool hittedSand;


	/// <summary>
	/// A static parent shared by every container. The first init creates it, and later ones reuse
	/// it.
	/// </summary>
	private static Transform groupTransform = null;
	
	public void init (BeaconIsland_GeneratorScript generatorScript, BeaconIsland_FriendBirdsScript friendBirdsScript, string fromUserName, UserInfo fromUserRef,
	                  int showGivesLitku, int freeLitkuAmountAfterThisContainer, int index, Mode mode)
	{
		this.generatorScript = generatorScript;
		this.friendBirdsScript = friendBirdsScript;
		this.fromUserRef = fromUserRef;
		this.mode = mode;
		this.showGivesLitku = showGivesLitku;
		this.freeLitkuAmountAfterThisContainer = freeLitkuAmountAfterThisContainer;
		
		if (groupTransform == null)
		{
			groupTransform = new GameObject("Dropping_Containers").transform;
		}
		
		name = "Container " + index + " (" + fromUserName + ")";
		transform.parent = groupTransform;
		
		// Sets the base world position first, then adds random offsets in the group's local space.
		transform.position = new Vector3(2.44f, START_Y, 6.5f);
		
		Vector3 pos = transform.localPosition;
		pos.x += Random.Range(-0.7f, 0.7f);
		// Stacks containers by index so they arrive one after another. Index 2 starts near 25 + 7
		// * 2 = 39, give or take 0.4.
		pos.y = START_Y + (AVERAGE_SPACE_BETWEEN_CONTAINER * index) + Random.Range(-0.4f, 0.4f);
		// The random z offset of 0 to 0.8 is added for collected containers and subtracted for
		// missed ones.
		pos.z += Random.Range (0f, 0.8f) * ((mode != Mode.BounceAway)? 1f : -1f);
		transform.localPosition = pos;
		
		senderInfoScript.setInfo (fromUserName, showGivesLitku);
		
		speedMultip = 1f;
		
		state = State.Parachute;
	}
	
	/// <summary>
	/// The owner calls this each frame. It returns true only on the call that destroys the object.
	/// </summary>
	public bool update ()
	{
		if (state == State.Parachute)
		{
			// speedMultip scales every motion. It is 1 after init and 7 after speedUp.
			transform.position += Vector3.down * Time.deltaTime * PARACHUTE_DROP_SPEED * speedMultip;
			
			if (transform.position.y <= PARACHUTE_LOSE_Y)
			{
				parachuteObject.SetActive (false);
				senderInfoScript.fadeAway();
				state = State.NoParachute;
			}
		}
		else if (state == State.NoParachute)
		{
			transform.position += Vector3.down * Time.deltaTime * NO_PARACHUTE_DROP_SPEED * speedMultip;
			
			if (mode != Mode.BounceAway)
			{
				// Plays on each frame the container is at or below 6.5 and still above 6.
				if (transform.position.y <= 6.5f)
				{
					// We could stop the drop animation somehow before hitting: that would look better,
					// but no time...
					MasterAudio.PlaySound3DAndForget(Sounds.BeaconIslandActions.ParachuteCollect);
				}
			}
			
			if (mode != Mode.BounceAway)
			{
				// At y 6 the collection finishes. The floating text carries the amounts, so the
				// generator is credited when the text animation ends. A friend bird appears only
				// when a sender reference was given.
				if (transform.position.y <= 6f)
				{
					floatingTextScript.run (mode, 3f, generatorScript, showGivesLitku, freeLitkuAmountAfterThisContainer);
					
					if (fromUserRef != null)
					{
						friendBirdsScript.createNew (fromUserRef);
					}
					
					Destroy (this.gameObject);
					return true;
				}
			}
			
			if (mode == Mode.BounceAway)
			{
				if (transform.position.y <= 8.8f)
				{
					// Not sure about this, maybe the container should just keep on falling until it hits the sand,
					// and faster since the parachute just fell off, but I thought this might look better in this case.
					MasterAudio.PlaySound3DAndForget(Sounds.BeaconIslandActions.ParachuteMiss);
				}
			}
			
			if (mode == Mode.BounceAway)
			{
				if (transform.position.y <= 8f)
				{
					// rotateSpeed is the number of degrees turned per frame, between 0.3 and 3,
					// with a random sign.
					rotateSpeed = Random.Range (0.3f, 3f) * (Random.value < 0.5? 1f : -1f);
				
					moveFrom = transform.position;
					// Picks a random landing point at y 3 within fixed x and z ranges.
					moveTo = new Vector3 (Random.Range (1.5f, 9.5f), 3f, Random.Range(-2.75f, 1.25f));
					moveState = 0f;
				
					state = State.BounceAway;
				}
			}
		}
		else if (state == State.BounceAway)
		{
			// The arc lasts 1 s at normal speed and 1/7 s after speedUp.
			moveState += Time.deltaTime * speedMultip;
			if (moveState >= 1f)
			{
				generatorScript.containerBroke();
				// Passing a null generator here means the bounce-away text credits nothing.
				floatingTextScript.run (mode, 2f, null, 0, 0);
				Destroy (this.gameObject);
				return true;
			}
			else
			{
				// The sand sound plays once, when the arc reaches 90 percent.
				if (!hittedSand && moveState >= 0.9f)
				{
					hittedSand = true;
					MasterAudio.PlaySound3DAndForget (Sounds.BeaconIslandActions.ParachuteHitSand);
				}
				
				
				// The sine argument runs from 0.25π to π. At moveState 0, sin is 0.707, and times
				// 1.414 that is about 1, so y starts at moveFrom.y. At moveState 1/3, sin is 1, so
				// the arc peaks 1.414 times the drop above the target. At moveState 1, sin is 0,
				// so y ends at moveTo.y.
				float yMod = Mathf.Sin ((0.25f + moveState * 0.75f) * Mathf.PI);	// 0.25f makes a y bias
				float y = moveTo.y + (moveFrom.y - moveTo.y) * (yMod * 1.4144272f);		// Just make the y highest point nicer (for ex. 10 gives always 10)
				float x = moveFrom.x + (moveTo.x - moveFrom.x) * moveState;
				float z = moveFrom.z + (moveTo.z - moveFrom.z) * moveState;
				transform.position = new Vector3(x, y, z);
				transform.RotateAround (Vector3.zero, Vector3.forward, rotateSpeed * speedMultip);
			}
		}
		return false;
	}
	
	public void speedUp ()
	{
		speedMultip = 7f;
	}
	
}
