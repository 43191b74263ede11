/*
 * Defines the game's store product: catalogues of product-id strings, grouped lists built from
 * those ids, and a Parse-backed record holding one product's id, name, description and prices.
 * Each grouped list is built the first time it is read and then cached in a static field, so later
 * reads return that same list instance. GearProducts is built from the hat and fender lists, and
 * GetBirdGearType sorts a gear id into hat or wheels by checking those two lists. A product
 * instance can be filled from arguments, from a TJSON object or by Parse, and can be turned back
 * into TJSON whose keys match the Parse field names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Parse;

/// <summary>
/// Parse maps stored objects of the class "BBProduct" to this type, and each property below stores
/// its value under the same key that the JSON methods use.
/// </summary>
[ParseClassName("BBProduct")]
public class BBProduct : ParseObject {

	/// <summary>
	/// The constants in these nested structs are the product-id strings, and the list properties
	/// further down group them.
	/// </summary>
	public struct Bobopult {
		public const string Basic = "bobopult_basic";
		public const string Medium = "bobopult_medium";
		public const string Large = "bobopult_large";
	}

	public struct Booster {
		public const string Helium = "booster_helium";
		public const string Magnet = "booster_magnet";
		public const string Springs = "booster_springs";
		public const string Acceleration = "booster_acceleration";
		public const string Speed = "booster_speed";
		public const string Nitro = "booster_nitro";
	}
	
	public struct Coin {
		public const string S = "coin_S";
		public const string M = "coin_M";
		public const string L = "coin_L";
		public const string XL = "coin_XL";
		public const string XXL = "coin_XXL";
	}

	public struct Free {
		public const string FriendBeaconCrate = "free_litku_friendbeacon";
        public const string ProfessorBeaconCrate = "free_litku_professorbeacon";
        public const string IceCubeCrate = "free_litku_icecube";
        public const string GateUnlockPrize = "gate_unlock_prize";
	}
	
	/// <summary>
	/// All 65 constants here fall into exactly one of GearHatProducts or GearFenderProducts. The
	/// string prefix does not decide the group: "gear_bowlerhat" is a hat, while "gear_aviator" is
	/// in the fender list.
	/// </summary>
	public struct Gear {
		public const string FenderBasic	            = "fender_basic";
		public const string FenderTwoEngines        = "fender_twoengines";
		public const string FenderBigPipes          = "fender_bigpipes";
		public const string FenderCosmic		= "fender_cosmic";
		public const string FenderDoublePipes       = "fender_doublepipes";
		public const string FenderFlamePipes        = "fender_flamepipes";
		public const string FenderFormula1          = "fender_formula1";
		public const string FenderFuturistic        = "fender_futuristic";
		public const string FenderFuturisticJet     = "fender_futuristicjet";
		public const string FenderSpoiler1          = "fender_spoiler1";
		public const string FenderSpoiler2          = "fender_spoiler2";
		public const string FenderTripleJet         = "fender_triplejet";
		public const string FenderWingBigPipes      = "fender_wingbigpipes";
		public const string HatFedora               = "hat_fedora";
		public const string HatDollarCap            = "hat_dollacap";
		public const string HatFootballHelmet       = "hat_footballhelmet";
		public const string HatFur                  = "hat_fur";
		public const string HatBasic                = "hat_basic";
		public const string HatPotHelmet            = "hat_pothelmet";
		public const string HatSpartan              = "hat_spartan";
		public const string HatTophat               = "hat_tophat";
		public const string HatViking               = "hat_viking";
		public const string HatWizard               = "hat_wizard";
		public const string HatWoolenCap            = "hat_woolencap";
		public const string HatPharaoh				= "hat_pharaoh";
		public const string HatBowlerHat			= "gear_bowlerhat";
		public const string HatCatInHat				= "gear_catinhat";
		public const string HatMadHat				= "gear_madhat";
		public const string HatRiceHat				= "gear_ricehat";
		public const string HatSombrero				= "gear_sombrero";
		public const string GearAviator             = "gear_aviator";
		public const string GearConstruction        = "gear_construction";
		public const string GearCookie			= "gear_cookie";
		public const string GearEgg                 = "gear_egg";
		public const string GearEighteenh        	= "gear_eighteenh";
		public const string GearExecutor            = "gear_executor";
		public const string GearJetPilot            = "gear_jetpilot";
		public const string GearKiwi                = "gear_kiwi";
		public const string GearKnight              = "gear_knight";
		public const string GearMotorCyclePolice    = "gear_motorcyclepolice";
		public const string GearPineApple           = "gear_pineapple";
		public const string GearPirate              = "gear_pirate";
		public const string GearSkateBoard          = "gear_skateboard";
		public const string GearSwimToy             = "gear_swimtoy";
		public const string GearTeddyBear           = "gear_teddybear";
		public const string GearTron                = "gear_tron";
		public const string HatConstruction         = "hat_construction";
		public const string HatIceCream             = "hat_icecream";
		public const string HatEgg                  = "hat_egg";
		public const string HatExecutor             = "hat_executor";
		public const string HatJackCusto            = "hat_jackcusto";
		public const string HatJetPilot             = "hat_jetpilot";
		public const string HatKiwi                 = "hat_kiwi";
		public const string HatKnight               = "hat_knight";
		public const string HatMohawk1              = "hat_mohawk1";
		public const string HatMohawk2              = "hat_mohawk2";
		public const string HatMohawk3              = "hat_mohawk3";
		public const string HatMotorCyclePolice     = "hat_motorcyclepolice";
		public const string HatPineApple            = "hat_pineapple";
		public const string HatPirate               = "hat_pirate";
		public const string HatRoyalCrown           = "hat_royalcrown";
		public const string HatSkateBoard           = "hat_skateboard";
		public const string HatSwimToy              = "hat_swimtoy";
		public const string HatTeddyBear            = "hat_teddybear";
		public const string HatTron                 = "hat_tron";
	}
	
	public struct Litku
	{
		public const string XS = "litku_XS";
		public const string S = "litku_S";
		public const string M = "litku_M";
		public const string L = "litku_L";
		public const string XL = "litku_XL";
		public const string XXL = "litku_XXL";
	}
	
	public struct Rewards
	{
		public const string Piece = "reward_piece";
		public const string Treasure = "reward_treasure";
		public const string Collection = "reward_collection";
		public const string World = "reward_world";
	}

	public struct Unlock
	{
		public const string BestGhost = "unlock_bestghost";
		public const string MilestoneLevel = "unlock_milestonelevel";
	}

	#region json keys
	/// <summary>
	/// These strings are both the TJSON keys and the Parse field names, so renaming one changes the
	/// stored field as well as the JSON format.
	/// </summary>
	private const string PRODUCTID_KEY = "productID";
	private const string NAME_KEY = "name";
	private const string DESCRIPTION_KEY = "description";
	private const string LITKUPRICE_KEY = "litkuPrice";
	private const string REALPRICE_KEY = "realPrice";
	private const string COINPRICE_KEY = "coinPrice";
	private const string FORMATTEDPRICE_KEY = "formatted";
	#endregion
	#region product lists
	/// <summary>
	/// Each field stays null until its property is first read. After that it holds the list that
	/// every later read returns.
	/// </summary>
	private static IList<string> _rewardProducts;
	private static IList<string> _coinProducts;
	private static IList<string> _litkuProducts;
	private static IList<string> _boosterProducts;
	private static IList<string> _bobopultProducts;
    private static IList<string> _gearHatProducts;
    private static IList<string> _gearFenderProducts;
	private static IList<string> _gearProducts;
	private static IList<string> _unlockProducts;
	private static IList<string> _freeProducts;

	/// <summary>
	/// The list is built on first read and then returned itself rather than copied, so a caller
	/// that adds to or removes from it changes what every later caller sees.
	/// </summary>
	public static IList<string> RewardProducts
	{
		get {
			if (_rewardProducts == null)
				_rewardProducts = new List<string> {
					Rewards.Piece, Rewards.Treasure, Rewards.Collection, Rewards.World
				};
			return _rewardProducts;
		}
	}

    public static IList<string> CoinProducts
	{
        get {
            if (_coinProducts == null)
                _coinProducts = new List<string> {
                    Coin.S, Coin.M, Coin.L, Coin.XL, Coin.XXL
                };
            return _coinProducts;
        }
    }
	
	public static IList<string> LitkuProducts
	{
        get {
            if (_litkuProducts == null)
                _litkuProducts = new List<string> {
                    Litku.XS, Litku.S, Litku.M, Litku.L, Litku.XL, Litku.XXL
                };
            return _litkuProducts;
        }
    }
	
	/// <summary>
	/// Holds five of the six Booster constants in the order Speed, Springs, Magnet, Helium, Nitro.
	/// Booster.Acceleration is not in this list.
	/// </summary>
	public static IList<string> BoosterProducts
	{
        get {
            if (_boosterProducts == null)
                _boosterProducts = new List<string> {
                    Booster.Speed, Booster.Springs, Booster.Magnet, Booster.Helium, Booster.Nitro
                };
            return _boosterProducts;
        }
    }

	public static IList<string> BobopultProducts
	{
        get {
            if (_bobopultProducts == null)
                _bobopultProducts = new List<string> {
                    Bobopult.Basic, Bobopult.Medium, Bobopult.Large
                };
            return _bobopultProducts;
        }
    }

    /// <summary>
    /// Lists all 36 hat ids, including the five whose strings start with "gear_" (bowler hat, cat
    /// in hat, mad hat, rice hat, sombrero). GetBirdGearType treats every id in this list as a hat.
    /// </summary>
    public static IList<string> GearHatProducts
    {
        get {
            if(_gearHatProducts == null)
                _gearHatProducts = new List<string> {
                    BBProduct.Gear.HatBasic,
                    BBProduct.Gear.HatDollarCap,
                    BBProduct.Gear.HatFootballHelmet,
                    BBProduct.Gear.HatFur,
                    BBProduct.Gear.HatFedora,
                    BBProduct.Gear.HatSpartan,
                    BBProduct.Gear.HatTophat,
                    BBProduct.Gear.HatViking,
                    BBProduct.Gear.HatWizard,
                    BBProduct.Gear.HatWoolenCap,
                    BBProduct.Gear.HatPotHelmet,
                    BBProduct.Gear.HatPharaoh,
                    BBProduct.Gear.HatBowlerHat,
                    BBProduct.Gear.HatCatInHat,
                    BBProduct.Gear.HatMadHat,
                    BBProduct.Gear.HatRiceHat,
                    BBProduct.Gear.HatSombrero,
                    BBProduct.Gear.HatConstruction,
                    BBProduct.Gear.HatIceCream,
                    BBProduct.Gear.HatEgg,
                    BBProduct.Gear.HatExecutor,
                    BBProduct.Gear.HatJackCusto,
                    BBProduct.Gear.HatJetPilot,
                    BBProduct.Gear.HatKiwi,
                    BBProduct.Gear.HatKnight,
                    BBProduct.Gear.HatMohawk1,
                    BBProduct.Gear.HatMohawk2,
                    BBProduct.Gear.HatMohawk3,
                    BBProduct.Gear.HatMotorCyclePolice,
                    BBProduct.Gear.HatPineApple,
                    BBProduct.Gear.HatPirate,
                    BBProduct.Gear.HatRoyalCrown,
                    BBProduct.Gear.HatSkateBoard,
                    BBProduct.Gear.HatSwimToy,
                    BBProduct.Gear.HatTeddyBear,
                    BBProduct.Gear.HatTron
                };
            return _gearHatProducts;
        }
    }

    /// <summary>
    /// Holds the 13 "fender_" ids and the 16 GearX body ids, 29 in all. GetBirdGearType reports
    /// every one of them as BirdGearPart.Wheels.
    /// </summary>
    public static IList<string> GearFenderProducts
    {
        get {
            if (_gearFenderProducts == null)
                _gearFenderProducts = new List<string> {
                    BBProduct.Gear.FenderBasic,
                    BBProduct.Gear.FenderTwoEngines,
                    BBProduct.Gear.FenderBigPipes,
                    BBProduct.Gear.FenderCosmic,
                    BBProduct.Gear.FenderDoublePipes,
                    BBProduct.Gear.FenderFlamePipes,
                    BBProduct.Gear.FenderFormula1,
                    BBProduct.Gear.FenderFuturistic,
                    BBProduct.Gear.FenderFuturisticJet,
                    BBProduct.Gear.FenderSpoiler1,
                    BBProduct.Gear.FenderSpoiler2,
                    BBProduct.Gear.FenderTripleJet,
                    BBProduct.Gear.FenderWingBigPipes,
                    BBProduct.Gear.GearAviator,
                    BBProduct.Gear.GearConstruction,
                    BBProduct.Gear.GearCookie,
                    BBProduct.Gear.GearEgg,
                    BBProduct.Gear.GearEighteenh,
                    BBProduct.Gear.GearExecutor,
                    BBProduct.Gear.GearJetPilot,
                    BBProduct.Gear.GearKiwi,
                    BBProduct.Gear.GearKnight,
                    BBProduct.Gear.GearMotorCyclePolice,
                    BBProduct.Gear.GearPineApple,
                    BBProduct.Gear.GearPirate,
                    BBProduct.Gear.GearSkateBoard,
                    BBProduct.Gear.GearSwimToy,
                    BBProduct.Gear.GearTeddyBear,
                    BBProduct.Gear.GearTron
                };
            return _gearFenderProducts;
        }
    }

    /// <summary>
    /// Hats are checked before fenders, and each check is a linear scan of its list. For example,
    /// "hat_viking" gives Hat and "gear_tron" gives Wheels. Any id in neither list, such as
    /// "booster_nitro" or a null id, throws an Exception naming the id.
    /// </summary>
    public static BirdGearPart GetBirdGearType(string productID)
    {
        if (GearHatProducts.Contains(productID))
            return BirdGearPart.Hat;
        if (GearFenderProducts.Contains(productID))
            return BirdGearPart.Wheels;
        throw new Exception("Could not determine product type for " + productID);
    }

	/// <summary>
	/// Builds a new list: all fender ids first, then all hat ids, 65 entries with no duplicates.
	/// Reading this property for the first time also creates and caches both source lists.
	/// </summary>
	public static IList<string> GearProducts
	{
		get {
			if (_gearProducts == null)
			{
				List<string> gearProducts = new List<string>(GearFenderProducts);
				gearProducts.AddRange(GearHatProducts);
				_gearProducts = gearProducts;
			}
			return _gearProducts;
        }
    }

	public static IList<string> UnlockProducts
	{
        get {
            if (_unlockProducts == null)
                _unlockProducts = new List<string> {
                    Unlock.BestGhost, Unlock.MilestoneLevel
                };
            return _unlockProducts;
        }
    }

	/// <summary>
	/// Contains three of the four Free constants. Free.GateUnlockPrize is not in this list.
	/// </summary>
	public static IList<string> FreeProducts
	{
		get {
			if (_freeProducts == null)
				_freeProducts = new List<string> {
					Free.FriendBeaconCrate,Free.ProfessorBeaconCrate,Free.IceCubeCrate
				};
			return _freeProducts;
		}
	}
    #endregion

	/// <summary>
	/// Converts the contents to a JSON
	/// </summary>
	public TJSON JSONify() {

		// Reading FormattedPrice here can fill its cache from realPrice when no formatted price
		// was set, so the output always has a formatted value.
		TJSON json = new TJSON();
		json.Add(PRODUCTID_KEY, productID);
		json.Add(NAME_KEY, name);
		json.Add(DESCRIPTION_KEY, description);
		json.Add(LITKUPRICE_KEY, litkuPrice);
		json.Add(REALPRICE_KEY, realPrice);
		json.Add(COINPRICE_KEY, coinPrice);
		json.Add(FORMATTEDPRICE_KEY, FormattedPrice);
		return json;
	}

	public override string ToString ()
	{
		return "[Product: id=" + productID + ", name:" + name + ", desc:" + description + ", litku=" + litkuPrice + ", coin=" + coinPrice + ", real=" + realPrice + "]";
	}

	// constructors
	public BBProduct(){}

	/// <summary>
	/// The constructor assigns every Parse-backed property except the formatted price, which is
	/// then derived from realPrice on first read.
	/// </summary>
	public BBProduct(string aID, string aName, int aLitkuPrice, int aCoinPrice, float aRealPrice, string aDescription = "") {
		productID = aID;
		name = aName;
		description = aDescription;
        litkuPrice = aLitkuPrice;
        realPrice = aRealPrice;
        coinPrice = aCoinPrice;
	}
	
	/// <summary>
	/// Only description and coinPrice are optional here: a missing description becomes an empty
	/// string and a missing coinPrice becomes 0. The id, name, litkuPrice, realPrice and formatted
	/// keys are read without a ContainsKey check.
	/// </summary>
	public BBProduct(TJSON json)
	{
		productID = json.GetString(PRODUCTID_KEY);
		name = json.GetString(NAME_KEY);
		description = json.ContainsKey(DESCRIPTION_KEY)?json.GetString(DESCRIPTION_KEY):string.Empty;
		litkuPrice = json.GetInt(LITKUPRICE_KEY);
		realPrice = json.GetFloat(REALPRICE_KEY);
		coinPrice = json.ContainsKey(COINPRICE_KEY)?json.GetInt(COINPRICE_KEY):0;
		FormattedPrice = json.GetString(FORMATTEDPRICE_KEY);
	}

	#region properties
	[ParseFieldName(PRODUCTID_KEY)]
	public string productID {
		get { return GetProperty<string>(PRODUCTID_KEY); }
		set { SetProperty<string>(value, PRODUCTID_KEY); }
	}
	[ParseFieldName(NAME_KEY)]
	public string name {
		get { return GetProperty<string>(NAME_KEY); }
        set { SetProperty<string>(value, NAME_KEY); }
	}
	[ParseFieldName(DESCRIPTION_KEY)]
	public string description {
		get { return GetProperty<string>(DESCRIPTION_KEY); }
        set { SetProperty<string>(value, DESCRIPTION_KEY); }
	}
	[ParseFieldName(LITKUPRICE_KEY)]
	public int litkuPrice {
		get { return GetProperty<int>(LITKUPRICE_KEY); }
        set { SetProperty<int>(value, LITKUPRICE_KEY); }
	}
	[ParseFieldName(REALPRICE_KEY)]
	public float realPrice {
		get { return GetProperty<float>(REALPRICE_KEY); }
        set { SetProperty<float>(value, REALPRICE_KEY); }
	}
	[ParseFieldName(COINPRICE_KEY)]
	public int coinPrice {
		get { return GetProperty<int>(COINPRICE_KEY); }
        set { SetProperty<int>(value, COINPRICE_KEY); }
	}
	
	/// <summary>
	/// The formatted price is not a Parse field, so it is kept only in this instance. An empty
	/// string acts as "not set".
	/// </summary>
	private string _formattedPrice = String.Empty;
	public string FormattedPrice {
		// While the cache is empty, the first read stores realPrice.ToString(), which uses the
		// current culture. For example, 0.99 can become "0.99" or "0,99". Setting the property to
		// an empty string makes the next read derive the value again.
		get {
			if (_formattedPrice == String.Empty)
				_formattedPrice = realPrice.ToString();
			
			return _formattedPrice;
		}
		set {
			_formattedPrice = value;
		}
	}
	#endregion
}
