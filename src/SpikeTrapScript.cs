/*
 * Runs a spike trap: when a layer-11 collider or an object tagged fr_IceCube enters its trigger,
 * it waits delayUp seconds, raises the spike box along its local z while a halo shows, holds it up
 * for delayBackDown seconds, then lowers it while the halo fades. The state field steps
 * FixedUpdate through idle, rising, held and lowering, and the spikes' collider is enabled from
 * halfway up until the box is back down.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class SpikeTrapScript : MonoBehaviour 
{
    private float tempSpeed;

	public GameObject spikeBoxVisual;
	private GameObject spikesPrefab;
	
	private float startY;
	private float inHideY;
	private Transform spikes;

	private GameObject halo;
	private Color defaultHaloColor;

	/// <summary>
	/// State codes: 0 is idle (normalState), 2 rising, 1 held up waiting for backDown, 3 lowering.
	/// </summary>
	private int spikeState = 1; //SLOW
	private int animateState = 2; // Go forward slow
	private int animateDownState = 3; // Go bacwards goie

	private float counter = 0;
	private int updateLimiter = 0;
    private int state = 0;

    private int normalState = 0;

	public float speed = 0.1f;
	public float delayUp = 0.1f;
	public float delayBackDown = 0.5f;
	public float howUp = 1f;
	public float spikesToDown = 2.3f;

	// Use this for initialization
	void Start() 
	{
		if(spikesPrefab == null) {
			spikesPrefab = transform.Find("spikes").GetChild(0).gameObject;
		}

		// Without a spike_box child holding a spike, the trap logs an error and deactivates its
		// object, so nothing below runs.
		if(spikesPrefab.transform.childCount == 0 || spikesPrefab.transform.Find("spike_box").childCount == 0) 
		{
			Debug.LogError("There need to be child added to the spikeprefab", gameObject);
			gameObject.SetActive(false);
			return;
		}
		
		spikes = spikesPrefab.transform.Find("spike_box").GetChild(0);
		if(spikes == null)
		{
			Debug.LogError("There need to be child added to the spikeprefab");
		}

		// theory: X = -4.2	 Gap: -2.3	     
		// theory: x = -4.2 + (-2.3) + (1.15*2) = -4.2	    
		startY = (spikes.localPosition.z - (spikesToDown) + (spikesToDown)*(howUp));
		// Example: with a local z of 1, spikesToDown 2.3 and howUp 1, startY is 1 - 2.3 + 2.3 = 1,
		// and the spikes start hidden at z -1.3, which becomes inHideY.
		spikes.localPosition = new Vector3(spikes.localPosition.x, spikes.localPosition.y, spikes.localPosition.z - spikesToDown);
		// Vain fancy visual!

		// Get rid of collider.. We dont want the hazard to be considered in for example the environment collider finding etc!
		spikes.GetComponent<BoxCollider>().enabled = false;

		inHideY = spikes.localPosition.z;
		tempSpeed = speed;
		
		halo = BBMisc.FindChildByName(transform, "spike_box_halo").gameObject;
		defaultHaloColor = halo.renderer.sharedMaterial.color;
	}
	
	void FixedUpdate()
	{
		if(state == animateState)
		{

			Vector3 pos = spikes.localPosition;
			counter += Time.deltaTime;
			
			// The rise step is startY along local z, made positive so the box moves toward larger
			// z.
			var move = Vector3.forward * startY;
			
			if(move.z < 0)
			{
				move = new Vector3(move.x, move.y, -move.z);
			}
			// The blend factor grows with counter, so each step covers a larger share of the gap;
			// Lerp clamps it at 1.
			spikes.localPosition = Vector3.Lerp(pos, pos + move, tempSpeed * counter);

		    // The collider switches on halfway up: with the numbers above, at z -1.3 + 1.15 =
		    // -0.15.
		    if(pos.z >= inHideY + spikesToDown*howUp*0.5f) {
				spikes.GetComponent<BoxCollider>().enabled = true;
			}
			
			// Reaching startY snaps the box there and holds it until backDown runs delayBackDown
			// seconds later.
			if(pos.z >= startY)
			{
				// Now you are hitting
				spikes.localPosition = new Vector3(pos.x, pos.y, startY);
				state = spikeState;
                Invoke("backDown", delayBackDown);
				
            }
		}
		
		if(state == animateDownState)
		{
			Vector3 pos = spikes.localPosition;
			counter += Time.deltaTime;
			
			spikes.localPosition = Vector3.Lerp(pos, pos + Vector3.forward * inHideY, tempSpeed * counter);

			// Back at inHideY the box snaps there, its collider turns off and the trap returns to
			// idle, ready for another hit.
			if(pos.z <= inHideY)
			{
				spikes.GetComponent<BoxCollider>().enabled = false;
				spikes.localPosition = new Vector3(pos.x, pos.y, inHideY);
				state = normalState;
			}
		}
	}
	
	private void backDown()
	{
		tempSpeed = speed;
		counter = 0;
        state = animateDownState;
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.IceSpikeTrapOff);
		HideHalo();
	}
	
	public void hitWithSpikes()
	{
        // Each trigger entry schedules its own hit, so entries during an animation restart the
        // state and counter.
        Invoke("hit", delayUp);
	}

    private void hit()
    {
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.IceSpikeTrapOn);
        tempSpeed = speed;
        state = animateState;
        counter = 0;
		ShowHalo();
    }

	private void ShowHalo() {
		halo.SetActive(true);
	}

	private void HideHalo() {

		// Fades the halo's alpha from 1 to 0 over 4.5 seconds on the renderer's material, then
		// deactivates the halo and restores the color read from the shared material in Start.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f,
		                                       "to", 0f,
		                                       "time", 4.5f,
		                                       "onupdate", (System.Action<object>)((f) => {
			var c = halo.renderer.material.color;
			c.a = (float)f;
			halo.renderer.material.color = c;
				return;
		}),
		                                       "oncomplete", (System.Action<object>)((f) => {
			halo.SetActive(false);
			halo.renderer.material.color = defaultHaloColor;
			return;
		}),
		                                       "easetype", iTween.EaseType.easeInSine));
	}

	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer == 11 || c.gameObject.tag == "fr_IceCube")
		{
			hitWithSpikes();
		}
	}

	/// <summary>
	/// Replaces the spikes child with a fresh clone of spikeBoxVisual and points spikesPrefab at
	/// that clone.
	/// </summary>
	public void RefreshSpikesVisual() {
		Transform spikesTransform = transform.FindChild("spikes");
		if(spikesTransform != null) { DestroyImmediate(spikesTransform.gameObject); }
		
		GameObject newSpikes = new GameObject(); newSpikes.transform.parent = transform;
		newSpikes.transform.localPosition = Vector3.zero;
		newSpikes.name = "spikes";
		
		GameObject spikeClone = (GameObject) Instantiate(spikeBoxVisual, newSpikes.transform.position, Quaternion.identity);
		spikeClone.transform.parent = newSpikes.transform;

		spikesPrefab = spikeClone;
	}
}
