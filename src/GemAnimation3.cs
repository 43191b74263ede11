/*
 * Copies the shared GemRotation.gemRotation onto the rotator every frame. It also offers end(),
 * which GemScript calls to destroy this object.
 */
using UnityEngine;

public class GemAnimation3 : MonoBehaviour {
    public GemScript gemScript;
    
    public GameObject haloObject;
    public GameObject rotator;
    
    public void end()
    {
        Destroy(gameObject);
    }
    
    void Update()
    {
        rotator.transform.rotation = GemRotation.gemRotation;
    }
}
