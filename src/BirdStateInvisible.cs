/*
 * Hides the bird by freezing its rigidbody and deactivating its body parts and, if present, the
 * gem magnet effect; the Goal state calls setBirdInvisible directly.
 */
using UnityEngine;

public class BirdStateInvisible: BirdStateBase {
	public override void EnterState(Object param = null) {
		// Remove bird meshes
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		setBirdInvisible();
	}

	public void setBirdInvisible() {
		playerBirdScript.bodyParts.gameObject.SetActive(false);
		Transform gravityLayer = playerBirdScript.effects.FindChild("gem_magnet_effect");
		if (gravityLayer != null)
			gravityLayer.gameObject.SetActive(false);
	}


}
