/*
 * Bobs the sign up to 0.8 units above its start along an absolute sine, one hop about every 1.4
 * seconds.
 */
using UnityEngine;

public class BeaconIsland_TapSign : MonoBehaviour {

    public BeaconIsland_GeneratorScript generatorScript;

    Vector3 originalPosition;
    float state;

    void Start()
    {
        originalPosition = this.transform.position;
        state = 0.0f;
    }

    void Update()
    {
        state += Time.deltaTime * 2.25f;
        
        this.transform.position = originalPosition + Vector3.up * 0.8f * Mathf.Abs(Mathf.Sin(state));
    }
}
