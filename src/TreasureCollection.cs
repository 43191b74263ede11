/*
 * Drives one collection cell in the treasure list. Init picks the tier header, the completion
 * check and the coin reward. It then pairs up to four slot textures with the collection's
 * treasures. Each pair goes into a render queue, which RenderTreasure drains one entry per call by
 * drawing the treasure prefab through a camera into its slot. Each pair also goes into a
 * slot-to-pair dictionary, which click handling uses to send the chosen treasure upwards. Init
 * must run before HasMoreTreasuresToRender or RenderTreasure, since both read the queue it
 * creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureCollection : MonoBehaviour
{
	public GameObject tier1Header;
	public GameObject tier2Header;
	public GameObject tier3Header;

	public GameObject worldIcons;
	public UILabel coinReward;

	public GameObject notAwardedUI;
	public GameObject awardedUI;

	public UITexture slot1;
	public UITexture slot2;
	public UITexture slot3;
	public UITexture slot4;

	/// <summary>
	/// Pairs still waiting to be drawn. RenderTreasure takes from the front and removes each pair
	/// after its attempt.
	/// </summary>
	private List<TreasureSlotPair> _treasuresToRender;
	/// <summary>
	/// Keyed by each slot's GameObject, because the click handler only receives the clicked object.
	/// Rendering does not empty it.
	/// </summary>
	private Dictionary<GameObject, TreasureSlotPair> _treasures;

	void Start ()
	{
	}

	void OnDestroy ()
	{
		if(_treasuresToRender != null)
		{
			foreach(TreasureSlotPair p in _treasuresToRender)
			{
				UIEventListener.Get(p.Slot.gameObject).onClick -= ShowDetailedTreasure;
			}
		}
	}

	void ShowDetailedTreasure(GameObject go)
	{
		// Every slot subscribed in Init has an entry under the same GameObject.
		TreasureSlotPair p = _treasures[go];
		// SendMessageUpwards invokes ShowTreasureModel on this object and its ancestors;
		// TreasureView defines such a method, which opens the detailed view.
		SendMessageUpwards("ShowTreasureModel", p.Treasure);
	}

	public void Init(int aTier, Collection aCollection, string aTitle, string aWorld)
	{
		bool isCollectionComplete = aCollection.IsComplete;

		// Tier 0 uses tier1Header, tier 2 uses tier2Header and tier 1 uses tier3Header. Any other
		// tier keeps tier1Header for coloring, while the SetActive calls below hide every header.
		GameObject goToColor = tier1Header;
		if (aTier == 2)
			goToColor = tier2Header;
		else if (aTier == 1)
			goToColor = tier3Header;
		
		tier1Header.SetActive(aTier == 0);
		tier2Header.SetActive(aTier == 2);
		tier3Header.SetActive(aTier == 1);

		// The header needs children at Checkbox/Done and Label, or Find returns null and this line
		// throws.
		goToColor.transform.Find("Checkbox/Done").gameObject.SetActive(isCollectionComplete);
		goToColor.transform.Find("Label").GetComponent<UILabel>().text = aTitle; 

		notAwardedUI.SetActive(!isCollectionComplete);
		awardedUI.SetActive(isCollectionComplete);

		// aWorld names a child of worldIcons; only that icon is switched on, and others are left
		// as they are.
		worldIcons.transform.Find(aWorld).gameObject.SetActive(true);

		// The coin total is shown only while the collection is incomplete. It is read from a
		// CollectionRewardsComposite built over the reward list.
		if (!isCollectionComplete)
		{
			CollectionRewardsComposite composite = new CollectionRewardsComposite(aCollection.Rewards);
			coinReward.text = composite.Coins.ToString();
		}

		// Cleared so that slots with no owned fragment, or with no treasure, show no name;
		// RenderTreasure writes the name later.
		slot1.GetComponentInChildren<UILabel>().text = String.Empty;
		slot2.GetComponentInChildren<UILabel>().text = String.Empty;
		slot3.GetComponentInChildren<UILabel>().text = String.Empty;
		slot4.GetComponentInChildren<UILabel>().text = String.Empty;

		_treasuresToRender = new List<TreasureSlotPair>();

		// Only counts of 4 and 1 are laid out. Any other count leaves the queue empty, so nothing
		// is drawn and no slot is clickable.
		if (aCollection.Treasures.Count == 4) // Common
		{
			_treasuresToRender.Add(new TreasureSlotPair(slot1, aCollection.Treasures[0]));
			_treasuresToRender.Add(new TreasureSlotPair(slot2, aCollection.Treasures[1]));
			_treasuresToRender.Add(new TreasureSlotPair(slot3, aCollection.Treasures[2]));
			_treasuresToRender.Add(new TreasureSlotPair(slot4, aCollection.Treasures[3]));
		}
		else if (aCollection.Treasures.Count == 1) // Legendary
		{
			_treasuresToRender.Add(new TreasureSlotPair(slot1, aCollection.Treasures[0]));
		}

		//Slot->TreasureSlotPair direct lookup hashmap init
		_treasures = new Dictionary<GameObject, TreasureSlotPair>();
		foreach (TreasureSlotPair pair in _treasuresToRender)
		{
			_treasures.Add(pair.Slot.gameObject, pair);
			// Clicks on a registered slot reach ShowDetailedTreasure with the slot's GameObject.
			UIEventListener.Get(pair.Slot.gameObject).onClick += ShowDetailedTreasure;
		}
	}

	public bool HasMoreTreasuresToRender 
	{
		// Before Init the list is null and this throws.
		get { return _treasuresToRender.Count > 0; }
	}

	public void RenderTreasure(Camera aRenderCamera)
	{
		if(_treasuresToRender.Count > 0)
		{
			// Always the front pair, so treasures are drawn in slot order: slot1, then slot2,
			// slot3, slot4.
			TreasureSlotPair pair = _treasuresToRender[0];
			Treasure treasure = pair.Treasure;
			UITexture slot = pair.Slot;

			LORNEREX.Debug.LogDebug("Render treasure: " + ProductGraphicDB.Instance.Get(treasure.treasureID).PrefabNameWithPath, LORNEREX.Debug.cat.GUI);
			// The prefab path comes from the graphic database entry for the treasure ID. The as
			// cast yields null if the instance is not a GameObject, and the pair is then dropped
			// without a picture.
			GameObject aGameObject = Instantiate(Resources.Load(ProductGraphicDB.Instance.Get(treasure.treasureID).PrefabNameWithPath)) as GameObject;
			
			if (aGameObject != null)
			{
				// Silhouette mode gives owned fragments the normal material and unowned ones the
				// black material.
				aGameObject.GetComponent<TreasurePrefabController>().Init(pair.ChildrenParts, true);

				//fit to viewport (close-up)
				ScaleGameObjectToCamera(aRenderCamera, aGameObject);
				
				//render treasure
				aGameObject.GetComponent<TreasurePrefabController>().Create2D(aRenderCamera, slot);

				if (pair.HasChildrenParts)
				{
					// The name is revealed only once the player owns at least one fragment.
					slot.GetComponentInChildren<UILabel>().text = treasure.name;
				}

				// The instance only serves the snapshot, which now lives in the slot texture.
				Destroy(aGameObject);
			}

			// Removed whether or not an object was created, so each call shortens the queue by one
			// and HasMoreTreasuresToRender eventually turns false.
			_treasuresToRender.Remove(pair);
		}
	}

	/// <summary>
	/// Scales the model to fill the camera view at its distance. The factor is length /
	/// max(bx, by), then 0.95. For example, with length 2 and bounds 4×2, that gives
	/// 2/4 = 0.5, so the scale becomes 0.475.
	/// </summary>
	private void ScaleGameObjectToCamera(Camera aRenderCamera, GameObject aGameObject)
	{
		// Distance is measured to the pivot, and the viewport corners are projected at that depth.
		float distanceToCamera = Vector3.Distance(aRenderCamera.transform.position, aGameObject.transform.position);
		
		// Starting as a zero-size box at the pivot, the bounds include the pivot as well as every
		// child renderer.
		Bounds bounds = new Bounds(aGameObject.transform.position, Vector3.zero);
		foreach (Renderer renderer in aGameObject.GetComponentsInChildren<Renderer>())
		{
			bounds.Encapsulate(renderer.bounds);
		}
		
		Vector3 min = new Vector3();
		Vector3 max = new Vector3();
		min.Set(0, 0, distanceToCamera);
		min = aRenderCamera.ViewportToWorldPoint(min);
		max.Set(1, 1, distanceToCamera);
		max = aRenderCamera.ViewportToWorldPoint(max);
		// The larger of the visible world width and height at that depth is fitted against the
		// model's larger side.
		float length = Mathf.Max(max.x - min.x, max.y - min.y);
		
		float requiredScalingFactor = length / Mathf.Max(bounds.size.x, bounds.size.y);
		requiredScalingFactor *= 0.95f; // add a bit added padding
		// Multiplies the existing localScale, so the prefab's own proportions are kept.
		aGameObject.transform.localScale *= requiredScalingFactor;
	}

	/// <summary>
	/// Binds one slot texture to one treasure and records which of its fragments the local player
	/// owns at construction.
	/// </summary>
	private class TreasureSlotPair
	{
		private UITexture _slot;
		private Treasure _treasure;
		private bool[] _childrenParts;
		private bool _hasChildrenParts;

		public TreasureSlotPair(UITexture aSlot, Treasure aTreasure)
		{
			_slot = aSlot;
			_treasure = aTreasure;
			// One flag per fragment, in fragment order, matching TreasurePrefabController's
			// children by index.
			_childrenParts = new bool[aTreasure.fragments.Count];

			//check which children we have
			for (int i = 0; i < aTreasure.fragments.Count; i++)
			{
				_childrenParts[i] = PlayerData.OwnUser.HasProduct(aTreasure.fragments[i]);
			}

			//check if we have at least one treasure child
			foreach (bool b in _childrenParts)
			{
				// An OR over all flags; zero fragments leave it false.
				_hasChildrenParts = _hasChildrenParts || b;
			}
		}

		public UITexture Slot 
		{
			get { return _slot; }
		}

		public Treasure Treasure 
		{
			get { return _treasure; }
		}

		public bool[] ChildrenParts 
		{
			get { return _childrenParts; }
		}

		public bool HasChildrenParts 
		{
			get { return _hasChildrenParts; }
		}
	}
}
