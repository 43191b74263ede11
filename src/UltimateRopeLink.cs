/*
 * Unity component that disables its own object's collider, if one exists, when it wakes.
 */
using UnityEngine;
public class UltimateRopeLink : MonoBehaviour
{
	public bool ExtensibleKinematic;

	public UltimateRopeLink()
	{
		return;
	}

	private void Awake()
	{
		if (this.transform.collider != null)
		{
			this.transform.collider.enabled = false;
		}
		return;
	}
}
