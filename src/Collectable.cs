/*
 * Drives a collectable through a state machine stepped in FixedUpdate. After reading the player
 * bird's ranges, it waits until the bird comes near and a raycast reaches it, then accelerates
 * toward the bird until it is within pickup range, where the pickedUp hook fires. If the bird dies
 * mid-chase, the item coasts briefly along its last heading and goes back to waiting. Subclasses
 * react through the three virtual hooks, and items far outside the follow range skip physics steps
 * to save work.
 */
using UnityEngine;

public class Collectable : MonoBehaviour 
{
    private enum State
    {
        Init,
        Waiting,
        Following,
        StopFollowing,
        PickedUp,
    }
    private State state;

    /// <summary>
    /// Squared distance from the bird's raised point, refreshed only while waiting; starts at
    /// float.MaxValue so it reads as far before the first check.
    /// </summary>
    [HideInInspector] public float sqrDistanceToBird = float.MaxValue;
    private PlayerBirdScript playerBirdScript;

    protected float sqrFollowRange;
    protected float sqrPickupRange;

    protected GameScore gameScore;

    private float closingSpeed;
    private Vector3 stopFollowingMoveDirection;

    /// <summary>
    /// Count of FixedUpdate calls still to skip; the random start of 0 to 8 staggers items so they
    /// do not all run their checks on the same step.
    /// </summary>
    private int nextUpdate;
    /// <summary>
    /// Set when the previous step was skipped, used only to warn when following begins right after
    /// a skip.
    /// </summary>
    private bool tempDebugLastUpdateSkipped = false;

    void Awake()
    {
        state = State.Init;
    }

    void Start()
    {
        nextUpdate = Random.Range(0, 9);

        // Booster changes can alter the follow range, so the squared range is recomputed on each
        // event; OnDestroy unsubscribes.
        PlayerData.Instance.selectedBoostersChangedEvent += HandleselectedBoostersChangedEvent;
    }

    void OnDestroy()
    {
        PlayerData.Instance.selectedBoostersChangedEvent -= HandleselectedBoostersChangedEvent;
    }

    void FixedUpdate() 
    {
        if (nextUpdate > 0)
        {
            nextUpdate--;
            tempDebugLastUpdateSkipped = true;
            return;
        }

        // Init runs on the first unskipped step rather than in Start, reading the bird singleton
        // at that point; ranges are stored squared so they compare against sqrMagnitude without a
        // square root.
        if (state == State.Init)
        {
            playerBirdScript    = PlayerBirdScript.Instance;
            sqrFollowRange      = Mathf.Pow(PlayerBirdScript.Instance.dymanicCollectableStartFollowRange, 2);
            sqrPickupRange      = Mathf.Pow(PlayerBirdScript.Instance.collectablePickupRange, 2);
            gameScore           = PlayerBirdScript.Instance.getGameScore();

            state = State.Waiting;
        }
        else if (state == State.Waiting)
		{
            if (playerBirdScript.birdState == BirdState.Dead)
            {
                tempDebugLastUpdateSkipped = false;
                return;
            }

            // Measures from one unit above the bird along its own up axis, so the target point
            // follows the bird's rotation.
            Vector3 sphereTest = (playerBirdScript.transform.position + playerBirdScript.transform.TransformDirection(Vector3.up)) - transform.position;
            sqrDistanceToBird = sphereTest.sqrMagnitude;

			if (sqrDistanceToBird < sqrFollowRange)
			{
				Transform playerBird = PlayerBirdScript.Instance.transform;
				// Following begins only if a raycast toward that point first hits a layer-11
				// collider, so anything in between blocks it.
				if (TestHitToTarget(playerBird.position + playerBird.TransformDirection(Vector3.up)))
				{
					state = State.Following;
					closingSpeed = 0f;

					startedFollowing();
				}

                if (tempDebugLastUpdateSkipped)
                {
                    Debug.LogWarning("WARNING! Collectable started following right after skipped update, possibly skipping too much!", gameObject);
                }
            }
            else
			{
                // Throttles checks by how far outside the range the item is, in squared units:
                // range 10 (100) and distance 40 (1600) give a gap of 1500, so the next 50 steps
                // are skipped.
                if (sqrDistanceToBird - sqrFollowRange > 1000)
                {
                    nextUpdate = 50;
                }
				else if (sqrDistanceToBird - sqrFollowRange > 100)
				{
                    nextUpdate = 10;
                }
			}
		}
		else if (state == State.Following)
		{
			Vector3 toPlayer = (playerBirdScript.transform.position + Vector3.up) - transform.position;
			Vector3 pickupDirection = toPlayer.normalized;

            if (playerBirdScript.birdState == BirdState.Dead)
            {
                stopFollowingMoveDirection = pickupDirection;
                state = State.StopFollowing;
                tempDebugLastUpdateSkipped = false;
                return;
            }
			
			Vector3 moveVec = pickupDirection * closingSpeed;
			
			// If we would go past or hit the player, disable following after this
			float toPlayerSquaredMagnitude = toPlayer.sqrMagnitude;
			// Picks up when already inside pickup range, or when this step's move would carry the
			// item past the bird.
			if (toPlayerSquaredMagnitude < sqrPickupRange || moveVec.sqrMagnitude > toPlayerSquaredMagnitude)
			{	
				state = State.PickedUp;
				
                pickedUp();
			}
			else
			{
				transform.position += moveVec;
				// closingSpeed is a distance per step that grows by 1.5 per second of fixed time;
				// it is reset to zero when following starts, so the first chasing step does not
				// move.
				closingSpeed += 1.5f * Time.fixedDeltaTime;
			}
		}
        else if (state == State.StopFollowing)
        {
            if (closingSpeed > 0f)
			{
                // this checks that when calling stoppedFollowing, we only have residual speed moving the collectable a bit, not enough for a pickup
                if (closingSpeed > 0.2f)
                {
                    closingSpeed = 0.2f;
                }

				Vector3 moveVec = stopFollowingMoveDirection * closingSpeed;
				transform.position += moveVec;
				// Speed drops by 0.3 per second of fixed time, so from the 0.2 cap the item coasts
				// about two thirds of a second before Waiting resumes.
				closingSpeed -= 0.3f * Time.fixedDeltaTime;
			}
			else
			{
				stoppedFollowing();
				state = State.Waiting;
			}
        }

        // Reached by every branch that does not return early, so the flag reflects only whether
        // the previous step was skipped.
        tempDebugLastUpdateSkipped = false;
    }

    public bool isPickedUp()
    {
        return state == State.PickedUp;
    }

	public virtual void startedFollowing()
	{
		
	}

	public virtual void stoppedFollowing()
	{
		
	}
	
	public virtual void pickedUp()
	{
		
	}

	void HandleselectedBoostersChangedEvent ()
	{
		sqrFollowRange= Mathf.Pow(PlayerBirdScript.Instance.dymanicCollectableStartFollowRange, 2);
	}

	bool TestHitToTarget(Vector3 targetPosition)
	{
		RaycastHit hit;
		// Casts a ray of unlimited length toward the target against a fixed layer mask, and
		// succeeds only if the first hit is on layer 11.
		bool didHit = Physics.Raycast(transform.position, targetPosition - transform.position, out hit, Mathf.Infinity, 83968);
		if (didHit && hit.collider.gameObject.layer == 11)
		{
			return true;
		}

		return false;
	}
}
