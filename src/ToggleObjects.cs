/*
 * Each time the component is enabled, it waits beforeDelay seconds, then hides and shows objects,
 * plays named sounds, starts particle systems and reparents transforms. It then waits afterDelay
 * seconds and disables itself. Every referenced object goes through GetActualGO first.
 */
using UnityEngine;
using System.Collections;

public class ToggleObjects : MonoBehaviour {
	public GameObject[] objectsToHide;
	public GameObject[] objectsToShow;
	public string[] soundsToPlay;
	public GameObject[] particlesToPlay;
	public ToggleParentChange[] parentsToChange;

	public float beforeDelay;
	public float afterDelay;

	void OnEnable(){
		StartCoroutine( DoStuffCoroutine() );
	}

	IEnumerator DoStuffCoroutine(){
		yield return new WaitForSeconds( beforeDelay );
		foreach( GameObject go in objectsToHide ){
			GetActualGO( go ).SetActive( false );
		}
		foreach( GameObject go in objectsToShow ){
			GetActualGO( go ).SetActive( true );
		}
		foreach( string sound in soundsToPlay ){
			MasterAudio.PlaySound( sound );
		}
		foreach( GameObject go in particlesToPlay ){
			GetActualGO( go ).GetComponent<ParticleSystem>().Play();
		}
		foreach( ToggleParentChange tpc in parentsToChange ){
			GetActualGO( tpc.objectToMove ).transform.parent = GetActualGO( tpc.newParent ).transform;
			if( tpc.resetPosition ){
				// This runs after reparenting, so zero means the new parent's origin.
				GetActualGO( tpc.objectToMove ).transform.localPosition = Vector3.zero;
			}
			if( tpc.resetRotation ){
				GetActualGO( tpc.objectToMove ).transform.localRotation = Quaternion.identity;
			}
		}

		yield return new WaitForSeconds( afterDelay );
		// Being disabled lets a later enable run the whole sequence again through OnEnable.
		enabled = false;
	}

	/// <summary>
	/// Returns the InstantiatedGO of the object's DynamicGOBase component when it has one,
	/// otherwise the object itself.
	/// </summary>
	private GameObject GetActualGO( GameObject go ){
		DynamicGOBase dynGO = go.GetComponent<DynamicGOBase>();
		if( dynGO != null ){
			return dynGO.InstantiatedGO;
		}
		return go;
	}
}
