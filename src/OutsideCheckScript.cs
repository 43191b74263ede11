using UnityEngine;

/// <summary>
/// Reports "outside" to the LightTransformScript two levels up when something on layer 11 enters.
/// </summary>
public class OutsideCheckScript : MonoBehaviour
{
	
	LightTransformScript main;
	
	// Use this for initialization
	void Start ()
	{
		main = transform.parent.parent.GetComponent<LightTransformScript> ();
	}
	
	void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.layer == 11) {
			main.Check (true);
		}
	}
}
