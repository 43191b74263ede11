/*
 * Plays a timed chest-opening sequence that reveals a treasure model, then fades in text about the
 * treasure or about the player's progress toward it. RevealTreasure resets the labels and the
 * container, picks the chest material and starts a coroutine. The coroutine builds the model,
 * waits through each configured delay in turn to play the popup, lid, lightbeam, particle and
 * treasure animations, then runs AnimateTexts and finally arms a click on the background. The
 * first click after that sends "TreasureCollected" up the hierarchy, and destroying the object
 * fades out the looping chest sound.
 */
using System.Collections;
using UnityEngine;

public class TreasureRevealChest : MonoBehaviour
{
	public GameObject treasureContainer;

	public GameObject background;

	public float ChestPopupAnimationDelay;

	public Animation ChestPopupAnimation;

	public float ChestLidAnimationDelay;

	public Animation ChestLidAnimation;

	public Animation LightbeamAnimation;

	public float LightbeamSparklesDelay;

	public ParticleSystem GoldenGlow;

	public ParticleSystem Starburst;

	public ParticleSystem LightbeamSparkles;

	public float TreasureRevealDelay;

	public Animation TreasureAnimation;

	public MeshRenderer chestMeshes;

	public Material starMesh;

	public Material diamondMesh;

	public float AllowDispelDelay;

	public UILabel TreasureTitle;

	public UILabel FragmentTitle;

	public UILabel TreasureName;

	public UILabel TreasureDescription;

	public UILabel TreasurePieceNumber;

	public float TextFadeInTime;

	public float TitleFadeInDelay;

	public float NameFadeInDelay;

	public float DescFadeInDelay;

	private PlaySoundResult loopingSound;

	public void RevealTreasure(Fragment aFragment, GameObject aBackground, bool aIsDiamondChest)
	{
		// Stored so AllowDispel and SendHideMessage subscribe to and unsubscribe from this same
		// object.
		background = aBackground;
		// Title parents, name and description stay hidden until AnimateTexts shows and fades the
		// ones that apply.
		TreasureTitle.transform.parent.gameObject.SetActive(false);
		FragmentTitle.transform.parent.gameObject.SetActive(false);
		TreasureName.gameObject.SetActive(false);
		TreasureDescription.gameObject.SetActive(false);
		// Clears any earlier model before the coroutine parents a new one to this container.
		BBMisc.DestroyAndInactivateChildren(treasureContainer.transform);
		if (aIsDiamondChest)
		{
			chestMeshes.material = diamondMesh;
		}
		else
		{
			chestMeshes.material = starMesh;
		}
		// Returns at once; the sequence plays over the following frames.
		StartCoroutine(RevealTreasureCoroutine(aFragment));
	}

	private IEnumerator RevealTreasureCoroutine(Fragment aFragment)
	{
		loopingSound = MasterAudio.PlaySound(Sounds.TreasureSounds.ChestLoop);
		Treasure aTreasure = aFragment.ParentTreasure;
		LORNEREX.Debug.Log("Reveal treasure " + aTreasure.treasureID, LORNEREX.Debug.cat.General);
		// The prefab path comes from the graphic DB entry for the treasure ID, not for the
		// fragment.
		GameObject treasureModel = Object.Instantiate(Resources.Load(ProductGraphicDB.Instance.Get(aTreasure.treasureID).PrefabNameWithPath)) as GameObject;
		treasureModel.transform.localScale = Vector3.one;
		treasureModel.SetParent(treasureContainer);
		// One flag per fragment in the treasure's order. A piece shows when the player owns
		// it.
		bool[] visiblePieces = new bool[aTreasure.fragments.Count];
		int p = 0;
		while (p < aTreasure.fragments.Count)
		{
			visiblePieces[p] = PlayerData.OwnUser.HasProduct(aTreasure.fragments[p]);
			p++;
		}
		// Each flag matches the fragment at the same index in treasure.fragments.
		treasureModel.GetComponent<TreasurePrefabController>().Init(visiblePieces, false);
		// The delays add up, because each one starts after the previous one ends: a popup delay of
		// 0.5 and a lid delay of 1 play the lid at 1.5 s.
		yield return new WaitForSeconds(ChestPopupAnimationDelay);
		ChestPopupAnimation.Play();
		yield return new WaitForSeconds(ChestLidAnimationDelay);
		ChestLidAnimation.Play();
		LightbeamAnimation.Play();
		yield return new WaitForSeconds(LightbeamSparklesDelay);
		GoldenGlow.Play();
		Starburst.Play();
		LightbeamSparkles.Play();
		yield return new WaitForSeconds(TreasureRevealDelay);
		TreasureAnimation.Play();
		MasterAudio.PlaySound(Sounds.TreasureSounds.ChestOpen);
		// The text fade delays are counted from this point.
		AnimateTexts(aFragment);
		// Clicks on the background do nothing until this delay has passed.
		yield return new WaitForSeconds(AllowDispelDelay);
		AllowDispel();
	}

