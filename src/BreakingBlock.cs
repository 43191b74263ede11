using UnityEngine;
using System.Collections;

/// <summary>
/// Breaks a jelly block when an object on layer 11 hits it, then removes it once the particles have
/// finished.
/// </summary>
public class BreakingBlock : MonoBehaviour 
{
	public ParticleSystem breakingPuff; // the ~puff of dust coming from above as the bird hits the jelly block
	public ParticleSystem breakingBlocks; // the actual jelly blocks breaking

	public GameObject solidBlock;
	
	private bool isActive = false;

	/// <summary>
	/// Written as a coroutine so the break can wait; isActive stops later hits from starting it
	/// again.
	/// </summary>
	private IEnumerator OnCollisionEnter(Collision c)
	{	
		if(isActive == false && c.gameObject.layer == 11) {
				this.isActive = true;
			
				this.breakingPuff.Play();
				this.breakingBlocks.Play();
				
				yield return new WaitForSeconds(0.2f);
				
				// this is to prevent motion extending from inside to outside
				this.GetComponent<Collider>().enabled = false;
				// turns the "skin" of the block off
				this.solidBlock.SetActive(false);
				
				// Wait for the chain reaction
				yield return new WaitForSeconds(Mathf.Max(this.breakingBlocks.startLifetime, this.breakingPuff.startLifetime) + 0.5f);
		
				// removes the whole block
				Destroy(this.gameObject);
				yield break;
		}
	}
}
