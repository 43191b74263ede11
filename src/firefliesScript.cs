/*
 * Clamps the spawn rate to 1..10 and applies it to both firefly systems. Only one of them is
 * enabled and played: the launching one if launchFromGround is set, otherwise the flying one.
 */
using UnityEngine;

public class firefliesScript : MonoBehaviour {
	
	public bool launchFromGround = false;
	public ParticleSystem launchingFirefliesPS;
	public ParticleSystem flyingFirefliesPS;
	public int fireflySpawnRate = 1;
		
	void Start () {
		fireflySpawnRate = Mathf.Clamp(fireflySpawnRate, 1, 10);
		
		launchingFirefliesPS.emissionRate = fireflySpawnRate;
		flyingFirefliesPS.emissionRate = fireflySpawnRate;
		
		if(launchFromGround) 
		{
			launchingFirefliesPS.gameObject.SetActive(true);
			flyingFirefliesPS.gameObject.SetActive(false);
			
			launchingFirefliesPS.Play();
		} else {
			launchingFirefliesPS.gameObject.SetActive(false);
			flyingFirefliesPS.gameObject.SetActive(true);
			
			flyingFirefliesPS.Play();
		}
	}
}
