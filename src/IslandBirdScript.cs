/*
 * Animates a bird in the island scene: Update counts down timers that return the face to Happy and
 * the eyes to Idle, eases a yaw rotation of outerHolder and a position move, and starts random
 * spins and, for friend birds, random glances. Callers set feeling, eyes, facing and moves through
 * the public methods; each feeling or eye change resets spinLock, so random spins wait a few
 * seconds. The random chances are rolled once per Update, so how often they happen depends on
 * frame rate.
 */
using UnityEngine;

public class IslandBirdScript : MonoBehaviour {

	public Transform outerHolder;
	
	public BirdAnimationController birdAnimationController;
	
	private bool friendBird;
	public TextMesh nameTextMesh;
	
	private bool setFeelingAndEyesOnNextUpdate;
	private BirdAnimationController.MorphAnimation feelingOnNextUpdate;
	private BirdAnimationController.EyePosition eyesOnNextUpdate;
	
	private float defaultFeelingAfter;
	private float defaultEyesAfter;
	
	/// <summary>
	/// Seconds before random spins may start; counts down only while no rotation is running.
	/// </summary>
	private float spinLock; // activity limitations
	
	private float rotateStartY;
	private float rotateEndY;
	private float rotateSpeed;
	/// <summary>
	/// Runs from 0 to 1 across a rotation and stays at 1 when the rotation is done.
	/// </summary>
	private float rotateState; // negative = no action
	
	private Vector3 moveStartPoint;
	private Vector3 moveEndPoint;
	private float moveState; // negative = no action
	private float moveSpeed;
	
	// Use this for initialization
	void Awake () {
		friendBird = false;
		
		setFeelingAndEyesOnNextUpdate = false;
		
		defaultFeelingAfter = -1f; // negative = stay happy forever
		defaultEyesAfter = -1f; // negative = do eye-lock forever
		
		rotateState = -1f;
		moveState = -1f;
		
		spinLock = 5f;
	}
	
	// Update is called once per frame
	void Update () {
		// Applied here, one Update after setFeelingAndEyesLater, rather than at the time of that
		// call.
		if (setFeelingAndEyesOnNextUpdate) {
			setFeeling(feelingOnNextUpdate);
			setEyes(eyesOnNextUpdate);
			setFeelingAndEyesOnNextUpdate = false;
		}
		
		if (defaultFeelingAfter > 0) {
			defaultFeelingAfter -= Time.deltaTime;
			if (defaultFeelingAfter <= 0) {
				setFeeling(BirdAnimationController.MorphAnimation.Happy);
			}
		}
		if (defaultEyesAfter > 0) {
			defaultEyesAfter -= Time.deltaTime;
			if (defaultEyesAfter <= 0) {
				setEyes(BirdAnimationController.EyePosition.Idle);
			}
		} else if (friendBird && spinLock <= 0) {
			if (Random.value < 0.002f) {
				setEyes( Random.value < 0.4f ? BirdAnimationController.EyePosition.Forward : ( Random.value < 0.7f ? BirdAnimationController.EyePosition.Up : BirdAnimationController.EyePosition.Down ) );
			}
		}
		
		if (rotateState >= 0 && rotateState < 1) {
			rotateState += Time.deltaTime * rotateSpeed;
			// Clamped so the last frame lands exactly on rotateEndY.
			if (rotateState > 1) {
				rotateState = 1;
			}
			
			// Blends the Y angles linearly, so a target 360 degrees away makes a full turn instead
			// of no turn.
			outerHolder.localRotation = Quaternion.Euler(new Vector3(0, rotateStartY * (1-rotateState) + rotateEndY * rotateState,0));
		} else {
			// bird not spinning - maybe do more tricks!
			if (spinLock > 0) {
				spinLock -= Time.deltaTime;
			}
			if (spinLock <= 0) {
				// Friend birds spin about a quarter as often as other birds.
				if (Random.value < (friendBird ? 0.0003f : 0.0011f)) {
					spinAround();
				}
			}
		}
		
		if (moveState >= 0 && moveState < 1) {
			moveState += Time.deltaTime * moveSpeed;
			if (moveState > 1) {
				moveState = 1;
			}
			
			// The square root eases the move out: a quarter of the time covers half the path.
			transform.position = Vector3.Lerp(moveStartPoint, moveEndPoint, Mathf.Sqrt(moveState));
		}
	}
	
	/// <summary>
	/// A timeToKeep of 0 or less keeps the feeling until it is changed; a positive value returns to
	/// Happy after that many seconds.
	/// </summary>
	public void setFeeling(BirdAnimationController.MorphAnimation feeling, float timeToKeep = -1f) {
		birdAnimationController.RequestFeeling(feeling, false);
		
		defaultFeelingAfter = timeToKeep;
		
		spinLock = 3f;
	}
	
	public void setEyes(BirdAnimationController.EyePosition eyes, float timeToKeep = -1f) {
		birdAnimationController.SetEyePosition(eyes);
		
		defaultEyesAfter = timeToKeep;
		
		spinLock = 2f;
	}
	
	public void setFeelingAndEyesLater(BirdAnimationController.MorphAnimation feeling, BirdAnimationController.EyePosition eyes) {
		feelingOnNextUpdate = feeling;
		eyesOnNextUpdate = eyes;
		setFeelingAndEyesOnNextUpdate = true;
	}
	
	public void faceToGenerator() {
		outerHolder.localRotation = Quaternion.Euler(new Vector3(0,180f,0));
	}
	
	public void turnToBalloon() {
		rotateStartY = outerHolder.localRotation.eulerAngles.y;
		rotateEndY = 0;
		rotateSpeed = 1.5f;
		rotateState = 0; // start things!
		
		// Random spins wait 10 seconds, counted from the end of this turn, because spinLock only
		// counts down while no rotation is running.
		spinLock = 10f;
	}
	
	private void spinAround() {
		rotateStartY = outerHolder.localRotation.eulerAngles.y;
		// Plus or minus 360 gives one full turn; at rotateSpeed 2 it takes half a second.
		rotateEndY = rotateStartY + (Random.value < 0.5f ? -360f : 360f);
		rotateSpeed = Random.Range(0.75f, 2f);
		rotateState = 0; // start things!
	}
	
	public void setFriendName(string name) {
		// Marks the bird as a friend, which makes it spin less often and enables random glances.
		friendBird = true;
		nameTextMesh.text = BBMisc.getCleanedUpNickname(name);
		nameTextMesh.gameObject.SetActive(true);
	}
	
	public void startMove(Vector3 moveStartPoint, Vector3 moveEndPoint) {
		this.moveStartPoint = moveStartPoint;
		this.moveEndPoint = moveEndPoint;
		moveSpeed = Random.Range(0.5f, 2f);
		moveState = 0; // start things!
	}
}
