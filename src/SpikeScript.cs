using UnityEngine;

/// <summary>
/// Put by BaseTrap on the pieces of a spike trap: the bird (layer 11) touching one dies, while
/// the level is being played.
/// </summary>
public class SpikeScript : MonoBehaviour
{
	void OnTriggerEnter(Collider c)
	{
		if (c.transform.root.gameObject.layer == 11) kill(c.transform.position);
	}

	void OnCollisionEnter(Collision c)
	{
		if (c.collider.transform.root.gameObject.layer == 11) kill(c.contacts.Length > 0 ? c.contacts[0].point : c.collider.transform.position);
	}

	void kill(Vector3 from)
	{
		if (BBStateMachine.CurrentState != "level_playing" || PlayerBirdScript.Instance == null) return;
		DeadParams deadParams = ScriptableObject.CreateInstance<DeadParams>();
		deadParams.dieReason = DeadParams.DieReason.Spikes;
		deadParams.deathFromDirection = from;
		deadParams.deathToThis = transform;
		PlayerBirdScript.Instance.Die(deadParams);
	}
}
