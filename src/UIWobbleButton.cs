/*
 * Runs a UI button through a scale wobble with four states: Normal, GoingDown while tweening to
 * downScale, Down, and GoingUp while tweening to upScale, after which everything resets to Normal.
 * Press and click events from the object's UIEventListener drive it: a press-down starts the down
 * tween, and a release is handled by a coroutine at the end of that frame. An up request arriving
 * during the down tween is queued until that tween finishes, so quick taps still show the full
 * motion.
 */
using UnityEngine;
using LORNEREX;
using System.Collections;
using Debug = LORNEREX.Debug;

public class UIWobbleButton : MonoBehaviour
{
    public enum WobbleButtonState
    {
        Normal,
        GoingDown,
        Down,
        GoingUp
    }

    /// <summary>
    /// Only AnimateDown moves out of Normal and only AnimateUp moves out of Down; the tween
    /// callbacks advance GoingDown to Down and GoingUp back to Normal.
    /// </summary>
    WobbleButtonState state = WobbleButtonState.Normal;
    bool upAnimationQueued = false;
    /// <summary>
    /// The two release flags are cleared only by ResetButtonState, so once set they also make
    /// OnAnimateDownFinished go straight up.
    /// </summary>
    bool releaseFromClick = false;
    bool releaseFromPress = false;
    /// <summary>
    /// Stops one release from running the up click twice; also set when the release finds the
    /// button already GoingUp.
    /// </summary>
    bool mouseReleaseAnalyzed = false;
    TweenScale tweenScale = null;

    /// <summary>
    /// Per cycle: onButtonDownStarted before the down tween, onButtonDown after it,
    /// onButtonUpStarted before the up tween, onTweenFinished after it; onClickUpAnimationStarted
    /// fires when an up click is accepted.
    /// </summary>
    [HideInInspector]
    public System.Collections.Generic.List<EventDelegate> onTweenFinished = new System.Collections.Generic.List<EventDelegate>();
    [HideInInspector]
    public System.Collections.Generic.List<EventDelegate> onButtonDownStarted = new System.Collections.Generic.List<EventDelegate>();
    [HideInInspector]
    public System.Collections.Generic.List<EventDelegate> onButtonDown = new System.Collections.Generic.List<EventDelegate>();
    [HideInInspector]
    public System.Collections.Generic.List<EventDelegate> onButtonUpStarted = new System.Collections.Generic.List<EventDelegate>();
    [HideInInspector]
    public System.Collections.Generic.List<EventDelegate> onClickUpAnimationStarted = new System.Collections.Generic.List<EventDelegate>();

    public bool allowUpClicksFromOutside = false;
    /// <summary>
    /// When true, press events are ignored and each click by itself runs the whole down-then-up
    /// cycle.
    /// </summary>
    public bool disablePressEvents = false;
    /// <summary>
    /// Read each time a tween starts, so it must be assigned before the first press.
    /// </summary>
    public WobbleAnimation animation;
    public GameObject objectToAnimate;
    public string downSound = string.Empty;
    public string upSound = string.Empty;

    void Start()
    {
        if (objectToAnimate == null)
            objectToAnimate = gameObject;

        ResetButtonState();
        
        UIEventListener.Get(gameObject).onPress += HandlePress;
        UIEventListener.Get(gameObject).onClick += HandleClick;
    }    
    
    void Destroy()
    {
        UIEventListener.Get(gameObject).onPress -= HandlePress;
        UIEventListener.Get(gameObject).onClick -= HandleClick;
    }

    void OnEnable()
    {
        // Re-enabling drops any running tween, pending release and queued up, snapping the button
        // to Normal at scale one.
        ResetButtonState();
    }

    void ClearTweens()
    {
        // TweenScale.Begin reuses the scale tween already on the object, so both old finish
        // callbacks are removed before a new tween starts.
        if (tweenScale != null)
        {
            EventDelegate.Remove(tweenScale.onFinished, OnAnimateDownFinished);
            EventDelegate.Remove(tweenScale.onFinished, OnAnimateUpFinished);
            tweenScale.enabled = false;
            tweenScale = null;
        }
    }

