/*
 * Models a treasure as a Parse-backed object with an ID, name, description and lists of fragment
 * and reward IDs. All five values live in the base object's property store under the key
 * constants. A treasure can be built from explicit values or from a TJSON record, and JSONify
 * writes the same five keys back, so the two round-trip. ParentCollection finds the owning
 * collection by scanning every world's collections for a matching treasure ID and caches what it
 * finds.
 */
using System.Collections.Generic;
using System.Text;
using Parse;

[ParseClassName("Treasure")]
public class Treasure : ParseObject
{
    /// <summary>
    /// These key strings are shared by the property accessors, the TJSON constructor and JSONify.
    /// Changing one changes both the stored Parse field key and the cached JSON format.
    /// </summary>
    private const string TREASUREID_KEY = "treasureID";
    private const string NAME_KEY = "name";
    private const string DESCRIPTION_KEY = "description";
    private const string FRAGMENTS_KEY = "fragments";
    private const string REWARDS_KEY = "rewards";

    /// <summary>
    /// Cache for ParentCollection; it stays null until a matching collection is found.
    /// </summary>
    private Collection _collection;

    public Treasure()
        : base()
    {
    }

    public Treasure(string aID,
        string aName,
        string aDescription,
        IList<string> aFragments,
        IList<string> aRewards)
        : base()
    {
        treasureID = aID;
        name = aName;
        description = aDescription;
        fragments = aFragments;
        rewards = aRewards;
    }

    /// <summary>
    /// Rebuilds a treasure from the record JSONify writes. List items are converted with ToString,
    /// so each entry becomes a string whatever its stored type.
    /// </summary>
    public Treasure(TJSON json)
        : base()
    {
        treasureID = json.GetString(TREASUREID_KEY);
        name = json.GetString(NAME_KEY);
        description = json.GetString(DESCRIPTION_KEY);
        fragments = new List<string>();
        var rawList = json.GetList(FRAGMENTS_KEY);
        foreach (var item in rawList)
        {
            fragments.Add(item.ToString());
        }
        rewards = new List<string>();
        var rawRewards = json.GetList(REWARDS_KEY);
        foreach (var item in rawRewards)
        {
            rewards.Add(item.ToString());
        }
    }

    /// <summary>
    /// Writes the five fields under the same keys the TJSON constructor reads; TreasureManager's
    /// cache relies on this match.
    /// </summary>
    public TJSON JSONify()
    {
        TJSON json = new TJSON();
        json.Add(TREASUREID_KEY, treasureID);
        json.Add(NAME_KEY, name);
        json.Add(DESCRIPTION_KEY, description);
        json.Add(FRAGMENTS_KEY, fragments);
        json.Add(REWARDS_KEY, rewards);
        return json;
    }

    [ParseFieldName("treasureID")]
    public string treasureID
    {
        // Reads from the ParseObject field store. The constructors also assign through these
        // setters, so their values land in the same store.
        get { return GetProperty<string>(TREASUREID_KEY); }
        set { SetProperty<string>(value, TREASUREID_KEY); }
    }

    [ParseFieldName("name")]
    public string name
    {
        get { return GetProperty<string>(NAME_KEY); }
        set { SetProperty<string>(value, NAME_KEY); }
    }

    [ParseFieldName("description")]
    public string description
    {
        get { return GetProperty<string>(DESCRIPTION_KEY); }
        set { SetProperty<string>(value, DESCRIPTION_KEY); }
    }

    [ParseFieldName("fragments")]
    public IList<string> fragments
    {
        get { return GetProperty<IList<string>>(FRAGMENTS_KEY); }
        set { SetProperty<IList<string>>(value, FRAGMENTS_KEY); }
    }

    [ParseFieldName("rewards")]
    public IList<string> rewards
    {
        get { return GetProperty<IList<string>>(REWARDS_KEY); }
        set { SetProperty<IList<string>>(value, REWARDS_KEY); }
    }

    public override string ToString()
    {
        return "[Treasure: id=" + treasureID
            + ", name:" + name + ", desc:" + description + "]";
    }

    public Collection ParentCollection
    {
        get
        {
            // The search runs only while nothing is cached. A treasure with no matching collection
            // rescans all worlds on each call and returns null.
            if (_collection == null)
            {
                foreach (World world in WorldData.Instance.AllWorlds)
                {
                    foreach (Collection collection in world.Collections)
                    {
                        foreach (Treasure treasure in collection.Treasures)
                        {
                            // Matches by treasureID, not by reference, so a separate copy of the
                            // same treasure still finds its collection.
                            if (treasure.treasureID == this.treasureID)
                            {
                                _collection = collection;
                                return _collection;
                            }
                        }
                    }
                }
            }
            return _collection;
        }
    }


  // World IDs in ASCIIbetically sorted order
    public struct Egypt
    {
        /// <summary>
        /// These IDs equal the keys TreasureManager seeds its built-in treasures with.
        /// </summary>
        public const string Treasure_1 = "egypt_t1";
        public const string Treasure_2 = "egypt_t2";
        public const string Treasure_3 = "egypt_t3";
        public const string Treasure_4 = "egypt_t4";
        public const string Treasure_5 = "egypt_t5";
    }

    public struct Ireland
    {
        public const string Treasure_1 = "ireland_t1";
        public const string Treasure_2 = "ireland_t2";
        public const string Treasure_3 = "ireland_t3";
        public const string Treasure_4 = "ireland_t4";
        public const string Treasure_5 = "ireland_t5";
    }

}
