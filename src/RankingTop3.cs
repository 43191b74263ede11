using UnityEngine;

/// <summary>
/// Podium for the three best entries of world 1. Needs at least three entries; with fewer the
/// object deactivates itself and stays hidden.
/// </summary>
public class RankingTop3 : MonoBehaviour {
	public GameObject pos1, pos2, pos3;
	public Texture goldTexture, silverTexture, bronzeTexture;
	private bool hasTop3 = false;

	private static RankingTop3 _instance;
	public static RankingTop3 Instance {get {return _instance;}}

	// Setting static ref. Done in Awake() to catch early calls.
	// Parent objects Awakes happens before, and any Starts() late.
	public void Awake() { _instance = this;  }

	/// <summary>
	/// Subscribes here and unsubscribes in OnDestroy, so the handler lives as long as the object,
	/// including while it is inactive.
	/// </summary>
	void Start () {
		PlayerData.ScoresUpdatedEvent += HandleScoresUpdatedEvent;
		Refresh();
	}

	/// <summary>
	/// When our score is updated in the database, refresh Top-3 and show.
	/// </summary>
	private void HandleScoresUpdatedEvent ()
	{
		LORNEREX.Debug.LogDebug("Got updated scores. Refreshing Top-3.", LORNEREX.Debug.cat.GUI, gameObject);
		Refresh();
		// Refresh may have deactivated the object if fewer than three entries exist; only then is
		// showing skipped.
		if (hasTop3)
		{
			ShowSelf();
		}
	}

	void Refresh() {
		var medalTable = MedalTable.getWorldTopList(WorldData.Instance.GetWorld(1));
		// Fewer than three entries would index past the list below, so bail out first.
		if (medalTable.Count < 3) {
			hasTop3 = false;
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		hasTop3 = true;
		
		// Pull up then start dropdown
		BBMisc.SetAnimationToFirstFrame(GetComponent<Animation>().animation);

		// Child names "Name", "Score" and the medal object must exist under each position or
		// FindChild returns null and this throws.
		pos1.transform.FindChild("Name").GetComponent<UILabel>().text = BBMisc.getCleanedUpNickname(medalTable[0].User.name);
		pos1.transform.FindChild("Score").GetComponent<UILabel>().text = medalTable[0].XP.ToString();
		pos1.transform.FindChild("leaderbirdmedal_generic_pf").GetComponent<Renderer>().material.mainTexture = goldTexture;

		pos2.transform.FindChild("Name").GetComponent<UILabel>().text = BBMisc.getCleanedUpNickname(medalTable[1].User.name);
		pos2.transform.FindChild("Score").GetComponent<UILabel>().text = medalTable[1].XP.ToString();
		pos2.transform.FindChild("leaderbirdmedal_generic_pf").GetComponent<Renderer>().material.mainTexture = silverTexture;

		pos3.transform.FindChild("Name").GetComponent<UILabel>().text = BBMisc.getCleanedUpNickname(medalTable[2].User.name);
		pos3.transform.FindChild("Score").GetComponent<UILabel>().text = medalTable[2].XP.ToString();
		pos3.transform.FindChild("leaderbirdmedal_generic_pf").GetComponent<Renderer>().material.mainTexture = bronzeTexture;
	}

	public void ShowSelf() {
		if (!hasTop3) {
			LORNEREX.Debug.LogWarning("We don't have Top-3. Not showing myself!", LORNEREX.Debug.cat.General, null);
			return;
		}
		LORNEREX.Debug.LogDebug("Showing Top-3", LORNEREX.Debug.cat.GUI, gameObject);
		gameObject.SetActive(true);
		StopAllCoroutines();

		// Pull up then start dropdown
		BBMisc.SetAnimationToFirstFrame(GetComponent<Animation>().animation);
		// Resetting to the first frame before playing forwards makes the drop start from the top
		// even if a previous hide left it mid-way.
		BBMisc.PlayAnimationForwards(GetComponent<Animation>().animation);
		// Enable wobble after animation is done
		StartCoroutine(EnableWobble(GetComponent<Animation>().animation.clip.length));
	}

	public void HideSelf() {
		// Already hidden; starting the reverse animation and disable coroutine again would be
		// redundant.
		if (!gameObject.activeSelf) {
			return;
		}
		LORNEREX.Debug.LogDebug("Hiding Top-3", LORNEREX.Debug.cat.GUI, gameObject);
		// Start fall off then pull up
		BBMisc.PlayAnimationBackwards(GetComponent<Animation>().animation);
		// Deactivation waits one clip length so the fall-off animation can finish; deactivating
		// is stopped by a later ShowSelf, so that ShowSelf is not overridden by this one.
		StartCoroutine(WaitAndDisable(GetComponent<Animation>().animation.clip.length));
	}
	System.Collections.IEnumerator WaitAndDisable(float wait) {
		yield return new WaitForSeconds(wait);
		pos1.GetComponent<WobbleByTime>().enabled = false;
		pos2.GetComponent<WobbleByTime>().enabled = false;
		pos3.GetComponent<WobbleByTime>().enabled = false;
		gameObject.SetActive(false);
	}
	System.Collections.IEnumerator EnableWobble(float wait) {
		yield return new WaitForSeconds(wait);
		pos1.GetComponent<WobbleByTime>().enabled = true;
		pos2.GetComponent<WobbleByTime>().enabled = true;
		pos3.GetComponent<WobbleByTime>().enabled = true;
	}

	public void OnDestroy ()
	{
		PlayerData.ScoresUpdatedEvent -= HandleScoresUpdatedEvent;
		_instance = null;
	}
}
