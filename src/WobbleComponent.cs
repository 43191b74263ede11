/*
 * Wobbles this object's own scale from a WobbleAnimation asset: a down tween whose finish starts
 * an up tween and, while loop is set, a coroutine that waits delayBetweenLoops seconds and starts
 * the next down. StopLooping clears loop so the current cycle ends after its up tween; by default
 * it also makes later tweens finish almost at once.
 */
using UnityEngine;
using System.Collections;

public class WobbleComponent : MonoBehaviour
{
    public WobbleAnimation animation;
    public float delayBetweenLoops;
    public bool loop;
    public bool autoPlay;

    bool stopImmediately;

    void Start()
    {
        stopImmediately = false;
        if (autoPlay) 
        {
            Play(loop);
        }
    }

    public void Play(bool aLoop = false)
    {
        stopImmediately = false;
        loop = aLoop;
        AnimateDown();
    }

    public void StopLooping(bool aImmediately = true)
    {
        loop = false;
        stopImmediately = aImmediately;
    }

    void AnimateDown()
    {
        TweenScale scale = TweenScale.Begin(gameObject, animation.downTime, animation.downScale);
        scale.animationCurve = animation.downCurve;
        if (stopImmediately)
        {
            // A near-zero duration ends this tween on its next update; the callback then sets
            // upScale directly, so no up tween runs and the cycle stops.
            scale.duration = 0.00001f;
            EventDelegate.Add(
                scale.onFinished, 
                () => { gameObject.transform.localScale = animation.upScale; }, 
                true);
        }
        else 
        {
            EventDelegate.Add(scale.onFinished, AnimateUp, true);
        }
    }

    void AnimateUp()
    {
        TweenScale scale = TweenScale.Begin(gameObject, animation.upTime, animation.upScale);
        scale.animationCurve = animation.upCurve;
        if (stopImmediately)
        {
            scale.duration = 0.00001f;
        }
        
        if (loop) 
        {
            EventDelegate.Add(scale.onFinished, Reloop, true);
        }
    }

    void Reloop()
    {
        StartCoroutine(ReloopCoroutine());                    
    }

    IEnumerator ReloopCoroutine()
    {
        yield return new WaitForSeconds(delayBetweenLoops);
        AnimateDown();
        yield return null;
    }
}
