/*
 * Holds one special rule's follow weight, from 0 to 1, which update eases in or fades out; end,
 * endQuickly and reStart switch the direction. update returns true once a fade-out is done, so
 * TCamera drops the entry.
 */
using UnityEngine;

public class TCameraActiveFollow
{
    private readonly TCameraSpecialRules specialRules;
    private float followState;
    /// <summary>
    /// 1 eases in, 0 holds, −1 fades slowly and −2 fades fast.
    /// </summary>
    private int followLeadInOut;
    /// <summary>
    /// Ramps from 0 to 1 in half a second, softening the first frames after a switch.
    /// </summary>
    private float smoothStart;

	public TCameraActiveFollow(TCameraSpecialRules specialRules)
    {
        this.specialRules = specialRules;
        this.followState = 0;
        this.followLeadInOut = 1;
        this.smoothStart = 0;
    }

    public TCameraSpecialRules getTCameraSpecialRulesReference()
    {
        return specialRules;
    }

    public float getFollowState()
    {
        return followState;
    }

    public bool update()
    {
        if (followLeadInOut != 0)
        {
            // smoothStart = 0 --> 1
            smoothStart += 2f * Time.deltaTime;

            if (smoothStart > 1)
            {
                smoothStart = 1;
            }

            if (followLeadInOut == 1)
            {
                // The weight eases toward 1 and snaps there above 0.999.
                float lerpValue = Time.deltaTime * 2 * smoothStart;

                followState = followState * (1 - lerpValue) + 1 * lerpValue;

                if (followState > 0.999f)
                {
                    followState = 1;
                    followLeadInOut = 0;
                }
            }
            else if (followLeadInOut == -1)
            {
                // Returns true, meaning finished, once the weight drops below 0.00002.
                followState = followState * (1 - 1.8f * Time.deltaTime * smoothStart);

                if (followState < 0.00002f)
                {
                    return true;
                }
            }
            else if (followLeadInOut == -2)
            {
                followState = followState * (1 - 5f * Time.deltaTime * smoothStart);

                if (followState < 0.002f)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void end()
    {
        followLeadInOut = -1;
        smoothStart = 0;
    }

    public void endQuickly()
    {
        followLeadInOut = -2;
        // Starting the ramp at 1 makes the quick fade run at full rate at once.
        smoothStart = 1;
    }

    public void reStart()
    {
        followLeadInOut = 1;
        smoothStart = 0;
    }
}
