/*
 * Runs a mine that, once something enters its trigger collider, counts down while fading in the
 * mesh's "_Blink" alpha over real time, then explodes unless another path already exploded it. The
 * explosion hides the mine and disables its trigger, plays particles and sound, pushes the player
 * bird, starts 0.1s countdowns on unexploded mines within the collider's extent radius, and
 * freezes the bird if it is inside explosionRadius. The countdown coroutines share the triggered,
 * exploded, _countDown and startTime fields. Start must run first, because it caches the blink
 * color, collider and FreezeParams used later.
 */
using UnityEngine;
using System.Collections;
using LORNEREX;
using Debug = LORNEREX.Debug;

/// <summary>
/// Ice mine: counts down when triggered, then explodes, pushes and freezes the bird and sets off nearby mines.
/// </summary>
public class IceMine : MonoBehaviour
{
    public MeshRenderer visualMesh;
    public float countDownTime = 0.6f;
    public float force = 20.0f;
    public float explosionRadius = 10.0f;
    public ParticleSystem explosionParticles;

    bool triggered = false;
    bool exploded = false;
    Collider triggerArea;
    Color32 blinkColor;
    float _countDown;
    float startTime;
    FreezeParams freezeParams;


    // Use this for initialization
    void Start()
    {
        blinkColor = (Color32)visualMesh.material.GetColor("_Blink");
        freezeParams = GetComponent<FreezeParams>();
        triggerArea = GetComponent<Collider>();
    }


    void OnTriggerEnter(Collider c)
    {
        // Only the first entry counts, but chained explosions call Trigger directly and skip this
        // flag.
        if (triggered)
        {
            return;
        }
        
        StartCoroutine (Trigger(countDownTime));
    }


    IEnumerator Trigger(float delay)
    {
        Debug.LogDebug(string.Format("Mine triggered with {0}s countdown!", delay), Debug.cat.Physics, gameObject);
        triggered = true;
        yield return StartCoroutine(CountDown(delay));
        // A chained, shorter countdown may have exploded this mine while this one was waiting.
        if (exploded)
        {
            yield break;
        }
        
        Explode();
    }


    IEnumerator CountDown(float time)
    {
        if (time <= 0)
        {
            Debug.LogWarning("Countdown must be positive", Debug.cat.Physics, gameObject);
            yield break;
        }

        // Zero means no countdown has started yet on this mine.
        if (_countDown == 0f)
        {
            Debug.LogTrace(string.Format("Countdown started with {0}s", time), Debug.cat.Physics, gameObject);
            MasterAudio.PlaySound3DAtTransform(Sounds.PenguinSounds.PenguinLaugh, transform, 1.0f /* volume */, null,
                0f, null, false, false);
            _countDown = time;
        }
        else if (time < _countDown - _countDown * Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / _countDown))
        {
            // A new time wins only if it is shorter than the time left. For example, with 0.6s and
            // 0.3s elapsed, 0.3s remain, so a chained 0.1s replaces it.
            Debug.LogTrace(string.Format("Lowering countdown from {0} to {1}", _countDown, time), Debug.cat.Physics, gameObject);
            _countDown = time;
        }
        else
        {
            Debug.LogTrace(string.Format("Countdown already running {0}s. Not changing to {1}", _countDown, time), Debug.cat.Physics, gameObject);
            yield break;
        }

        // Resetting startTime also retimes any older loop still running, because it reads the same
        // fields.
        startTime = Time.realtimeSinceStartup;
        float progress = 0f;
        while (progress < 0.99f)
        {
            // Lerp clamps its input, so progress tops out at 1. At half time the alpha byte is
            // 127.
            progress = Mathf.Lerp(0.0f, 1.0f, (Time.realtimeSinceStartup - startTime) / _countDown);
            blinkColor.a = (byte)(255 * progress);
            visualMesh.material.SetColor("_Blink", blinkColor);
            yield return null;
        }

        Debug.LogTrace("CountDown finished", Debug.cat.Physics, gameObject);
    }


    void Explode()
    {
        if (exploded)
        {
            Debug.LogWarning("Already exploded, maybe from another mine explosion. This is OK.", Debug.cat.Physics, gameObject);
            return;
        }

        Debug.LogDebug("Mine explosion!", Debug.cat.Physics, gameObject);
            
        // Read before the trigger is disabled, since a disabled collider reports empty bounds.
        // This extent radius is also the chain-reaction radius.
        float maxExtents = triggerArea.bounds.extents.magnitude;

        triggerArea.enabled = false;
        // Set before the chain scan so this mine, which OverlapSphere also returns, is skipped.
        exploded = true;
        visualMesh.enabled = false;
        explosionParticles.Play();
        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DAtTransform(Sounds.PenguinSounds.RapidShooterImpactPlayer, transform, 6.0f, null,
                0f, null, false, false);
            
        // VelocityChange ignores the bird's mass. An upwards modifier of 0 pushes straight away
        // from the mine.
        PlayerBirdScript.Instance.rigidbody.AddExplosionForce(force, transform.position, explosionRadius, 0.0f, ForceMode.VelocityChange);

        //trigger all in range
        var colliders = Physics.OverlapSphere(transform.position, maxExtents);
        foreach (var collider in colliders)
        {
            var otherMine = collider.gameObject.GetComponent<IceMine>();
            if (otherMine == null || otherMine.exploded)
            {
                continue;
            }
                
            Debug.LogDebug("Exploding other " + collider.gameObject.name + " " + collider.gameObject.GetInstanceID(), Debug.cat.Physics, gameObject);
            // Runs on this mine's coroutine host while changing the other mine's fields.
            StartCoroutine(otherMine.Trigger(0.1f));
        }

        if (Vector3.Distance(PlayerBirdScript.Instance.transform.position, transform.position) < explosionRadius)
        {
            Debug.LogDebug("Freezing bird from explosion", Debug.cat.Physics, gameObject);
            // Freeze scales with closeness and is written back into the component. With 2s and the
            // bird at 2.5 of radius 10, factor 0.25 gives 1.5s. The multiplier stays between 0.1
            // and 1.
            var factor = Mathf.Clamp01(Vector3.Distance(PlayerBirdScript.Instance.transform.position, transform.position) / explosionRadius);
            //the closer the explosion, the stronger the effect
            freezeParams.seconds = freezeParams.seconds * Mathf.Clamp(1-factor, 0.1f, 1f);
            PlayerBirdScript.Instance.freeze(freezeParams);
        }
    }


    void OnDrawGizmos()
    {
        // The red wire sphere marks the push and freeze radius. The green sphere marks the
        // chain-reaction radius.
        Gizmos.color = new Color32(255, 0, 0, 64);
        Gizmos.DrawWireSphere(transform.position, explosionRadius);

        Gizmos.color = new Color32(0, 255, 0, 32);
        Gizmos.DrawSphere(transform.position, GetComponent<Collider>().bounds.extents.magnitude);
    }
}
