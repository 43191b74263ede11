/*
 * Fire trap that breathes every interval seconds after startDelay. Each breath plays the sound,
 * starts the particle effect and enables the fire collider. iTween then drives the collider's Y
 * scale from 0 to FlameHeightScale over 0.5 s, and a delayed reset collapses it and turns the
 * collider off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TrapFireNozzle : MonoBehaviour
{
    private ParticleSystem fireBreath;
    private BoxCollider fireCollider;
    public BoxCollider boxCollideNode;
    public ParticleSystem particleEffect;
    private TrapFireAudio trapfireaudio;

    public float interval = 3;
    public float FlameHeightScale = 10;
    public float startDelay = 0;

    void Start()
    {
        trapfireaudio = transform.GetComponent<TrapFireAudio>();
        fireCollider = Radical.Find<BoxCollider>(gameObject, boxCollideNode.name);
        fireBreath = Radical.Find<ParticleSystem>(gameObject, particleEffect.name);
        // With the defaults the first breath fires immediately and then repeats every 3 seconds.
        InvokeRepeating("FireBreath", startDelay, interval);
    }

    void FireBreath()
    {
        trapfireaudio.Breath();
        Radical.ActivateChildren(fireBreath);
        fireBreath.Play(true);
        fireCollider.enabled = true;
        // iTween calls changeBoxLength with each tweened value and ResetBoxLength at the end, both
        // by name on this gameObject, so renaming either method breaks the tween.
        Hashtable ht = new Hashtable();
        ht.Add("from", 0.0f);
        ht.Add("to", FlameHeightScale);
        ht.Add("time", 0.5f);
        ht.Add("onupdate", "changeBoxLength");
        ht.Add("onupdateTarget", gameObject);
        ht.Add("oncomplete", "ResetBoxLength");
        ht.Add("oncompleteTarget", gameObject);
        iTween.ValueTo(gameObject, ht);
    }

	IEnumerator ResetBoxLength(){
		yield return new WaitForSeconds(1.3f);	
		// After 1.3 s the Y scale returns to 0 and the collider is off until the next breath. The
		// X and Z scale are taken from the collider's size, not from its current scale.
		fireCollider.transform.localScale = new Vector3(fireCollider.size.x,0,fireCollider.size.z);
        fireCollider.enabled = false;
	}

    void changeBoxLength(float f)
    {
        fireCollider.transform.localScale = new Vector3(fireCollider.size.x, f, fireCollider.size.z);
    }
}
