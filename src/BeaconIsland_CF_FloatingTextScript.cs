/*
 * Shows one of three floating text objects, picked by a container's mode, and plays a one-second
 * animation that moves it and fades it out, then destroys the object. A container calls run when
 * it is collected or breaks. Update then drives the motion from moveState. If run was given a
 * generator, the free amounts passed to run are credited to it when the animation ends.
 */
using UnityEngine;

public class BeaconIsland_CF_FloatingTextScript : MonoBehaviour
{
	public GameObject floatingAddNormal;
	public GameObject floatingAddFull;
	public GameObject floatingBounceAway;
	
	
	private float moveState;
	private float rotateSpeed;
	
	private Vector3 moveFrom;
	private Vector3 moveTo;
	
	private Material floatingTextToShowMaterial; 
	
	private BeaconIsland_GeneratorScript generatorScript;
	private int freeLitkuToAdd;
	private int freeLitkuAmountAfterThisContainer;


	void Start ()
	{
		// A negative moveState means idle: Update does nothing until run sets it to 0.
		moveState = -1f;
	}
	
	void Update ()
	{
		if (moveState >= 0f && moveState < 1f)
		{
			moveState += Time.deltaTime;
			
			// Crossing 1 ends the animation. The generator, if one was passed, receives the
			// amounts once, just before the object is destroyed, so the credit lands when the text
			// reaches its target.
			if (moveState >= 1f)
			{
				if (generatorScript != null)
				{
					generatorScript.addFreeLitku (freeLitkuToAdd, freeLitkuAmountAfterThisContainer);
				}
				
				Destroy (this.gameObject);
			}
			else
			{
				transform.position = Vector3.Lerp (moveFrom, moveTo, moveState);
				
				Color newCol = floatingTextToShowMaterial.color;
				// Alpha falls quadratically, so the text stays visible most of the way: at
				// moveState 0.5 alpha is 0.75, and at 0.9 it is 0.19.
				newCol.a = 1f - (moveState * moveState);
				floatingTextToShowMaterial.color = newCol;
			}
		}
	}
	
	public void run (BeaconIsland_ContainerFrameScript.Mode mode, float moveUp, BeaconIsland_GeneratorScript generatorScript, int freeLitkuToAdd, int freeLitkuAmountAfterThisContainer)
	{
		// Reparenting to the grandparent detaches the text from the container, which destroys
		// itself right after calling run. Resetting rotation undoes any spin inherited from the
		// container.
		transform.parent = transform.parent.parent;
		transform.rotation = Quaternion.identity;
		
		
		GameObject toShow;
		if (mode == BeaconIsland_ContainerFrameScript.Mode.AddNormal)
		{
			toShow = floatingAddNormal;
		}
		else if (mode == BeaconIsland_ContainerFrameScript.Mode.AddFull)
		{
			toShow = floatingAddFull;
		}
		else
		{
			toShow = floatingBounceAway;
		}
		toShow.SetActive (true);
		
		// Reading renderer.material gives this object its own material instance, so the fade
		// changes only this text.
		floatingTextToShowMaterial = toShow.renderer.material;
		
		// Collected containers send their text to a fixed point, while bounce-away text rises
		// moveUp units straight up from where it is.
		if (mode != BeaconIsland_ContainerFrameScript.Mode.BounceAway)
		{
			moveFrom = new Vector3(transform.position.x, transform.position.y, 4.65f);
			moveTo = new Vector3 (18.4f, 14.7f, moveFrom.z);
		}
		else
		{
			moveFrom = transform.position;
			moveTo = moveFrom + (Vector3.up * moveUp);
		}
		
		this.generatorScript = generatorScript;
		this.freeLitkuToAdd = freeLitkuToAdd;
		this.freeLitkuAmountAfterThisContainer = freeLitkuAmountAfterThisContainer;
		
		// Setting 0 last starts Update's animation, after all targets and amounts are in place.
		moveState = 0f;
	}
	
}