    void ResetButtonState()
    {
        state = WobbleButtonState.Normal;
        upAnimationQueued = false;
        releaseFromClick = false;
        releaseFromPress = false;
        mouseReleaseAnalyzed = false;
        ClearTweens();
        // The string form matters: StopCoroutine by name only stops coroutines started by name, as
        // HandlePress does.
        StopCoroutine("AnalyzeMouseRelease");
        // Resets objectToAnimate, or this transform before Start has assigned it.
        (objectToAnimate != null ? objectToAnimate.transform : transform).localScale = Vector3.one;
    }

    void HandleClick(GameObject go)
    {
        Debug.LogTrace("HandleClick " + go.name + ", frame count: " + Time.frameCount, Debug.cat.wobblebt, go);
        if (disablePressEvents)
        {
            // From Normal: the down tween starts, the up-click callbacks and sound fire at once,
            // and RequestUpAnimation finds GoingDown and queues the up.
            RequestDownAnimation();
            releaseFromClick = true;
            Debug.LogTrace("WOBBLE BUTTON: HandleClick calling RequestUpClick", Debug.cat.wobblebt, gameObject);
            RequestUpClick();
            RequestUpAnimation();
            return;
        }
        
        releaseFromClick = true;
    }

    void HandlePress(GameObject button, bool isDown)
    {
        Debug.LogTrace("HandlePress " + button.name + ", isDown: " + isDown + ", frame count: " + Time.frameCount, Debug.cat.wobblebt, button);

        if (disablePressEvents)
        {
            return;
        }

        if (isDown)
        {
            // A press-down is ignored unless the last cycle has fully ended, e.g. during the up
            // tween.
            if (state != WobbleButtonState.Normal)
            {
                Debug.LogWarning("We ignore the down press because button state is " + state, Debug.cat.wobblebt, gameObject);
                return;
            }
        
            RequestDownAnimation();
        }
        else
        {
            releaseFromPress = true;
            StartCoroutine("AnalyzeMouseRelease");
        }
    }

    IEnumerator AnalyzeMouseRelease()
    {
        // Waiting for the end of the frame lets any click handled in this same frame set
        // releaseFromClick first.
        yield return new WaitForEndOfFrame();
        
        Debug.LogTrace("AnalyzeMouseRelease: state = " + state, Debug.cat.wobblebt, gameObject);

        // GoingDown and Down continue to the up request below, which queues or starts the up
        // tween; GoingUp means the up is already running, so the release is dropped; Normal only
        // logs and continues.
        switch (state)
        {
            case WobbleButtonState.Normal:
                Debug.LogWarning("Button state is " + state + " in AnalyzeMouseRelease, this is a bug/problem", Debug.cat.wobblebt, gameObject);
                break;
            
            case WobbleButtonState.GoingDown:
            case WobbleButtonState.Down:
                // do nothing here, this is fine, we need to finish down animation
                break;
            
            default:
                mouseReleaseAnalyzed = true;
                break;
        }

        Debug.LogTrace("AnalyzeMouseRelease: releaseFromClick = " + releaseFromClick + ", releaseFromPress = " + releaseFromPress + ", allowUpClicksFromOutside = " + allowUpClicksFromOutside + ", state: " + state + ", mouseReleaseAnalyzed: " + mouseReleaseAnalyzed, Debug.cat.wobblebt, gameObject);

        if (mouseReleaseAnalyzed)
        {
            Debug.LogDebug("This is already analyzed, ignoring", Debug.cat.wobblebt, gameObject);
            yield break;
        }

        mouseReleaseAnalyzed = true;
        
        if (releaseFromClick)
        {
            Debug.LogTrace("WOBBLE BUTTON: AnalyzeMouseRelease (releaseFromClick) calling RequestUpClick", Debug.cat.wobblebt, gameObject);
            RequestUpClick();
            RequestUpAnimation();
        }
        else if (releaseFromPress) 
        {
            Debug.LogTrace("WOBBLE BUTTON: AnalyzeMouseRelease (releaseFromPress) calling RequestUpClick", Debug.cat.wobblebt, gameObject);
            RequestUpClick();
            RequestUpAnimation();
        }
        else
        {
            Debug.LogError("Both releaseFromClick and releaseFromPress are false, this is a bug", Debug.cat.wobblebt, null);
        }
    }

