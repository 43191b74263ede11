/*
 * Level-map node for a star gate. It finds its gate from gateIndex, spawns bottom and platform
 * visuals, and shows the stars still needed or "Reach gate". When the player's gate data is
 * unlocked but the unlock has not been seen, it asks to perform an event. PerformEvent then
 * scatters the lock, doors and sign with physics and fades, records the unlock as seen and unlocks
 * the surrounding levels in a stagger. On later loads an already-seen unlock just hides those
 * sprites, and a click sends "GateClicked" up the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILevelMapGate : UILevelMapNodeBase
{
	public Transform bottomPrefab;

	public Transform platformPrefab;

	public int gateIndex = -1;

	public UILabel labelTime;

	public GameObject starContainer;

	public UILabel labelStars;

	public GameObject starIcon;

	protected Transform bottomInstance;

	protected Transform platformInstance;

	protected UILevelMapWorld levelMapWorld;

	protected World world;

	protected Level level;

	protected PlayerGateData playerGateData;

	public Transform spriteLock;

	public Transform spriteDoorLeft;

	public Transform spriteDoorRight;

	public Transform spriteSign;

	public Stargate gate { get; private set; }

	public override void Start()
	{
		base.Start();
		levelMapWorld = NGUITools.FindInParents<UILevelMapWorld>(base.gameObject);
		world = WorldData.Instance.GetWorld(levelMapWorld.worldIndex);
		// The methods below do no gate work while this is null.
		gate = LevelData.Instance.GetGateByIndex(gateIndex);
		SetupSprites();
		UpdateData();
		EventDelegate.Add(GetComponent<UIWobbleButton>().onClickUpAnimationStarted, OnWobbleButtonClick);
	}

	public override void Update()
	{
		base.Update();
		UpdateDataDynamic();
	}

	/// <summary>
	/// Returns Time.time while an unlock animation is pending and -1 otherwise.
	/// </summary>
	public override float WantsToPerformEvent()
	{
		if (ShouldShowUnlocking())
		{
			return Time.time;
		}
		return -1f;
	}

	private PlayerGateData GetPlayerGateData()
	{
		// Re-read on every call, so the cached field always holds the latest lookup.
		playerGateData = PlayerData.Instance.GetGateData(gate.ID);
		return playerGateData;
	}

	private bool ShouldShowUnlocking()
	{
		if (gate == null)
		{
			return false;
		}
		PlayerGateData gateData = GetPlayerGateData();
		if (!gateData.isLocked() && !gateData.hasSeenUnlock)
		{
			return true;
		}
		return false;
	}

	public override void PerformEvent()
	{
		if (gate != null)
		{
			PlayerGateData gateData = GetPlayerGateData();
			LORNEREX.Debug.LogDebug("locked " + gateData.isLocked() + ", seen " + gateData.hasSeenUnlock, LORNEREX.Debug.cat.General);
			if (!gateData.isLocked() && !gateData.hasSeenUnlock)
			{
				ExplodeToUnlockedState(false);
				PlayerData.Instance.SetPlayerHasSeenGateUnlock(gate.ID);
				IList<Level> unlockableLevels = gate.LevelsBefore;
				// The unlock list is the levels before the gate plus the first level after it.
				unlockableLevels.Add(gate.LevelsAfter[0]);
				UILevelMapManager levelMapManager = NGUITools.FindInParents<UILevelMapManager>(base.gameObject);
				for (int i = 0; i < unlockableLevels.Count; i++)
				{
					Level lvl = unlockableLevels[i];
					// Staggered 0.1 s apart: with three levels before the gate, the delays are 0,
					// 0.1 and 0.2, then 0.3 for the level after it.
					levelMapManager.UnlockLevel(lvl, (float)i * 0.1f);
				}
			}
		}
	}

	/// <summary>
	/// With justHide true, the sprites are only deactivated; this is the path for an unlock already
	/// seen. Otherwise each sprite is scattered and the star container fades out over 1 s.
	/// </summary>
	private void ExplodeToUnlockedState(bool justHide)
	{
		if (justHide)
		{
			spriteLock.gameObject.SetActive(false);
			spriteDoorLeft.gameObject.SetActive(false);
			spriteDoorRight.gameObject.SetActive(false);
			spriteSign.gameObject.SetActive(false);
			return;
		}
		ExplodeItem(spriteLock, 1f);
		ExplodeItem(spriteDoorLeft, 1f);
		ExplodeItem(spriteDoorRight, 1f);
		ExplodeItem(spriteSign, 0.2f);
		if (!starContainer.activeSelf)
		{
			starContainer.SetActive(true);
		}
		TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(starContainer, 1f);
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
	}

	/// <summary>
	/// The velocity is up plus a random offset with its x halved, scaled by relativeVelocity, so
	/// the sign at 0.2 drifts much slower. Gravity is off, and a constant downward force of 2 with
	/// drag 2 pulls the item down while it fades over 1 s.
	/// </summary>
	private void ExplodeItem(Transform item, float relativeVelocity)
	{
		Rigidbody rigidbody = item.gameObject.AddComponent<Rigidbody>();
		Vector3 insideUnitSphere = Random.insideUnitSphere;
		insideUnitSphere.x *= 0.5f;
		rigidbody.mass = 1f;
		rigidbody.velocity = (Vector3.up + insideUnitSphere) * relativeVelocity;
		rigidbody.angularVelocity = Random.onUnitSphere;
		rigidbody.drag = 2f;
		rigidbody.angularDrag = 1f;
		rigidbody.useGravity = false;
		ConstantForce constantForce = item.gameObject.AddComponent<ConstantForce>();
		constantForce.force = Vector3.up * -2f;
		TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(item.gameObject, 1f);
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
	}

	private void SetupSprites()
	{
		// Spawned only if missing; DontSave keeps these instances out of saved scenes.
		if (bottomInstance == null)
		{
			bottomInstance = Object.Instantiate(bottomPrefab) as Transform;
			bottomInstance.gameObject.hideFlags = HideFlags.DontSave;
			bottomInstance.parent = base.transform;
			bottomInstance.localPosition = Vector3.zero;
			bottomInstance.localScale = Vector3.one;
		}
		if (platformInstance == null)
		{
			Transform prefab = platformPrefab;
			platformInstance = Object.Instantiate(prefab) as Transform;
			platformInstance.gameObject.hideFlags = HideFlags.DontSave;
			platformInstance.parent = base.transform;
			platformInstance.localPosition = Vector3.zero;
			platformInstance.localScale = Vector3.one;
		}
	}

	public override void UpdateData()
	{
		if (gate == null)
		{
			return;
		}
		PlayerGateData gateData = GetPlayerGateData();
		// Here the locked field is read, while the event checks call isLocked().
		if (!gateData.locked && gateData.hasSeenUnlock)
		{
			ExplodeToUnlockedState(true);
			starContainer.SetActive(false);
		}
		else if (gateData.unlockTimerActivated.HasValue)
		{
			UpdateDataDynamic();
		}
		else
		{
			labelTime.text = string.Empty;
		}
		// Sums stars over every level index from the world's first up to the highest before-gate
		// index, inclusive. For levels 10–14 and StarsToUnlock 30 with 22 stars, the label reads
		// "Get 8".
		int playerStars = 0;
		IList<Level> beforeLevels = gate.LevelsBefore;
		int lastBeforeLevel = 0;
		bool allBeforeLevelsUnlocked = true;
		foreach (Level lvl in beforeLevels)
		{
			lastBeforeLevel = Mathf.Max(lastBeforeLevel, lvl.Index);
			// Stays true only while PlayerData reports every before-level as locked; with no
			// before-levels it stays true and lastBeforeLevel stays 0.
			allBeforeLevelsUnlocked = allBeforeLevelsUnlocked && PlayerData.Instance.IsLocked(lvl.ID);
		}
		for (int lvlIndex = world.FirstLevelIndex; lvlIndex <= lastBeforeLevel; lvlIndex++)
		{
			Level lvl2 = LevelData.Instance.GetLevelByIndex(lvlIndex);
			playerStars += PlayerData.Instance.GetStarCount(lvl2.ID);
		}
		int remainingStars = gate.StarsToUnlock - playerStars;
		if (remainingStars > 0)
		{
			labelStars.text = "Get " + remainingStars;
		}
		else
		{
			labelStars.text = "Reach gate";
			// Nothing in this class turns the icon back on.
			starIcon.SetActive(false);
		}
		// The star display and the collider are on only when some before-level is not reported
		// locked and the gate data is locked.
		starContainer.SetActive(!allBeforeLevelsUnlocked && gateData.locked);
		if (!allBeforeLevelsUnlocked && gateData.locked)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void UpdateDataDynamic()
	{
	}

	public void OnWobbleButtonClick()
	{
		SendMessageUpwards("GateClicked");
	}
}
