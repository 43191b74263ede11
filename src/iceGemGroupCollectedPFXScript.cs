/*
 * A short particle burst that first spreads out, then flies into the player before the object
 * destroys itself after 1.5 s. Each frame it copies the particles out, changes them according to a
 * phase chosen by a frame counter, and writes them back.
 */
using UnityEngine;

public class iceGemGroupCollectedPFXScript : MonoBehaviour {

	private GameObject bird;
	private string particleState;
	private float closingSpeed;

	/// <summary>
	/// Counted in frames, not seconds. The counter is incremented before the checks, so frames 1 to
	/// 19 are expanding, frames 20 to 29 leave particles untouched, and frame 30 onward is chasing.
	/// </summary>
	private int particleTimer;
	private int particleTimerPause = 20;
	private int particleTimerContinue = 30;

	void Start () {
		bird = PlayerBirdScript.gObj;
		particleState = "expanding";
		Destroy(gameObject, 1.5f);
	}

	void Update () {

		// A fresh array is sized to the live particle count every frame, so particles added or
		// removed between frames are handled.
		ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[particleSystem.particleCount];
		particleSystem.GetParticles(particleArray);

		particleTimer ++;
		if(particleTimer >= particleTimerContinue)
		{
			particleState = "chasing";
		}
		else if(particleTimer >= particleTimerPause)
		{
			particleState = "";
		}


		if(particleState == "expanding")
		{

			for(int i = 0; i < particleArray.Length; i ++) 
			{
				ParticleSystem.Particle particle = particleArray[i];
				// Scaling by 0.9 each frame leaves about 0.9^19 ≈ 0.135 of the starting speed by
				// the end of the expanding phase.
				particle.velocity = new Vector3(particle.velocity.x * 0.9f,particle.velocity.y * 0.9f,particle.velocity.z * 0.9f);
				particleArray[i] = particle;
			}
		}
		else if(particleState == "chasing")
		{
			
			for(int i = 0; i < particleArray.Length; i ++) 
			{
				ParticleSystem.Particle particle = particleArray[i];

				Vector3 heading = (bird.transform.position + Vector3.up) - particle.position;
				Vector3 direction = heading.normalized;
				Vector3 distanceOfMove = direction * closingSpeed;
				// Squared lengths are compared, which gives the same result as comparing true
				// distances.
				float distanceToGem = heading.sqrMagnitude;
				float moveDistance = distanceOfMove.sqrMagnitude;
				if(moveDistance > distanceToGem)
				{
					// An overshooting step snaps to the bird's position itself, not to the target
					// one unit above it.
					particle.position = bird.transform.position;
				}
				else
				{
					particle.position += distanceOfMove;
					// closingSpeed starts at 0 and grows once per particle moved, not once per
					// frame. The first particle on the first chasing frame therefore doesn't move,
					// and later particles speed up faster when there are many particles.
					closingSpeed += 0.5f * Time.fixedDeltaTime;
				}
				particleArray[i] = particle;
			}
		}
		
		
		
		particleSystem.SetParticles(particleArray, particleArray.Length);
	}
}
