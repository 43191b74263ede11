/*
 * Adds this object's TCameraSpecialRulesInspectorObject to TCamera while a collider named
 * bodyTrigger is inside this trigger. The rules are removed on exit, or once this object's own
 * collider is disabled. currentlyAdded keeps adds and removes paired, and triggerOnlyOnce blocks
 * any add after the first.
 */
using UnityEngine;

using Debug = LORNEREX.Debug;

public class TCameraAreaTriggerScript : MonoBehaviour
{
	#region --------------- public
	public bool triggerOnlyOnce = false;
	#endregion // public ---------------

	#region --------------- private
	private bool triggeredAtLeastOnce = false;
	private TCameraSpecialRulesInspectorObject specialRulesIO;
	private Collider ownCollider;

	/// <summary>
	/// True between an add and its matching removal; prevents adding twice and removing without a
	/// prior add.
	/// </summary>
	private bool currentlyAdded;

	void Start()
	{
		if (!this.enabled)
		{
			Debug.LogWarning("Warning, this component must be enabled to work.", Debug.cat.Camera, gameObject);
			return;
		}

		triggeredAtLeastOnce = false;
		specialRulesIO = GetComponent<TCameraSpecialRulesInspectorObject>();

		ownCollider = collider;
		currentlyAdded = false;
	}

	void Update()
	{
		// Removes the rules when this object's collider is switched off while they are added,
		// without waiting for an exit event.
		if (!currentlyAdded)
			return;

		if (!ownCollider.enabled)
			disable();
	}

	void OnTriggerEnter(Collider collider)
	{
		if (!this.enabled)
		{
			Debug.LogWarning("Warning, this component must be enabled to work.", Debug.cat.Camera, gameObject);
			return;
		}

		// We already did this.
		if (triggerOnlyOnce && triggeredAtLeastOnce)
			return;

		if (currentlyAdded)
			return;

		// Only player's body can trigger.
		if (collider.gameObject.name == "bodyTrigger")
		{
			TCamera.Instance.addSpecialRules(specialRulesIO);
			triggeredAtLeastOnce = true;
			currentlyAdded = true;
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if (!this.enabled)
		{
			Debug.LogWarning("Warning, this component must be enabled to work.", Debug.cat.Camera, gameObject);
			return;
		}

		if (!currentlyAdded)
			return;

		// Only player's body can trigger.
		if (collider.gameObject.name == "bodyTrigger")
			disable();
	}

	private void disable()
	{
		TCamera.Instance.removeSpecialRules(specialRulesIO);
		currentlyAdded = false;
	}

	#endregion // private ---------------
}
