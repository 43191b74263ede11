/*
 * Shows the beacon cooldown on a text mesh, refreshing about once per second after run is called.
 * Each refresh reads the seconds left from PlayerData, writes the time and its colour, and pushes
 * the fraction left to the generator's power meter. When no seconds are left, it hides itself,
 * stops and calls the generator's timerFinished.
 */
using UnityEngine;

public class BeaconIsland_TimerSign : MonoBehaviour {

    public BeaconIsland_GeneratorScript generatorScript;
    public TextMesh timerText;

    /// <summary>
    /// Set by run and cleared when the countdown ends; the generator reads it to pause meter
    /// draining.
    /// </summary>
    bool running = false;
    float lastUpdateTime;
    
    public void run()
    {
        running = true;
        updateTimerText();
        gameObject.SetActive(true);
    }

    public bool isRunning()
    {
        return running;
    }
    
    void Update()
    {
        if (running)
        {
            // lastUpdateTime advances only after a shown refresh, so refreshes come at least one
            // second apart.
            if (Time.time >= lastUpdateTime + 1.0f)
            {
                updateTimerText();
            }
        }
    }

    void updateTimerText()
    {
        float secondsLeftTotal = PlayerData.Instance.getSecondsLeftUntilBeaconIsReady();
        if (secondsLeftTotal > 0)
        {
            timerText.text = getTimerString(secondsLeftTotal);
            
            // Fraction of the full cooldown still left, clamped to the range 0 to 1.
            float percent = Mathf.Clamp01(secondsLeftTotal / PlayerData.Instance.beaconActivationFrequency);
            timerText.color = getTimerStringColor(percent);
            generatorScript.setPowerMeterLevelFromTimer(percent);
            
            lastUpdateTime = Time.time;
        }
        else
        {
            gameObject.SetActive(false);
            running = false;
            
            generatorScript.timerFinished();
        }
    }
    
    string getTimerString(float totalSecondsF)
    {
        if(totalSecondsF < 0)
        {
            totalSecondsF = 0.0f;
        }
        // Rounds to the nearest second: 3725.4 seconds becomes 3725, shown as 1:02:05 with the
        // hours unpadded.
        int totalSeconds = (int)(totalSecondsF + 0.5f);
        
        int hours = ((int)totalSeconds) /60/60;
        int minuts = (((int)totalSeconds) / 60) % 60;
        int seconds = ((int)totalSeconds) % 60;
        
        return hours + ":" + ((minuts<10)?"0":string.Empty) + minuts + ":" + ((seconds<10)?"0":string.Empty) + seconds;
    }

    /// <summary>
    /// Blends the colour over four bands of the fraction left, from light green (0.25, 1, 0.25) at
    /// zero through green and blue to (0.5, 0, 1) at full. A cooldown of an hour or more narrows
    /// the outer bands to 1%. Without that, 0.3 lies in the second band, scales to 0.5 and gives
    /// (0, 0.75, 0.25).
    /// </summary>
    Color getTimerStringColor(float percent)
    {        
        float trans1;
        float trans2;
        float trans3;

        if(PlayerData.Instance.beaconActivationFrequency >= 3600)
        {
            trans1 = 0.01f;
            trans2 = 0.5f;
            trans3 = 0.99f;
        }
        else
        {
            trans1 = 0.1f;
            trans2 = 0.5f;
            trans3 = 0.9f;
        }
        
        if(percent < trans1)
        {
            percent = percent / trans1;
            return new Color(0.25f - percent * 0.25f, 1.0f, 0.25f - percent * 0.25f);
        }
        else if(percent < trans2)
        {
            percent = (percent - trans1) / (trans2 - trans1);
            return new Color(0.0f, 1.0f - percent * 0.5f, percent * 0.5f);
        }
        else if(percent < trans3)
        {
            percent = (percent - trans2) / (trans3 - trans2);
            return new Color(percent * 0.25f, 0.5f - percent * 0.25f, 0.5f + percent * 0.5f);
        }
        else
        {
            percent = (percent - trans3) / (1.0f - trans3);
            return new Color(0.25f + percent * 0.25f, 0.25f - percent * 0.25f, 1.0f);
        }
    }
}
