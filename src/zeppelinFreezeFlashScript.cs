using UnityEngine;

public class zeppelinFreezeFlashScript : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

        // Keeps the flash one unit above the player each frame.
        transform.position = PlayerBirdScript.Instance.transform.position + new Vector3(0, 1, 0);

	}
}
