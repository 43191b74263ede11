/*
 * Has empty Start and Update, so attaching it adds no behavior.
 */
using UnityEngine;

public class boboRescueDialogueScript : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
