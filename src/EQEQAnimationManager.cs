using UnityEngine;

/// <summary>
/// Drives one Animation state by hand on real time, so Time.timeScale never slows or pauses it.
/// </summary>
[RequireComponent(typeof(Animation))]
public class EQEQAnimationManager : MonoBehaviour
{
    private float _timeAtLastFrame;
    private float _timeAtCurrentFrame;
    private float deltaTime;
    private AnimationState _currState;
    private bool isPlaying;
    private float _accumTime;
    private System.Action onAnimationCompletedAction;

    void Update()
    {
        _timeAtCurrentFrame = Time.realtimeSinceStartup;
        // Measured every frame, even when idle, so a later play sees one frame's delta rather than
        // the whole gap since the last play.
        deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
        _timeAtLastFrame = _timeAtCurrentFrame;
        if (isPlaying)
        {
            AnimationUpdate();
        }
    }

    private void AnimationUpdate() 
    {
        const float MAX_VARIATION = 0.1f;

        // Ignore this animation frame if the delta time
        // (time since last rendered frame) is too high
        if (deltaTime > MAX_VARIATION) 
        {
            LORNEREX.Debug.LogWarning("delta time is too big: " + deltaTime + 
                             " (max is " + MAX_VARIATION + 
                             "), ignoring this animation frame", LORNEREX.Debug.cat.Animation, gameObject);
            return;
        }

        // Frames over 0.1 s add nothing, so a stall delays the animation instead of making it jump
        // ahead.
        _accumTime += deltaTime;
        // Example: 0.5 s into a 2 s clip gives 0.25. The last frame may go past 1.
        _currState.normalizedTime = (_accumTime / _currState.length);

        if (_accumTime >= _currState.length) 
        {
            LORNEREX.Debug.LogDebug("Stopping animation now that it's finished", LORNEREX.Debug.cat.Animation, gameObject);
            isPlaying = false;

            // Gameobjects that are parents of gameobjects with animations are sometimes disabled
            // (e.g. whenever the camera fades to white)
            // When this happens, the normalizedTime field seems to always get reset to 1f,
            // meaning that, whenever another animation is played after it's been disabled, it will
            // only render the last frame.
            // Always disabling the animation in the next frame (after waiting for
            // the gameobject to be enabled again) seems to fix it.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(SetAnimationDisabledOnNextFrame());
            }
            else 
            {
                _currState.enabled = false;
            }
            this.OnAnimationCompleted();
        }
    }

    System.Collections.IEnumerator SetAnimationDisabledOnNextFrame() 
    {
        AnimationState state = _currState;
        yield return new WaitForEndOfFrame();
        if (state != _currState || !isPlaying)
        {
            state.enabled = false;
        }
    }

    public void PlayAnimation(string suffix = null, System.Action onAnimationCompletedAction = null) 
    {
        // if suffix is null then it tries to play the first animation
        if (suffix == null) 
        {
            foreach (AnimationState state in animation) {
                suffix = state.name;
                break;
            }
        }
        // A new play replaces the earlier callback without calling it and restarts from zero.
        this.onAnimationCompletedAction = onAnimationCompletedAction;
        _accumTime = 0f;
        _currState = animation[suffix];
        _currState.weight = 1.0f;
        _currState.blendMode = AnimationBlendMode.Blend;
        _currState.wrapMode = UnityEngine.WrapMode.Once;
        _currState.normalizedTime = 0f;
        _currState.enabled = true;
        isPlaying = true;
    }

    public void StopAnimation(bool callCallback) 
    {
        // Stopping does nothing once play has ended, so the callback can't fire twice.
        if (!isPlaying) {
            return;
        }
        isPlaying = false;
        _currState.enabled = false;

        if (onAnimationCompletedAction != null && callCallback) {
            onAnimationCompletedAction();
        }
    }

    internal void OnAnimationCompleted() 
    {
        if (onAnimationCompletedAction != null) {
            onAnimationCompletedAction();
        }
    }
}
