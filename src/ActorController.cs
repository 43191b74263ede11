/*
 * Plays a list of scripts one after another: after beforeDelay seconds, each entry's script is
 * enabled, and the coroutine waits until that script turns itself off before moving on. Without
 * looping, the controller then disables itself; with looping, it starts again from the first
 * entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorController : MonoBehaviour 
{
	public AnimControllerData[] animDataArr;

	public bool IsLooping;
	
	public float beforeDelay;
	
	public float timeScale = 1f;
	
	void OnEnable()
	{	
		// Time.timeScale is global, so this changes the speed of every scaled timer in the scene,
		// including the beforeDelay wait.
		Time.timeScale = timeScale;
		StartCoroutine(WaitBeforeStart());
	}
	
	IEnumerator WaitBeforeStart()
	{
		yield return new WaitForSeconds(beforeDelay);
		
		StartCoroutine(PlayAllAnimations());
	}
	
	
	IEnumerator PlayAllAnimations()
	{
		//reset the played animations list.
		foreach (AnimControllerData anim in animDataArr)
			anim.alreadyPlayed = false;
		
		
		foreach (AnimControllerData anim in animDataArr)
		{
			anim.animationScript.enabled = true;
			
			// Each script must set its own enabled to false when it finishes, or the sequence
			// stays on this entry.
			while(anim.animationScript.enabled)
			{
				yield return new WaitForEndOfFrame();
			}
			
			anim.alreadyPlayed = true;
		}
		
		//if its not looping disable the animator
		if (!IsLooping)
			this.enabled = false;
		
		if (IsLooping)
		{
			ResetPlayedState();	
			
			this.enabled = true;
			
			StartCoroutine(PlayAllAnimations());
		}
	}
	
	void ResetPlayedState()
	{
		foreach(AnimControllerData ac in animDataArr)
			ac.alreadyPlayed = false;	
	}

	[ContextMenu("Execute RebuildTheListFromChildren")]
	void RebuildTheListFromChildren()
	{
		//build a list of monos...
		List<MonoBehaviour> monoList = new List<MonoBehaviour>();
		
		//for every child gameobject search for its monobehaviour
		foreach(Transform t in transform)
		{
			//can only use active scripts
			if (!t.gameObject.activeSelf)
				continue;
			
			// Only one MonoBehaviour is taken from each child, and entries follow the child order
			// under this transform.
			MonoBehaviour m =(MonoBehaviour) t.GetComponent<MonoBehaviour>();
			
			if (m != null)
				monoList.Add(m);	
		}
		
		animDataArr = new AnimControllerData[monoList.Count];
		
		for (int i = 0; i < animDataArr.Length; i++)
		{
			animDataArr[i] = new AnimControllerData();	
			
			animDataArr[i].animationScript = monoList[i];
			animDataArr[i].alreadyPlayed = false;
		}
		
	}
}
