using UnityEngine;

/// <summary>
/// Drives the zeppelin through three modes: tailing the player, leaving upward, and retreating
/// sideways after the level ends. Update does nothing while all three flags are false, which is the
/// parked state at z = -200.
/// </summary>
public class zeppelinMotionScript : MonoBehaviour
{
    /// <summary>
    /// The amount of time in seconds object will wait to re-trigger after dissapearing.
    /// Mainly this is for cooldown after dissapearing then re-appearing.
    /// </summary>
    public float retriggerDelay = 5f;

    /// <summary>
    /// GameObject holding the relevant zeppelin mesh and objects.
    /// </summary>
    public GameObject zeppelinObject;

    /// <summary>
    /// GameObject holding the bottom limiter the zeppelin can get to.
    /// </summary>
    public GameObject bottomLimiter;

    /// <summary>
    /// Controls whether the zeppelin is tailing the owl (used to controll which script
    /// is giving the zeppelin its destination on the Y axis).
    /// </summary>
    [HideInInspector]
    public bool zeppelinTailing;

    [HideInInspector]
    public bool zeppelinLeaving;
    /// <summary>
    /// When set, stopFollow returns early, so the zeppelin keeps tailing until retreat is called.
    /// </summary>
    public bool preventZeppelinLeaving;

    /// <summary>
    /// Controls whether the zeppelin is retreating.
    /// </summary>
    bool zeppelinRetreating;

    /// <summary>
    /// Controls whether the zeppelin has retreated due to player leaving level.
    /// </summary>
    [HideInInspector]
    public bool zeppelinRetreated;

    /// <summary>
    /// Velocity vectors used in the SmoothDamp calcs.
    /// </summary>
    float yVelocity;
    /// <summary>
    /// Shared between the tail and retreat X targets, so switching to retreat carries the current
    /// speed over instead of restarting from zero.
    /// </summary>
    float xVelocity;
    /// <summary>
    /// Angular velocity for the tilt SmoothDampAngle, kept across frames like the position
    /// velocities.
    /// </summary>
    float zRotation;

    /// <summary>
    /// Controlling how long the Smoothdamp functions take (increase for slower).
    /// </summary>
    float smoothTime = 2f;

    /// <summary>
    /// Altitude of the bottom limiter the zeppelin can get to.
    /// </summary>
    float zeppelinBottomAltitude;

    /// <summary>
    /// Zeppelins auto Z coord, so owl doesn't move forward or back on Z axis.
    /// </summary>
    float zeppelinZ;

    /// <summary>
    /// The following floats are used for calculations of SmoothDamp to identify where the 
    /// zeppelin should be (new) and where it was last frame (old),
    /// </summary>
    float zeppelinNewX;
    float zeppelinNewY;
    float zeppelinOldY;

    /// <summary>
    /// Values used to identify where the zeppelin should be heading to next.
    /// </summary>
    float zeppelinDestinationX;
    float zeppelinDestinationY;

    /// <summary>
    /// Attack script attached to this object and used to control starting attacks.
    /// </summary>
    zeppelinAttackScript attackScript;

    void Start()
    {
        // Unsubscribed in OnDestroy; without that, a destroyed zeppelin would still be called when
        // the player reaches the tent.
        EnvironmentManager.PlayerReachedTentEvent += playerLeftLevel;
        
        attackScript = gameObject.GetComponent<zeppelinAttackScript>();

        // Read once here, so moving the limiter later has no effect on the clamp.
        zeppelinBottomAltitude = bottomLimiter.transform.position.y;

        // Captured before the zeppelin is parked at z = -200, so startFollow can bring it back to
        // its real depth.
        zeppelinZ = zeppelinObject.transform.position.z;

        //sets the zeppelin out of bounds at the start of the game until startFollow() is called.
        zeppelinObject.transform.position = new Vector3(zeppelinObject.transform.position.x, zeppelinObject.transform.position.y, -200);
    }