    void RequestDownAnimation()
    {
        Debug.LogTrace("RequestDownAnimation", Debug.cat.wobblebt, gameObject);
        if (state != WobbleButtonState.Normal)
        {
            Debug.LogDebug("Button state is '" + state + "' when calling RequestDownAnimation, we are not going to do it", Debug.cat.wobblebt, null);
            return;
        }
        AnimateDown();
    }

    void AnimateDown()
    {
        Debug.LogTrace("AnimateDown", Debug.cat.wobblebt, gameObject);
        if (state != WobbleButtonState.Normal)
        {
            Debug.LogError("Wobble button state should be Normal, when calling AnimateDown, it's '" + state + "'", Debug.cat.wobblebt, null);
            return;
        }
        
        EventDelegate.Execute(onButtonDownStarted);
         
        if (!string.IsNullOrEmpty(downSound))
            MasterAudio.PlaySound(downSound);

        state = WobbleButtonState.GoingDown;
        ClearTweens();
        // Tweens scale to downScale over downTime, e.g. 0.9, 0.9, 1 over 0.3 s with the asset
        // defaults; the finish callback is one-shot.
        tweenScale = TweenScale.Begin(objectToAnimate, animation.downTime, animation.downScale);
        tweenScale.animationCurve = animation.downCurve;
        EventDelegate.Add(tweenScale.onFinished, OnAnimateDownFinished, true);
    }

    void OnAnimateDownFinished()
    {
        Debug.LogTrace("OnAnimateDownFinished", Debug.cat.wobblebt, gameObject);
        ClearTweens();
        EventDelegate.Execute(onButtonDown);

        state = WobbleButtonState.Down;

        Debug.LogTrace("releaseFromClick: " + releaseFromClick + ", releaseFromPress: " + releaseFromPress + ", upAnimationQueued: " + upAnimationQueued, Debug.cat.wobblebt, null);
        // Quick tap: the release arrived during GoingDown and queued the up, so it starts here
        // after downTime. A press still held leaves the button in Down until released.
        if (releaseFromClick ||
            releaseFromPress ||
            upAnimationQueued)
        {
            upAnimationQueued = false;
            AnimateUp();
        }
    }

    /// <summary>
    /// Does not touch state, so the up sound and onClickUpAnimationStarted can come before the down
    /// tween has finished.
    /// </summary>
    void RequestUpClick()
    {
        Debug.LogTrace("RequestUpClick", Debug.cat.wobblebt, gameObject);
        EventDelegate.Execute(onClickUpAnimationStarted);

        if (!string.IsNullOrEmpty(upSound))
            MasterAudio.PlaySound(upSound);
    }

    void RequestUpAnimation()
    {
        Debug.LogTrace("RequestUpAnimation", Debug.cat.wobblebt, gameObject);
        switch (state)
        {
            case WobbleButtonState.Normal:
            case WobbleButtonState.GoingUp:
                Debug.LogError("Button state is '" + state + "' when calling RequestAnimationUp, this is probably a bug", Debug.cat.wobblebt, null);
                break;

            case WobbleButtonState.GoingDown:
                Debug.LogTrace("Upanimation queued", Debug.cat.wobblebt, null);
                upAnimationQueued = true;
                break;
                
            case WobbleButtonState.Down:
                AnimateUp();
                break;
        }
    }

    void AnimateUp()
    {
        Debug.LogTrace("AnimateUp", Debug.cat.wobblebt, gameObject);
        if (state != WobbleButtonState.Down)
        {
            Debug.LogError("Wobble button state should be Down, when calling AnimateUp, it's '" + state + "'", Debug.cat.wobblebt, null);
            return;
        }
        
        EventDelegate.Execute(onButtonUpStarted);

        state = WobbleButtonState.GoingUp;
        ClearTweens();
        tweenScale = TweenScale.Begin(objectToAnimate, animation.upTime, animation.upScale);
        tweenScale.animationCurve = animation.upCurve;
        EventDelegate.Add(tweenScale.onFinished, OnAnimateUpFinished, true);
    }

    void OnAnimateUpFinished()
    {
        ClearTweens();
        Debug.LogTrace("OnAnimateUpFinished", Debug.cat.wobblebt, gameObject);
        EventDelegate.Execute(onTweenFinished);

        // Resetting sets scale to exactly one and clears all flags, even if upScale differs.
        ResetButtonState();
    }
}
