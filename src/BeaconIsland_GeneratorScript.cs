/*
 * Runs the beacon generator. Taps raise a power meter that drains back when tapping stops. A full
 * meter raises the antenna, records the activation with PlayerData, drops one crate under the
 * professor name plus one per pending delivery, and starts the timer sign. While that timer runs,
 * it sets the meter through setPowerMeterLevelFromTimer and ends with timerFinished, which resets
 * the meter and hands control back to the main script. Crates live in droppingContainers and are
 * advanced from Update until each reports done, while sfx holds a looping engine sound whose pitch
 * follows the meter as it drains.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudioAPI;

public class BeaconIsland_GeneratorScript : MonoBehaviour
{
    private const int CRATES_FROM_PROFESSOR = 1;
    private const string PROFESSOR_NAME = "Professor Q";
    /// <summary>
    /// This counts frames, not taps: a tap that leaves the meter short sets boxClickingActive to
    /// this value, and Update lowers it once per frame, so draining starts five frames after the
    /// last tap.
    /// </summary>
    private const int BEACON_ACTIVATE_CLICK_COUNT = 5;
    /// <summary>
    /// Period in seconds after which Update wraps counter back to zero while the meter drains.
    /// </summary>
    private const float BOX_ENERGY_DROP_SPEED_IF_NOT_CLICKING = 0.7f;

    //external references
    public BeaconIsland_MainScript mainScript;
    public BeaconIsland_TimerSign timerSignScript;
    public BeaconIsland_FriendBirdsScript friendBirdsScript;
    public BeaconIsland_TutorialScript tutorialScript;
    public GameObject tapSign;
    public GameObject containerFramePrefab;
    public Animation antennaAnimation;
    public Transform powerMeterLevelTransform;
    public Transform crankRotatorTransform;
    public bool debugAlwaysInactiveInBeginning;

    float powerMeterLevel;
    float counter;
    float crankRotateSpeed;
    /// <summary>
    /// -1 keeps draining off (before the first tap and after the timer ends), a positive value
    /// counts down frames of grace after a tap, and 0 lets the meter drain.
    /// </summary>
    int boxClickingActive;

    /// <summary>
    /// Stays null until the first activation builds it in createParachuteCrates.
    /// </summary>
    List<BeaconIsland_ContainerFrameScript> droppingContainers;

    /// <summary>
    /// Handle of the looping engine sound; null means no loop is held, which is the only case in
    /// which TurnOnEngineSFX starts one.
    /// </summary>
    PlaySoundResult sfx;

    void Start()
    {
        this.powerMeterLevel = 0.0f;
        this.crankRotateSpeed = 0.0f;
        this.boxClickingActive = -1;
        setPowerMeterLevelVisual();
    }

    void Update()
    {
        if (crankRotateSpeed > 0.0f)
        {
            // Speed falls by 1.5 times its value per second, with the factor floored at zero for
            // long frames; the spin uses the square root, so speed 1 turns the crank 400 degrees
            // per second and speed 0.25 still turns it 200.
            crankRotateSpeed *= Mathf.Max(0.0f, 1.0f - Time.deltaTime * 1.5f);
            crankRotatorTransform.Rotate(new Vector3(-Mathf.Sqrt(crankRotateSpeed) * Time.deltaTime * 400.0f, 0.0f, 0.0f));

        }
        // Drain applies only between activation attempts: not while the cooldown timer runs, not
        // before the first tap, and not once the meter is full.
        if (!timerSignScript.isRunning() && boxClickingActive >= 0 && powerMeterLevel < 1.0f)
        {
            if (boxClickingActive > 0)
            {
                boxClickingActive--;
            }
            if (boxClickingActive == 0 && powerMeterLevel > 0.0f)
            {
                // At 0.14 per second, a meter tapped to 0.4 empties in about 2.9 seconds, while
                // the pitch slides from 1.4 at full toward 0.8 at empty.
                powerMeterLevel -= 0.14f*Time.deltaTime;
				if (sfx != null && sfx.ActingVariation != null && sfx.ActingVariation.audio != null) {
					sfx.ActingVariation.audio.pitch = Mathf.Lerp(0.8f, 1.4f, powerMeterLevel);
				}
				
                // Called on every draining frame; it does nothing while a loop is held, so a loop
                // that failed to start is retried here.
                TurnOnEngineSFX();
                counter+=Time.deltaTime;
                if(counter>BOX_ENERGY_DROP_SPEED_IF_NOT_CLICKING)
                {
                    counter=0.0f;
                }
                // Clamp at empty and silence the engine; the loop starts again on the next tap.
                if (powerMeterLevel < 0.0f)
                {
                    powerMeterLevel = 0.0f;



                    TurnOffEngineSFX();
                }
                setPowerMeterLevelVisual();
            }
        }

        if (droppingContainers != null)
        {
            // Finished crates are gathered first and removed afterwards, because removing from a
            // List inside its own foreach throws.
            List<BeaconIsland_ContainerFrameScript> finishedContainers = new List<BeaconIsland_ContainerFrameScript>();
            foreach (BeaconIsland_ContainerFrameScript container in droppingContainers)
            {
                if (container.update())
                {
                    finishedContainers.Add(container);
                }
            }

            foreach (BeaconIsland_ContainerFrameScript removeContainer in finishedContainers)
            {
                droppingContainers.Remove(removeContainer);
            }
        }
    }

    /// <summary>
    /// Handles one activation tap: adds 0.2 to the meter and spins the crank, so roughly five quick
    /// taps fill it, and draining between taps means more. Returns true only when the meter reaches
    /// full, which the main script takes as the switch to crate dropping.
    /// </summary>
    public bool generatorClickedToActivateIt()
    {
        crankRotateSpeed = 1.0f;
        powerMeterLevel += 0.2f;
        counter = 0.0f;
        setPowerMeterLevelVisual();
        TurnOnEngineSFX();

        tapSign.SetActive(false);

        MasterAudio.PlaySound3DAndForget(Sounds.BeaconIslandActions.GasCharge);

        // Completion path: clamp at full, stop the engine loop, raise the antenna, record
        // activation and collection, then spawn crates and start the timer.
        if (powerMeterLevel >= 1.0f)
        {
            if (powerMeterLevel >= 1.0f)
            {
                powerMeterLevel = 1.0f;
                TurnOffEngineSFX();
            }
            antennaAnimation.gameObject.SetActive(true);
            antennaAnimation.Play();
            PlayerData.Instance.SetBeaconActivated();

			// Manual mode is turned on here and turned off again by abortAllRemainingContainers
			// and playerLeaving.
			MainMenuController.Instance.newLitkuMeter.SetManualMode(true);

            createParachuteCrates();
            PlayerData.Instance.SetBeaconCollected();
            // Once the timer is running, the drain branch in Update stops and the timer sign takes
            // over the meter level.
            timerSignScript.run();

            return true;
        }
        else
        {
            // Short of full: restart the frame grace before draining resumes.
            boxClickingActive = BEACON_ACTIVATE_CLICK_COUNT;
            return false;
        }
    }

    /// <summary>
    /// Active means PlayerData still reports cooldown seconds left; the debug flag forces the
    /// inactive path.
    /// </summary>
    public bool isAlreadyActive()
    {
        if (debugAlwaysInactiveInBeginning)
        {
            return false;
        }
        return PlayerData.Instance.getSecondsLeftUntilBeaconIsReady() > 0;
    }

    /// <summary>
    /// Prepares the scene on arrival: an active beacon gets its raised antenna and a resumed timer
    /// sign, otherwise the tap hint appears. The result tells the main script which bird mood to
    /// show.
    /// </summary>
    public bool setup()
    {
        if (isAlreadyActive())
        {
            antennaAnimation.gameObject.SetActive(true);
            antennaAnimation.Play();
            timerSignScript.run();
            return true;
        }
        else
        {
            tapSign.SetActive(true);
            return false;
        }
    }

    /// <summary>
    /// The timer sign passes the fraction of cooldown left, so the meter empties from full as the
    /// countdown runs.
    /// </summary>
    public void setPowerMeterLevelFromTimer(float powerMeterLevel)
    {
        this.powerMeterLevel = powerMeterLevel;
        setPowerMeterLevelVisual();
    }

    /// <summary>
    /// Ends the cooldown: lowers the antenna, empties the meter and sets boxClickingActive to -1 so
    /// draining waits for the next tap, then notifies the main script.
    /// </summary>
    public void timerFinished()
    {
        this.antennaAnimation.Stop();
        this.antennaAnimation.gameObject.SetActive(false);
        powerMeterLevel = 0.0f;
        boxClickingActive = -1;
        setPowerMeterLevelVisual();
        mainScript.generatorTimerFinished();
    }

    /// <summary>
    /// Spins the crank only; the meter and crates are untouched.
    /// </summary>
    public void generatorClickedForFun()
    {
        crankRotateSpeed = 1.0f;
    }

    /// <summary>
    /// Moves both fuel displays to the running total given rather than to the increment.
    /// </summary>
    public void addFreeLitku(int freeLitkuToAdd, int totalFreeLitkuAmount)
    {
        MainMenuController.Instance.tentFuelMeterScript.setNewTarget(totalFreeLitkuAmount);
		MainMenuController.Instance.newLitkuMeter.SetFreeManually(totalFreeLitkuAmount);
    }

    public void containerBroke()
    {
        tutorialScript.tentTooSmall();
    }

    /// <summary>
    /// Destroys each crate still falling and empties the list, so isFinished turns true on its next
    /// check; also takes the litku meter out of manual mode.
    /// </summary>
    public void abortAllRemainingContainers()
    {
        if (droppingContainers != null)
        {
            foreach (BeaconIsland_ContainerFrameScript container in droppingContainers)
            {
                Destroy(container.gameObject);
            }
            droppingContainers.Clear();
        }

		MainMenuController.Instance.newLitkuMeter.SetManualMode(false);
    }

    public void playerLeaving()
    {
		MainMenuController.Instance.newLitkuMeter.SetManualMode(false);
    }

    /// <summary>
    /// Needs createParachuteCrates to have run first, since droppingContainers is null before the
    /// first activation.
    /// </summary>
    public bool isFinished()
    {
        return droppingContainers.Count == 0;
    }
    
    void startAntennaAnimation()
    {
        antennaAnimation.Play();
    }

    void createParachuteCrates()
    {
        droppingContainers = new List<BeaconIsland_ContainerFrameScript>();
        ProductManager productManager = ProductManager.Instance;
        int currentLitku = productManager.AvailableFreeLitku;
        int maxFreeLitku = productManager.MaxFreeAmount;
        // Room left below the free-litku cap before any crate; it is used only for the analytics
        // split.
        int totalGained = maxFreeLitku - currentLitku;
        
        int totalLitkuFreeAdded = 0;
        int professorCrates = 0;
        int friendCrates = 0;
        int followerCrates = 0;

        int containerIndex = 0;

        //Calculant freelitku per professor
        var cratePrice = productManager.GetProduct("free_litku_professorbeacon").litkuPrice;
        for (int i = 0; i < CRATES_FROM_PROFESSOR; i++)
        {
            // Each crate fills at most the room left. With cap 100, 90 held and price 15, gained
            // is 10, which equals the room, so the mode is AddFull and the target total is 100; a
            // next crate then finds no room, gets gained 0 and BounceAway.
            int gained = Mathf.Min(cratePrice, maxFreeLitku - currentLitku);
            addContainer(PROFESSOR_NAME, null, cratePrice,
                currentLitku + gained, containerIndex,
                gained <= 0 ? BeaconIsland_ContainerFrameScript.Mode.BounceAway : gained == (maxFreeLitku - currentLitku) ? BeaconIsland_ContainerFrameScript.Mode.AddFull : BeaconIsland_ContainerFrameScript.Mode.AddNormal);

            // GrantFreeLitku is called for every crate, capped or not, while currentLitku tracks
            // the capped local total that sets each crate's target.
            productManager.GrantFreeLitku("free_litku_professorbeacon");
            currentLitku += gained;
            // Sums the full prices, including any overflow past the cap.
            totalLitkuFreeAdded += cratePrice;
            containerIndex++;
        }

        //Calculant freelitku per amic
        List<UserInfo> addedContainers = PlayerData.Instance.GetLitkuDeliveries();
        cratePrice = productManager.GetProduct("free_litku_friendbeacon").litkuPrice;
        // One crate per pending delivery, indexed after the professor crates; a user who is both a
        // friend and followed adds to both counts.
        foreach (var item in addedContainers)
        {
            int gained = Mathf.Min(cratePrice, maxFreeLitku - currentLitku);
            addContainer(item.displayName, item, cratePrice,
                currentLitku + gained, containerIndex,
                gained <= 0 ? BeaconIsland_ContainerFrameScript.Mode.BounceAway : gained == (maxFreeLitku - currentLitku) ? BeaconIsland_ContainerFrameScript.Mode.AddFull : BeaconIsland_ContainerFrameScript.Mode.AddNormal);
            
            productManager.GrantFreeLitku("free_litku_friendbeacon");
            currentLitku += gained;
            totalLitkuFreeAdded += cratePrice;
            if(item.IsGCFriend)
            {
                friendCrates++;
            }
            if(item.IFollowThis)
            {
                followerCrates++;
            }
            containerIndex++;
        }

        AnalyticsObject obj = new AnalyticsObject("Crank turned");
        obj.AddProperty("friends", friendCrates);
        obj.AddProperty("followed", followerCrates);
        obj.AddProperty("total", friendCrates + followerCrates);
        // Splits the full prices at the room left: with 10 of room and two crates of 15, gained is
        // 10 and overflow is 20.
        obj.AddProperty("gained", (totalGained >= totalLitkuFreeAdded ? totalLitkuFreeAdded : totalGained));
        obj.AddProperty("overflow", (totalGained < totalLitkuFreeAdded ? totalLitkuFreeAdded - totalGained : 0));
        Analytics.SendEventAll(obj);
    }

    BeaconIsland_ContainerFrameScript addContainer(
        string fromUserName,
        UserInfo fromUserRef,
        int showGivesLitku,
        int totalFreeLitku,
        int index, BeaconIsland_ContainerFrameScript.Mode mode)
    {
        // Instantiates a crate, initialises it with this generator as owner and with its index,
        // and adds it to the list that Update advances.
        GameObject newContainerObject = (GameObject)GameObject.Instantiate(this.containerFramePrefab);
        BeaconIsland_ContainerFrameScript containerFrameScript = newContainerObject.GetComponent<BeaconIsland_ContainerFrameScript>();
        containerFrameScript.init(this, friendBirdsScript, fromUserName, fromUserRef, showGivesLitku, totalFreeLitku, index, mode);


        droppingContainers.Add(containerFrameScript);

        return containerFrameScript;
    }

    private void setPowerMeterLevelVisual()
    {
        // The bar scales along z up to three units at full; the 0.01 floor keeps it a 0.03 sliver
        // instead of a zero scale.
        powerMeterLevelTransform.localScale = new Vector3(
            powerMeterLevelTransform.localScale.x,
            powerMeterLevelTransform.localScale.y,
            Mathf.Clamp(powerMeterLevel, 0.01f, 1.0f) * 3.0f);
		
    }

    private void TurnOnEngineSFX()
    {
        // Starts the loop only when none is held and sound is on; if the result has no audio
        // source, the handle is dropped so a later call retries.
        if (sfx == null)
        {
            if (Sounds.Toggled)
            {
                sfx = MasterAudio.PlaySound3DAtTransform(Sounds.BeaconIslandActions.GasChargeLoop, this.transform);
                if (sfx != null && sfx.ActingVariation != null && sfx.ActingVariation.audio != null)
                {
                    sfx.ActingVariation.audio.loop = true;
                }
                else
                {
                    sfx = null;
                }
            }
        }
    }

    private void TurnOffEngineSFX()
    {
        // Stops looping, fades the variation out and clears the handle so the next TurnOnEngineSFX
        // can start a fresh loop.
        if (sfx != null && sfx.ActingVariation != null && sfx.ActingVariation.audio != null)
        {
            sfx.ActingVariation.audio.loop = false;
            sfx.ActingVariation.FadeOutNow();
            sfx = null;
        }
    }

}
