/*
 * Asset holding target scale, seconds and curve for each wobble half; defaults shrink x and y to
 * 0.9, then restore.
 */
using UnityEngine;

public class WobbleAnimation : ScriptableObject 
{
    public Vector3 downScale = new Vector3(0.9f, 0.9f, 1.0f);
    public float downTime  = 0.3f;
    public AnimationCurve downCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public Vector3 upScale = new Vector3(1.0f, 1.0f, 1.0f);
    public float upTime  = 0.5f;
    public AnimationCurve upCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
}
