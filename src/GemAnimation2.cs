/*
 * Gem collectable that starts two endless coroutines from Start. One loop throttles itself by
 * distance to the bird. The other copies a shared rotation onto the rotator and spins the halo
 * while the halo renderer is visible, and polls less often the farther away the bird is.
 */
using UnityEngine;
using System.Collections;

public class GemAnimation2 : Collectable
{
    public GameObject rotator;
    
    
    public GameObject objectToHide1;
	public GameObject objectToHide2;
	public GameObject objectToHide3;
	

    public static float animationSpeed = 220.0f;
	public static float haloAnimationSpeed = 60.0f;
	
	public 	void Start()
	{

	StartCoroutine(lesserFixedUpdate());
	StartCoroutine(gemRotation());
	
	}

	IEnumerator lesserFixedUpdate()
    {
       while (true)
       {

			
			// sqrDistanceToBird and sqrFollowRange come from Collectable, and comparing squared
			// values avoids a square root. A follow range of 10 gives a threshold of 1000, which
			// is about 31.6 units.
			if (sqrDistanceToBird < sqrFollowRange*10)
			{

			}
			else
			{
			// When the bird is far away, the loop waits ten physics steps, which is 0.2 s at the
			// default fixedDeltaTime of 0.02.
			yield return new WaitForSeconds(Time.fixedDeltaTime*10);
			}
		yield return null;	
       } 
	
	}

	IEnumerator gemRotation()
    {
    while (true)
     
	 {
		
	 if (objectToHide1.renderer.isVisible)
     {
		// All gems read the same GemRotation.gemRotation, so visible gems turn in step. The halo
		// spins separately around its own Y axis at haloAnimationSpeed degrees per second.
		rotator.transform.rotation = GemRotation.gemRotation;
		objectToHide1.transform.Rotate(0,Time.deltaTime * haloAnimationSpeed,0,Space.Self);
	 }
	 else if (sqrDistanceToBird > 40000.0f)
	 {	
	 // Past a squared distance of 40000 (200 units), an unseen gem checks again every 20 physics
	 // steps. Closer unseen gems check every 5.
	 yield return new WaitForSeconds(Time.fixedDeltaTime*20);
	 }
	 else
	 {
	 yield return new WaitForSeconds(Time.fixedDeltaTime*5);
	 }
	 
	 yield return null;
	 
    }
	
	}	
	
	
	
    IEnumerator DestroyGem()
    {
        yield return new WaitForSeconds(0.01f);

        yield return new WaitForSeconds(1.5f);
	
	StopCoroutine("gemRotation");
		
        Destroy(gameObject);
        

    }



}
