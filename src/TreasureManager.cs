/*
 * Keeps the catalogue of treasures and their fragments, keyed by ID, and grants them to the local
 * user. The catalogue starts from built-in data and is overlaid by the PlayerPrefs cache in Load.
 * Once the connection is ready it is overlaid again by server results, and each server load
 * rebuilds the fragment-to-treasure map and rewrites the cache. GrantGoal marks fragments or
 * treasures as owned products on PlayerData.OwnUser and grants a treasure automatically when the
 * last of its fragments arrives. It raises the static grant events and saves the user if anything
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureManager
{
    /// <summary>
    /// The single shared instance, created lazily by Instance or EnsureInstanceIsReady.
    /// </summary>
    private static TreasureManager _instance;

    /// <summary>
    /// Treasures by treasureID. Seeded by CreateInitialData and updated in place by Load and
    /// HandleTreasuresLoaded.
    /// </summary>
    private IDictionary<string, Treasure> _treasures;
    /// <summary>
    /// Fragments by fragmentID, seeded and updated the same way as _treasures.
    /// </summary>
    private IDictionary<string, Fragment> _fragments;
    /// <summary>
    /// Maps each fragment ID to the treasure that lists it, so GrantGoal can find which treasure a
    /// newly granted fragment may complete.
    /// </summary>
    private IDictionary<string, Treasure> _treasureMapping;
    /// <summary>
    /// Set to true once any owned fragment is found or any grant succeeds; nothing here sets it
    /// back to false.
    /// </summary>
    private bool _hasEverCollectedTreasure;

    /// <summary>
    /// Raised once per fragment key in a goal. Success is true with no message when the fragment is
    /// granted, and false with an "already has" message otherwise. The exception argument is never
    /// passed here.
    /// </summary>
    public delegate void FragmentGrantProcessedDelegate(bool aSuccess,
        Fragment aFragment,
        string aErrorMessage = null,
        Exception e = null);

    /// <summary>
    /// Raised by GrantTreasure with the same success and message pattern as the fragment event.
    /// </summary>
    public delegate void TreasureGrantProcessedDelegate(bool aSuccess,
        Treasure aTreasure,
        string aErrorMessage = null,
        Exception e = null);


    public delegate void VoidDelegate();

    /// <summary>
    /// Both events are static, so subscriptions do not belong to any instance; each raise site
    /// checks for null first.
    /// </summary>
    public static event TreasureGrantProcessedDelegate TreasureGrantProcessed;
    public static event FragmentGrantProcessedDelegate FragmentGrantProcessed;

    /// <summary>
    /// PlayerPrefs key for the whole cache; the treasure and fragment lists sit inside it under the
    /// keys below.
    /// </summary>
    private static string MASTER_KEY = "treasuremanager";
    private static string TREASURE_KEY = "treasures";
    private static string TOTEM_KEY = "totems";
    private static string FRAGMENT_KEY = "fragments";

    /// <summary>
    /// Creates the instance on first access and loads the cache right away. Callers therefore see
    /// cached data overlaid on the built-in set.
    /// </summary>
    public static TreasureManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TreasureManager();
                _instance.Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Same lazy creation as Instance, for callers that need only its effects: built-in data, cache
    /// load and event subscriptions.
    /// </summary>
    public static void EnsureInstanceIsReady()
    {
        if (_instance == null)
        {
            _instance = new TreasureManager();
            _instance.Load();
        }
    }

    /// <summary>
    /// Load is not part of the constructor; Instance and EnsureInstanceIsReady call it right after
    /// construction.
    /// </summary>
    public TreasureManager()
    {
        // This map must exist before CreateHelperMappings, which writes into it.
        _treasureMapping = new Dictionary<string, Treasure>();

        // Creates _treasures and _fragments. It has to run before the mapping pass, the event
        // handlers and Load, which all read or write those dictionaries.
        CreateInitialData();
        CreateHelperMappings();

        // Server data is requested once the connection is ready, and the results come back through
        // the two loaded handlers.
        ConnectionManager.ServerConnectionReady += HandleAuthenticatedEvent;
        UnityLayer.TreasuresLoaded += HandleTreasuresLoaded;
        UnityLayer.FragmentsLoaded += HandleFragmentsLoaded;
    }

    private void HandleAuthenticatedEvent()
    {
        // Only issues the requests; HandleFragmentsLoaded and HandleTreasuresLoaded process the
        // results.
        UnityLayer.GetFragments();
        UnityLayer.GetTreasures();
    }

    private void HandleTreasuresLoaded(IEnumerable<Treasure> aTreasures)
    {
        foreach (var treasure in aTreasures)
        {
            // Upserts by ID: a server treasure replaces the entry with the same ID, and entries
            // the server did not send stay as they are.
            _treasures[treasure.treasureID] = treasure;
            LORNEREX.Debug.LogTrace("Treasure:" + treasure, LORNEREX.Debug.cat.Data, null);
        }

        // Rebuilds the fragment map so new or changed fragment lists take effect, then caches the
        // full catalogue.
        CreateHelperMappings();
        Save();
    }

    /// <summary>
    /// Mirrors HandleTreasuresLoaded for fragments. It rebuilds the map as well, although the map
    /// reads only the treasures' fragment lists.
    /// </summary>
    private void HandleFragmentsLoaded(IEnumerable<Fragment> aFragments)
    {
        foreach (var fragment in aFragments)
        {
            _fragments[fragment.fragmentID] = fragment;
            LORNEREX.Debug.LogTrace("Fragment:" + fragment, LORNEREX.Debug.cat.Data, null);
        }

        CreateHelperMappings();
        Save();
    }

    /// <summary>
    /// Walks every treasure's fragment list and points each fragment ID at that treasure. The map
    /// is not cleared first, so an ID keeps its last assignment; if two treasures list the same
    /// fragment, the one enumerated last wins.
    /// </summary>
    private void CreateHelperMappings()
    {
        foreach (var treasure in _treasures.Values)
        {
            foreach (var fragment in treasure.fragments)
            {
                _treasureMapping[fragment] = treasure;
            }
        }
    }

    /// <summary>
    /// Serialises both dictionaries in full on every call, so either loaded handler rewrites the
    /// whole cache, not just the part that changed.
    /// </summary>
    public void Save()
    {
        TJSON json = new TJSON();

        var jsonifiedTreasures = new List<TJSON>();
        foreach (var treasure in _treasures.Values)
        {
            jsonifiedTreasures.Add(treasure.JSONify());
        }
        json.Add(TREASURE_KEY, jsonifiedTreasures);

        var jsonifiedFragments = new List<TJSON>();
        foreach (var fragment in _fragments.Values)
        {
            jsonifiedFragments.Add(fragment.JSONify());
        }
        json.Add(FRAGMENT_KEY, jsonifiedFragments);

        // Load later parses this single string back with the TJSON string constructor.
        string s = json.GetJSONinSingleString();
        LORNEREX.Debug.LogDebug("TreasureManager cached:" + s, LORNEREX.Debug.cat.Data, null);
        // PlayerPrefs.Save writes the preferences to disk now instead of when the application
        // quits.
        PlayerPrefs.SetString(MASTER_KEY, s);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads back the treasures and fragments that Save wrote. A missing key leaves the built-in
    /// data untouched.
    /// </summary>
    private void Load()
    {
        if (PlayerPrefs.HasKey(MASTER_KEY))
        {
            string raw = PlayerPrefs.GetString(MASTER_KEY);
            LORNEREX.Debug.LogDebug("TreasureManager cache loaded:" + raw, LORNEREX.Debug.cat.Data, null);
            TJSON json = new TJSON(raw);

            // Each section is optional; a cache that holds only one of the two lists still loads
            // that list.
            if (json.ContainsKey(TREASURE_KEY))
            {
                var data = json.GetList<TJSON>(TREASURE_KEY);
                foreach (var item in data)
                {
                    var treasure = new Treasure(item);
                    // Overwrites the built-in entry with the same ID, and built-in IDs absent from
                    // the cache keep their seeded values. _treasureMapping is not rebuilt here, so
                    // it reflects the fragment lists the constructor saw until a loaded handler
                    // rebuilds it.
                    _treasures[treasure.treasureID] = treasure;
                }
            }

            if (json.ContainsKey(FRAGMENT_KEY))
            {
                foreach (var item in json.GetList<TJSON>(FRAGMENT_KEY))
                {
                    var fragment = new Fragment(item);
                    _fragments[fragment.fragmentID] = fragment;
                }
            }
        }
    }

    /// <summary>
    /// Scans fragment IDs only and stops at the first one the user owns. Once the flag is true, the
    /// scan is skipped entirely.
    /// </summary>
    public void CheckHasEverCollectedTreasure()
    {
        if (!_hasEverCollectedTreasure)
        {
            foreach (var fragmentId in _fragments.Keys)
            {
                if (PlayerData.OwnUser.HasProduct(fragmentId))
                {
                    _hasEverCollectedTreasure = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns only what CheckHasEverCollectedTreasure or a grant has set; reading it does not
    /// trigger a scan.
    /// </summary>
    public bool HasEverCollectedTreasure
    {
        get
        {
            return _hasEverCollectedTreasure;
        }
    }

    /// <summary>
    /// Processes every key in the goal's Treasures list: a fragment ID is granted and may complete
    /// its treasure, a treasure ID is granted directly, and any other key is ignored. Example: with
    /// egypt_t5_1 to egypt_t5_3 owned, granting egypt_t5_4 sets it to 1 and the check over all four
    /// fragments passes. GrantTreasure then grants egypt_t5 and raises its event, and after that
    /// FragmentGrantProcessed reports the fragment.
    /// </summary>
    public void GrantGoal(Goal aGoal, string aSource)
    {
        UserInfo user = PlayerData.OwnUser;

        foreach (var treasureKey in aGoal.Treasures)
        {
            // Fragment IDs are checked first, so a key present in both dictionaries is treated as
            // a fragment.
            if (_fragments.ContainsKey(treasureKey))
            {
                // This is a fragment
                Fragment fragment = _fragments[treasureKey];
                // Ownership means a product value of exactly 1. Any other stored value counts as
                // not owned and is overwritten with 1.
                if (user.products.ContainsKey(fragment.fragmentID) && user.products[fragment.fragmentID] == 1)
                {
                    if (FragmentGrantProcessed != null) FragmentGrantProcessed(false, fragment, "User already has " + fragment.name);
                }
                else
                {
                    // Set before the completeness check so the fragment just granted counts
                    // towards its treasure.
                    user.setProduct(fragment.fragmentID, 1);
                    _hasEverCollectedTreasure = true;

                    if (_treasureMapping.ContainsKey(fragment.fragmentID))
                    {
                        Treasure treasure = _treasureMapping[fragment.fragmentID];
                        Boolean allFragmentsAquired = true;
                        // Every fragment of the treasure must have product value 1. The loop runs
                        // over all of them, but the result stays false once any one is missing.
                        foreach (string fragmentKey in treasure.fragments)
                        {
                            allFragmentsAquired = allFragmentsAquired && (user.getProduct(fragmentKey) == 1);
                        }
                        if (allFragmentsAquired)
                        {
                            // Runs before the fragment success event, so listeners see the
                            // treasure grant first.
                            GrantTreasure(treasure);
                        }
                    }

                    if (FragmentGrantProcessed != null) FragmentGrantProcessed(true, fragment);
                    Analytics.SendGADesignEvent(String.Format("Treasures:Fragment:{0}", fragment.fragmentID), false);
                }
            }
            else if (_treasures.ContainsKey(treasureKey))
            {
                // A treasure key grants the treasure whether or not its fragments are owned.
                GrantTreasure(_treasures[treasureKey]);
            }
        }

        // Saves once after all keys are processed, and only when the user reports itself dirty.
        // The save goes to the server through UnityLayer and to local player data.
        if (PlayerData.OwnUser.IsDirty)
        {
            UnityLayer.SaveUserInfo(PlayerData.OwnUser);
            PlayerData.Instance.Save();
        }
    }


    private void GrantTreasure(Treasure aTreasure)
    {
        // Same ownership rule as for fragments: a product value of exactly 1 means already owned,
        // and the failure event fires instead of a grant.
        if (PlayerData.OwnUser.products.ContainsKey(aTreasure.treasureID) && PlayerData.OwnUser.products[aTreasure.treasureID] == 1)
        {
            if (TreasureGrantProcessed != null) TreasureGrantProcessed(false, aTreasure, "User already has " + aTreasure.name);
        }

        else
        {
            PlayerData.OwnUser.setProduct(aTreasure.treasureID, 1);
            _hasEverCollectedTreasure = true;
            if (TreasureGrantProcessed != null) TreasureGrantProcessed(true, aTreasure);
            Analytics.SendGADesignEvent(string.Format("Treasures:Treasure:{0}", aTreasure.treasureID), false);
        }
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing, so callers must check the result.
    /// </summary>
    public Treasure GetTreasure(string aTreasureId)
    {
        if (_treasures.ContainsKey(aTreasureId))
        {
            return _treasures[aTreasureId];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same null-on-miss contract as GetTreasure.
    /// </summary>
    public Fragment GetFragment(string aFragmentID)
    {
        if (_fragments.ContainsKey(aFragmentID))
        {
            return _fragments[aFragmentID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Seeds the built-in catalogue with ten treasures, five per world. Each treasure has three
    /// fragments except t5, which has four, for 32 fragments in all. A fragment completes a
    /// treasure only when its fragmentID appears in that treasure's list, so the IDs in both
    /// dictionaries have to match exactly.
    /// </summary>
    private void CreateInitialData()
    {
        _treasures = new Dictionary<string, Treasure>();
		// Each dictionary key must equal the treasure's own ID, because lookups use the key while
		// Load and the loaded handlers key by treasureID.
		_treasures["egypt_t1"] = new Treasure("egypt_t1",
												"The Symbol of B'Caaaaw",
												"The Sun Disk of B'Caaaaw represents an Egyptian bird god worshiped by desert Crows. Legend says carriers are gifted with swift flight under the warm sun. ",
												new string[] { "egypt_t1_1", "egypt_t1_2", "egypt_t1_3" },
												new string[] { "reward_treasure" });

		_treasures["egypt_t2"] = new Treasure("egypt_t2",
												"The Statue of Horus",
												"The god Horus took the form of a falcon. Pharaohs were said to embody Horus on Earth. Eventually, Dodos took up the dynasty. We all know how well that went.",
												new string[] { "egypt_t2_1", "egypt_t2_2", "egypt_t2_3" },
												new string[] { "reward_treasure" });

		_treasures["egypt_t3"] = new Treasure("egypt_t3",
												"The Honkh",
												"The Honkh represented the breath of life to an order of desert-dwelling geese who shunned lakes to wander the Egyptian dunes with toasty webbed feet. Weirdos. ",
												new string[] { "egypt_t3_1", "egypt_t3_2", "egypt_t3_3" },
												new string[] { "reward_treasure" });

		_treasures["egypt_t4"] = new Treasure("egypt_t4",
												"Nectanebobo II's Sarcophagus",
												"The last pharaoh of the 30th dynasty in a line of Ancient Egyptian Bobo rulers, Nectanebobo II was known for his interests in weird cults and crossword puzzles. ",
												new string[] { "egypt_t4_1", "egypt_t4_2", "egypt_t4_3" },
												new string[] { "reward_treasure" });

		// The fifth treasure of each world has four fragments, so completing it needs one more
		// piece than the others.
		_treasures["egypt_t5"] = new Treasure("egypt_t5",
												"Papyrus of Knowledge",
												"The Papyrus of Knowledge, just filled with knowledge. Man, that's a lot of knowledge. Would be great if someone could read this stuff. Hey, is that a SHAMROCK!?",
												new string[] { "egypt_t5_1", "egypt_t5_2", "egypt_t5_3", "egypt_t5_4" },
												new string[] { "reward_treasure" });

		_treasures["ireland_t1"] = new Treasure("ireland_t1",
												"The Trinity Harp",
												"The Trinity Harp, one of the oldest existing Gaelic instruments of its kind. Only a few Bobos have mastered the art of beak-plucking, sadly.  ",
												new string[] { "ireland_t1_1", "ireland_t1_2", "ireland_t1_3" },
												new string[] { "reward_treasure" });

		_treasures["ireland_t2"] = new Treasure("ireland_t2",
												"The Gold Loon-ula",
												"Bronze Age loons were fancy! They loved their jewelry. most treasured of which were their Loon-ula, golden necklaces worn proudly by these diving aquatic birds.",
												new string[] { "ireland_t2_1", "ireland_t2_2", "ireland_t2_3" },
												new string[] { "reward_treasure" });

		_treasures["ireland_t3"] = new Treasure("ireland_t3",
												"Bog Butter",
												"Ancient butter found in the dark, peaty bogs of Ireland! Eww, right? Who knows though, maybe it's great, but don't eat it! Bog Butter is a treasured artifact!",
												new string[] { "ireland_t3_1", "ireland_t3_2", "ireland_t3_3" },
												new string[] { "reward_treasure" });

		_treasures["ireland_t4"] = new Treasure("ireland_t4",
												"Pot of Gold",
												"What’s a trip to Ireland without a magical pot of gold? Tiny green lepre-caaaawn birds guard these at the end of rainbows. What an insanely lucky find! ",
												new string[] { "ireland_t4_1", "ireland_t4_2", "ireland_t4_3" },
												new string[] { "reward_treasure" });

		_treasures["ireland_t5"] = new Treasure("ireland_t5",
												"The Silver Hurley",
												"Hurling has existed for over 3,000 years. The first Bobo to make it big in hurling was Peaches O’Flynn in the 1200s! This is her custom silver hurling stick!",
												new string[] { "ireland_t5_1", "ireland_t5_2", "ireland_t5_3", "ireland_t5_4" },
												new string[] { "reward_treasure" });

        // Each fragment is keyed by its own ID and carries the same single reward ID.
        _fragments = new Dictionary<string, Fragment>();

        _fragments["egypt_t1_1"] = new Fragment("egypt_t1_1",
                                              "Egypt treasure 1 piece 1",
                                              "Egypt treasure 1 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t1_2"] = new Fragment("egypt_t1_2",
                                              "Egypt treasure 1 piece 2",
                                              "Egypt treasure 1 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t1_3"] = new Fragment("egypt_t1_3",
                                              "Egypt treasure 1 piece 3",
                                              "Egypt treasure 1 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t2_1"] = new Fragment("egypt_t2_1",
                                              "Egypt treasure 2 piece 1",
                                              "Egypt treasure 2 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t2_2"] = new Fragment("egypt_t2_2",
                                              "Egypt treasure 2 piece 2",
                                              "Egypt treasure 2 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t2_3"] = new Fragment("egypt_t2_3",
                                              "Egypt treasure 2 piece 3",
                                              "Egypt treasure 2 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t3_1"] = new Fragment("egypt_t3_1",
                                              "Egypt treasure 3 piece 1",
                                              "Egypt treasure 3 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t3_2"] = new Fragment("egypt_t3_2",
                                              "Egypt treasure 3 piece 2",
                                              "Egypt treasure 3 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t3_3"] = new Fragment("egypt_t3_3",
                                              "Egypt treasure 3 piece 3",
                                              "Egypt treasure 3 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t4_1"] = new Fragment("egypt_t4_1",
                                              "Egypt treasure 4 piece 1",
                                              "Egypt treasure 4 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t4_2"] = new Fragment("egypt_t4_2",
                                              "Egypt treasure 4 piece 2",
                                              "Egypt treasure 4 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t4_3"] = new Fragment("egypt_t4_3",
                                              "Egypt treasure 4 piece 3",
                                              "Egypt treasure 4 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t5_1"] = new Fragment("egypt_t5_1",
                                              "Egypt treasure 5 piece 1",
                                              "Egypt treasure 5 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t5_2"] = new Fragment("egypt_t5_2",
                                              "Egypt treasure 5 piece 2",
                                              "Egypt treasure 5 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t5_3"] = new Fragment("egypt_t5_3",
                                              "Egypt treasure 5 piece 3",
                                              "Egypt treasure 5 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["egypt_t5_4"] = new Fragment("egypt_t5_4",
                                              "Egypt treasure 5 piece 4",
                                              "Egypt treasure 5 piece 4 description",
                                              new string[] { "reward_piece" });

        // Ireland fragments follow the same ID pattern: the treasure ID plus the piece number.
        _fragments["ireland_t1_1"] = new Fragment("ireland_t1_1",
                                              "Ireland treasure 1 piece 1",
                                              "Ireland treasure 1 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t1_2"] = new Fragment("ireland_t1_2",
                                              "Ireland treasure 1 piece 2",
                                              "Ireland treasure 1 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t1_3"] = new Fragment("ireland_t1_3",
                                              "Ireland treasure 1 piece 3",
                                              "Ireland treasure 1 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t2_1"] = new Fragment("ireland_t2_1",
                                              "Ireland treasure 2 piece 1",
                                              "Ireland treasure 2 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t2_2"] = new Fragment("ireland_t2_2",
                                              "Ireland treasure 2 piece 2",
                                              "Ireland treasure 2 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t2_3"] = new Fragment("ireland_t2_3",
                                              "Ireland treasure 2 piece 3",
                                              "Ireland treasure 2 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t3_1"] = new Fragment("ireland_t3_1",
                                              "Ireland treasure 3 piece 1",
                                              "Ireland treasure 3 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t3_2"] = new Fragment("ireland_t3_2",
                                              "Ireland treasure 3 piece 2",
                                              "Ireland treasure 3 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t3_3"] = new Fragment("ireland_t3_3",
                                              "Ireland treasure 3 piece 3",
                                              "Ireland treasure 3 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t4_1"] = new Fragment("ireland_t4_1",
                                              "Ireland treasure 4 piece 1",
                                              "Ireland treasure 4 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t4_2"] = new Fragment("ireland_t4_2",
                                              "Ireland treasure 4 piece 2",
                                              "Ireland treasure 4 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t4_3"] = new Fragment("ireland_t4_3",
                                              "Ireland treasure 4 piece 3",
                                              "Ireland treasure 4 piece 3 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t5_1"] = new Fragment("ireland_t5_1",
                                              "Ireland treasure 5 piece 1",
                                              "Ireland treasure 5 piece 1 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t5_2"] = new Fragment("ireland_t5_2",
                                              "Ireland treasure 5 piece 2",
                                              "Ireland treasure 5 piece 2 description",
                                              new string[] { "reward_piece" });

        _fragments["ireland_t5_3"] = new Fragment("ireland_t5_3",
                                              "Ireland treasure 5 piece 3",
                                              "Ireland treasure 5 piece 3 description",
                                              new string[] { "reward_piece" });

        // Fourth piece of ireland_t5; that treasure's four-piece check needs it to pass.
        _fragments["ireland_t5_4"] = new Fragment("ireland_t5_4",
                                              "Ireland treasure 5 piece 4",
                                              "Ireland treasure 5 piece 4 description",
                                              new string[] { "reward_piece" });
    }
}
