using UnityEngine;

/// <summary>
/// Draws a jagged beam from this object to rayTarget, growing the number of segments over the first
/// frames.
/// </summary>
public class zeppelinFreezeRayScript : MonoBehaviour {

    [HideInInspector]
    public GameObject rayTarget;
    LineRenderer lineRend;

    float arcStepDivider;
    float zapTimer;
    int arcFrameMaxSteps;
    float arcAnimateTimer;

    float arcMinLength = 5.0f;
    float arcMinLengthTemp = 5.0f;
    float arcMaxLength = 30;

    float arcInaccuracy = 0.08f; //how much each step can deviate from a straight line - higher for more randomness (will still curve toward the target!)
    float timeOfZap = 0.3f; //how long the ray will be active

    int arcFrameSteps = 1; //starting amount of steps per frame
    float arcAnimateTime = 0.1f; //how long it should take to reach the maximum frame step - can only add or remove 1 per frame (sadly)

	// Use this for initialization
	void Start () {

        lineRend = gameObject.GetComponent<LineRenderer>();
        lineRend.SetVertexCount(1);

	}
	
	// Update is called once per frame
	void Update () {
	
        // Paused time halts both drawing and the zap timer.
        if (Time.timeScale > 0.0f)
        {
            if (zapTimer > 0)
            {

                int arcStep = 1;
                Vector3 prevPoint = transform.position;
                lineRend.SetPosition(0, transform.position);
                

                // Stops short once within the minimum length of the target, or after this frame's
                // step budget.
                while (Time.timeScale > 0.0f && Vector3.Distance(rayTarget.transform.position, prevPoint) > arcMinLengthTemp && arcStep <= arcFrameSteps)
                {
                    lineRend.SetVertexCount(arcStep + 1);
                    Vector3 stepPoint = (rayTarget.transform.position - prevPoint);
                    stepPoint.Normalize();

                    stepPoint = Randomize(stepPoint, arcInaccuracy);
                    // Segment length is the remaining distance split by the divider, kept between
                    // the current minimum and 30.
                    stepPoint *= Mathf.Clamp(Vector3.Distance(rayTarget.transform.position, prevPoint) / arcStepDivider, arcMinLengthTemp, arcMaxLength);

                    stepPoint += prevPoint;
                    lineRend.SetPosition(arcStep, stepPoint);

                    prevPoint = stepPoint;

                    if (prevPoint.z <= 0)
                    {
                        //if lines are close to the player (on Z0 origin), then make the minimum longer
                        arcMinLengthTemp = arcMinLength * 2;
                    }
                    else
                    {
                        arcMinLengthTemp = arcMinLength;
                    }

                    arcStep++;
                }

                if (arcFrameSteps < arcFrameMaxSteps)
                {
                    // Adds a share of the missing steps so the maximum is reached over
                    // arcAnimateTime; e.g. 3 steps missing with 0.1 s left at 0.05 s per frame
                    // adds 2.
                    arcFrameSteps += Mathf.RoundToInt((arcFrameMaxSteps - arcFrameSteps) / (arcAnimateTimer / Time.deltaTime));
                    arcAnimateTimer -= Time.deltaTime;
                }
                else
                {
                    // Once fully grown, the last vertex is pinned to the target so the beam always
                    // lands on it.
                    lineRend.SetVertexCount(arcStep + 1);
                    lineRend.SetPosition(arcStep, rayTarget.transform.position);
                }

                zapTimer -= Time.deltaTime;
            }
            else
            {
                lineRend.SetVertexCount(1);
            }
        }
	}

    public void startAttack()
    {
        float dist = Vector3.Distance(rayTarget.transform.position, transform.position);

        // Longer beams get more segments; e.g. a distance of 50 gives 10 steps and a divider of
        // 3.3.
        arcFrameMaxSteps = Mathf.RoundToInt(5.0f + (dist / 10.0f));
        arcStepDivider = arcFrameMaxSteps * 0.33f;
        zapTimer = timeOfZap;

        arcAnimateTimer = arcAnimateTime;
    }

    Vector3 Randomize(Vector3 newVector, float deviation)
    {
        // Adds noise up to deviation on each axis, then renormalises so only direction changes.
        newVector += new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) * deviation;
        newVector.Normalize();
        return newVector;
    }

}
