/*
 * Turns on-screen button presses into per-frame input for the player bird: UpdateButtonState
 * records each button's held state and sends jump and nitro requests to the bird, and Update
 * derives a move direction and a fly-up flag that other code reads. The balloon button serves as
 * both jump and fly: a release within jumpDetectSeconds, while the bird is not in the air,
 * requests a jump, while holding it longer, or holding it in the air, sets inputFlyUp.
 * disableAllEvents drops button input, and disableFlyEvents keeps movement but never sets fly-up.
 */
using UnityEngine;

public class InputButtons : MonoBehaviour
{
	public bool disableFlyEvents = false; // [for demo] Disable flying support

	public bool disableAllEvents = false; // Disable support of any button - can be used to disable all input when gameObject is disabled
	
	[HideInInspector] public enum ControlButton { Left, Right, Balloon, Nitro };

	private PlayerBirdScript birdScript;
	
	private bool leftButtonDown, rightButtonDown;
	public bool balloonButtonDown;
	private float balloonButtonDownStartTime;
	private BirdState balloonButtonDownStartState;
	public float jumpDetectSeconds = 0.2f;
	private bool nitroButtonDown;
	
	[HideInInspector] public InputMoveDirection inputMoveDirection;
	[HideInInspector] public bool inputFlyUp;
	
	
	// Use this for initialization
	void Start ()
	{
		birdScript = transform.GetComponent<PlayerBirdScript>();
		
		leftButtonDown					= false;
		rightButtonDown					= false;
		balloonButtonDown				= false;
		balloonButtonDownStartTime		= 0f;
		balloonButtonDownStartState		= BirdState.Init;
		nitroButtonDown					= false;
		
		inputMoveDirection				= InputMoveDirection.None;
		inputFlyUp						= false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The outputs are rebuilt every frame, so they hold only while the buttons stay down.
		inputMoveDirection					= InputMoveDirection.None;
		inputFlyUp							= false;
		
		if (disableAllEvents)
		{
			leftButtonDown					= false;
			rightButtonDown					= false;
			balloonButtonDown				= false;
			return;
		}
		
		// Holding both directions or neither gives no movement.
		if (rightButtonDown != leftButtonDown)
		{
			inputMoveDirection = rightButtonDown ? InputMoveDirection.Right : InputMoveDirection.Left;
		}

		if (disableFlyEvents)
			return;
		// Example with 0.2 s: if the button is pressed at 10.0 on the ground, fly-up starts after
		// 10.2; in the air it starts on the first frame the button is held.
		inputFlyUp = balloonButtonDown 
						&& (
							birdScript.birdState == BirdState.Air
							|| Time.time > balloonButtonDownStartTime + jumpDetectSeconds
						);
	}
	
	public void UpdateButtonState(ControlButton button, bool stateDown)
	{
		if (disableAllEvents) return;
		
		switch(button)
		{
		case ControlButton.Left:
			leftButtonDown = stateDown;
			break;
		case ControlButton.Right:
			rightButtonDown = stateDown;
			break;
		case ControlButton.Balloon:
			// The bird state at press time is stored because the jump is requested on release,
			// when the state may have changed.
			if (!balloonButtonDown && stateDown)
			{
				balloonButtonDownStartTime = Time.time;
				balloonButtonDownStartState = birdScript.birdState;
				
				// hopefully avoid inconsistent jump behaviour right after a previous jump
				if (balloonButtonDownStartState == BirdState.Wheels && birdScript.getTimeSinceLastJump() < 0.1f)
				{
					LORNEREX.Debug.Log("InputButtons.UpdateButtonState(...): Setting 'balloonButtonDownStartState' from BirdState.Wheels to BirdState.WheelsNotGrounded", LORNEREX.Debug.cat.INPUT_CONTROL);
					balloonButtonDownStartState = BirdState.WheelsNotGrounded;
				}
				
			}
			else if (balloonButtonDown && !stateDown)
			{
				// A release within the window counts as a jump tap, not a flight.
				if (Time.time <= balloonButtonDownStartTime + jumpDetectSeconds && birdScript.birdState != BirdState.Air)
				{
					birdScript.inputJumpRequest(balloonButtonDownStartState);
				}
			}
			else if (disableFlyEvents) // [for demo] Disable jump
			{
				birdScript.inputJumpRequest(balloonButtonDownStartState);
			}
			
			balloonButtonDown = stateDown;
			break;
		case ControlButton.Nitro:
			nitroButtonDown = stateDown;
			if (nitroButtonDown)
			{
				// Every press raises the event, but nitro is requested only when the available
				// litku covers the price of booster_nitro.
				EnvironmentManager.FireNitroPressedEvent();
				if (ProductManager.Instance.AvailableTotalLitku >= ProductManager.Instance.GetProduct("booster_nitro").litkuPrice)
				{
					birdScript.inputNitroRequest();
				}
			}
			break;
		}
	}
	
	public bool isAnyInput()
	{
		return inputMoveDirection != InputMoveDirection.None || balloonButtonDown || nitroButtonDown;
	}

}
