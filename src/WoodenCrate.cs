/*
 * Breaks a crate when something hits it with relative speed of at least breakForce. Items under
 * "Content" are released and tossed upward with iTween, pieces under "Breaking" are activated, and
 * the "Crate Box" mesh and collider are switched off. The object is destroyed after three seconds.
 */
using UnityEngine;

public class WoodenCrate : MonoBehaviour {

	public float breakForce = 10.0f;
	
	void Start () 
    {
	}
	
	void OnCollisionEnter(Collision collision)
	{
		Vector3 collisionVelocity = collision.relativeVelocity;
        if (collisionVelocity.magnitude >= breakForce)
        {
			Transform contentParent = transform.FindChild("Content");
			if (contentParent != null)
			{
				int childCount = contentParent.childCount;//for checking if there is only one
				// Iterates backwards because each child is unparented, which removes it from
				// contentParent and would shift later indices.
				for (int i = childCount - 1; i >= 0; i--)
				{
					Transform child = contentParent.GetChild(i);
					child.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
					child.gameObject.SetActive(true);
					child.parent = null;
					
					// A lone item rises straight up 2 units in one second; several items get
					// random upward and sideways offsets and durations so they spread apart.
					if (childCount == 1)
					{
						iTween.MoveBy(child.gameObject, Vector3.up * 2.0f, 1.0f);

					}
					else
					{
						iTween.MoveBy(child.gameObject, Vector3.up * Random.Range(1f, 4f) + Vector3.right * Random.Range(-2f, 2f), Random.Range(1f, 2f));

					}
				}
			}
				
			Transform breakingParent = transform.FindChild("Breaking");
			if (breakingParent != null)
			{
				foreach (Transform child in breakingParent)
				{
					child.gameObject.SetActive(true);
				}
			}
			
			Transform crateBox = transform.FindChild("Crate Box");
			if (crateBox != null)
			{
                crateBox.GetComponent<MeshRenderer>().enabled = false;
                crateBox.collider.enabled = false;
			}
			
			Destroy(this.gameObject, 3f);
        }
	}
}
