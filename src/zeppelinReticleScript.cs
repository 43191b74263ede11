using UnityEngine;

public class zeppelinReticleScript : MonoBehaviour {

    /// <summary>
    /// Controls whether the reticle is fading due to target disappearing.
    /// </summary>
    bool fading;

    /// <summary>
    /// Velocity vector used in the SmoothDamp calcs.
    /// </summary>
    float smoothTime = .1f;
    Vector3 currentVelocity;
    /// <summary>
    /// Target GameObject and value for the Reticle to update too (how fast it moves).
    /// </summary>
    [HideInInspector]
    public GameObject targetObj;
    [HideInInspector]
    public float trackingSpeed;
    /// <summary>
    /// Visual GameObject to be turned on and off as reticle needed.
    /// </summary>
    public GameObject visuals;

	void Start () {
        fading = false;
	}
	
	void Update () {
        if (targetObj) {
            if (!visuals.activeSelf) {
                visuals.SetActive(true);
            }
           
            // trackingSpeed is SmoothDamp's maximum speed, so a value of zero keeps the reticle
            // from moving.
            transform.position = Vector3.SmoothDamp(transform.position, targetObj.transform.position, ref currentVelocity, smoothTime, trackingSpeed);
        }
        else {
            if (visuals.activeSelf) {
                visuals.SetActive(false);
            }
        }

        // Shrinks 0.1 per frame, not per second, so the fade length depends on frame rate. From
        // scale 1 the object is destroyed after about 10 frames.
        if (fading) {
            transform.localScale -= new Vector3(0.1f,0.1f,0.1f);
            if (transform.localScale.x <= 0) {
                Destroy(gameObject);
            }
        }
	}
    /// <summary>
    /// Allows for object to look as though it is vanishing by shrinking.
    /// </summary>
    public void fadeAway()
    {
        fading = true;
    }
}
