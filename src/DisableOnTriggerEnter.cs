/*
 * When any collider enters this trigger, waits TimeBeforeDisabling seconds and then deactivates
 * the non-null objects in gameObjArr; each entry starts its own delayed pass.
 */
using UnityEngine;
using System.Collections;

public class DisableOnTriggerEnter : MonoBehaviour 
{
	public GameObject[] gameObjArr;
	
	public float TimeBeforeDisabling;
	
	IEnumerator DisableObjects()
	{
		yield return new WaitForSeconds(TimeBeforeDisabling);
		
		//disable game objects.
		foreach(GameObject obj in gameObjArr)
		{
			if (obj != null)
				obj.SetActive(false);
		}
	}		
	
	public void OnTriggerEnter(Collider other)
	{
		StartCoroutine(DisableObjects());
	}
}
