/*
 * A pooled bullet that lives five seconds from each enable and then releases itself to the shared
 * pool. Its first solid, non-shooter contact plays particles, hides it and stops it. A hit on the
 * player also knocks the player back and notifies the firing shooter; any other hit plays the wall
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RapidShooterProjectileSFX))]
public class RapidShooterProjectile : MonoBehaviour
{
	public RapidShooter rapidShooterParent;
	float lifeTime = 5.0f;
	float _lifeTime;
	
	bool isActive = false;
	
	float trailStartWidth;
	public void Awake()
	{
		trailStartWidth = GetComponent<TrailRenderer>().startWidth;
	}
	
	public void OnEnable() 
	{
		// Reset on every take from the pool, since pooled objects are re-enabled rather than
		// recreated.
		_lifeTime = lifeTime;
		isActive = true;
		GetComponent<TrailRenderer>().startWidth = trailStartWidth;
		foreach(Renderer renderer in gameObject.GetComponentsInChildren<MeshRenderer>(true))
		{
			renderer.enabled = true;
		}
		
		// The trail turns on two end-of-frame waits later, and only if no hit has happened in
		// between.
		StartCoroutine(enableTrailWithDelay());
	}
	
	IEnumerator enableTrailWithDelay()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (isActive)
		{
			GetComponent<TrailRenderer>().enabled = true;
		}
	}
	
	
	public void Update() 
	{
		_lifeTime -= Time.deltaTime;
		// The countdown keeps running after a hit, so a hidden bullet is still released at five
		// seconds.
		if(_lifeTime <= 0)
		{
			GetComponent<TrailRenderer>().enabled = false;
			Singleton<PrefabPool>.Instance.ReleaseToPool(RapidShooter.prefabPool, gameObject);
		}	
	}
	
	public void OnTriggerEnter(Collider c)
	{
		// Skips repeat hits, anything under a root named "Rapid_shooter_pf" and other triggers.
		if(!isActive || c.transform.root.name == "Rapid_shooter_pf" || c.isTrigger)
		{
			return;
		}
		
		gameObject.GetComponentInChildren<ParticleSystem>().Play();
		hide();
		if(c.transform.root.name == PlayerBirdScript.Instance.transform.root.name)
		{		
			// StartCoroutine runs playerHit up to its first yield right away, so it reads the
			// bullet's velocity before the line below zeroes it.
			StartCoroutine(playerHit());
		}
		else
		{
			GetComponent<RapidShooterProjectileSFX>().hitWall();	
		}
		rigidbody.velocity = Vector3.zero;
	}
	
	private void hide () {
		isActive = false;
		foreach(Renderer renderer in gameObject.GetComponentsInChildren<MeshRenderer>(true))
		{
			renderer.enabled = false;
		}
		GetComponent<TrailRenderer>().startWidth = 0.5f;
	}
	
	public IEnumerator playerHit() {	
		EnvironmentManager.FirePlayerHitBySnowballEvent();
		GetComponent<RapidShooterProjectileSFX>().hitPlayer();
		rapidShooterParent.PlayerHitBySnowball();
		if(EffectState.isNitroTrailActive) {
			yield break;
		}
		double redirectAmount = 0.85f;
		// Example: with both directions aligned, the player's new speed is (50 + 2) x 0.85 = 44.2.
		PlayerBirdScript.Instance.rigidbody.velocity = (rigidbody.velocity.normalized * 50 + PlayerBirdScript.Instance.rigidbody.velocity.normalized * 2) *(float) redirectAmount;
		// Heavy drag for 0.1 seconds, then drag drops to 0.5.
		PlayerBirdScript.Instance.rigidbody.drag = 15.0f;
		
		yield return new WaitForSeconds(0.1f);
		PlayerBirdScript.Instance.rigidbody.drag = 0.5f;
	}
	
	private IEnumerator beUnconscious(float unconsciousTime)
	{
		Rigidbody body = PlayerBirdScript.Instance.rigidbody;
		body.constraints = body.constraints - (int)RigidbodyConstraints.FreezeRotationZ;
		yield return new WaitForSeconds(unconsciousTime);
	}
}
