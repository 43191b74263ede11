/*
 * Enables the assigned animated_object component when ActivatePlay is invoked by name.
 */
using UnityEngine;

public class TriggerFromAnimation : MonoBehaviour
{
    public MonoBehaviour animated_object;

	void ActivatePlay(){
        animated_object.enabled = true;
	}
}
