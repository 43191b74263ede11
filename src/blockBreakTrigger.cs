/*
 * Breakable block whose child rigidbodies stay kinematic until something on layer 11 collides with
 * it. It then hides the visual mesh, releases the parts to physics and shrinks them every frame.
 * Timers remove the colliders, then the parts, and finally the block itself one second after the
 * parts.
 */
using UnityEngine;
using static Sounds;

public class blockBreakTrigger : MonoBehaviour
{
    public float blockKillTime = 4f;
    public float collisionKillTime = 0.3f;
    public float blockScaleSpeed = 0.5f;
    public ParticleSystem particleFx;
    public GameObject BlockVisualGeo;
	private bool triggered;
    public GameObject[] blockParts;
    private Component[] rigids;
    private Component[] collidersArr;
    private Vector3 objectScale;

    private void Awake()
    {      
        rigids = GetComponentsInChildren<Rigidbody>();
        collidersArr = GetComponentsInChildren<BoxCollider>();
        foreach (Rigidbody r in rigids)
        {
			r.isKinematic = true;
        }
		// Stopping and clearing makes sure no particles show before the break.
		particleFx.Stop ();
		particleFx.Clear();
        // Uniform shrink rate per second. With 0.5, a part at scale 1 is down to 0.5 after one
        // second.
        objectScale = new Vector3(blockScaleSpeed, blockScaleSpeed, blockScaleSpeed);
    }
	private void Update(){
		if (triggered) {
            foreach (GameObject parts in blockParts)
            {
                if (parts != null)
                {
                    parts.transform.localScale -= objectScale * Time.deltaTime;
                }
            }
        }
	}
	private void OnCollisionEnter(Collision colObject){
        // Only collisions from layer 11 break the block.
        if (colObject.gameObject.layer != 11) return;
		LORNEREX.Debug.LogTrace ("Collision Triggered!", LORNEREX.Debug.cat.ENV);
		triggered = true;
        BlockVisualGeo.SetActive(false);
		foreach (Rigidbody r in rigids){
			r.isKinematic = false;
		}
        foreach (BoxCollider c in collidersArr)
        {
            // Colliders are removed after collisionKillTime (0.3 s by default), well before the
            // parts themselves (4 s).
            Destroy(c, collisionKillTime);
        }       
		particleFx.Play ();
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.WoodblockBreak, transform);
        foreach (GameObject parts in blockParts)
        {
            Destroy(parts, blockKillTime);
        }
		// The extra second keeps this object alive past all of its parts.
		Destroy (gameObject, blockKillTime + 1);
	}
}
