/*
 * Holds the bird's booster switches and their multipliers. Each actual… property returns the
 * configured multiplier while its switch is on, and 1 otherwise, so callers can always multiply by
 * it. The switches are rewritten from PlayerData's selected boosters whenever that list changes,
 * through a handler subscribed in Awake and removed in OnDestroy. The debug methods set switches
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdBoosterParameters : MonoBehaviour {
    //[Extra Helium Balloon] booster_helium
    //[Increased Acceleration] booster_acceleration
    //[Increased Boost] booster_speed
    //[Jump Boost] booster_springs
    //[Gem Magnet] booster_magnet

    public bool useExtraBalloon;
    public float extraBalloonUpForceMultiplier;
	public float extraBalloonSideForceMultiplier;
    /// <summary>
    /// Example: with useExtraBalloon on and extraBalloonUpForceMultiplier 1.5 this returns 1.5;
    /// with it off it returns 1, which leaves a value unchanged.
    /// </summary>
    public float actualUpForceMultiplier {
        get {
            return useExtraBalloon ? extraBalloonUpForceMultiplier : 1;
        }
    }
	public float actualSideForceMultiplier {
		get {
			return useExtraBalloon ? extraBalloonSideForceMultiplier : 1;
		}
	}

	/// <summary>
	/// Stays 0 until SetGearBoostClass runs.
	/// </summary>
	private float _actualSideForceGear;
	public float actualSideForceGear {
		get {
			return _actualSideForceGear;
		}
	}

    public bool useItemMagnet;
    public float itemMagnetStartFollowRangeMultiplier;
    public float actualCollectableStartFollowRangeMultiplier {
        get {
            return useItemMagnet ? itemMagnetStartFollowRangeMultiplier : 1;
        }
    }

    public bool useSprings;
    public float springsUpJumpForceMultiplier;
    public float actualUpJumpForceMultiplier {
        get {
            return useSprings ? springsUpJumpForceMultiplier : 1;
        }
    }

    public bool useAcceleration;
    public float accelerationWheelTorqueMultiplier;
    public float actualWheelTorqueMultiplier {
        get {
            return useAcceleration ? accelerationWheelTorqueMultiplier : 1;
        }
    }

    public bool useSpeed;
    public float speedGroundTopSpeedMultiplier;
    public float actualGroundTopSpeedMultiplier {
        get {
            return useSpeed ? speedGroundTopSpeedMultiplier : 1;
        }
    }

    public bool useBrakes;
    public float brakesBrakeTorqueMultiplier;
    public float actualBrakeTorqueMultiplier {
        get {
            return useBrakes ? brakesBrakeTorqueMultiplier : 1;
        }
    }

    void Awake() {
        PlayerData.Instance.selectedBoostersChangedEvent += HandleselectedBoostersChangedEvent;
    }

    void OnDestroy() {
        PlayerData.Instance.selectedBoostersChangedEvent -= HandleselectedBoostersChangedEvent;
    }

	private void SetGearBoostClass()
	{
		BBProduct availableProduct = ProductManager.Instance.GetProduct(PlayerData.OwnUser.CurrentFender);
		// The boost class acts as a percentage of the ground top speed: class 20 with
		// groundTopSpeed 30 gives 6.
		_actualSideForceGear = (ProductManager.Instance.GetBoostClass(availableProduct) / 100f) * PlayerBirdScript.Instance.groundTopSpeed;
	}

	private void GearChanged()
	{
		SetGearBoostClass();
	}

    /// <summary>
    /// Sets five switches from the list, turning off any booster not listed; useBrakes keeps its
    /// current value.
    /// </summary>
    private void HandleselectedBoostersChangedEvent() {
        List<string> boosters = PlayerData.Instance.GetSelectedBoosters();
        this.useExtraBalloon = boosters.Contains("booster_helium");
        this.useItemMagnet = boosters.Contains("booster_magnet");
        this.useSprings = boosters.Contains("booster_springs");
        this.useAcceleration = boosters.Contains("booster_acceleration");
        this.useSpeed = boosters.Contains("booster_speed");
    }

    #region debug - in game event
    /// <summary>
    /// Only turns a switch on; unknown names are ignored, and useBrakes cannot be set here.
    /// </summary>
    public void EnableBooster(string boosterType) {
        switch (boosterType) {
            case "booster_helium":
                this.useExtraBalloon = true;
                break;
            case "booster_magnet":
                this.useItemMagnet = true;
                break;
            case "booster_springs":
                this.useSprings = true;
                break;
            case "booster_acceleration":
                this.useAcceleration = true;
                break;
            case "booster_speed":
                this.useSpeed = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike the change handler, this also clears useBrakes.
    /// </summary>
    public void DisableAllBoosters() {
        this.useExtraBalloon = false;
        this.useItemMagnet = false;
        this.useSprings = false;
        this.useAcceleration = false;
        this.useSpeed = false;
        this.useBrakes = false;
    }
    #endregion
}