	/// <summary>
	/// Picks labels from whether the player owns the whole treasure ID. With it, TreasureTitle, the
	/// name and the description fade in. Without it, FragmentTitle, an empty name and a progress
	/// line fade in. Each label is set to alpha 0 and then tweened to 1 over TextFadeInTime after
	/// its own delay.
	/// </summary>
	private void AnimateTexts(Fragment aFragment)
	{
		Treasure treasure = aFragment.ParentTreasure;
		UILabel animated = FragmentTitle;
		bool hasTreasure = PlayerData.OwnUser.HasProduct(treasure.treasureID);
		TreasurePieceNumber.gameObject.SetActive(!hasTreasure);
		TreasureDescription.gameObject.SetActive(hasTreasure);
		if (hasTreasure)
		{
			animated = TreasureTitle;
			TreasureName.text = treasure.name;
			TreasureDescription.text = treasure.description;
		}
		else
		{
			TreasureName.text = string.Empty;
			int playerPieces = 0;
			foreach (string piece in treasure.fragments)
			{
				if (PlayerData.OwnUser.HasProduct(piece))
				{
					playerPieces++;
				}
			}
			// Owning 3 of 5 fragments gives "3 of 5 pieces of <name> collected".
			TreasurePieceNumber.text = playerPieces + " of " + treasure.fragments.Count + " pieces of " + treasure.name + " collected";
		}
		animated.transform.parent.gameObject.SetActive(true);
		// Starting from 0 makes the tween fade in from invisible, whatever alpha the label had
		// before.
		animated.alpha = 0f;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(animated.gameObject, TextFadeInTime, 1f);
		tweenAlpha.delay = TitleFadeInDelay;
		TreasureName.gameObject.SetActive(true);
		TreasureName.alpha = 0f;
		TweenAlpha tweenAlpha2 = TweenAlpha.Begin(TreasureName.gameObject, TextFadeInTime, 1f);
		tweenAlpha2.delay = NameFadeInDelay;
		UILabel subTextLabel = TreasurePieceNumber;
		if (hasTreasure)
		{
			subTextLabel = TreasureDescription;
		}
		subTextLabel.gameObject.SetActive(true);
		subTextLabel.alpha = 0f;
		TweenAlpha tweenAlpha3 = TweenAlpha.Begin(subTextLabel.gameObject, TextFadeInTime, 1f);
		tweenAlpha3.delay = DescFadeInDelay;
	}

	private void AllowDispel()
	{
		// Only the click handler is added here; SendHideMessage removes it again.
		UIEventListener.Get(background).onClick += SendHideMessage;
	}

	private void SendHideMessage(GameObject go)
	{
		// Unsubscribes first, so later clicks don't send the message again.
		UIEventListener.Get(background).onClick -= SendHideMessage;
		LORNEREX.Debug.LogDebug("!!!Send hide message", LORNEREX.Debug.cat.General);
		SendMessageUpwards("TreasureCollected");
	}

	/// <summary>
	/// Stops the loop started at the beginning of the coroutine if the chest is removed
	/// mid-sequence.
	/// </summary>
	private void OnDestroy()
	{
		MasterAudio.FadeOutAllOfSound(Sounds.TreasureSounds.ChestLoop);
	}
}
