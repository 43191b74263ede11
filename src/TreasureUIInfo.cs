/*
 * Shows one treasure in a detail panel. Show instantiates the treasure prefab into container,
 * colors its fragments by ownership and sets the name and description. A background click runs
 * Hide, which unsubscribes itself, clears container and deactivates the panel.
 */
using UnityEngine;

public class TreasureUIInfo : MonoBehaviour
{
	public UILabel name;
	public UILabel description;
	public Transform container;
	public GameObject background;

	public void Show(Treasure aTreasure)
	{
		UIEventListener.Get(background).onClick += Hide;

		GameObject aGameObject = Instantiate(Resources.Load(ProductGraphicDB.Instance.Get(aTreasure.treasureID).PrefabNameWithPath)) as GameObject;
		aGameObject.transform.localScale = Vector3.one;
		aGameObject.transform.SetParent(container, false);
		
		bool[] aVisibleChildren = new bool[aTreasure.fragments.Count];
		// Becomes true once any fragment is owned. With none owned, the prefab is drawn as a black
		// silhouette and the text is replaced by a hint.
		bool alreadyCreated = false;
		
		for (int i = 0; i < aTreasure.fragments.Count; i++)
		{
			aVisibleChildren[i] = PlayerData.OwnUser.HasProduct(aTreasure.fragments[i]);
			alreadyCreated = alreadyCreated || aVisibleChildren[i];
		}

		aGameObject.GetComponent<TreasurePrefabController>().Init(aVisibleChildren, !alreadyCreated);

		name.text = aTreasure.name;
		description.text = aTreasure.description;

		if(!alreadyCreated)
		{
			name.text = "Hidden treasure";
			description.text = "Collect more stars to unveil this treasure!";

			// These two IDs show a diamonds hint instead of stars.
			if (aTreasure.treasureID.Equals("egypt_t5") || aTreasure.treasureID.Equals("ireland_t5"))
			{
				description.text = "Collect more diamonds to unveil this treasure!";
			}
		}
	}

	void Hide(GameObject go)
	{
		UIEventListener.Get(background).onClick -= Hide;
		BBMisc.DestroyAndInactivateChildren(container);
		gameObject.SetActive(false);
	}
}
