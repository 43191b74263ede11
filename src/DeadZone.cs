/*
 * Kills the player bird when its collider touches this object, through a trigger or a solid
 * collision. Die drops the death if the level is not in play, the bird is frozen, or another death
 * happened within half a second. Otherwise it builds a DeadParams and calls the bird's death
 * method chosen by dieReason.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour {
	public DeadParams.DieReason dieReason;
	public GameObject iceCubeAroundBird;
	
	public static float lastDeathTime = 0;
	
	void OnTriggerEnter(Collider c) {
		if (c.collider.transform.gameObject.layer == 11) {
			Die(null);
		}
	}
	
	void OnCollisionEnter(Collision c) {
		
		// Collisions test the root object's layer, so hitting any child collider of the player
		// counts.
		if (c.collider.transform.root.gameObject.layer == 11) {
			Die(c);
		}
	}
	
	void Die(Collision c) {
		
		
		
		if (BBStateMachine.CurrentState != "level_playing") {
			return;
		}
		
		
		if (PlayerBirdScript.Instance.birdState == BirdState.Freezed) {
			return;
		}
		
		
		// The timestamp is static, so the half-second window covers every DeadZone: a death at
		// 10.0s blocks another zone firing at 10.3s, because 10.0 > 9.8.
		if (DeadZone.lastDeathTime > Time.realtimeSinceStartup - 0.5f) { // in seconds
			return;
		}
		DeadZone.lastDeathTime = Time.realtimeSinceStartup;
		
		
		DeadParams dpi = ScriptableObject.CreateInstance<DeadParams>();
		
		dpi.dieReason = this.dieReason;
		// Only collisions supply a contact point; trigger deaths leave it unset.
		if (c != null) dpi.deathFromDirection = c.contacts[0].point;
		dpi.deathToThis = this.transform;
		
		if (dieReason == DeadParams.DieReason.Fire) {
			PlayerBirdScript.Instance.Die(dpi);
		} else if (dieReason == DeadParams.DieReason.Ice) {
			FreezeParams tfp = gameObject.GetComponent<FreezeParams>();
			// A missing FreezeParams is logged, but null is still passed on to DieIce.
			if (tfp == null) {
				LORNEREX.Debug.LogError("Gameobject is set to kill by ICE, but no FreezeParams defined.", LORNEREX.Debug.cat.Error, gameObject);
			}
			dpi.freezeParams = tfp;
			dpi.iceCubeAroundBird = iceCubeAroundBird;
			PlayerBirdScript.Instance.DieIce(dpi);
		} else if (dieReason == DeadParams.DieReason.Water) {
		} else {
			PlayerBirdScript.Instance.Die(dpi);
		}
	}
}
