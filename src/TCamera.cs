/*
 * Positions the main camera every frame from the player bird's position, the level's limits and
 * any active special rules. Start reads the physical screen size to set distance limits, builds a
 * positioning helper and two smoothers, and subscribes to goal, death and preview-drag events.
 * Each LateUpdate, cameraLateUpdate advances the intro, goal, distance and follow ramps and
 * retargets the smoothers. setCameraPositionAndLookAt then turns the smoothed offset into a world
 * position: ground and cloud clamps, level-edge easing, intro path blending, follow targets,
 * shake, and a final push that keeps the bird on screen. Start must run before addSpecialRules or
 * removeSpecialRules, because the rule collections are created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCamera : MonoBehaviour, IErrorCheckComponent
{
    // Level motion:
    private enum ViewState
    {
        NormalView,
        LevelIntroduction,
        PlayerDied
    }

    /// <summary>
    /// Any value other than NormalView makes isInSpecialView true, but setCameraPositionAndLookAt
    /// only treats the view as special while levelIntroductionAmount is above zero.
    /// </summary>
    private ViewState viewState;

    public bool isTutorialLevel;

    public CameraPathScript levelFollowingPath;

    /// <summary>
    /// A positive value is a countdown in seconds to the level introduction. The code stores -1
    /// when the countdown has finished or was cancelled, and the intro path is animated only while
    /// this value is negative.
    /// </summary>
    private float startLevelIntroductionInSeconds;
    /// <summary>
    /// Blend weight from 0 to 1 between the normal camera position and the current point on
    /// levelFollowingPath.
    /// </summary>
    private float levelIntroductionAmount;
    /// <summary>
    /// 1 ramps levelIntroductionAmount up, -1 ramps it down, and 0 holds it.
    /// </summary>
    private int levelIntroductionDir;

    public float startLevelIntroInSeconds = 7;
    public float startLevelIntroAgainInSecondsAfterReturnedToBobopult = 10;
    public float startLevelIntroInSecondsAfterNoFuelForLaunchNote = 5;

    public Vector3 cameraBobopultLaunchWaitPosition = new Vector3(5, 5, 0);

    public Transform levelLimitLeft;
    public Transform levelLimitRight;
    /// <summary>
    /// Set to NaN when the limit transform is unassigned, which turns off edge easing on that side.
    /// </summary>
    private float levelLimitLeftX;
    private float levelLimitRightX;
    public float levelLimitGround;

    // Cloud motion
    private bool cloudVariablesSet;
    /// <summary>
    /// These values are only read once setCurrentCloudLimits has set cloudVariablesSet.
    /// </summary>
    private float startRotatingCameraAltitude;
    private float stopRotatingCameraAltitude;
    private float cameraCloudRotateForce;
    private float stopMovingCameraUpAltitude;

    public bool debugInstantFollow;

    // Distances
    public float defaultZdistanceMinimum = 30;
    public float defaultZdistanceMaximum = 90;
    /// <summary>
    /// Working distance limits: the defaults scaled by cameraDistanceMultiplier for the screen
    /// size.
    /// </summary>
    private float zDistanceMinimum;
    private float zDistanceMaximum;
    public float defaultZdistanceAbsoluteMaximum = -1;
    private float zDistanceAbsoluteMaximum;
    /// <summary>
    /// Also scales static special-rule distances, so they match the adjusted limits.
    /// </summary>
    private float cameraDistanceMultiplier;
    /// <summary>
    /// Added to the y offset factor on small screens, making it negative there.
    /// </summary>
    private float staticCameraYChange;

    private bool wideScreen;

    /// <summary>
    /// A fraction between the minimum and maximum distance that locks all three limits to one
    /// value; negative turns the lock off.
    /// </summary>
    public float debugLockCameraDistance = -1;

    // Player:
    private GameObject playerBird;
    private PlayerBirdScript playerScript;

    private TCameraPositioning cameraPositioning;

    /// <summary>
    /// Smooths the camera offset from the bird; the offset's z is the viewing distance.
    /// </summary>
    private TSmoothVector3 currentSmoothPosition;
    /// <summary>
    /// Smooths the look-at offset, which always lies on the z = 0 plane.
    /// </summary>
    private TSmoothVector3 currentSmoothLookAt;

    // Special rules:
    private List<TCameraSpecialRules> activeSpecialRules;

    /// <summary>
    /// An entry stays here after its rule leaves activeSpecialRules, until its follow fades out and
    /// cameraLateUpdate drops it.
    /// </summary>
    private Dictionary<TCameraSpecialRules, TCameraActiveFollow> activeFollowRules;
    /// <summary>
    /// Eased copy of getSpecialRulesTotalCameraDistance; 1 means no change to the distance.
    /// </summary>
    private float specialRulesCurrentTotalCameraDistance;

    /// <summary>
    /// Ramps from 0 to 1 over half a second after a distance-changing rule is added or removed, so
    /// that change starts slowly.
    /// </summary>
    private float specialRulesCameraDistanceSmoothStart;

    /// <summary>
    /// Eased toward the target at about 1 per second, and only while
    /// specialRulesAverageCameraAmount is above zero.
    /// </summary>
    private float specialRulesAverageStaticCameraDistanceCurrent;
    private float specialRulesAverageStaticCameraDistanceTarget;
    /// <summary>
    /// Blend weight from 0 to 1 for the static distance; its direction field follows the same
    /// 1/-1/0 scheme as levelIntroductionDir.
    /// </summary>
    private float specialRulesAverageCameraAmount;
    private int specialRulesAverageCameraAmountDir;

    private bool isGoal;
    private bool isDead;
    /// <summary>
    /// Extra distance added after the goal: it grows by 5 per second and stops at 40, so it is
    /// complete after 8 seconds.
    /// </summary>
    private float goalZoomOut;

    private float debugKeyboardCameraDistanceTarget;
    /// <summary>
    /// Multiplies the camera distance, eased toward the target at the same rate as the special-rule
    /// distance.
    /// </summary>
    private float debugKeyboardCameraDistanceCurrent;

    private static TCamera _instance;

    /// <summary>
    /// Falls back to a lookup on Camera.main when no instance is cached; Start overwrites the cache
    /// and OnDestroy clears it.
    /// </summary>
    public static TCamera Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Camera.main.GetComponent<TCamera>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Start order matters: the distance limits are set before the debug lock reads them, and the
    /// smoothers are seeded from the first computed offset so the camera does not sweep in from the
    /// origin.
    /// </summary>
    void Start()
    {
        _instance = this;

        playerScript = PlayerBirdScript.Instance;
        playerBird = playerScript.gameObject;

		setDistanceLimitsByPhysicalScreenSize();
        setWideScreenByPhysicalScreenSize();

        if (debugLockCameraDistance >= 0)
        {
            // With the editor defaults of 30 and 90 and a lock value of 0.5, the minimum, maximum
            // and absolute maximum all become 30 + 60 × 0.5 = 60.
            zDistanceMinimum = zDistanceMaximum = zDistanceAbsoluteMaximum = zDistanceMinimum + (zDistanceMaximum - zDistanceMinimum) * debugLockCameraDistance;
        }

        cameraPositioning = new TCameraPositioning(this, playerBird.transform.root.rigidbody, playerScript);

        Vector3 birdPosition = getBirdPosition();

        Vector3 currentCameraPosition = cameraPositioning.getCameraVector(birdPosition);
        currentSmoothPosition = new TSmoothVector3(currentCameraPosition);
        currentSmoothLookAt = new TSmoothVector3(new Vector3(currentCameraPosition.x, currentCameraPosition.y, 0));

        // Tutorial levels skip the introduction entirely; -1 keeps Update from counting down.
        if (isTutorialLevel)
        {
            viewState = ViewState.NormalView;
            startLevelIntroductionInSeconds = -1;
        }
        else
        {
            viewState = ViewState.LevelIntroduction;
            startLevelIntroductionInSeconds = startLevelIntroInSeconds;
            BBStateMachine.ChangeState("level_intro");
        }

        debugKeyboardCameraDistanceTarget = debugKeyboardCameraDistanceCurrent = 1;

        activeSpecialRules = new List<TCameraSpecialRules>();
        activeFollowRules = new Dictionary<TCameraSpecialRules, TCameraActiveFollow>();
        specialRulesCurrentTotalCameraDistance = 1;

        specialRulesCameraDistanceSmoothStart = 0;

        specialRulesAverageCameraAmount = 0;
        specialRulesAverageCameraAmountDir = 0;

        cloudVariablesSet = false;

        levelLimitLeftX = levelLimitLeft != null ? levelLimitLeft.position.x : float.NaN;
        levelLimitRightX = levelLimitRight != null ? levelLimitRight.position.x : float.NaN;

        // Called on every level, so levelFollowingPath must be assigned even on tutorial levels.
        levelFollowingPath.init();

        isGoal = isDead = false;

        // The events are static, so OnDestroy must remove these handlers, or the events would keep
        // calling a destroyed component.
        EnvironmentManager.PlayerReachedTentEvent += onPlayerReachedTent;
        EnvironmentManager.PlayerDiedEvent += onPlayerDiedEvent;
        EnvironmentManager.LevelPreviewCameraDraggedOrPinchedEvent += onLevelPreviewCameraDraggedOrPinchedEvent;

        // Places the camera at once on intro levels, so the first rendered frame already shows the
        // start position.
        if (!isTutorialLevel)
        {
            setCameraPositionAndLookAt(birdPosition, currentSmoothPosition.getCurrent(), currentSmoothLookAt.getCurrent());
        }
    }

    void OnDestroy()
    {
        EnvironmentManager.PlayerReachedTentEvent -= onPlayerReachedTent;
        EnvironmentManager.PlayerDiedEvent -= onPlayerDiedEvent;
        EnvironmentManager.LevelPreviewCameraDraggedOrPinchedEvent -= onLevelPreviewCameraDraggedOrPinchedEvent;

        _instance = null;
    }

    /// <summary>
    /// Counts down the intro delay; when it reaches zero it restarts the path, begins ramping the
    /// intro in, and tells the GUI the intro started on its own. With the default of 7 this happens
    /// 7 seconds after Start.
    /// </summary>
    void Update()
    {
        if (startLevelIntroductionInSeconds > 0)
        {
            startLevelIntroductionInSeconds -= Time.deltaTime;

            if (startLevelIntroductionInSeconds <= 0)
            {
                // A leftover 0 would still pass the >= 0 "still pending" checks in
                // internalPlayerWishToStartLevel and onLevelPreviewCameraDraggedOrPinchedEvent, so
                // -1 is stored instead.
                startLevelIntroductionInSeconds = -1;
                levelFollowingPath.reset();
                levelIntroductionAmount = 0;
                levelIntroductionDir = 1;
                IngameGUIUpdate.Instance.levelIntroductionStarted(true);
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the bird has already moved this frame when its position is read.
    /// </summary>
    void LateUpdate()
    {
        if (PlayerBirdScript.Instance == null)
        {
            return;
        }

        Vector3 birdPosition = getBirdPosition();

        // While paused, the ramps and smoothers stay frozen, but the last smoothed position is
        // still applied every frame.
        if (Time.timeScale > 0)
        {
            cameraLateUpdate(birdPosition);
        }

        Vector3 currentCameraPosition = currentSmoothPosition.getCurrent();
        Vector3 currentLookAt = currentSmoothLookAt.getCurrent();

        setCameraPositionAndLookAt(birdPosition, currentCameraPosition, currentLookAt);
    }

    /// <summary>
    /// After the goal, each rule not marked to keep is dropped and its follow ends quickly. Removal
    /// happens in a second pass because changing a List while a foreach walks it throws
    /// InvalidOperationException.
    /// </summary>
    private void onPlayerReachedTent(GameScore gameScore)
    {
        isGoal = true;
        goalZoomOut = 0;

        List<TCameraSpecialRules> toRemove = new List<TCameraSpecialRules>();

        foreach (TCameraSpecialRules rule in activeSpecialRules)
        {
            if (!rule.isKeepWhenGoal())
            {
                toRemove.Add(rule);

                TCameraActiveFollow follow;

                if (activeFollowRules.TryGetValue(rule, out follow))
                {
                    follow.endQuickly();
                }
            }
        }

        foreach (TCameraSpecialRules rule in toRemove)
        {
            activeSpecialRules.Remove(rule);
        }
    }

    /// <summary>
    /// Works like onPlayerReachedTent but checks the keep-when-dead flag, then enters PlayerDied.
    /// That state only acts as a special view while levelIntroductionAmount is above zero.
    /// </summary>
    private void onPlayerDiedEvent(DeadParams deadParams)
    {
        isDead = true;

        List<TCameraSpecialRules> toRemove = new List<TCameraSpecialRules>();

        foreach (TCameraSpecialRules rule in activeSpecialRules)
        {
            if (!rule.isKeepWhenDead())
            {
                toRemove.Add(rule);

                TCameraActiveFollow follow;

                if (activeFollowRules.TryGetValue(rule, out follow))
                {
                    follow.endQuickly();
                }
            }
        }

        foreach (TCameraSpecialRules rule in toRemove)
        {
            activeSpecialRules.Remove(rule);
        }

        viewState = ViewState.PlayerDied;
    }

    /// <summary>
    /// A drag or pinch during the intro cancels a pending countdown (the GUI is told false, meaning
    /// not started on its own) and forces the intro to ramp in, even when it was ramping out.
    /// </summary>
    private void onLevelPreviewCameraDraggedOrPinchedEvent()
    {
        if (viewState == ViewState.LevelIntroduction)
        {
            if (startLevelIntroductionInSeconds >= 0)
            {
                startLevelIntroductionInSeconds = -1;
                IngameGUIUpdate.Instance.levelIntroductionStarted(false);
            }

            levelIntroductionDir = 1;
        }
    }

    public Vector3 getBirdPosition()
    {
        // Offset 0.75 units along the bird's own up axis, so the offset turns with the bird.
        return playerBird.transform.position + playerBird.transform.TransformDirection(Vector3.up) * .75f;
    }

    public bool isInSpecialView()
    {
        return viewState != ViewState.NormalView;
    }

    /// <summary>
    /// When the start is accepted, the intro path stops listening for input.
    /// </summary>
    public bool playerWishToStartLevel()
    {
        if (internalPlayerWishToStartLevel())
        {
            levelFollowingPath.removeEventListeners();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true at once in normal view, or while the intro is still only counting down.
    /// Otherwise the intro is reversed, and true is returned only when the camera is already within
    /// about 17.3 units of the player in the XY plane. That branch also sets the re-intro delay to
    /// -1, so when the ramp-out finishes cameraLateUpdate switches to NormalView instead of
    /// scheduling another intro.
    /// </summary>
    private bool internalPlayerWishToStartLevel()
    {
        if (viewState == ViewState.NormalView || (viewState == ViewState.LevelIntroduction && startLevelIntroductionInSeconds >= 0))
        {
            viewState = ViewState.NormalView;
            startLevelIntroductionInSeconds = -1;

            return true;
        }

        levelIntroductionDir = -1;

        Vector3 cameraPosition = transform.position;
        Vector3 bobopultPosition = PlayerBirdScript.Instance.transform.position;

        float dX = cameraPosition.x - bobopultPosition.x;
        float dY = cameraPosition.y - bobopultPosition.y;

        // Compares squared distance, so no square root is taken; 300 ≈ 17.3².
        float distanceSqr = (dX * dX) + (dY * dY);

        if (distanceSqr < 300)
        {
            startLevelIntroAgainInSecondsAfterReturnedToBobopult = -1;
            startLevelIntroductionInSeconds = -1;

            return true;
        }

        return false;
    }

    public void startIntroAfterWhileSinceNoFuelToLaunch()
    {
        // Only restarts the countdown; Update starts the path when it expires, but the intro is
        // animated only while viewState is LevelIntroduction.
        startLevelIntroductionInSeconds = startLevelIntroInSecondsAfterNoFuelForLaunchNote;
    }

    public void setToNormalView()
    {
        viewState = ViewState.NormalView;
        levelIntroductionAmount = 0;
    }

    /// <summary>
    /// Rules are ignored after the goal or death unless they are marked to keep. Adding the same
    /// rule twice stores it twice, and one removeSpecialRules call removes only one copy.
    /// </summary>
    public void addSpecialRules(TCameraSpecialRules specialRules)
    {
        if (isGoal && !specialRules.isKeepWhenGoal())
        {
            return;
        }

        if (isDead && !specialRules.isKeepWhenDead())
        {
            return;
        }

        activeSpecialRules.Add(specialRules);

        // Restarts the smooth-start ramp so the new distance eases in.
        if (specialRules.getCameraDistance() != 1)
        {
            specialRulesCameraDistanceSmoothStart = 0;
        }

        if (specialRules.getStaticCameraDistance() > 0)
        {
            // The first static-distance rule snaps current to target, so the camera does not
            // travel from distance 0. Later rules move only the target.
            if (specialRulesAverageStaticCameraDistanceTarget <= 0)
            {
                specialRulesAverageStaticCameraDistanceCurrent = specialRulesAverageStaticCameraDistanceTarget = getSpecialRulesAverageStaticCameraDistance();
            }
            else
            {
                specialRulesAverageStaticCameraDistanceTarget = getSpecialRulesAverageStaticCameraDistance();
            }

            specialRulesAverageCameraAmountDir = 1;
        }

        if (specialRules.getCameraFollowThis() != null)
        {
            TCameraActiveFollow activeFollow;

            // A rule that is still fading out is restarted instead of getting a second follow.
            if (activeFollowRules.TryGetValue(specialRules, out activeFollow))
            {
                activeFollow.reStart();
            }
            else
            {
                activeFollowRules.Add(specialRules, new TCameraActiveFollow(specialRules));
            }
        }
    }

    public void removeSpecialRules(TCameraSpecialRules specialRules)
    {
        // Unknown rules are ignored, so removing twice is harmless.
        if (!activeSpecialRules.Remove(specialRules))
        {
            return;
        }

        if (specialRules.getCameraDistance() != 1)
        {
            specialRulesCameraDistanceSmoothStart = 0;
        }

        if (specialRules.getStaticCameraDistance() > 0)
        {
            float value = getSpecialRulesAverageStaticCameraDistance();

            // When no static rules are left, only the blend ramps out; the target keeps its last
            // value so the fade uses it.
            if (value <= 0)
            {
                specialRulesAverageCameraAmountDir = -1;
            }
            else
            {
                specialRulesAverageStaticCameraDistanceTarget = value;
            }
        }

        TCameraActiveFollow follow;

        if (activeFollowRules.TryGetValue(specialRules, out follow))
        {
            // The follow fades out; its dictionary entry is removed later, in cameraLateUpdate.
            follow.end();
        }
    }

    /// <summary>
    /// Multiplies every non-follow distance together, then multiplies by the single largest follow
    /// distance; follow distances at or below 1 have no effect. Example: non-follow 0.8 and 1.5,
    /// follow 1.2 and 1.3 give 0.8 × 1.5 × 1.3 = 1.56.
    /// </summary>
    public float getSpecialRulesTotalCameraDistance()
    {
        float retVal = 1;

        float followDistance = 1;

        foreach (TCameraSpecialRules rule in activeSpecialRules)
        {
            float cameraDistance = rule.getCameraDistance();

            if (cameraDistance != 1)
            {
                if (rule.getCameraFollowThis() == null)
                {
                    retVal *= cameraDistance;
                }
                else if (cameraDistance > followDistance)
                {
                    followDistance = cameraDistance;
                }
            }
        }

        retVal *= followDistance;

        return retVal;
    }

    /// <summary>
    /// Averages the positive static distances after screen scaling, and returns 0 when there are
    /// none. Example: 40 and 60 with multiplier 1.2 give (48 + 72) / 2 = 60.
    /// </summary>
    public float getSpecialRulesAverageStaticCameraDistance()
    {
        float retVal = 0;

        int amount = 0;

        foreach (TCameraSpecialRules rule in activeSpecialRules)
        {
            float cameraDistance = rule.getStaticCameraDistance();

            if (cameraDistance > 0)
            {
                retVal += cameraDistance * cameraDistanceMultiplier;
                amount++;
            }
        }

        return amount > 0 ? retVal / amount : 0;
    }

    public float getSpecialRulesTotalCameraShake()
    {
        float retVal = 0;

        foreach (TCameraSpecialRules rule in activeSpecialRules)
        {
            retVal += rule.getCameraShake();
        }

        // Scaled by timeScale, so a paused game has no shake and half speed halves it.
        return retVal * Time.timeScale;
    }

    /// <summary>
    /// Setting these enables the ceiling and tilt logic in setCameraPositionAndLookAt.
    /// </summary>
    public void setCurrentCloudLimits(float startRotatingCameraAltitude, float stopRotatingCameraAltitude, float cameraCloudRotateForce, float stopMovingCameraUpAltitude)
    {
        this.startRotatingCameraAltitude = startRotatingCameraAltitude;
        this.stopRotatingCameraAltitude = stopRotatingCameraAltitude;
        this.cameraCloudRotateForce = cameraCloudRotateForce;
        this.stopMovingCameraUpAltitude = stopMovingCameraUpAltitude;

        cloudVariablesSet = true;
    }

    internal float getZdistanceMinumum()
    {
        return zDistanceMinimum;
    }

    internal float getZdistanceMaximum()
    {
        return zDistanceMaximum;
    }

    internal bool isWideScreen()
    {
        return wideScreen;
    }

    /// <summary>
    /// Scales the distance limits by the physical screen diagonal; in the editor it keeps the
    /// defaults. An unset absolute maximum becomes 1.4 × the maximum, for example 90 → 126.
    /// </summary>
    private void setDistanceLimitsByPhysicalScreenSize()
    {
        zDistanceMinimum = defaultZdistanceMinimum;
        zDistanceMaximum = defaultZdistanceMaximum;
        zDistanceAbsoluteMaximum = defaultZdistanceAbsoluteMaximum > 0 ? defaultZdistanceAbsoluteMaximum : defaultZdistanceMaximum * 1.4f;
        cameraDistanceMultiplier = 1;
        staticCameraYChange = 0;

        LORNEREX.Debug.LogDebug("TCamera.sDLBPSS: ORIG: zDistanceMinimum=" + zDistanceMinimum + ", zDistanceMaximum=" + zDistanceMaximum + ", staticCameraYChange=" + staticCameraYChange, LORNEREX.Debug.cat.cam, gameObject);

        if (Application.isEditor)
        {
            LORNEREX.Debug.LogDebug("TCamera.sDLBPSS: Running in editor, no changes to camera distances", LORNEREX.Debug.cat.cam, gameObject);

            return;
        }

        float relativeScreenSize = 1;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float screenDpi = Screen.dpi;

        LORNEREX.Debug.LogDebug("TCamera.sDLBPSS: screenWidth=" + screenWidth + ", screenHeight=" + screenHeight + ", screenDpi=" + screenDpi, LORNEREX.Debug.cat.cam, gameObject);

        // Any dimension or dpi at or below 1, such as a dpi of 0 when Unity cannot report one,
        // leaves relativeScreenSize at 1 and so causes no scaling.
        if (screenWidth > 1 && screenHeight > 1 && screenDpi > 1)
        {
            // Example: 1136 × 640 at 326 dpi gives a diagonal of about 1304 px, 4.0 in and 10.16
            // cm, so relativeScreenSize ≈ 0.521.
            float pixelDiagonal = Mathf.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight);
            float screenDiagonalInches = pixelDiagonal / screenDpi;

            float screenDiagonalCm = screenDiagonalInches * 2.54f;

            relativeScreenSize = screenDiagonalCm / 19.5f; // 'normal' 15.4" laptop
        }

        LORNEREX.Debug.LogDebug("TCamera.sDLBPSS: relativeScreenSize=" + relativeScreenSize, LORNEREX.Debug.cat.cam, gameObject);

        // Sizes between 0.9 and 1.1 change nothing. Continuing the example: (0.521 − 0.4) / 0.6 ≈
        // 0.202, so the multiplier ≈ 0.55 + 0.45 × 0.202 ≈ 0.641 and staticCameraYChange ≈ (1 −
        // 0.521) × −2.75 ≈ −1.32.
        if (relativeScreenSize < 0.9f)
        {
            float disctanceMinimumParameter = relativeScreenSize;

            if (disctanceMinimumParameter < 0.4f)
            {
                disctanceMinimumParameter = 0.4f;
            }

            disctanceMinimumParameter = (disctanceMinimumParameter - 0.4f) / (0.9f - 0.3f);

            cameraDistanceMultiplier = 0.55f + 0.45f * disctanceMinimumParameter;
            staticCameraYChange = (1 - relativeScreenSize) * -2.75f;
        }
        else if (relativeScreenSize > 1.1f)
        {
            // Sizes are capped at 1.7, so the multiplier runs from 1 up to 1.35; for example, 1.35
            // gives (0.35 / 0.7) = 0.5, so the multiplier is 1.175.
            float disctanceMinimumParameter = relativeScreenSize;

            if (disctanceMinimumParameter > 1.7f)
            {
                disctanceMinimumParameter = 1.7f;
            }

            disctanceMinimumParameter = (disctanceMinimumParameter - 1) / (1.7f - 1);

            float distanceMultiplier = 1 + 0.35f * disctanceMinimumParameter;

            cameraDistanceMultiplier = distanceMultiplier;
        }

        if (cameraDistanceMultiplier != 1)
        {
            zDistanceMinimum *= cameraDistanceMultiplier;
            zDistanceMaximum *= cameraDistanceMultiplier;
            zDistanceAbsoluteMaximum *= cameraDistanceMultiplier;
        }

        LORNEREX.Debug.LogDebug("TCamera.sDLBPSS: NEW: zDistanceMinimum=" + zDistanceMinimum + ", zDistanceMaximum=" + zDistanceMaximum + ", zDistanceAbsoluteMaximum=" + zDistanceAbsoluteMaximum + ", cameraDistanceMultiplier=" + cameraDistanceMultiplier + ", staticCameraYChange=" + staticCameraYChange, LORNEREX.Debug.cat.cam, gameObject);
    }

    /// <summary>
    /// Orientation does not matter, because the ratio is flipped to be at least 1. For example,
    /// 1920 × 1080 gives 1.78, which is wide, while 1024 × 768 gives 1.33, which is not.
    /// </summary>
    private void setWideScreenByPhysicalScreenSize()
    {
        wideScreen = false;

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float significantAspectRatio = screenWidth / screenHeight;

        if (significantAspectRatio < 1)
        {
            significantAspectRatio = 1 / significantAspectRatio;
        }

        LORNEREX.Debug.LogDebug("TCamera.sWSBPSS: screenWidth=" + screenWidth + ", screenHeight=" + screenHeight + ", aspectRatio=" + significantAspectRatio, LORNEREX.Debug.cat.cam, gameObject);

        if (significantAspectRatio >= 1.5f)
        {
            LORNEREX.Debug.LogDebug("TCamera.sWSBPSS: Setting 'wideScreen' to true", LORNEREX.Debug.cat.cam, gameObject);

            wideScreen = true;
        }
    }

    /// <summary>
    /// Computes this frame's target offset and advances every ramp and follow fade, then hands the
    /// targets to the smoothers. In instant-follow debug mode it places the camera at once and
    /// skips all of that.
    /// </summary>
    private void cameraLateUpdate(Vector3 birdPosition)
    {
        Vector3 posVector = cameraPositioning.getCameraVector(birdPosition);
        Vector3 lookAtVector = new Vector3(posVector.x, posVector.y);

        if (debugInstantFollow)
        {
            setCameraPositionAndLookAt(birdPosition, posVector, lookAtVector);
            return;
        }

        if (isGoal)
        {
            goalZoomOut += 5 * Time.deltaTime;

            if (goalZoomOut > 40)
            {
                goalZoomOut = 40;
            }

            posVector.z += goalZoomOut;
        }

        // The intro animates only after its countdown has finished. Ramping in at 0.55 per second
        // takes about 1.8 seconds; ramping out at 0.75 per second takes about 1.33 seconds.
        if (viewState == ViewState.LevelIntroduction && startLevelIntroductionInSeconds < 0)
        {
            if (levelIntroductionDir == 1)
            {
                levelIntroductionAmount += .55f * Time.deltaTime;

                if (levelIntroductionAmount >= 1)
                {
                    levelIntroductionAmount = 1;
                    levelIntroductionDir = 0;
                }
            }
            else if (levelIntroductionDir == -1)
            {
                levelIntroductionAmount -= .75f * Time.deltaTime;

                if (levelIntroductionAmount <= 0)
                {
                    levelIntroductionAmount = 0;
                    levelIntroductionDir = 0;

                    // At the end of a ramp-out, a positive re-intro delay schedules another intro;
                    // otherwise the camera returns to normal view.
                    if (startLevelIntroAgainInSecondsAfterReturnedToBobopult > 0)
                    {
                        startLevelIntroductionInSeconds = startLevelIntroAgainInSecondsAfterReturnedToBobopult;
                    }
                    else
                    {
                        viewState = ViewState.NormalView;
                    }
                }
            }

            levelFollowingPath.update();
        }

        specialRulesCameraDistanceSmoothStart += 2f * Time.deltaTime;

        if (specialRulesCameraDistanceSmoothStart > 1)
        {
            specialRulesCameraDistanceSmoothStart = 1;
        }

        if (specialRulesAverageCameraAmountDir == 1)
        {
            specialRulesAverageCameraAmount += 2f * Time.deltaTime;

            if (specialRulesAverageCameraAmount >= 1)
            {
                specialRulesAverageCameraAmount = 1;
                specialRulesAverageCameraAmountDir = 0;
            }
        }
        else if (specialRulesAverageCameraAmountDir == -1)
        {
            specialRulesAverageCameraAmount -= 2f * Time.deltaTime;

            if (specialRulesAverageCameraAmount <= 0)
            {
                specialRulesAverageCameraAmount = 0;
                specialRulesAverageCameraAmountDir = 0;
            }
        }

        if (specialRulesAverageCameraAmount > 0)
        {
            // Moves current toward target by the gap times deltaTime; for example, a gap of 20 at
            // 0.02 s moves it 0.4.
            float distanceDiff = specialRulesAverageStaticCameraDistanceTarget - specialRulesAverageStaticCameraDistanceCurrent;

            if (distanceDiff != 0)
            {
                specialRulesAverageStaticCameraDistanceCurrent += (distanceDiff * Time.deltaTime);
            }
        }

        // A frame longer than 1/6 second makes the lerp value 1, which snaps straight to the
        // target.
        float lerpValue = 6 * Time.deltaTime;

        if (lerpValue > 1)
        {
            lerpValue = 1;
        }

        debugKeyboardCameraDistanceCurrent = debugKeyboardCameraDistanceCurrent * (1 - lerpValue) + debugKeyboardCameraDistanceTarget * lerpValue;

        float specialRulesTotalCameraDistance = getSpecialRulesTotalCameraDistance();

        // Right after a rule change this factor is 0, so the distance holds still and then speeds
        // up; for example, at 60 fps and smoothStart 0.5 the weight is 0.1 × 0.5 = 0.05.
        lerpValue *= specialRulesCameraDistanceSmoothStart;
        specialRulesCurrentTotalCameraDistance = specialRulesCurrentTotalCameraDistance * (1 - lerpValue) + specialRulesTotalCameraDistance * lerpValue;

        // Finished follows are collected first and removed afterwards, because the dictionary
        // cannot change while its values are being enumerated.
        List<TCameraSpecialRules> toRemove = new List<TCameraSpecialRules>();

        foreach (TCameraActiveFollow follow in activeFollowRules.Values)
        {
            if (follow.update())
            {
                toRemove.Add(follow.getTCameraSpecialRulesReference());
            }
        }

        foreach (TCameraSpecialRules rule in toRemove)
        {
            activeFollowRules.Remove(rule);
        }

        currentSmoothPosition.setTarget(posVector);
        currentSmoothLookAt.setTarget(lookAtVector);

        // To reduce jerkiness when locked in corners / edges:
        if (cameraPositioning.getLockedPosition() < 1)
        {
            // When getLockedPosition reaches 1, the x and y rates are passed as -1 while z keeps
            // 25 × deltaTime.
            currentSmoothPosition.update(50 * Time.deltaTime, 50 * Time.deltaTime, 25 * Time.deltaTime);
        }
        else
        {
            currentSmoothPosition.update(-1, -1, 25 * Time.deltaTime);
        }

        // The look-at smoother uses a higher rate than the position smoother.
        currentSmoothLookAt.update(150 * Time.deltaTime, 150 * Time.deltaTime, 150 * Time.deltaTime);
    }

    /// <summary>
    /// Turns the smoothed offset into the final transform. The steps run in a fixed order: apply
    /// distance multipliers, build the position around the bird, apply ground and cloud clamps,
    /// ease near level edges, blend the intro path, apply follows, static distance and shake, cap
    /// the distance, set the transform, then push so the bird stays on screen.
    /// </summary>
    private void setCameraPositionAndLookAt(Vector3 birdPosition, Vector3 positionVector, Vector3 lookAtVector)
    {
        // PlayerDied, or an intro whose amount is 0, is treated like normal view.
        bool isInSpecialView_ = isInSpecialView() && levelIntroductionAmount > 0;

        if (!debugInstantFollow)
        {
            if (!isInSpecialView_)
            {
                // During the intro the special-rule distance is ignored.
                if (specialRulesCurrentTotalCameraDistance != 1)
                {
                    positionVector.z *= specialRulesCurrentTotalCameraDistance;
                }
            }

            if (debugKeyboardCameraDistanceCurrent != 1)
            {
                positionVector.z *= debugKeyboardCameraDistanceCurrent;
            }
        }

        // A z of 60 gives 2. When unlocked (locked position 0), an x offset of 3 becomes 3 × 2 ×
        // 1.2 = 7.2; when fully locked it stays 3. The y factor adds staticCameraYChange, so that
        // change also scales with the y offset.
        float cameraDistanceValue = positionVector.z / 30;
        float cameraLockedPosition = cameraPositioning.getLockedPosition();

        Vector3 cameraPosition = new Vector3(
            birdPosition.x + positionVector.x * (1 * cameraLockedPosition + cameraDistanceValue * 1.2f * (1 - cameraLockedPosition)),
            birdPosition.y + positionVector.y * (1 * cameraLockedPosition + cameraDistanceValue * .85f * (1 - cameraLockedPosition) + staticCameraYChange),
            -positionVector.z
        );

        // Look-at shares the camera's x and y, so the camera looks straight along +z toward the z
        // = 0 plane.
        Vector3 cameraLookAt = new Vector3(cameraPosition.x, cameraPosition.y, 0);

        if (debugInstantFollow)
        {
            transform.position = cameraPosition;
            transform.LookAt(cameraLookAt);
            return;
        }

        // Keeps the camera at least 1 unit above levelLimitGround.
        if (cameraPosition.y < levelLimitGround + 1)
        {
            cameraPosition.y = levelLimitGround + 1;
        }

        if (cloudVariablesSet)
        {
            // The look-at is capped too, so the view stays level at the ceiling.
            if (cameraPosition.y > stopMovingCameraUpAltitude)
            {
                cameraPosition.y = stopMovingCameraUpAltitude;
                cameraLookAt.y = stopMovingCameraUpAltitude;
            }

            // Only the position is lowered; the look-at keeps its height, so the view tilts.
            // Example: start 100, stop 150, force 10 and camera y 125 give (0.5)² × 10 = 2.5 units
            // lower.
            if (cameraPosition.y > startRotatingCameraAltitude)
            {
                // Cloudy atmosphere - camera give more ground:
                float cloudDistance = Mathf.Min((cameraPosition.y - startRotatingCameraAltitude) / (stopRotatingCameraAltitude - startRotatingCameraAltitude), 1);
                cloudDistance *= cloudDistance;

                float cloudAmount = cloudDistance * cameraCloudRotateForce;

                cameraPosition.y -= cloudAmount;
            }
        }

        float restOfCameraLock = 1 - cameraLockedPosition;

        if (restOfCameraLock > 0)
        {
            // The easing zone starts 3 × spare inside each limit. Example: z −60 gives spare 15;
            // with the left limit at 0 the zone starts at 45. A camera at x 10 gives percent
            // 35/45, sqrt ≈ 0.882, and is pushed to 45 − 26.5 ≈ 18.5; at x ≤ 0 it rests at 15.
            float spare = -cameraPosition.z / 4;

            if (!float.IsNaN(levelLimitLeftX) && cameraPosition.x < levelLimitLeftX + spare * 3)
            {
                float wanted = levelLimitLeftX + spare * 3 - cameraPosition.x;
                float percent = Mathf.Min(wanted / (spare * 3), 1);

                float limitPosition = Mathf.Max(levelLimitLeftX + spare * 3 - Mathf.Sqrt(percent) * (spare * 2), cameraPosition.x);

                // Scaled by restOfCameraLock, so a fully locked camera is not moved.
                float newXPosVal = cameraPosition.x * (1 - restOfCameraLock) + limitPosition * restOfCameraLock;

                cameraPosition.x = newXPosVal;
                cameraLookAt.x = newXPosVal;
            }

            // The same easing as on the left side, mirrored.
            if (!float.IsNaN(levelLimitRightX) && cameraPosition.x > levelLimitRightX - spare * 3)
            {
                float wanted = cameraPosition.x - (levelLimitRightX - spare * 3);
                float percent = Mathf.Min(wanted / (spare * 3), 1);

                float limitPosition = Mathf.Min(levelLimitRightX - spare * 3 + Mathf.Sqrt(percent) * (spare * 2), cameraPosition.x);

                float newXPosVal = cameraPosition.x * (1 - restOfCameraLock) + limitPosition * restOfCameraLock;

                cameraPosition.x = newXPosVal;
                cameraLookAt.x = newXPosVal;
            }
        }

        if (isInSpecialView_ && viewState == ViewState.LevelIntroduction)
        {
            if (startLevelIntroductionInSeconds < 0)
            {
                // While ramping out, the path weight is squared and the result is eased from the
                // current transform at 10 × deltaTime. While ramping in or holding, the weight is
                // linear; x and y ease at deltaTime and z at the path's zLerpSpeed.
                if (levelIntroductionAmount > 0 && levelIntroductionDir == -1)
                {
                    Vector3 levelPathChooser = levelFollowingPath.getCurrentPositionOnPath();

                    float lerpValue = levelIntroductionAmount * levelIntroductionAmount;

                    cameraPosition = cameraPosition * (1 - lerpValue) + levelPathChooser * lerpValue;

                    cameraPosition = Vector3.Lerp(transform.position, cameraPosition, Time.deltaTime * 10);

                    cameraLookAt = new Vector3(cameraPosition.x, cameraPosition.y, 0);
                }
                else
                {
                    Vector3 levelPathChooser = levelFollowingPath.getCurrentPositionOnPath();

                    cameraPosition = cameraPosition * (1 - levelIntroductionAmount) + levelPathChooser * levelIntroductionAmount;

                    Vector3 cameraXY = Vector3.Lerp(transform.position, cameraPosition, Time.deltaTime);
                    Vector3 cameraZ = Vector3.Lerp(transform.position, cameraPosition, Time.deltaTime * levelFollowingPath.zLerpSpeed);

                    cameraPosition = new Vector3(cameraXY.x, cameraXY.y, cameraZ.z);

                    cameraLookAt = new Vector3(cameraXY.x, cameraXY.y, 0);
                }
            }
        }

        if (!isInSpecialView_)
        {
            Vector3 originalCameraPosition = cameraPosition;
            bool cameraChanged = false;

            foreach (TCameraActiveFollow follow in activeFollowRules.Values)
            {
                TCameraSpecialRules rule = follow.getTCameraSpecialRulesReference();

                // The follow distance grows as the target moves away from the bird, up to 20
                // units. Example: with limits 30–90, multiplier 1 and the target 10 away, z is
                // −60, blended in by followState × follow force.
                float leftPercent = Vector3.Distance(rule.getCameraFollowThis().transform.position, birdPosition) / 20f;

                if (leftPercent > 1)
                {
                    leftPercent = 1;
                }

                float classicDistanceValue = zDistanceMinimum + (zDistanceMaximum - zDistanceMinimum) * leftPercent * specialRulesCurrentTotalCameraDistance;
                Vector3 ruleCameraPosition = rule.getCameraFollowThis().transform.position;
                Vector3 ruleFollowThisPosition = new Vector3(ruleCameraPosition.x, ruleCameraPosition.y, -classicDistanceValue);

                float followValue = follow.getFollowState() * rule.getCameraFollowForce();
                cameraPosition = cameraPosition * (1 - followValue) + ruleFollowThisPosition * followValue;

                cameraChanged = true;
            }

            if (specialRulesAverageCameraAmount > 0)
            {
                // At amount 1 with a static distance of 50 and multiplier 1, z becomes −50.
                cameraPosition.z = cameraPosition.z * (1 - specialRulesAverageCameraAmount) - specialRulesAverageStaticCameraDistanceCurrent * specialRulesCurrentTotalCameraDistance * specialRulesAverageCameraAmount;
            }

            float cameraShake = getSpecialRulesTotalCameraShake();

            if (cameraShake > 0)
            {
                // A new random offset is drawn on x and y every frame.
                cameraPosition.x += UnityEngine.Random.Range(-cameraShake, cameraShake);
                cameraPosition.y += UnityEngine.Random.Range(-cameraShake, cameraShake);

                cameraChanged = true;
            }

            if (cameraChanged)
            {
                // Moving the look-at by the same shift keeps the view direction unchanged.
                cameraLookAt += cameraPosition - originalCameraPosition;
                cameraLookAt.z = 0;
            }
        }

        // Caps the distance in normal view; for example, an absolute maximum of 126 stops z at
        // −126.
        if (!isInSpecialView_ && cameraPosition.z < -zDistanceAbsoluteMaximum)
        {
            cameraPosition.z = -zDistanceAbsoluteMaximum;
        }

        transform.position = cameraPosition;
        transform.LookAt(cameraLookAt);

        if (!isInSpecialView_)
        {
            // Safety check: Make sure the player cannot go outside the camera mask.
            Vector3 cs1 = camera.ViewportToWorldPoint(new Vector3(0, 0, -cameraPosition.z));
            // The viewport corners are taken at the distance of the z = 0 plane. If the bird is
            // within 3.5 units of an edge, the camera shifts by the overshoot; for example, cs1.x
            // 0 with bird x 2 moves the camera 1.5 left.
            Vector3 cs2 = camera.ViewportToWorldPoint(new Vector3(1, 1, -cameraPosition.z));

            float startDiff = 3.5f;

            Vector3 diffValue = Vector3.zero;

            if (birdPosition.x < cs1.x + startDiff)
            {
                diffValue.x -= (cs1.x + startDiff) - birdPosition.x;
            }
            else if (birdPosition.x > cs2.x - startDiff)
            {
                diffValue.x += birdPosition.x - (cs2.x - startDiff);
            }

            if (birdPosition.y < cs1.y + startDiff)
            {
                diffValue.y -= (cs1.y + startDiff) - birdPosition.y;
            }
            else if (birdPosition.y > cs2.y - startDiff)
            {
                diffValue.y += birdPosition.y - (cs2.y - startDiff);
            }

            if (diffValue != Vector3.zero)
            {
                transform.position += diffValue;
                cameraLookAt += diffValue;
                transform.LookAt(cameraLookAt);
            }
        }
    }
}
