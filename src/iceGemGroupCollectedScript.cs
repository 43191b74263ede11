using LORNEREX;
using UnityEngine;
using System.Collections.Generic;

public class iceGemGroupCollectedScript : MonoBehaviour {

	private string myGemGroup;
	
	// @NOTE this can be a prefab that contains multiple particle systems
	public ParticleSystem[] particleSystems;

    /// <summary>
    /// Subscribing to a static event keeps a reference to this object, so OnDestroy must remove the
    /// handler or later events would reach a destroyed object.
    /// </summary>
    void Start () {
	    EnvironmentManager.GemGroupCollectedEvent += HandleGemGroupCollectedEvent;
    }

   	void OnDestroy () {        
        EnvironmentManager.GemGroupCollectedEvent -= HandleGemGroupCollectedEvent;
    }

    private void HandleGemGroupCollectedEvent (iceGemGroupScript iceGemGroupScript) {
    	// get iceGemGroup name
    	myGemGroup = iceGemGroupScript.myGemGroup;

    	// only trigger children of iceGemGroup matching name
    	if (this.transform.name == myGemGroup) {
    		// Every effect object gets every group's event; only one named exactly like the group
    		// plays.
    		this.doEffect(iceGemGroupScript.lastCollectPosition.position);
    	}
    }

    /// <summary>
    /// Null until doEffect first runs, so StopParticleEffects must not be called before that.
    /// </summary>
    private List<ParticleSystem> instantiatedParticleSystems;

    public void doEffect (Vector3 gemCoordinates) {

    	// clear the instantiated particle systems
    	this.instantiatedParticleSystems = new List<ParticleSystem>();

    	// iterate over prefab sub-particlesystems and spawn them each
    	foreach (ParticleSystem ps_prefab in this.particleSystems) {
		
			// spawn multiple ParticleSystem prefabs
			ParticleSystem ps_instance = this.InstantiateParticlePrefab(ps_prefab, gemCoordinates);

			// add to list for stopping control
			this.instantiatedParticleSystems.Add(ps_instance);
    	}

		this.PlayParticleSystems (this.instantiatedParticleSystems, gemCoordinates);

    	// Shows the last received group name, even when doEffect is called directly.
    	LORNEREX.Debug.Log ("iceGemGroupScript Collect Effect Firing (" + myGemGroup + ")", default(LORNEREX.Debug.cat));

    }

    private ParticleSystem InstantiateParticlePrefab (ParticleSystem ps_prefab, Vector3 gemCoordinates) {
    	
    	// spawn a particle system and configure its starting settings
    	// @NOTE specific to spawning from another ParticleSystem
		ParticleSystem ps_instance = Instantiate(ps_prefab) as ParticleSystem;
		// Parent first: position is world space, while rotation and scale are copied as local
		// values relative to this object.
		ps_instance.transform.parent = this.transform;
		ps_instance.transform.position = gemCoordinates;
		ps_instance.transform.localRotation = ps_prefab.transform.localRotation;
		ps_instance.transform.localScale = ps_prefab.transform.localScale;
		
		return ps_instance;
    }

	private void PlayParticleSystems (List<ParticleSystem> psList, Vector3 psPosition) {

    	// iterate over prefab sub-particlesystems and set the new position
    	for (int i = 0; i < psList.Count; i++) {

    		psList[i].gameObject.SetActive(false);

	    	// @HACK - reset the particles inside the first child, if any
	    	if (psList[i].transform.childCount > 0) {
	    		// Only the first child is reset; any further children are left as they are.
	    		psList[i].transform.GetChild(0).gameObject.SetActive(false);
	    	}

			// set position (for smooth emission)
			psList[i].transform.position = psPosition;

    		// start playing
    		psList[i].gameObject.SetActive(true);

	    	// @HACK - reactivate the first child, if any
	    	if (psList[i].transform.childCount > 0) {
	    		psList[i].transform.GetChild(0).gameObject.SetActive(true);
	    	}

    		psList[i].Play();
    	}
	}

	private void StopParticleSystems (List<ParticleSystem> psList) {

    	LORNEREX.Debug.Log ("iceGemGroupScript Collect Effect Stopping (" + myGemGroup + ")", default(LORNEREX.Debug.cat));

    	// stop all systems
    	for (int i = 0; i < psList.Count; i++) {
    		psList[i].Stop();
    	}

	}

    // stop all sub-particle emitters on this instance
    private void StopParticleEffects () {
    	
    	this.StopParticleSystems (this.instantiatedParticleSystems);
	}
}
