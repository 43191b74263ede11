/*
 * Holds the state of one showing of a dialog: the created object, whether it ended in success, and
 * an action run after it closes.
 */
using UnityEngine;

public class DialogSessionVariables {

	public delegate void VoidDelegate();
	
	public GameObject dialog;
	
	public bool success;
	
	/// <summary>
	/// Invoked by the manager only after the hide animation finishes and the session is detached.
	/// </summary>
	public VoidDelegate delayedEvent;

	public void SetToSuccess() {
		success = true;
	}

}
