using UnityEngine;

/// <summary>
/// Toggles the inside/outside lighting whenever something on layer 11 enters, without checking
/// which side it came from.
/// </summary>
public class MainTriggerScript : MonoBehaviour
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
			main.LightChange ();
		}
	}
}
