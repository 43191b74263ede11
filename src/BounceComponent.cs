using UnityEngine;
using System.Collections;

/// <summary>
/// Tween data asset: the offset plus up and down durations and curves.
/// </summary>
public class BounceAnimation : ScriptableObject {
    
    public Vector3 bounceDistance = new Vector3(0.0f, 20.0f, 0.0f);
    
    public float upTime = 0.3f;
    public AnimationCurve upCurve = AnimationCurve.Linear(0.0f, 0.0f, 1f, 1f);

    public float downTime = 0.5f;
    public AnimationCurve downCurve = AnimationCurve.Linear(0.0f, 0.0f, 1f, 1f);
}


public class BounceComponent : MonoBehaviour {

    public BounceAnimation animation;   // defines the animation. create as many as you need.
    public float delayBetweenLoops;     // define how many seconds the object waits before it bounces the next time.
    private bool loop = false;

    private Vector3 _defaultPosition;
    private Vector3 _bouncePosition;

    private Vector3 _originalPosition;
    
    
	void Awake () {
		
		// Captured once in Awake, unlike _defaultPosition, which Play recaptures each time.
		_originalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
	}

    // this could be useful for some cases, where we want to stop the animation and reset it immediately
    public void ResetToOriginalPosition()
    {
        transform.localPosition = _originalPosition;
    }
    
    // call to start the animation
    // by default it plays one time, if aLoop is true it goes into an endless loop.
    public void Play(bool aLoop = false)
    {
        // calculate all positions
        _defaultPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        _bouncePosition = new Vector3(
            transform.localPosition.x + animation.bounceDistance.x,
            transform.localPosition.y + animation.bounceDistance.y,
            transform.localPosition.z + animation.bounceDistance.z);

        loop = aLoop;

        BounceUp();
    }

    // when we are looping a bounce animation, we can stop it mid-time with this method
    public void StopLooping()
    {
        loop = false;
    }

    void BounceUp()
    {
        TweenPosition theTween = TweenPosition.Begin(gameObject, animation.upTime, _bouncePosition);
        theTween.animationCurve = animation.upCurve;
        
        // The final true makes the handler fire only once, so callbacks do not pile up on a reused
        // tween.
        EventDelegate.Add(theTween.onFinished, ReturnDown, true);
    }

    void ReturnDown()
    {
        TweenPosition theTween = TweenPosition.Begin(gameObject, animation.downTime, _defaultPosition);
        theTween.animationCurve = animation.downCurve;

        // StopLooping takes effect here, after the current down tween.
        if (loop)
        {
            EventDelegate.Add(theTween.onFinished, Rebounce, true);
        }
    }

    void Rebounce()
    {
        StartCoroutine(RebounceCoroutine());
    }

    IEnumerator RebounceCoroutine()
    {
        yield return new WaitForSeconds(delayBetweenLoops);

        BounceUp();

        yield return null;
    }

}
