/*
 * Reveals the rewards earned by granting one fragment as a stack of up to four tiers: the
 * fragment, then its parent treasure, collection and world when each of those is complete. Show
 * reads completion state up the fragment's parent chain and turns on one panel per shown tier. It
 * writes each tier's coin total, gathers every tier's products into one list granted in a single
 * call, and centres the container by the summed panel heights. It then starts AnimateTexts, which
 * plays the active panels' animations one after another, using the active flags that Show set.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LORNEREX;

using Debug = UnityEngine.Debug;

/// <summary>
/// Reward reveal user interface.
/// </summary>
public class RewardRevealUI : MonoBehaviour
{
    /// <summary>
    /// Tier panels; each needs an "Animation" child with an Animation component and an
    /// "Animation/Reward" UILabel, and the collection and world panels also need an
    /// "Animation/Title" label.
    /// </summary>
    public GameObject pieceObject;
    public GameObject treasureObject;
    public GameObject collectionObject;
    public GameObject worldObject;
    public GameObject rewardContainer;
    
    /// <summary>
    /// Waits before each panel's animation, in seconds; they run one after another rather than from
    /// a shared start.
    /// </summary>
    public float fragmentDelay = 1f;
    public float treasureDelay = 1.5f;
    public float collectionDelay = 2f;
    public float worldDelay = 2.5f;
    /// <summary>
    /// Height added per shown panel: piece and treasure panels count as double-line cells,
    /// collection and world panels as triple-line cells.
    /// </summary>
    public float doubleLineCellHeight = 150f;
    public float tripleLineCellHeight = 200f;

    /// <summary>
    /// Show the specified fragment.
    /// </summary>
    /// <param name="aFragment">A fragment.</param>
    public void Show(Fragment aFragment)
    {
        // Without a reward list nothing is shown, granted or animated.
        if (aFragment.rewards == null)
        {
            return;
        }

        var treasure = aFragment.ParentTreasure;
        // Treasure completion comes from the player's owned products, while collection and world
        // completion come from their own properties; all three are read before GrantRewards runs
        // further down.
        var isTreasureComplete = PlayerData.OwnUser.HasProduct (aFragment.ParentTreasure.treasureID);
        Debug.Log("treasure:" + treasure);
        var collection = treasure.ParentCollection;
        var isCollectionComplete = collection.IsComplete;
        Debug.Log("collection:" + collection);
        var world = collection.ParentWorld;
        var isWorldComplete = world.AreAllCollectionCompleted;
        Debug.Log("world:" + world);
        // send Google Analytics
        if (isCollectionComplete) {
            // The event name joins world and collection titles, e.g. world "Forest" and collection
            // "Birds" give "Treasures:Collection:Forest_Birds".
            Analytics.SendGADesignEvent(string.Format("Treasures:Collection:{0}", collection.ParentWorld.Title + "_" + collection.Title), false);
        }
        if (isWorldComplete) {
            Analytics.SendGADesignEvent(string.Format("Treasures:World:{0}", collection.ParentWorld.Title), false);
        }

        // The piece panel is always switched on, so its block below always runs; the other panels
        // follow the completion flags.
        pieceObject.SetActive(true);
        treasureObject.SetActive(isTreasureComplete);
        collectionObject.SetActive(isCollectionComplete);
        worldObject.SetActive(isWorldComplete);

        // Products from every shown tier go into this list so they can be granted in one
        // GrantRewards call after all labels are set.
        List<BBProduct> rewards = new List<BBProduct>();
        var totalHeight = 0f;
        Debug.Log("pieceObject" + pieceObject);
        
        if (pieceObject.activeSelf) {
            Debug.Log("aFragment.rewards" + aFragment.rewards);
            var rewardsList = new List<BBProduct>();
            foreach (var rewardID in aFragment.rewards) {
                Debug.Log("rewardID" + rewardID);
                // Reward IDs the ProductManager does not know are skipped, so they neither count
                // toward the coin label nor get granted.
                if (ProductManager.Instance.HasProduct(rewardID)) {
                    rewardsList.Add(ProductManager.Instance.GetProduct(rewardID));
                }
            }
            rewards.AddRange(rewardsList);
            var pieceRewards = new CollectionRewardsComposite(rewardsList);
            Debug.Log("rewards" + pieceRewards);
            Debug.Log("111" + pieceObject.transform.Find("Animation/Reward"));
            Debug.Log("111" + pieceObject.transform.Find("Animation/Reward").GetComponent<UILabel>());
            // The label shows only the Coins figure of the composite built from these products.
            pieceObject.transform.Find("Animation/Reward").GetComponent<UILabel>().text = pieceRewards.Coins.ToString();
            totalHeight += doubleLineCellHeight;
        }

        Debug.Log("treasureObject" + treasureObject);
        if (treasureObject.activeSelf) {
            var rewardsList = new List<BBProduct>();
            foreach (var rewardID in treasure.rewards) {
                if (ProductManager.Instance.HasProduct(rewardID)) {
                    rewardsList.Add(ProductManager.Instance.GetProduct(rewardID));
                }
            }
            rewards.AddRange(rewardsList);
            var treasureRewards = new CollectionRewardsComposite(rewardsList);
            treasureObject.transform.Find("Animation/Reward").GetComponent<UILabel>().text = treasureRewards.Coins.ToString();
            totalHeight += doubleLineCellHeight;
        }

        Debug.Log("collectionObject" + collectionObject);
        if (collectionObject.activeSelf) {
            // Collection and world rewards are used as they are, without the HasProduct filter
            // applied to the piece and treasure tiers.
            var collectionRewards = new CollectionRewardsComposite(collection.Rewards);
            collectionObject.transform.Find("Animation/Reward").GetComponent<UILabel>().text = collectionRewards.Coins.ToString();
            collectionObject.transform.Find("Animation/Title").GetComponent<UILabel>().text = "Collection:\n" + collection.Title;
            rewards.AddRange(collection.Rewards);
            totalHeight += tripleLineCellHeight;
        }

        Debug.Log("worldObject" + worldObject);
        if (worldObject.activeSelf) {
            var worldRewards = new CollectionRewardsComposite(world.Rewards);
            worldObject.transform.Find("Animation/Reward").GetComponent<UILabel>().text = worldRewards.Coins.ToString();
            worldObject.transform.Find("Animation/Title").GetComponent<UILabel>().text = "Collections:\n" + world.Title;
            rewards.AddRange(world.Rewards);
            totalHeight += tripleLineCellHeight;
        }
        
        ProductManager.Instance.GrantRewards(rewards);
        LORNEREX.Debug.LogDebug ("Total height:" + totalHeight);
        
        Debug.Log("rewardContainer:" + rewardContainer);
        // Moves the container up by half the summed height so the stack stays centred; e.g. piece
        // and collection panels give 150 + 200 = 350 and a y of 175 with default heights. z is
        // reset to 0.
        rewardContainer.transform.localPosition = new Vector3(rewardContainer.transform.localPosition.x, totalHeight/2.0f, 0);

        // Animate reveal
        StartCoroutine(AnimateTexts());
    }
    
    /// <summary>
    /// Plays the panel animations in sequence; each wait starts after the previous one ends, so
    /// with all four panels and default delays they start at 1, 2.5, 4.5 and 7 seconds. A hidden
    /// panel adds no wait. It relies on the panels keeping the active state Show gave them while it
    /// runs.
    /// </summary>
    IEnumerator AnimateTexts() {
        LORNEREX.Debug.LogDebug("AnimateTexts1" + pieceObject.transform.Find("Animation").GetComponent<Animation>());
        yield return new WaitForSeconds(fragmentDelay);
        pieceObject.transform.Find("Animation").GetComponent<Animation>().Play();
        LORNEREX.Debug.LogDebug("AnimateTexts1.1");
        
        if (treasureObject.activeSelf) {
            LORNEREX.Debug.LogDebug("AnimateTexts2");
            yield return new WaitForSeconds(treasureDelay);
            treasureObject.transform.Find("Animation").GetComponent<Animation>().Play();
        }
        
        if (collectionObject.activeSelf) {
            LORNEREX.Debug.LogDebug("AnimateTexts3");
            yield return new WaitForSeconds(collectionDelay);
            collectionObject.transform.Find("Animation").GetComponent<Animation>().Play();
        }
        
        if (worldObject.activeSelf) {
            LORNEREX.Debug.LogDebug("AnimateTexts4");
            yield return new WaitForSeconds(worldDelay);
            worldObject.transform.Find("Animation").GetComponent<Animation>().Play();
        }
    }
}