    void Update()
    {
        // Parked zeppelin: skip all movement and tilt work.
        if (!zeppelinTailing && !zeppelinLeaving && !zeppelinRetreating) {
            return;
        }

        //sets old Y value to last frames value.
        zeppelinOldY = zeppelinNewY;
        float zRotationAngle;

        Quaternion newRotation;

        //controls zeppelins destination on the Y axis dependant on scenario (following, leaving, retreating etc.)
        if (zeppelinLeaving) {
            // Leaving targets 200 above the player but is parked once it passes 100 above, so
            // SmoothDamp is still moving fast when it vanishes rather than slowly easing in.
            zeppelinDestinationY = PlayerBirdScript.Instance.transform.position.y + 200;
        }
        else if (zeppelinTailing) {
            // Never below the limiter and never more than 75 above the player. If the player is
            // below the limiter, the bottom bound wins, e.g. limiter 10 and player 4 gives 10.
            zeppelinDestinationY = Mathf.Clamp(PlayerBirdScript.Instance.transform.position.y, zeppelinBottomAltitude, PlayerBirdScript.Instance.transform.position.y + 75);
        }

        //calculations of SmoothDamp to perform movement of zeppelin using its velocity variable (eases movement).
        zeppelinNewY = Mathf.SmoothDamp(zeppelinObject.transform.position.y, zeppelinDestinationY, ref yVelocity, smoothTime);
        // Retreat moves towards a fixed X captured in retreat(); otherwise it follows the player's
        // current X.
        if (zeppelinRetreating) {
            zeppelinNewX = Mathf.SmoothDamp(zeppelinObject.transform.position.x, zeppelinDestinationX, ref xVelocity, smoothTime);
        }
        else {
            zeppelinNewX = Mathf.SmoothDamp(zeppelinObject.transform.position.x, PlayerBirdScript.Instance.transform.position.x, ref xVelocity, smoothTime);
        }


        //performs movement on X Y axis.
        zeppelinObject.transform.position = new Vector3(zeppelinNewX, zeppelinNewY, zeppelinObject.transform.position.z);

        //performs the diagonal tilt of the zeppelin as it moves up or down (by small amounts - ~5 degrees maximum).
        zRotationAngle = Mathf.Clamp((zeppelinNewY - zeppelinOldY) * 20, -5, 5);
        newRotation = Quaternion.identity;
        newRotation = Quaternion.Euler(new Vector3(zeppelinObject.transform.eulerAngles.x, zeppelinObject.transform.eulerAngles.y, Mathf.SmoothDampAngle(zeppelinObject.transform.eulerAngles.z, zRotationAngle, ref zRotation, smoothTime)));
        // Caps the visible tilt change at 30 degrees per second on top of the SmoothDampAngle
        // easing.
        zeppelinObject.transform.rotation = Quaternion.RotateTowards(zeppelinObject.transform.rotation, newRotation, 30 * Time.deltaTime);

        if (zeppelinLeaving) {
            // Parking also clears tailing. A retreat that ends here sets zeppelinRetreated, while
            // zeppelinRetreating stays true, so start, stop and retreat stay blocked from then on.
            if (zeppelinObject.transform.position.y >= (PlayerBirdScript.Instance.transform.position.y + 100)) {
                zeppelinLeaving = zeppelinTailing = false;
                if (zeppelinRetreating) {
                    zeppelinRetreated = true;
                }
                zeppelinObject.transform.position = new Vector3(zeppelinObject.transform.position.x, zeppelinObject.transform.position.y, -200);
            }
        }
    }

    void StopZeppelinArriveSFX()
    {
        MasterAudio.FadeOutSoundGroupOfTransform(transform, Sounds.ZeppelinSounds.zeppelinArrives, 0.5f);
    }

    /// <summary>
    /// Triggers zeppelin to come into frame and follow owl/player.
    /// </summary>
    public void startFollow()
    {
        if (zeppelinRetreating) {
            return;
        }
        MasterAudio.PlaySound3DAtTransformAndForget(Sounds.ZeppelinSounds.zeppelinArrives, transform);
        MasterAudio.PlaySound3DAtTransformAndForget(Sounds.ZeppelinSounds.zeppelin_engine_far, transform);
        // The arrival sound is cut after a 1 second play plus a 0.5 second fade, while the engine
        // loop keeps going.
        this.Invoke("StopZeppelinArriveSFX", 1.0f);
        BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_INTENSIVE);
        // Appears 100 above the player at its saved depth, then descends towards the clamped tail
        // target.
        zeppelinObject.transform.position = new Vector3(PlayerBirdScript.Instance.transform.position.x, PlayerBirdScript.Instance.transform.position.y + 100, zeppelinZ);
        zeppelinTailing = true;
        attackScript.startAttack();
    }
    /// <summary>
    /// Stops the zeppelin from following, it then moves away using calculations in Update(), 
    /// sets set zeppelin to location (out of bounds of camera) ready for start again.
    /// </summary>
    public void stopFollow()
    {
        // During a retreat, or when leaving is prevented, the zeppelin keeps its current course.
        if (zeppelinRetreating ||  preventZeppelinLeaving) {
            return;
        }
        MasterAudio.FadeOutSoundGroupOfTransform(transform, Sounds.ZeppelinSounds.zeppelin_engine_far, 0.4f);
        BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_NORMAL);
        zeppelinLeaving = true;
        zeppelinTailing = false;
        attackScript.stopAttack();
    }
    /// <summary>
    /// Triggers zeppelin to retreat off left side of greecian scene and then reset its position if player 
    /// leaves level.
    /// </summary>
    public void retreat()
    {
        if (zeppelinRetreating) {
            return;
        }
        MasterAudio.FadeOutSoundGroupOfTransform(transform, Sounds.ZeppelinSounds.zeppelin_engine_far, 4.0f);
        BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_NORMAL);
        // The X target is fixed 300 to the right of the player at this moment, and is not updated
        // as the player moves.
        zeppelinDestinationX = PlayerBirdScript.Instance.transform.position.x + 300;
        // This slower easing is never reset here, so all later movement uses 5 seconds.
        smoothTime = 5;//seconds
        zeppelinLeaving = true;
        zeppelinTailing = false;
        zeppelinRetreating = true;
        attackScript.stopAttack();
    }

    void playerLeftLevel(GameScore gScore)
    {
        retreat();
    }

    void OnDestroy()
    {
		EnvironmentManager.PlayerReachedTentEvent -= playerLeftLevel;
    }
}
