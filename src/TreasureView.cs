/*
 * Builds the treasure screen. Init gathers two worlds by title and lays out, in a scroll
 * container, a reward row per world and a row per collection. It then starts a coroutine that
 * draws every collection's thumbnails, one per frame, through renderTextureCamera, and fades the
 * screen in when all are drawn. ShowTreasureModel opens the detailed view for a treasure, and
 * OnClose returns to level selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureView : MonoBehaviour
{
	public Camera renderTextureCamera;
	public GameObject BootstrapPrefab;
	public Transform scrollContainer;
	public GameObject collectionPrefab;
	public GameObject collectionRewardInfoPrefab;

	/// <summary>
	/// Filled in layout order by InitScrollArea and walked in the same order by RenderTreasures.
	/// </summary>
	List<TreasureCollection> _collectionUIList;
	
	public TreasureUIInfo detailedView; 
	
	public int WorldCollectionCellHeight;

	public int CollectionCellHeight;


	void Awake()
	{

	}

	void Start ()
	{
		Init();
	}

	public void Init()
	{
		List<World> allWorlds = new List<World>();

		//this only adds the chests from those worlds to the Treasure View, but does not do chest cleanup upon updating
		allWorlds.Add(WorldData.Instance.GetWorldByTitle("Egypt"));
		allWorlds.Add(WorldData.Instance.GetWorldByTitle("Ireland"));

		InitScrollArea(allWorlds);

		// Must follow InitScrollArea, since the coroutine iterates the list it builds.
		StartCoroutine(RenderTreasures());
	}

	void InitScrollArea(List<World> aWorlds)
	{
		BBMisc.DestroyAndInactivateChildren(scrollContainer.transform);

		_collectionUIList = new List<TreasureCollection>();

		// Rows stack downward. For example, with WorldCollectionCellHeight 200 and
		// CollectionCellHeight 150, a world with two collections puts its reward row at 0 and its
		// collections at -200 and -350, and the next world starts at -500.
		float cellPositionY = 0f;

		foreach(World world in aWorlds)
		{
			IList<Collection> collections = world.Collections;

			bool isWorldCompleted = false;

			// Coin total from every collection's rewards in this world, shown on the world row.
			int worldGoldSum = 0;

			foreach (Collection collection in collections)
			{
				isWorldCompleted = isWorldCompleted || collection.IsComplete;

				CollectionRewardsComposite composite = new CollectionRewardsComposite(collection.Rewards);
				worldGoldSum += composite.Coins;
			}

			isWorldCompleted = true;

			if (isWorldCompleted)
			{
				GameObject worldInfo =  Instantiate(collectionRewardInfoPrefab) as GameObject;
				// Expects at least two collections per world; indices 0 and 1 become the two tier
				// checkmarks.
				worldInfo.GetComponent<TreasureCollectionRewardInfo>().Init(world.Title, world.Collections[0].IsComplete, world.Collections[1].IsComplete, worldGoldSum);

				worldInfo.transform.SetParent(scrollContainer.transform);
				worldInfo.transform.localScale = Vector3.one;
				worldInfo.transform.localPosition = new Vector3(collectionRewardInfoPrefab.transform.localPosition.x, cellPositionY, 0f);
				BoxCollider bco = worldInfo.GetComponentInChildren<BoxCollider>();

				cellPositionY -= WorldCollectionCellHeight;
			}

			// Counts collections in order. 0 is titled Common, 1 Legendary, and later ones keep
			// Common; TreasureCollection.Init maps the number to a header.
			int tier = 0;
			foreach (Collection collection in collections)
			{
				GameObject newInstance =  Instantiate(collectionPrefab) as GameObject;
				string title = "Common";
				
				if (tier == 1)
				{
					title = "Legendary";
				}

				if (!isWorldCompleted)
				{
					title = world.Title + " - " + title;
				}

				newInstance.GetComponent<TreasureCollection>().Init(tier, collection, title, world.Title);

				newInstance.transform.SetParent(scrollContainer.transform);
				newInstance.transform.localScale = Vector3.one;

				_collectionUIList.Add(newInstance.GetComponent<TreasureCollection>());

				BoxCollider bc = newInstance.GetComponentInChildren<BoxCollider>();

				newInstance.transform.localPosition = new Vector3(collectionPrefab.transform.localPosition.x, cellPositionY, 0f);
				
				cellPositionY -= CollectionCellHeight;
				tier++;
			}
		}
	}
	
	IEnumerator RenderTreasures()
	{
		foreach(TreasureCollection collection in _collectionUIList)
		{
			// Each RenderTreasure call removes one entry, so this takes one frame per queued
			// treasure.
			while(collection.HasMoreTreasuresToRender)
			{
				// Each snapshot is taken at the end of a frame, one per frame.
				yield return new WaitForEndOfFrame();
				collection.RenderTreasure(renderTextureCamera);
			}

		}
		FadeBlack.Instance.fadeIn(0.5f);
	}
	
	public void ShowTreasureModel(Treasure aTreasure)
	{
		detailedView.gameObject.SetActive(true);
		detailedView.Show(aTreasure);
	}
	
	public void OnClose()
	{
		MasterGUIController.Instance.ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.TreasureView);
	}
}
