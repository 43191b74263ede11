/*
 * Holds clip arrays for a piston trap. Update counts frames and resets the counter every 20
 * frames, setting played once after Start has run.
 */
using UnityEngine;

public class PistonFistSFX : MonoBehaviour {
	public bool heavyOne;
	
	public AudioClip[] hydraulicSound;
	public AudioClip[] rotateSound;
	
	//Physical collider touching objects
	public AudioClip[] hitSound;
	private AudioSource				aSource;
	private AudioSource				aSource3;
	
	private int counter;
	
	private bool played = false;
	private bool init = false;
	
	void Start (){
		played = false;
	
		if(rotateSound !=null){
		}
		
		
	
		if (hitSound.Length == 1){
		}
		counter = 0;
		
		init = true;
	}
	
	public void SoundHit(){
	}
	
	public void SoundHitPlayer(){
	}
	
	void Update (){
		
		if (rotateSound == null) return;
		
		counter ++;
		
		// Because counter is reset to 0, the check below runs on every 20th frame.
		if (counter < 20){
			return;
		}
		counter = 0;
		if (init == true && played == false){
			
			
			
			played = true;
		}
	
		
		
	}
	
	
}
