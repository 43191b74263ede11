using UnityEngine;
using LORNEREX;

/// <summary>
/// Common base for bird states; PlayerBirdScript drives them through Enter, Update and Leave.
/// </summary>
public class BirdStateBase : MonoBehaviour {
	private PlayerBirdScript _playerBirdScript;
	public PlayerBirdScript playerBirdScript {
		get {
			// Components are looked up once and cached on first use.
			if (!_playerBirdScript) {
				_playerBirdScript = gameObject.GetComponent<PlayerBirdScript>();
			}
			return _playerBirdScript;
		}
	}


	private BirdAppearanceController _birdAppearanceController;
	public BirdAppearanceController birdAppearanceController {
		get {
			if (_birdAppearanceController == null) {
				_birdAppearanceController = gameObject.GetComponent<BirdAppearanceController>();
			}
			return _birdAppearanceController;
		}
	}

	public enum NitroAction
	{
		Ignored, // The state wasn't accepting the request to any actions
		WaitForNextUpdate, // Don't accept the request now, but try again in the next iteration
		JustConsumeNitro, // Consume the nitro but don't apply any force. The state will handle the consuming of nitro.
		NormalNitroAction // Used nitro to get a speed boost, consuming the nitro will be handled outside the state.
	}

	public virtual void EnterState(Object param = null) {
	}

	public virtual void LeaveState() {
	}

	public virtual void UpdateState() {
	}

	public virtual void Jump(BirdState balloonButtonDownStartState) {
	}

	public virtual NitroAction usingNitro () {
		return NitroAction.Ignored;
	}

	public virtual void collisionOccured(Collision collision) {
	}
}
