/*
 * Keeps the game's product catalogue and the player's litku and coin balances, each split into
 * free and bought, and handles spending, granting and buying them. A balance is the account amount
 * on PlayerData.OwnUser plus local deltas: consumes are stored as negative numbers and increments
 * as positive ones. Spending and granting change only the pending deltas. The Sync methods move
 * those deltas into an under-sync set while a server request runs, and the synced and failed
 * handlers then clear that set or fold it back. Purchase results and balance changes go out on
 * static events, and a PlayerPrefs cache restores the catalogue and the litku deltas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = LORNEREX.Debug;

/// <summary>
/// Plain class, not a MonoBehaviour. Instance and EnsureInstanceIsReady both construct it and then
/// call Load, so cached products and counters replace the defaults only after the constructor has
/// already requested prices and subscribed to events.
/// </summary>
public class ProductManager
{
	public delegate void VoidDelegate();

	public delegate void ProductPricesDelegate(IDictionary<string, string> aProductPrices);

	/// <summary>
	/// On failure aProduct can be a blank BBProduct when the id was unknown. aErrorMessage and e
	/// are filled only by failure paths.
	/// </summary>
	public delegate void PurchaseProcessedDelegate(bool aSuccess, BBProduct aProduct, string aErrorMessage = null, Exception e = null);

	/// <summary>
	/// Also used for CoinAmountsChanged. aAmount is a signed change: positive for grants, negative
	/// for spends, and 0 when a failed sync folds its values back into the pending deltas.
	/// </summary>
	public delegate void LitkuAmountsChangedDelegate(int aAmount);

	/// <summary>
	/// Seconds between the SyncLitkuToServer calls made by SyncTimerElapsed. Coins have no timer
	/// and are synced only after purchases and rewards.
	/// </summary>
	private const int SYNC_TIMER = 60;

	/// <summary>
	/// Seconds between AutoConsume steps. Each step spends AUTO_CONSUME_AMOUNT litku.
	/// </summary>
	private const float AUTO_CONSUME_INTERVAL = 0.3f;

	private const int AUTO_CONSUME_AMOUNT = 3;

	/// <summary>
	/// PlayerPrefs key that holds the whole cache as one JSON string. The keys below name fields
	/// inside that JSON.
	/// </summary>
	private static string MASTER_KEY = "productmanager";

	private static string PRODUCTS_KEY = "products";

	/// <summary>
	/// The consume, increment and max keys store only litku counters. The coin deltas have no key,
	/// so coins not yet synced are not kept in the cache.
	/// </summary>
	private static string FREE_CONSUMES_KEY = "free_consumes";

	private static string BOUGHT_CONSUMES_KEY = "bought_consumes";

	private static string FREE_INC_KEY = "free";

	private static string BOUGHT_INC_KEY = "bought";

	private static string BOUGHT_MAX_KEY = "max_bought";

	/// <summary>
	/// Becomes true on the first price result, or at once in standalone mode. It is never set back
	/// to false in this class.
	/// </summary>
	private bool _productPricesRetrieved;

	private static ProductManager _instance;

	/// <summary>
	/// Source of the last coin purchase. The store's success callback has no source argument, so
	/// HandleRealMoneyPurchaseSuccess reads it from here for analytics.
	/// </summary>
	private string _lastSource;

	/// <summary>
	/// Catalogue keyed by productID. CreateInitialData, Load and HandleProductsLoaded only add or
	/// replace entries, never remove them, so every default id stays present for the lookups that
	/// index this dictionary directly.
	/// </summary>
	private IDictionary<string, BBProduct> _products;

	/// <summary>
	/// Boost class per gear id. The values are read from BBConfig once, at construction. Ids not
	/// listed give 0 through GetBoostClass.
	/// </summary>
	private IDictionary<string, int> _boostClass;

	/// <summary>
	/// Pending coin deltas not yet sent. Consumes are zero or negative and increments zero or
	/// positive. SyncCoinsToServer moves them into the under-sync fields and resets them to 0.
	/// </summary>
	private int _coinFreeConsumes;

	private int _coinBoughtConsumes;

	private int _coinFreeIncrements;

	private int _coinBoughtIncrements;

	/// <summary>
	/// Pending litku deltas, with the same signs as the coin deltas. Unlike the coin deltas, Save
	/// writes them to the cache and Load restores them.
	/// </summary>
	private int _litkuFreeConsumes;

	private int _litkuBoughtConsumes;

	private int _litkuFreeIncrements;

	private int _litkuBoughtIncrements;

	/// <summary>
	/// Highest bought-litku balance seen. MaxBoughtAmount raises it, and it is saved under
	/// BOUGHT_MAX_KEY.
	/// </summary>
	private int _maxBoughtAmount;

	/// <summary>
	/// Litku and nitro spent since the current level started, stored as positive amounts.
	/// HandleStateChangedEvent resets them.
	/// </summary>
	private int _freeLitkuConsumesDuringLevel;

	private int _boughtLitkuConsumesDuringLevel;

	private int _freeNitroConsumesDuringLevel;

	private int _boughtNitroConsumesDuringLevel;

	/// <summary>
	/// Lowest positive booster litku price, nitro excluded. It is 0 until HandleProductsLoaded runs
	/// and Int32.MaxValue if no booster has a positive price. ConsumeLitku compares against it for
	/// its out-of-fuel events.
	/// </summary>
	private int _cheapestBoosterPrice;

	private int _mostExpensiveBoosterPrice;

	private int _cheapestGoldPrice;

	/// <summary>
	/// Read only in the constructor, so it must already be true when the instance is built for
	/// AutoConsume to start.
	/// </summary>
	private static bool AUTO_CONSUME;

	/// <summary>
	/// Litku deltas sent in the request now running. A nonzero value here means a request is in
	/// flight, which blocks further litku syncs until HandleLitkuSynced or HandleLitkuSyncFailed
	/// clears it. The Available getters still count these values.
	/// </summary>
	private int _litkuFreeConsumesUnderSync;

	private int _litkuBoughtConsumesUnderSync;

	private int _litkuBoughtIncrementsUnderSync;

	private int _litkuFreeIncrementsUnderSync;

	/// <summary>
	/// Coin counterpart of the litku under-sync fields, cleared by HandleCoinsSynced or
	/// HandleCoinSyncFailed.
	/// </summary>
	private int _coinFreeConsumesUnderSync;

	private int _coinBoughtConsumesUnderSync;

	private int _coinBoughtIncrementsUnderSync;

	private int _coinFreeIncrementsUnderSync;

	/// <summary>
	/// Created by ProductManagerExternalFactory. It handles real-money price lookup, purchases and
	/// restore.
	/// </summary>
	private IProductManagerExternal _externalProductManager;

	/// <summary>
	/// The events are static, so a listener attached before the instance exists still receives
	/// them. The constructor adds the instance's own handlers to ProductPricesSuccess and
	/// ProductPricesUpdated.
	/// </summary>
	public static event ProductPricesDelegate ProductPricesSuccess;

	public static event VoidDelegate ProductPricesFailed;

	public static event VoidDelegate ProductPricesUpdated;

	public static event VoidDelegate PurchaseStarted;

	public static event PurchaseProcessedDelegate PurchaseProcessed;

	public static event VoidDelegate PurchaseRestoreStarted;

	public static event VoidDelegate PurchaseRestoreSuccess;

	public static event VoidDelegate PurchaseRestoreFailed;

	public static event LitkuAmountsChangedDelegate LitkuAmountsChanged;

	public static event LitkuAmountsChangedDelegate CoinAmountsChanged;

	/// <summary>
	/// Order matters here. The catalogue must exist before UpdateProductPrices reads
	/// _products.Values, and before Load writes cached entries into it.
	/// </summary>
	public ProductManager()
	{
		_externalProductManager = ProductManagerExternalFactory.Create();
		CreateInitialData();
		SetInitialBoostClassData();
		_externalProductManager.Init();
		// Asks the store for prices of the default catalogue. Load has not run yet, so cached
		// entries are not part of this first request.
		_externalProductManager.UpdateProductPrices(_products.Values);
		if (ConnectionManager.IsStandalone)
		{
			_productPricesRetrieved = true;
		}
		BBStateMachine.StateChangedEvent += HandleStateChangedEvent;
		ConnectionManager.ServerConnectionReady += HandleAuthenticatedEvent;
		UnityLayer.LitkuSynced += HandleLitkuSynced;
		UnityLayer.LitkuSyncFailed += HandleLitkuSyncFailed;
		UnityLayer.CoinSynced += HandleCoinsSynced;
		UnityLayer.CoinSyncFailed += HandleCoinSyncFailed;
		UnityLayer.ProductsLoaded += HandleProductsLoaded;
		ProductPricesSuccess += HandleProductPricesSuccess;
		ProductPricesUpdated += HandleProductPricesUpdated;
		EnvironmentManager.PlayerNitroEvent += HandlePlayerNitroEvent;
		// The timer coroutines run on the UnityLayer singleton because this class is not a
		// MonoBehaviour and cannot run coroutines itself.
		ProtectedSingleton<UnityLayer>.Instance.StartCoroutine(SyncTimerElapsed());
		if (AUTO_CONSUME)
		{
			ProtectedSingleton<UnityLayer>.Instance.StartCoroutine(AutoConsume());
		}
	}

	/// <summary>
	/// Only a button state of 0 spends nitro. Any other state value is ignored.
	/// </summary>
	private void HandlePlayerNitroEvent(int buttonState)
	{
		if (buttonState == 0)
		{
			ConsumeNitro();
		}
	}

	/// <summary>
	/// The per-level counters reset only on the move from level_bobopult to level_playing. Other
	/// ways into level_playing keep the old totals.
	/// </summary>
	private void HandleStateChangedEvent(string aFrom, string aTo)
	{
		if (aFrom == "level_bobopult" && aTo == "level_playing")
		{
			_freeLitkuConsumesDuringLevel = 0;
			_boughtLitkuConsumesDuringLevel = 0;
			_freeNitroConsumesDuringLevel = 0;
			_boughtNitroConsumesDuringLevel = 0;
		}
	}

	/// <summary>
	/// Subscribed in the constructor but does nothing. Prices are already written to the products
	/// in HandleProductPricesSuccess before this event fires.
	/// </summary>
	private void HandleProductPricesUpdated()
	{
	}

	public bool CanBuyWithRealCurrency
	{
		get
		{
			return _productPricesRetrieved;
		}
	}

	public void RefreshRealPrices()
	{
		_externalProductManager.UpdateProductPrices(_products.Values);
	}

	/// <summary>
	/// Copies the formatted store prices onto the matching products, then fires
	/// ProductPricesUpdated.
	/// </summary>
	private void HandleProductPricesSuccess(IDictionary<string, string> aProductPrices)
	{
		_productPricesRetrieved = true;
		foreach (KeyValuePair<string, string> item in aProductPrices)
		{
			try
			{
				// GetProduct throws for an id not in the catalogue. The catch logs the id and
				// moves on, so one unknown price does not stop the others.
				BBProduct product = GetProduct(item.Key);
				product.FormattedPrice = item.Value;
				Debug.LogWarning("Got price for " + item.Key + ": " + item.Value);
			}
			catch (Exception)
			{
				Debug.LogWarning("Got price for unknown product: " + item.Key);
			}
		}
		if (ProductPricesUpdated != null)
		{
			ProductPricesUpdated();
		}
	}

	/// <summary>
	/// Builds the singleton lazily on first access, running the constructor and then Load.
	/// </summary>
	public static ProductManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ProductManager();
				_instance.Load();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Marks the product owned with value 1 and saves the user through UnityLayer and PlayerData.
	/// It spends no coins; PurchaseUniqueProduct spends them before calling it. The level property
	/// is added only when the shop was opened from a level.
	/// </summary>
	private void GrantTentOrPult(BBProduct aProduct, string aSource)
	{
		PlayerData.OwnUser.setProduct(aProduct.productID, 1);
		UnityLayer.SaveUserInfo(PlayerData.OwnUser);
		PlayerData.Instance.Save();
		AnalyticsObject analyticsObject = new AnalyticsObject("Bought upgrade", "name", aProduct.productID);
		analyticsObject.AddProperty("source", aSource);
		if (LevelData.Instance.isShopLoadedFromLevel())
		{
			analyticsObject.AddProperty("level", LevelData.Instance.GetLevelByIndex(LevelData.Instance.getShopLoadedFromLevelIndex()).AnalyticsName);
		}
		Analytics.SendEventAll(analyticsObject);
	}

	/// <summary>
	/// Handles a completed real-money purchase. Product ids outside the bobopult and coin lists are
	/// only tracked and reported.
	/// </summary>
	public void HandleRealMoneyPurchaseSuccess(string aProductID)
	{
		// Uses the dictionary indexer, so an unknown id throws here before PurchaseProcessed
		// fires.
		BBProduct product = _products[aProductID];
		UnityLayer.TrackPurchase(product);
		Debug.LogDebug("HandleRealMoneyPurchaseSuccess");
		// A bobopult the player does not yet own is granted with source "Restore". An owned
		// bobopult falls through to the coin check, fails it, and only PurchaseProcessed fires.
		if (PlayerData.OwnUser.getProduct(aProductID) == 0 && BBProduct.BobopultProducts.Contains(product.productID))
		{
			GrantTentOrPult(product, "Restore");
		}
		else if (BBProduct.CoinProducts.Contains(product.productID))
		{
			// For coin products, coinPrice is the number of bought coins credited. With the
			// default catalogue, coin_S adds 6500 to _coinBoughtIncrements, which
			// SyncCoinsToServer then moves into the in-flight set.
			_coinBoughtIncrements += _products[product.productID].coinPrice;
			FireCoinAmountsChanged(_products[product.productID].coinPrice);
			SyncCoinsToServer();
			AnalyticsObject analyticsObject = new AnalyticsObject("Bought coin", "name", product.productID);
			analyticsObject.AddProperty("amount", product.coinPrice);
			analyticsObject.AddProperty("total", AvailableTotalCoins);
			analyticsObject.AddProperty("source", _lastSource);
			if (LevelData.Instance.isShopLoadedFromLevel())
			{
				analyticsObject.AddProperty("level", LevelData.Instance.GetLevelByIndex(LevelData.Instance.getShopLoadedFromLevelIndex()).AnalyticsName);
			}
			Analytics.SendEventAll(analyticsObject);
			string itemDesignEventData = null;
			// Maps each coin pack to its design-event id. A coin id not listed sends no design
			// event.
			switch (product.productID)
			{
			case "coin_S":
				itemDesignEventData = "Gold Gain:Paid:Small";
				break;
			case "coin_M":
				itemDesignEventData = "Gold Gain:Paid:Medium";
				break;
			case "coin_L":
				itemDesignEventData = "Gold Gain:Paid:Large";
				break;
			case "coin_XL":
				itemDesignEventData = "Gold Gain:Paid:Extra Large";
				break;
			case "coin_XXL":
				itemDesignEventData = "Gold Gain:Paid:XX-Large";
				break;
			}
			if (itemDesignEventData != null)
			{
				Analytics.SendGADesignEvent(itemDesignEventData, product.coinPrice);
			}
		}
		// Fires success for every path through this method, including product ids matched by
		// neither branch.
		if (PurchaseProcessed != null)
		{
			PurchaseProcessed(true, product);
		}
	}

	public void HandleRealMoneyPurchaseFailed(string aProductID, string aMessage, Exception e = null)
	{
		// Starts with a blank product so listeners get a non-null BBProduct even when the id is
		// unknown.
		BBProduct product = new BBProduct();
		try
		{
			product = GetProduct(aProductID);
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogException(exception);
		}
		finally
		{
			// The finally block makes the failure event fire whether or not GetProduct threw.
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, product, aMessage, e);
			}
		}
	}

	public void HandlePurchaseRestoreSuccess()
	{
		if (PurchaseRestoreSuccess != null)
		{
			PurchaseRestoreSuccess();
		}
	}

	public void HandlePurchaseRestoreFailed()
	{
		if (PurchaseRestoreFailed != null)
		{
			PurchaseRestoreFailed();
		}
	}

	/// <summary>
	/// Same lazy construction as Instance, for callers that only need the manager to exist.
	/// </summary>
	public static void EnsureInstanceIsReady()
	{
		if (_instance == null)
		{
			_instance = new ProductManager();
			_instance.Load();
		}
	}

	/// <summary>
	/// Raises the static event. HandleProductPricesSuccess is one of its subscribers, so calling
	/// this both notifies listeners and writes the prices onto the products.
	/// </summary>
	public void FireProductPricesSuccess(IDictionary<string, string> aProductPrices)
	{
		if (ProductPricesSuccess != null)
		{
			ProductPricesSuccess(aProductPrices);
		}
	}

	/// <summary>
	/// Listeners get no arguments; aMessage and e are not passed on.
	/// </summary>
	public void FireProductPricesFailed(string aMessage, Exception e = null)
	{
		if (ProductPricesFailed != null)
		{
			ProductPricesFailed();
		}
	}

	/// <summary>
	/// Asks the server for the product list once the connection is ready. The reply arrives through
	/// UnityLayer.ProductsLoaded and is handled in HandleProductsLoaded.
	/// </summary>
	private void HandleAuthenticatedEvent()
	{
		UnityLayer.GetProducts();
	}

	/// <summary>
	/// Merges the server catalogue, caches it, and recomputes the price thresholds used by the
	/// out-of-gold and out-of-fuel events.
	/// </summary>
	private void HandleProductsLoaded(IEnumerable<BBProduct> aProducts)
	{
		foreach (BBProduct aProduct in aProducts)
		{
			// Server products replace defaults and cached entries with the same id. Ids missing
			// from the server list keep their earlier values.
			_products[aProduct.productID] = aProduct;
			Debug.LogTrace("Product:" + aProduct);
		}
		// Saved before the scans, so the cache holds the server products even if a scan throws.
		Save();
		// scan to find cheapest gold item
		_cheapestGoldPrice = Int32.MaxValue;
		// Gear, bobopult and unlock ids are all scanned for the cheapest coin price. Each id must
		// be in _products, or the indexer below throws.
		List<string> cheapestGoldProducts = new List<string>();
		cheapestGoldProducts.AddRange(BBProduct.GearProducts);
		cheapestGoldProducts.AddRange(BBProduct.BobopultProducts);
		cheapestGoldProducts.AddRange(BBProduct.UnlockProducts);
		foreach (string productID in cheapestGoldProducts)
		{
			// Zero-priced items such as the basic gear are skipped. If none has a positive price,
			// _cheapestGoldPrice stays Int32.MaxValue, and ConsumeCoins then sends its out-of-gold
			// event after every spend from a pool.
			if (_products[productID].coinPrice < _cheapestGoldPrice &&
			    _products[productID].coinPrice > 0)
			{
				_cheapestGoldPrice = _products[productID].coinPrice;
			}
		}
		// scan to find cheapest and most expensive booster
		_cheapestBoosterPrice = Int32.MaxValue;
		_mostExpensiveBoosterPrice = 0;
		foreach(string productID in BBProduct.BoosterProducts)
		{
			// The continue skips nitro before the Math.Max step, so nitro counts toward neither
			// the cheapest nor the most expensive booster price.
			if (productID.Equals("booster_nitro"))
			{
				// skip nitro
				continue;
			}
			else if (_products[productID].litkuPrice < _cheapestBoosterPrice &&
			         _products[productID].litkuPrice > 0)
			{
				_cheapestBoosterPrice = _products[productID].litkuPrice;
			}
			_mostExpensiveBoosterPrice = Math.Max(_mostExpensiveBoosterPrice, _products[productID].litkuPrice);
		}
		// Asks for store prices again, now for the merged catalogue.
		RefreshRealPrices();
	}

	/// <summary>
	/// The highest booster litku price (nitro aside) found in HandleProductsLoaded. It is 0 until
	/// products have loaded.
	/// </summary>
	public int MostExpensiveBoosterPrice
	{
		get { return _mostExpensiveBoosterPrice; }
	}

	/// <summary>
	/// Lowest positive coin price among gear, bobopults and unlocks. It is 0 until products load,
	/// and Int32.MaxValue if none has a positive price.
	/// </summary>
	public int CheapestGoldPrice
	{
		get { return _cheapestGoldPrice; }
	}

	/// <summary>
	/// Writes the catalogue and the litku counters into one JSON string in PlayerPrefs. Coin deltas
	/// are not written. It then pushes both totals to Mixpanel people properties.
	/// </summary>
	public void Save()
	{
		TJSON tJSON = new TJSON();
		List<TJSON> list = new List<TJSON>();
		foreach (BBProduct value in _products.Values)
		{
			list.Add(value.JSONify());
		}
		tJSON.Add(PRODUCTS_KEY, list);
		tJSON.Add(FREE_CONSUMES_KEY, _litkuFreeConsumes);
		tJSON.Add(BOUGHT_CONSUMES_KEY, _litkuBoughtConsumes);
		tJSON.Add(FREE_INC_KEY, _litkuFreeIncrements);
		tJSON.Add(BOUGHT_INC_KEY, _litkuBoughtIncrements);
		tJSON.Add(BOUGHT_MAX_KEY, _maxBoughtAmount);
		string jSONinSingleString = tJSON.GetJSONinSingleString();
		Debug.LogDebug("ProductManager cached:" + jSONinSingleString);
		PlayerPrefs.SetString(MASTER_KEY, jSONinSingleString);
		// Flushes PlayerPrefs right away instead of waiting for Unity to write them on quit.
		PlayerPrefs.Save();
		// Mixpanel
		Dictionary<string, object> peopleProperties = new Dictionary<string, object>();
		peopleProperties.Add("Litku Total", AvailableTotalLitku);
		peopleProperties.Add("Coins Total", AvailableTotalCoins);
		Mixpanel.PeopleSet(peopleProperties);
	}

	/// <summary>
	/// Called only right after construction. Each key is optional: a missing key leaves its field
	/// at the value it already has, which is 0 for the counters.
	/// </summary>
	private void Load()
	{
		if (PlayerPrefs.HasKey(MASTER_KEY))
		{
			string @string = PlayerPrefs.GetString(MASTER_KEY);
			Debug.LogDebug("ProductManager cache loaded:" + @string);
			TJSON tJSON = new TJSON(@string);
			if (tJSON.ContainsKey(PRODUCTS_KEY))
			{
				List<TJSON> list = tJSON.GetList<TJSON>(PRODUCTS_KEY);
				foreach (TJSON item in list)
				{
					// Each cached product replaces the default with the same id. Cached ids not in
					// the defaults are added.
					BBProduct bBProduct = new BBProduct(item);
					_products[bBProduct.productID] = bBProduct;
				}
			}
			if (tJSON.ContainsKey(FREE_CONSUMES_KEY))
			{
				_litkuFreeConsumes = tJSON.GetInt(FREE_CONSUMES_KEY);
			}
			if (tJSON.ContainsKey(BOUGHT_CONSUMES_KEY))
			{
				_litkuBoughtConsumes = tJSON.GetInt(BOUGHT_CONSUMES_KEY);
			}
			if (tJSON.ContainsKey(FREE_INC_KEY))
			{
				_litkuFreeIncrements = tJSON.GetInt(FREE_INC_KEY);
			}
			if (tJSON.ContainsKey(BOUGHT_INC_KEY))
			{
				_litkuBoughtIncrements = tJSON.GetInt(BOUGHT_INC_KEY);
			}
			if (tJSON.ContainsKey(BOUGHT_MAX_KEY))
			{
				_maxBoughtAmount = tJSON.GetInt(BOUGHT_MAX_KEY);
			}
		}
	}

	/// <summary>
	/// Cap on free litku, read from config on every call. A config value of 0 means no cap and is
	/// returned as Int32.MaxValue.
	/// </summary>
	public int MaxFreeAmount
	{
		get
		{
			int result = BBConfig.GetInt(BBConfig.FREE_LITKU_LIMIT);
			return (result != 0) ? result : Int32.MaxValue;
		}
	}

	/// <summary>
	/// Getter with a side effect: it raises _maxBoughtAmount whenever the current bought balance is
	/// higher. It never lowers the value.
	/// </summary>
	public int MaxBoughtAmount
	{
		get
		{
			if (AvailableBoughtLitku > _maxBoughtAmount)
			{
				_maxBoughtAmount = AvailableBoughtLitku;
			}
			return _maxBoughtAmount;
		}
	}

	/// <summary>
	/// Endless loop that spends AUTO_CONSUME_AMOUNT litku every AUTO_CONSUME_INTERVAL seconds
	/// through ConsumeLitku, so the same balance rules and events apply.
	/// </summary>
	private IEnumerator AutoConsume()
	{
		for (;;)
		{
			yield return new WaitForSeconds(AUTO_CONSUME_INTERVAL);
			ConsumeLitku(AUTO_CONSUME_AMOUNT);
		}
	}

	/// <summary>
	/// Endless loop that tries a litku sync every SYNC_TIMER seconds. Each try can still return
	/// early because of the level state or a request in flight.
	/// </summary>
	private IEnumerator SyncTimerElapsed()
	{
		for (;;)
		{
			yield return new WaitForSeconds(SYNC_TIMER);
			SyncLitkuToServer();
		}
	}

	/// <summary>
	/// Debug string of the eight pending delta fields.
	/// </summary>
	public string GetSyncData()
	{
		return "FLC:" + _litkuFreeConsumes + ", BLC:" + _litkuBoughtConsumes + ", FLI:" + _litkuFreeIncrements + ", BLI:" + _litkuBoughtIncrements + "FCC:" + _coinFreeConsumes + ", BCC:" + _coinBoughtConsumes + ", FCI:" + _coinFreeIncrements + ", BCI:" + _coinBoughtIncrements;
	}

	/// <summary>
	/// Debug string of the eight in-flight (under-sync) fields.
	/// </summary>
	public string GetUnderSyncData()
	{
		return "FLCU:" + _litkuFreeConsumesUnderSync + ", BLCU:" + _litkuBoughtConsumesUnderSync + ", FLIU:" + _litkuFreeIncrementsUnderSync + ", BLIU:" + _litkuBoughtIncrementsUnderSync + "FCCU:" + _coinFreeConsumesUnderSync + ", BCCU:" + _coinBoughtConsumesUnderSync + ", FCIU:" + _coinFreeIncrementsUnderSync + ", BCIU:" + _coinBoughtIncrementsUnderSync;
	}

	/// <summary>
	/// Sends pending litku deltas to the server. It is skipped while a level is playing or while an
	/// earlier litku sync is still running.
	/// </summary>
	public void SyncLitkuToServer()
	{
		if (BBStateMachine.CurrentState == "level_playing")
		{
			return;
		}
		// Consumes are negative and increments positive, so any nonzero in-flight value means a
		// request has not finished yet.
		if (_litkuFreeConsumesUnderSync < 0 || _litkuBoughtConsumesUnderSync < 0 || _litkuFreeIncrementsUnderSync > 0 || _litkuBoughtIncrementsUnderSync > 0)
		{
			return;
		}
		// Moves pending into in-flight and zeroes pending. The Available getters add both sets, so
		// the balance shown does not change. Example: free consumes -30 and bought increments 400
		// become in-flight values and are sent as SyncLitku(-30, 0, 400).
		_litkuFreeConsumesUnderSync = _litkuFreeConsumes;
		_litkuBoughtConsumesUnderSync = _litkuBoughtConsumes;
		_litkuFreeIncrementsUnderSync = _litkuFreeIncrements;
		_litkuBoughtIncrementsUnderSync = _litkuBoughtIncrements;
		_litkuFreeConsumes = 0;
		_litkuBoughtConsumes = 0;
		_litkuFreeIncrements = 0;
		_litkuBoughtIncrements = 0;
		// If nothing changed, no request is sent and the in-flight values stay 0, so the next call
		// can proceed.
		if (_litkuFreeConsumesUnderSync < 0 || _litkuBoughtConsumesUnderSync < 0 || _litkuFreeIncrementsUnderSync > 0 || _litkuBoughtIncrementsUnderSync > 0)
		{
			UnityLayer.SyncLitku(_litkuFreeConsumesUnderSync + _litkuBoughtConsumesUnderSync, _litkuFreeIncrementsUnderSync, _litkuBoughtIncrementsUnderSync);
		}
	}

	/// <summary>
	/// Server confirmed the litku sync. The consumed amount is reported to Mixpanel, the in-flight
	/// values are dropped, and the cache is saved.
	/// </summary>
	private void HandleLitkuSynced()
	{
		// Mixpanel
		Dictionary<string, object> peopleProperties = new Dictionary<string, object>();
		// Free and bought consumes are sent as one combined negative sum, so Math.Abs turns it
		// into a positive count. Example: -30 plus -20 gives 50.
		peopleProperties.Add("Litku Consumes", Math.Abs(_litkuFreeConsumesUnderSync + _litkuBoughtConsumesUnderSync));
		Mixpanel.PeopleAdd(peopleProperties);
		_litkuFreeConsumesUnderSync = 0;
		_litkuBoughtConsumesUnderSync = 0;
		_litkuFreeIncrementsUnderSync = 0;
		_litkuBoughtIncrementsUnderSync = 0;
		Save();
		Analytics.SendGADesignEvent("Player:Total Fuel:Free", AvailableFreeLitku);
		Analytics.SendGADesignEvent("Player:Total Fuel:Paid", AvailableBoughtLitku);
	}

	/// <summary>
	/// Puts the in-flight values back into pending so the next sync sends them again, and keeps any
	/// changes made during the request. Example: in-flight consumes -30 plus newer pending -10 give
	/// pending -40.
	/// </summary>
	private void HandleLitkuSyncFailed(int aErrorCode, string aMessage, Exception e = null)
	{
		_litkuFreeConsumes += _litkuFreeConsumesUnderSync;
		_litkuBoughtConsumes += _litkuBoughtConsumesUnderSync;
		_litkuFreeIncrements += _litkuFreeIncrementsUnderSync;
		_litkuBoughtIncrements += _litkuBoughtIncrementsUnderSync;
		_litkuFreeConsumesUnderSync = 0;
		_litkuBoughtConsumesUnderSync = 0;
		_litkuFreeIncrementsUnderSync = 0;
		_litkuBoughtIncrementsUnderSync = 0;
		Save();
		// Fires with 0 because the balance has not changed; the values only moved from one field
		// set to the other.
		FireLitkuAmountsChanged(0);
	}

	/// <summary>
	/// Coin counterpart of SyncLitkuToServer. It has no timer and is called after coin purchases,
	/// coin spends and reward grants. A call made while a level is playing or a request is running
	/// leaves the deltas pending until a later call.
	/// </summary>
	public void SyncCoinsToServer()
	{
		if (BBStateMachine.CurrentState == "level_playing")
		{
			return;
		}
		if (_coinFreeConsumesUnderSync < 0 || _coinBoughtConsumesUnderSync < 0 || _coinFreeIncrementsUnderSync > 0 || _coinBoughtIncrementsUnderSync > 0)
		{
			return;
		}
		_coinFreeConsumesUnderSync = _coinFreeConsumes;
		_coinBoughtConsumesUnderSync = _coinBoughtConsumes;
		_coinFreeIncrementsUnderSync = _coinFreeIncrements;
		_coinBoughtIncrementsUnderSync = _coinBoughtIncrements;
		_coinFreeConsumes = 0;
		_coinBoughtConsumes = 0;
		_coinFreeIncrements = 0;
		_coinBoughtIncrements = 0;
		if (_coinFreeConsumesUnderSync < 0 || _coinBoughtConsumesUnderSync < 0 || _coinFreeIncrementsUnderSync > 0 || _coinBoughtIncrementsUnderSync > 0)
		{
			UnityLayer.SyncCoins(_coinFreeConsumesUnderSync + _coinBoughtConsumesUnderSync, _coinFreeIncrementsUnderSync, _coinBoughtIncrementsUnderSync);
		}
	}

	/// <summary>
	/// Server confirmed the coin sync. The spent coins go to Mixpanel, the in-flight values are
	/// cleared, and the cache is saved. Save does not write coin deltas.
	/// </summary>
	private void HandleCoinsSynced()
	{
		// Mixpanel
		Dictionary<string, object> peopleProperties = new Dictionary<string, object>();
		peopleProperties.Add("Coin Consumes", Math.Abs(_coinFreeConsumesUnderSync + _coinBoughtConsumesUnderSync));
		Mixpanel.PeopleAdd(peopleProperties);
		_coinFreeConsumesUnderSync = 0;
		_coinBoughtConsumesUnderSync = 0;
		_coinFreeIncrementsUnderSync = 0;
		_coinBoughtIncrementsUnderSync = 0;
		Save();
		Analytics.SendGADesignEvent("Player:Total Gold:Free", AvailableFreeCoins);
		Analytics.SendGADesignEvent("Player:Total Gold:Paid", AvailableBoughtCoins);
	}

	/// <summary>
	/// Puts the in-flight coin values back into pending for a retry. Pending coin deltas are not
	/// cached, so they last only for this session.
	/// </summary>
	private void HandleCoinSyncFailed(int aErrorCode, string aMessage, Exception e = null)
	{
		_coinFreeConsumes += _coinFreeConsumesUnderSync;
		_coinBoughtConsumes += _coinBoughtConsumesUnderSync;
		_coinFreeIncrements += _coinFreeIncrementsUnderSync;
		_coinBoughtIncrements += _coinBoughtIncrementsUnderSync;
		_coinFreeConsumesUnderSync = 0;
		_coinBoughtConsumesUnderSync = 0;
		_coinFreeIncrementsUnderSync = 0;
		_coinBoughtIncrementsUnderSync = 0;
		Save();
		FireCoinAmountsChanged(0);
	}

	/// <summary>
	/// Sum of free and bought litku spent since the level started, both stored as positive amounts.
	/// </summary>
	public int LitkuConsumedDuringLevel
	{
		get
		{
			return FreeLitkuConsumedDuringLevel + BoughtLitkuConsumedDuringLevel;
		}
	}

	public int FreeLitkuConsumedDuringLevel
	{
		get
		{
			return _freeLitkuConsumesDuringLevel;
		}
	}

	public int BoughtLitkuConsumedDuringLevel
	{
		get
		{
			return _boughtLitkuConsumesDuringLevel;
		}
	}

	public int BoughtNitroConsumedDuringLevel
	{
		get
		{
			return _boughtNitroConsumesDuringLevel;
		}
	}

	public int FreeNitroConsumedDuringLevel
	{
		get
		{
			return _freeNitroConsumesDuringLevel;
		}
	}

	/// <summary>
	/// Each part is clamped to zero separately before the two are added.
	/// </summary>
	public int AvailableTotalCoins
	{
		get
		{
			return AvailableFreeCoins + AvailableBoughtCoins;
		}
	}

	/// <summary>
	/// Account amount (0 when there is no OwnUser) plus pending and in-flight deltas. Counting the
	/// in-flight values keeps the balance steady while a sync request runs.
	/// </summary>
	public int AvailableBoughtCoins
	{
		get
		{
			UserInfo user = PlayerData.OwnUser;
			int accountAmount = (user != null) ? user.boughtCoins : 0;
			int num = accountAmount + _coinBoughtConsumes + _coinBoughtIncrements + _coinBoughtConsumesUnderSync + _coinBoughtIncrementsUnderSync;
			// Clamps at zero, so a balance that was overspent reads as 0 and never goes negative.
			if (num < 0)
			{
				num = 0;
			}
			return num;
		}
	}

	public int AvailableFreeCoins
	{
		get
		{
			UserInfo user = PlayerData.OwnUser;
			int accountAmount = (user != null) ? user.freeCoins : 0;
			int num = accountAmount + _coinFreeConsumes + _coinFreeIncrements + _coinFreeIncrementsUnderSync + _coinFreeConsumesUnderSync;
			if (num < 0)
			{
				num = 0;
			}
			return num;
		}
	}

	public int AvailableTotalLitku
	{
		get
		{
			return AvailableFreeLitku + AvailableBoughtLitku;
		}
	}

	/// <summary>
	/// Same formula as the coin getters, applied to the litku fields.
	/// </summary>
	public int AvailableBoughtLitku
	{
		get
		{
			UserInfo user = PlayerData.OwnUser;
			int accountAmount = (user != null) ? user.boughtLitku : 0;
			int num = accountAmount + _litkuBoughtConsumes + _litkuBoughtIncrements + _litkuBoughtIncrementsUnderSync + _litkuBoughtConsumesUnderSync;
			if (num < 0)
			{
				num = 0;
			}
			return num;
		}
	}

	public int AvailableFreeLitku
	{
		get
		{
			UserInfo user = PlayerData.OwnUser;
			int accountAmount = (user != null) ? user.freeLitku : 0;
			// Example: account free litku 100 with pending consumes -130 gives -30, which is
			// clamped to 0.
			int num = accountAmount + _litkuFreeConsumes + _litkuFreeIncrements + _litkuFreeIncrementsUnderSync + _litkuFreeConsumesUnderSync;
			if (num < 0)
			{
				num = 0;
			}
			return num;
		}
	}

	/// <summary>
	/// Adds the grant, then pulls the total back down to MaxFreeAmount. Example: cap 500, available
	/// 450, grant 100 gives 550, then -50 is added, leaving 500. The event still carries the
	/// requested 100.
	/// </summary>
	public void DebugGrantFreeLitku(int aAmount)
	{
		_litkuFreeIncrements += aAmount;
		if (AvailableFreeLitku > MaxFreeAmount)
		{
			_litkuFreeIncrements += MaxFreeAmount - AvailableFreeLitku;
		}
		FireLitkuAmountsChanged(aAmount);
	}

	/// <summary>
	/// Bought litku has no cap here, so the whole amount is added.
	/// </summary>
	public void DebugGrantBoughtLitku(int aAmount)
	{
		_litkuBoughtIncrements += aAmount;
		FireLitkuAmountsChanged(aAmount);
	}

	/// <summary>
	/// Spends free coins before bought ones. The request is capped at the total, so asking for more
	/// than the player has spends everything and raises no error. Example: free 300, bought 700 and
	/// a request of 500 give Free 300 and Paid 200. Both returned amounts are the amounts spent, zero
	/// or positive.
	/// </summary>
	public ConsumeAmounts ConsumeCoins(int aAmountToConsume)
	{
		Debug.LogTrace("Consume " + aAmountToConsume + " coins, free:" + AvailableFreeCoins + ", bought:" + AvailableBoughtCoins + ", freeConsumes:" + _coinFreeConsumes + ", boughtConsumes:" + _coinBoughtConsumes + ", freeInc:" + _coinFreeIncrements + ", boughtInc:" + _coinBoughtIncrements);
		// Caps the request at the total, so a player with 0 coins gets zeros back and no state
		// changes.
		int num = Math.Min(AvailableTotalCoins, aAmountToConsume);
		if (num == 0)
		{
			return new ConsumeAmounts(0, 0);
		}
		int availableFreeCoins = AvailableFreeCoins;
		int consumeFreeAmount = 0;
		int consumeBoughtAmount = 0;
		// The locals are built as negative deltas, matching the sign used by the consume fields.
		if (availableFreeCoins >= num)
		{
			consumeFreeAmount -= num;
		}
		else
		{
			consumeFreeAmount -= availableFreeCoins;
			// consumeFreeAmount already holds minus the free balance, so num + consumeFreeAmount
			// is the remainder to take from bought coins. Example: num 500 and free 300 give -300,
			// then -(500 - 300) = -200.
			consumeBoughtAmount -= num + consumeFreeAmount;
		}
		_coinFreeConsumes += consumeFreeAmount;
		_coinBoughtConsumes += consumeBoughtAmount;
		// Fires before the out-of-gold checks, with the negative capped amount.
		FireCoinAmountsChanged(-num);
		ConsumeAmounts consumeAmounts = new ConsumeAmounts(consumeFreeAmount, consumeBoughtAmount);
		// An out-of-gold event is sent when a pool that was just spent from drops below the
		// cheapest coin price.
		if (consumeAmounts.Free > 0 && AvailableFreeCoins < _cheapestGoldPrice)
		{
			Analytics.SendGADesignEvent("Player:Out of Gold:Free");
		}
		if (consumeAmounts.Paid > 0 && AvailableBoughtCoins < _cheapestGoldPrice)
		{
			Analytics.SendGADesignEvent("Player:Out of Gold:Paid");
		}
		return consumeAmounts;
	}

	/// <summary>
	/// Splits a request between free and bought litku without changing any state, and without
	/// capping at the bought balance; ConsumeLitku caps the request first. Example: free 30 and a
	/// request of 50 give Free 30 and Paid 20, the amounts to spend as positive numbers.
	/// </summary>
	public ConsumeAmounts CalculateLitkuConsume(int aAmountToConsume)
	{
		// Reads only AvailableFreeLitku, so a request larger than the total puts the whole excess
		// on the bought side.
		int consumeFreeAmount = 0;
		int consumeBoughtAmount = 0;
		int availableFreeLitku = AvailableFreeLitku;
		if (availableFreeLitku >= aAmountToConsume)
		{
			consumeFreeAmount -= aAmountToConsume;
		}
		else
		{
			consumeFreeAmount -= availableFreeLitku;
			// Same remainder step as in ConsumeCoins. Example: free 30 and a request of 50 give a
			// free local of -30 and a bought local of -(50 - 30) = -20.
			consumeBoughtAmount -= aAmountToConsume + consumeFreeAmount;
		}
		return new ConsumeAmounts(consumeFreeAmount, consumeBoughtAmount);
	}

	public ConsumeAmounts ConsumeLitku(int aAmountToConsume)
	{
		Debug.LogTrace("Consume " + aAmountToConsume + " litku, free:" + AvailableFreeLitku + ", bought:" + AvailableBoughtLitku + ", freeConsumes:" + _litkuFreeConsumes + ", boughtConsumes:" + _litkuBoughtConsumes + ", freeInc:" + _litkuFreeIncrements + ", boughtInc:" + _litkuBoughtIncrements);
		// Capping before CalculateLitkuConsume keeps the bought share within what the player has.
		int num = Math.Min(AvailableTotalLitku, aAmountToConsume);
		if (num == 0)
		{
			return new ConsumeAmounts(0, 0);
		}
		int availableFreeLitku = AvailableFreeLitku;
		ConsumeAmounts consumeAmounts = CalculateLitkuConsume(num);
		// Subtracting the returned amounts lowers the consume fields, which hold negative totals.
		_litkuFreeConsumes -= consumeAmounts.Free;
		_litkuBoughtConsumes -= consumeAmounts.Paid;
		// Math.Abs keeps the per-level counters positive whatever sign the amounts carry.
		_freeLitkuConsumesDuringLevel += Math.Abs(consumeAmounts.Free);
		_boughtLitkuConsumesDuringLevel += Math.Abs(consumeAmounts.Paid);
		FireLitkuAmountsChanged(-num);
		// An out-of-fuel event is sent when a pool that was just spent from can no longer pay for
		// the cheapest booster.
		if (consumeAmounts.Free > 0 && AvailableFreeLitku < _cheapestBoosterPrice)
		{
			Analytics.SendGADesignEvent("Player:Out of Fuel:Free");
		}
		if (consumeAmounts.Paid > 0 && AvailableBoughtLitku < _cheapestBoosterPrice)
		{
			Analytics.SendGADesignEvent("Player:Out of Fuel:Paid");
		}
		return consumeAmounts;
	}

	public void ConsumeNitro()
	{
		Debug.LogDebug("Use nitro, free:" + AvailableFreeLitku + ", bought:" + AvailableBoughtLitku);
		// Direct indexing is fine here because booster_nitro comes from CreateInitialData and
		// entries are never removed.
		BBProduct product = _products["booster_nitro"];
		
		// Snapshots the per-level counters so the nitro share from each pool is the difference
		// after ConsumeLitku. Example: price 10 with free 4 and bought 100 raises the counters by
		// 4 and 6.
		int freeLitkuConsumesDuringLevelBeforeNitroUse = _freeLitkuConsumesDuringLevel;
		int boughtLitkuConsumesDuringLevelBeforeNitroUse = _boughtLitkuConsumesDuringLevel;
		
		// Like ConsumeLitku, this spends only what is available, so a nitro costing 10 with 6
		// litku left spends 6.
		ConsumeAmounts consumeAmounts = ConsumeLitku(product.litkuPrice);
		
		int freeNitroConsumed = _freeLitkuConsumesDuringLevel - freeLitkuConsumesDuringLevelBeforeNitroUse;
		int boughtNitroConsumed = _boughtLitkuConsumesDuringLevel - boughtLitkuConsumesDuringLevelBeforeNitroUse;
		
		_freeNitroConsumesDuringLevel += freeNitroConsumed;
		_boughtNitroConsumesDuringLevel += boughtNitroConsumed;

		Dictionary<string, object> analyticsProperties = new Dictionary<string, object>();
		analyticsProperties["level"] = LevelData.Instance.CurrentLevel.SceneName;

		// A frozen bird gets its own event name; the properties carry the current level's scene
		// name either way.
		if (PlayerBirdScript.Instance.birdState == BirdState.Freezed)
		{
			Analytics.SendEventAll("nitro_used_break_icecube", analyticsProperties);
		}
		else
		{	
			Analytics.SendEventAll("nitro_used", analyticsProperties);
		}
		Debug.LogDebug("Nitro count:" + PlayerBirdScript.Instance.nitroUsedCount);
		Debug.LogDebug(consumeAmounts.Free + ":" + consumeAmounts.Paid);
		// Only the first three nitro uses of the count send design events. Higher counts send only
		// the general event above.
		if (PlayerBirdScript.Instance.nitroUsedCount == 1)
		{
			//fuel consumption booster nitro use 1 - tracking
			if (consumeAmounts.Free > 0)
			{
				Analytics.SendGADesignEvent("Fuel Consumption:Free Fuel:Nitro:Nitro 1",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 1:Free",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
			}

			if (consumeAmounts.Paid > 0)
			{	
				Analytics.SendGADesignEvent("Fuel Consumption:Paid Fuel:Nitro:Nitro 1",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 1:Paid",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
			}
			
			//level start booster activation nitro use - tracking
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Nitro:Nitro 1",1,PlayerBirdScript.Instance.transform.position);
		}
		else if (PlayerBirdScript.Instance.nitroUsedCount == 2)
		{
			//fuel consumption booster nitro use 2 - tracking
			if (consumeAmounts.Free > 0)
			{
				Analytics.SendGADesignEvent("Fuel Consumption:Free Fuel:Nitro:Nitro 2",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 2:Free",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
			}

			if (consumeAmounts.Paid > 0)
			{
				Analytics.SendGADesignEvent("Fuel Consumption:Paid Fuel:Nitro:Nitro 2",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 2:Paid",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
			}
			
			//level start booster activation nitro use - tracking
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Nitro:Nitro 2",1,PlayerBirdScript.Instance.transform.position);
		}
		else if (PlayerBirdScript.Instance.nitroUsedCount == 3)
		{
			//fuel consumption booster nitro use 3 - tracking
			if (consumeAmounts.Free > 0)
			{
				Analytics.SendGADesignEvent("Fuel Consumption:Free Fuel:Nitro:Nitro 3",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 3:Free",consumeAmounts.Free,PlayerBirdScript.Instance.transform.position);
			}

			if (consumeAmounts.Paid > 0)
			{
				Analytics.SendGADesignEvent("Fuel Consumption:Paid Fuel:Nitro:Nitro 3",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
				Analytics.SendGADesignEvent("Fuel Consumption:Total Fuel:Nitro:Nitro 3:Paid",consumeAmounts.Paid,PlayerBirdScript.Instance.transform.position);
			}
		
			//level start booster activation nitro use - tracking
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Nitro:Nitro 3",1,PlayerBirdScript.Instance.transform.position);
		}
	}

	/// <summary>
	/// Fires the start event before handing the restore to the store object.
	/// HandlePurchaseRestoreSuccess and HandlePurchaseRestoreFailed raise the matching result
	/// events.
	/// </summary>
	public void RestorePurchases()
	{
		if (PurchaseRestoreStarted != null)
		{
			PurchaseRestoreStarted();
		}
		_externalProductManager.RestorePurchases();
	}

	/// <summary>
	/// Throws for an id not in the catalogue, before any event fires.
	/// </summary>
	public void PurchaseProduct(string aProductID, string aSource)
	{
		if (_products.ContainsKey(aProductID))
		{
			PurchaseProduct(_products[aProductID], aSource);
			return;
		}
		throw new Exception("No product found with id " + aProductID);
	}

	/// <summary>
	/// The first matching list wins, in the order gear, litku, coin, bobopult. A product in none of
	/// them, such as a booster or a reward, does nothing and fires no event.
	/// </summary>
	public void PurchaseProduct(BBProduct aProduct, string aSource)
	{
		if (BBProduct.GearProducts.Contains(aProduct.productID))
		{
			PurchaseGear(aProduct, aSource);
		}
		else if (BBProduct.LitkuProducts.Contains(aProduct.productID))
		{
			PurchaseLitku(aProduct, aSource);
		}
		else if (BBProduct.CoinProducts.Contains(aProduct.productID))
		{
			PurchaseCoins(aProduct, aSource);
		}
		else if (BBProduct.BobopultProducts.Contains(aProduct.productID))
		{
			PurchaseUniqueProduct(aProduct, aSource);
		}
	}

	/// <summary>
	/// Buys gear with coins. It fails without spending when the item is already owned (value 1) or
	/// the total coins are below coinPrice.
	/// </summary>
	private void PurchaseGear(BBProduct aProduct, string aSource)
	{
		UserInfo ownUser = PlayerData.OwnUser;
		if (ownUser.products.ContainsKey(aProduct.productID) && ownUser.products[aProduct.productID] == 1)
		{
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, aProduct, "User already has " + aProduct.name);
			}
		}
		else if (AvailableTotalCoins < aProduct.coinPrice)
		{
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, aProduct, "Not enough litku to buy " + aProduct.name);
			}
		}
		else
		{
			// The affordability check above makes ConsumeCoins take the full price, never a capped
			// part.
			ConsumeAmounts consumeAmounts = ConsumeCoins(aProduct.coinPrice);
			ownUser.setProduct(aProduct.productID, 1);
			UnityLayer.SaveUserInfo(PlayerData.OwnUser);
			PlayerData.Instance.Save();
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(true, aProduct);
			}
			// Syncs after listeners hear of the success, so a blocked sync does not delay the
			// event.
			SyncCoinsToServer();
			AnalyticsObject analyticsObject = new AnalyticsObject("Bought gear", "name", aProduct.name);
			analyticsObject.AddProperty("source", aSource);
			analyticsObject.AddProperty("price", aProduct.coinPrice);
			if (LevelData.Instance.isShopLoadedFromLevel())
			{
				analyticsObject.AddProperty("level", LevelData.Instance.GetLevelByIndex(LevelData.Instance.getShopLoadedFromLevelIndex()).AnalyticsName);
			}
			// Hats and fenders each get their own design events. Other gear sends only the general
			// analytics event.
			if (BBProduct.GearHatProducts.Contains(aProduct.productID))
			{
				if(consumeAmounts.Free > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Free Gold:Hats:{0}", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Hats:{0}:Free", aProduct.productID),consumeAmounts.Free);
					// The In Euros events send the coin amount multiplied by the constant 0.00259
					// used for all such events in this class.
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Free Gold:Hats:{0}", aProduct.productID),consumeAmounts.Free * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Hats:{0}:Free", aProduct.productID),consumeAmounts.Free * 0.00259f);
				}

				if(consumeAmounts.Paid > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Paid Gold:Hats:{0}", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Hats:{0}:Paid", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Paid Gold:Hats:{0}", aProduct.productID),consumeAmounts.Paid * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Hats:{0}:Paid", aProduct.productID),consumeAmounts.Paid * 0.00259f);
				}
			}
			else if (BBProduct.GearFenderProducts.Contains(aProduct.productID))
			{
				if(consumeAmounts.Free > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Free Gold:Wheels:{0}", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold::Wheels:{0}:Free", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Free Gold:Wheels:{0}", aProduct.productID),consumeAmounts.Free * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold::Wheels:{0}:Free", aProduct.productID),consumeAmounts.Free * 0.00259f);
				}
				
				if(consumeAmounts.Paid > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Paid Gold:Wheels:{0}", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold::Wheels:{0}:Paid", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Paid Gold:Wheels:{0}", aProduct.productID),consumeAmounts.Paid * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold::Wheels:{0}:Paid", aProduct.productID),consumeAmounts.Paid * 0.00259f);
				}
			}
			Analytics.SendEventAll(analyticsObject);
		}
	}

	/// <summary>
	/// Buys a bobopult with coins, using the same checks as gear.
	/// </summary>
	private void PurchaseUniqueProduct(BBProduct aProduct, string aSource)
	{
		if (PlayerData.OwnUser.products.ContainsKey(aProduct.productID) && PlayerData.OwnUser.products[aProduct.productID] == 1)
		{
			// An owned bobopult is reported through HandleRealMoneyPurchaseFailed, which fires
			// PurchaseProcessed with false and the message.
			HandleRealMoneyPurchaseFailed(aProduct.productID, "User already has " + aProduct.name);
		}
		else if (AvailableTotalCoins < aProduct.coinPrice)
		{
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, aProduct, "Not enough coins to buy " + aProduct.name);
			}
		}
		else
		{
			ConsumeAmounts consumeAmounts = ConsumeCoins(aProduct.coinPrice);
			GrantTentOrPult(aProduct, aSource);
			// Only the medium and large bobopults send design events. The format strings have no
			// placeholder, so the product id argument does not appear in them.
			if(aProduct.productID == "bobopult_medium")
			{
				if (consumeAmounts.Free > 0 )
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Free Gold:Pults:Medium", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Pults:Medium:Free", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Free Gold:Pults:Medium", aProduct.productID),consumeAmounts.Free * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Pults:Medium:Free", aProduct.productID),consumeAmounts.Free * 0.00259f);
				}
				
				if (consumeAmounts.Paid > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Paid Gold:Pults:Medium", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Pults:Medium:Paid", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Paid Gold:Pults:Medium", aProduct.productID),consumeAmounts.Paid * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Pults:Medium:Paid", aProduct.productID),consumeAmounts.Paid * 0.00259f);
				}
			}
			else if(aProduct.productID == "bobopult_large")
			{
				if (consumeAmounts.Free > 0 )
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Free Gold:Pults:Large", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Pults:Large:Free", aProduct.productID),consumeAmounts.Free);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Free Gold:Pults:Large", aProduct.productID),consumeAmounts.Free  * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Pults:Large:Free", aProduct.productID),consumeAmounts.Free  * 0.00259f);
				}
				
				if (consumeAmounts.Paid > 0)
				{
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Paid Gold:Pults:Large", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption:Total Gold:Pults:Large:Paid", aProduct.productID),consumeAmounts.Paid);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Paid Gold:Pults:Large", aProduct.productID),consumeAmounts.Paid * 0.00259f);
					Analytics.SendGADesignEvent(string.Format("Gold Consumption In Euros:Total Gold:Pults:Large:Paid", aProduct.productID),consumeAmounts.Paid * 0.00259f);
				}
			}
			
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(true, aProduct);
			}
			SyncCoinsToServer();
		}
	}

	/// <summary>
	/// Coin packs are bought only with real money. Coins are credited later, in
	/// HandleRealMoneyPurchaseSuccess.
	/// </summary>
	private void PurchaseCoins(BBProduct aProduct, string aSource)
	{
		_lastSource = aSource;
		MakeRealMoneyPurchase(aProduct);
	}

	/// <summary>
	/// Buys a litku pack with coins: it spends coinPrice coins and credits litkuPrice bought litku.
	/// </summary>
	private void PurchaseLitku(BBProduct aProduct, string aSource)
	{
		if (AvailableTotalCoins < aProduct.coinPrice)
		{
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, aProduct, "Not enough coins to buy " + aProduct.name);
			}
		}
		else
		{
			ConsumeAmounts consumeAmounts = ConsumeCoins(aProduct.coinPrice);
			// The litku amount is read from the catalogue entry with that id, not from aProduct
			// itself.
			_litkuBoughtIncrements += _products[aProduct.productID].litkuPrice;
			FireLitkuAmountsChanged(_products[aProduct.productID].litkuPrice);
			// Both currencies changed, so both are synced. Either call may still return early
			// during a level or while a request is running.
			SyncLitkuToServer();
			SyncCoinsToServer();
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(true, aProduct);
			}
			AnalyticsObject analyticsObject = new AnalyticsObject("Bought litku", "name", aProduct.productID);
			analyticsObject.AddProperty("amount", aProduct.litkuPrice);
			analyticsObject.AddProperty("total", AvailableTotalLitku);
			analyticsObject.AddProperty("source", aSource);
			if (LevelData.Instance.isShopLoadedFromLevel())
			{
				analyticsObject.AddProperty("level", LevelData.Instance.GetLevelByIndex(LevelData.Instance.getShopLoadedFromLevelIndex()).AnalyticsName);
			}
			Analytics.SendEventAll(analyticsObject);
			string paidFuelGainAnalyticsID = null;
			string spentGoldTotalFreeAnalyticsID = null;
			string spentGoldTotalBoughtAnalyticsID = null;
			string spentGoldFreeAnalyticsID = null;
			string spentGoldPaidAnalyticsID = null;
			string spentGoldTotalFreeInEurosAnalyticsID = null;
			string spentGoldTotalBoughtInEurosAnalyticsID = null;
			string spentGoldFreeInEurosAnalyticsID = null;
			string spentGoldPaidInEurosAnalyticsID = null;
			// Maps each litku pack to its design-event ids. Only the six listed ids are covered.
			switch (aProduct.productID)
			{
			case "litku_XS":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:Extra Small";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:Extra Small:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:Extra Small:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:Extra Small";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:Extra Small";
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Extra Small:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Extra Small:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:Extra Small";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:Extra Small";
				break;
			case "litku_S":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:Small";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:Small:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:Small:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:Small";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:Small";	
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Small:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Small:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:Small";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:Small";
				break;
			case "litku_M":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:Medium";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:Medium:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:Medium:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:Medium";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:Medium";
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Medium:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Medium:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:Medium";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:Medium";
				break;
			case "litku_L":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:Large";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:Large:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:Large:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:Large";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:Large";
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Large:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Large:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:Large";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:Large";
				break;
			case "litku_XL":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:Extra Large";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:Extra Large:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:Extra Large:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:Extra Large";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:Extra Large";
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Extra Large:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:Extra Large:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:Extra Large";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:Extra Large";
				break;
			case "litku_XXL":
				paidFuelGainAnalyticsID = "Fuel Gain:Paid:XX-Large";
				spentGoldTotalFreeAnalyticsID = "Gold Consumption:Total Gold:Fuel:XX-Large:Free";
				spentGoldTotalBoughtAnalyticsID = "Gold Consumption:Total Gold:Fuel:XX-Large:Paid";
				spentGoldFreeAnalyticsID = "Gold Consumption:Free Gold:Fuel:XX-Large";
				spentGoldPaidAnalyticsID = "Gold Consumption:Paid Gold:Fuel:XX-Large";
				spentGoldTotalFreeInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:XX-Large:Free";
				spentGoldTotalBoughtInEurosAnalyticsID = "Gold Consumption In Euros:Total Gold:Fuel:XX-Large:Paid";
				spentGoldFreeInEurosAnalyticsID = "Gold Consumption In Euros:Free Gold:Fuel:XX-Large";
				spentGoldPaidInEurosAnalyticsID = "Gold Consumption In Euros:Paid Gold:Fuel:XX-Large";
				break;
			}
			Analytics.SendGADesignEvent(paidFuelGainAnalyticsID, aProduct.litkuPrice);
			// Spend events are sent only for the pools that paid a part of the price.
			if(consumeAmounts.Free > 0)
			{
				Analytics.SendGADesignEvent(spentGoldFreeAnalyticsID, consumeAmounts.Free);
				Analytics.SendGADesignEvent(spentGoldTotalFreeAnalyticsID, consumeAmounts.Free);
				Analytics.SendGADesignEvent(spentGoldFreeInEurosAnalyticsID, consumeAmounts.Free * 0.00259f);
				Analytics.SendGADesignEvent(spentGoldTotalFreeInEurosAnalyticsID, consumeAmounts.Free * 0.00259f);
			}
			if(consumeAmounts.Paid > 0)
			{
				Analytics.SendGADesignEvent(spentGoldPaidAnalyticsID, consumeAmounts.Paid);
				Analytics.SendGADesignEvent(spentGoldTotalBoughtAnalyticsID, consumeAmounts.Paid);
				Analytics.SendGADesignEvent(spentGoldPaidInEurosAnalyticsID, consumeAmounts.Paid * 0.00259f);
				Analytics.SendGADesignEvent(spentGoldTotalBoughtInEurosAnalyticsID, consumeAmounts.Paid * 0.00259f);
			}
		}
	}

	/// <summary>
	/// Throws for an unknown id; otherwise grants that product as a single-item reward.
	/// </summary>
	public void GrantReward(string aProductID)
	{
		if (_products.ContainsKey(aProductID))
		{
			GrantReward(_products[aProductID]);
			return;
		}
		throw new Exception("No product found with id " + aProductID);
	}

	public void GrantReward(BBProduct aProduct)
	{
		List<BBProduct> list = new List<BBProduct>();
		list.Add(aProduct);
		GrantRewards(list);
	}

	/// <summary>
	/// Credits each product's catalogue coinPrice as free coins. Example: with the default
	/// catalogue, reward_piece and reward_world add 100 and 2000. One coin sync runs after the
	/// loop, not one per product.
	/// </summary>
	public void GrantRewards(IList<BBProduct> aProducts)
	{
		foreach (BBProduct aProduct in aProducts)
		{
			// Coins
			int coins = _products[aProduct.productID].coinPrice;
			_coinFreeIncrements += coins;
			FireCoinAmountsChanged(coins);
			// Analytics
			string analyticsID = null;
			// Only the four reward ids get a design event. Other products are credited without
			// one.
			if (aProduct.productID.Equals("reward_piece"))
			{
				analyticsID = "Gold Gain:Free:Treasure rewards:Piece";
			}
			else if (aProduct.productID.Equals("reward_treasure"))
			{
				analyticsID = "Gold Gain:Free:Treasure rewards:Treasure";
			}
			else if (aProduct.productID.Equals("reward_collection"))
			{
				analyticsID = "Gold Gain:Free:Treasure rewards:Collection";
			}
			else if (aProduct.productID.Equals("reward_world"))
			{
				analyticsID = "Gold Gain:Free:Treasure rewards:World";
			}
			if (!String.IsNullOrEmpty(analyticsID))
			{
				Analytics.SendGADesignEvent(analyticsID, coins);
			}
		}
		SyncCoinsToServer();
	}

	public void GrantFreeLitku(string aProductID)
	{
		if (_products.ContainsKey(aProductID))
		{
			GrantFreeLitku(_products[aProductID]);
			return;
		}
		throw new Exception("No product found with id " + aProductID);
	}

	/// <summary>
	/// Only ids in FreeProducts are granted; anything else is logged and ignored.
	/// </summary>
	public void GrantFreeLitku(BBProduct aProduct)
	{
		if (!BBProduct.FreeProducts.Contains(aProduct.productID))
		{
			Debug.LogDebug("Product is not free " + aProduct.name);
			return;
		}
		int num = aProduct.litkuPrice;
		// Clamps to the cap. Example: cap 500, available 450, product 100 gives 50. If free litku
		// is already above the cap, num is negative and the grant brings the balance down to the
		// cap.
		if (AvailableFreeLitku + num > MaxFreeAmount)
		{
			num = MaxFreeAmount - AvailableFreeLitku;
		}
		_litkuFreeIncrements += num;
		FireLitkuAmountsChanged(num);
	}

	/// <summary>
	/// Spends litku to unlock a ghost for one level. Ownership is stored on the user as a product
	/// keyed by the ghost's ObjectId, an underscore, and the level ID.
	/// </summary>
	public void UnlockGhost(Level aLevel, UserInfo aGhost, string aSource)
	{
		BBProduct product = _products["unlock_bestghost"];
		// Checks the total litku; ConsumeLitku then splits the cost between free and bought.
		if (AvailableTotalLitku < product.litkuPrice)
		{
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(false, product, "Not enough litku to buy " + product.name);
			}
		}
		else
		{
			ConsumeLitku(product.litkuPrice);
			PlayerData.OwnUser.setProduct(aGhost.ObjectId + "_" + aLevel.ID, 1);
			UnityLayer.SaveUserInfo(PlayerData.OwnUser);
			PlayerData.Instance.Save();
			SyncLitkuToServer();
			if (PurchaseProcessed != null)
			{
				PurchaseProcessed(true, product);
			}
			RecordScore recordScoreForUser = PlayerData.Instance.GetRecordScoreForUser(aLevel.ID, aGhost);
			RecordScore recordScoreForUser2 = PlayerData.Instance.GetRecordScoreForUser(aLevel.ID, PlayerData.OwnUser);
			AnalyticsObject analyticsObject = new AnalyticsObject("Bought ghost", "level", aLevel.AnalyticsName);
			// With no own record, the differences are taken against 0, so the ghost's full score,
			// gems and time are reported.
			analyticsObject.AddProperty("score_diff", recordScoreForUser.score - ((recordScoreForUser2 != null) ? recordScoreForUser2.score : 0));
			analyticsObject.AddProperty("gem_diff", recordScoreForUser.gems - ((recordScoreForUser2 != null) ? recordScoreForUser2.gems : 0));
			analyticsObject.AddProperty("time_diff", recordScoreForUser.finalTime - ((recordScoreForUser2 != null) ? recordScoreForUser2.finalTime : 0f));
			analyticsObject.AddProperty("source", aSource);
			Analytics.SendEventAll(analyticsObject);
		}
	}

	/// <summary>
	/// Null check so firing with no subscribers does nothing. The same pattern is used for all
	/// events in this class.
	/// </summary>
	private void FireLitkuAmountsChanged(int aAmount)
	{
		if (LitkuAmountsChanged != null)
		{
			LitkuAmountsChanged(aAmount);
		}
	}

	private void FireCoinAmountsChanged(int aAmount)
	{
		if (CoinAmountsChanged != null)
		{
			CoinAmountsChanged(aAmount);
		}
	}

	/// <summary>
	/// Starts a real-money purchase: fires PurchaseStarted, then hands the product to the store
	/// object. No balance changes here.
	/// </summary>
	private void MakeRealMoneyPurchase(BBProduct aProduct)
	{
		if (PurchaseStarted != null)
		{
			PurchaseStarted();
		}
		_externalProductManager.PurchaseProduct(aProduct);
	}

	/// <summary>
	/// Checks only the exact id; GetProductIgnoreCase matches without regard to case.
	/// </summary>
	public bool HasProduct(string aProductID)
	{
		return _products.ContainsKey(aProductID);
	}

	public BBProduct GetProduct(string aProductID)
	{
		if (_products.ContainsKey(aProductID))
		{
			return _products[aProductID];
		}
		throw new Exception("No product found with id " + aProductID);
	}

	/// <summary>
	/// Linear scan comparing lowercased ids. It returns the first match in the dictionary's
	/// enumeration order and throws when nothing matches.
	/// </summary>
	public BBProduct GetProductIgnoreCase(string aProductID)
	{
		foreach (string key in _products.Keys)
		{
			if (key.ToLower().Equals(aProductID.ToLower()))
			{
				return _products[key];
			}
		}
		throw new Exception("No product found with id " + aProductID);
	}

	/// <summary>
	/// Returns 0 for products with no boost class entry, which covers hats, boosters and any id
	/// added later.
	/// </summary>
	public int GetBoostClass(BBProduct aProduct)
	{
		if (_boostClass.ContainsKey(aProduct.productID))
		{
			return _boostClass[aProduct.productID];
		}
		return 0;
	}

	/// <summary>
	/// Default catalogue used before the cache and server lists arrive. Each dictionary key equals
	/// the id passed to its BBProduct, which later merges by productID rely on.
	/// </summary>
	private void CreateInitialData()
	{
		_products = new Dictionary<string, BBProduct>();
		_products["litku_XS"] = new BBProduct("litku_XS", "Pocketful of Fuel", 400, 1999, 1.79f, string.Empty);
		_products["litku_S"] = new BBProduct("litku_S", "Pouch of Fuel", 1200, 5999, 4.49f, string.Empty);
		_products["litku_M"] = new BBProduct("litku_M", "Sack of Fuel", 3000, 14999, 8.99f, string.Empty);
		_products["litku_L"] = new BBProduct("litku_L", "Chest of Fuel", 8000, 39999, 17.99f, string.Empty);
		_products["litku_XL"] = new BBProduct("litku_XL", "Majestic Chest of Fuel", 12000, 59999, 44.99f, string.Empty);
		_products["litku_XXL"] = new BBProduct("litku_XXL", "Vault of Fuel", 20000, 99999, 89.99f, string.Empty);
		_products["coin_S"] = new BBProduct("coin_S", "Pouch of Coins", 0, 6500, 4.49f, string.Empty);
		_products["coin_M"] = new BBProduct("coin_M", "Sack of Coins", 0, 14500, 8.99f, string.Empty);
		_products["coin_L"] = new BBProduct("coin_L", "Chest of Coins", 0, 30000, 17.99f, string.Empty);
		_products["coin_XL"] = new BBProduct("coin_XL", "Majestic Chest of Coins", 0, 80000, 44.99f, string.Empty);
		_products["coin_XXL"] = new BBProduct("coin_XXL", "Vault of Coins", 0, 200000, 89.99f, string.Empty);
		_products["booster_helium"] = new BBProduct("booster_helium", "Super Balloon", 8, 0, 0f, string.Empty);
		_products["booster_magnet"] = new BBProduct("booster_magnet", "Gem Magnet", 8, 0, 0f, string.Empty);
		_products["booster_springs"] = new BBProduct("booster_springs", "Springy", 8, 0, 0f, string.Empty);
		_products["booster_acceleration"] = new BBProduct("booster_acceleration", "Accelerator", 8, 0, 0f, string.Empty);
		_products["booster_speed"] = new BBProduct("booster_speed", "Speed", 8, 0, 0f, string.Empty);
		_products["booster_nitro"] = new BBProduct("booster_nitro", "Nitro", 10, 0, 0f, string.Empty);
		_products["bobopult_basic"] = new BBProduct("bobopult_basic", "Basic Bobopult", 0, 0, 0f, "Basic Launch");
		_products["bobopult_medium"] = new BBProduct("bobopult_medium", "Medium Bobopult", 0, 4999, 4.49f, "Power Launch");
		_products["bobopult_large"] = new BBProduct("bobopult_large", "Large Bobopult", 0, 12999, 8.99f, "Epic Launch");
		_products["unlock_bestghost"] = new BBProduct("unlock_bestghost", "Unlock Best Ghost", 0, 22299, 0f, string.Empty);
		_products["unlock_milestonelevel"] = new BBProduct("unlock_milestonelevel", "Unlock Stargate", 0, 1299, 0.89f, string.Empty);
		_products["free_litku_friendbeacon"] = new BBProduct("free_litku_friendbeacon", "Crate of Ener-Q", 100, 0, 0f, string.Empty);
		_products["free_litku_professorbeacon"] = new BBProduct("free_litku_professorbeacon", "Crate of Ener-Q", 100, 0, 0f, string.Empty);
		_products["free_litku_icecube"] = new BBProduct("free_litku_icecube", "Crate of Ice Cube", 10, 0, 0f, string.Empty);
		_products["gate_unlock_prize"] =new BBProduct("gate_unlock_prize", "Gate Unlock Prize", 0, 100, 0f, string.Empty);
		_products["hat_woolencap"] = new BBProduct("hat_woolencap", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_wizard"] = new BBProduct("hat_wizard", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_viking"] = new BBProduct("hat_viking", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_tophat"] = new BBProduct("hat_tophat", string.Empty, 0, 2599, 0f, string.Empty);
		_products["hat_spartan"] = new BBProduct("hat_spartan", string.Empty, 0, 2599, 0f, string.Empty);
		_products["hat_fedora"] = new BBProduct("hat_fedora", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_pothelmet"] = new BBProduct("hat_pothelmet", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_fur"] = new BBProduct("hat_fur", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_footballhelmet"] = new BBProduct("hat_footballhelmet", string.Empty, 0, 2599, 0f, string.Empty);
		_products["hat_dollacap"] = new BBProduct("hat_dollacap", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_basic"] = new BBProduct("hat_basic", string.Empty, 0, 0, 0f, string.Empty);
		_products["hat_pharaoh"] = new BBProduct("hat_pharaoh", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_bowlerhat"] = new BBProduct("gear_bowlerhat", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_catinhat"] = new BBProduct("gear_catinhat", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_madhat"] = new BBProduct("gear_madhat", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_ricehat"] = new BBProduct("gear_ricehat", string.Empty, 0, 799, 0f, string.Empty);
		_products["gear_sombrero"] = new BBProduct("gear_sombrero", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_twoengines"] = new BBProduct("fender_twoengines", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_wingbigpipes"] = new BBProduct("fender_wingbigpipes", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_triplejet"] = new BBProduct("fender_triplejet", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_spoiler2"] = new BBProduct("fender_spoiler2", string.Empty, 799, 1599, 0f, string.Empty);
		_products["fender_spoiler1"] = new BBProduct("fender_spoiler1", string.Empty, 1599, 1600, 0f, string.Empty);
		_products["fender_futuristicjet"] =new BBProduct("fender_futuristicjet", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_futuristic"] = new BBProduct("fender_futuristic", string.Empty, 0, 2599, 0f, string.Empty);
		_products["fender_formula1"] = new BBProduct("fender_formula1", string.Empty, 0, 2599, 0f, string.Empty);
		_products["fender_flamepipes"] = new BBProduct("fender_flamepipes", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_doublepipes"] = new BBProduct("fender_doublepipes", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_cosmic"] = new BBProduct("fender_cosmic", string.Empty, 0, 799, 0f, string.Empty);
		_products["fender_bigpipes"] = new BBProduct("fender_bigpipes", string.Empty, 0, 1599, 0f, string.Empty);
		_products["fender_basic"] = new BBProduct("fender_basic", string.Empty, 0, 0, 0f, string.Empty);
		_products["gear_aviator"] = new BBProduct("gear_aviator", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_construction"] = new BBProduct("gear_construction", string.Empty, 0, 2599, 0f, string.Empty);
		_products["gear_cookie"] = new BBProduct("gear_cookie", string.Empty, 0, 799, 0f, string.Empty);
		_products["gear_egg"] = new BBProduct("gear_egg", string.Empty, 0, 799, 0f, string.Empty);
		_products["gear_eighteenh"] = new BBProduct("gear_eighteenh", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_executor"] = new BBProduct("gear_executor", string.Empty, 0, 2599, 0f, string.Empty);
		_products["gear_jetpilot"] = new BBProduct("gear_jetpilot", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_kiwi"] = new BBProduct("gear_kiwi", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_knight"] = new BBProduct("gear_knight", string.Empty, 0, 799, 0f, string.Empty);
		_products["gear_motorcyclepolice"] = new BBProduct("gear_motorcyclepolice", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_pineapple"] = new BBProduct("gear_pineapple", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_pirate"] = new BBProduct("gear_pirate", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_skateboard"] = new BBProduct("gear_skateboard", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_swimtoy"] = new BBProduct("gear_swimtoy", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_teddybear"] = new BBProduct("gear_teddybear", string.Empty, 0, 1599, 0f, string.Empty);
		_products["gear_tron"] = new BBProduct("gear_tron", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_construction"] = new BBProduct("hat_construction", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_icecream"] = new BBProduct("hat_icecream", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_egg"] = new BBProduct("hat_egg", string.Empty, 0, 799, 0f, string.Empty);
		_products["hat_executor"] = new BBProduct("hat_executor", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_jackcusto"] = new BBProduct("hat_jackcusto", string.Empty, 0, 799, 0f, string.Empty);
		_products["hat_jetpilot"] = new BBProduct("hat_jetpilot", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_kiwi"] = new BBProduct("hat_kiwi", string.Empty, 0, 799, 0f, string.Empty);
		_products["hat_knight"] = new BBProduct("hat_knight", string.Empty, 0, 2599, 0f, string.Empty);
		_products["hat_mohawk1"] = new BBProduct("hat_mohawk1", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_mohawk2"] = new BBProduct("hat_mohawk2", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_mohawk3"] = new BBProduct("hat_mohawk3", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_motorcyclepolice"] = new BBProduct("hat_motorcyclepolice", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_pineapple"] = new BBProduct("hat_pineapple", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_pirate"] = new BBProduct("hat_pirate", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_royalcrown"] = new BBProduct("hat_royalcrown", string.Empty, 0, 2599, 0f, string.Empty);
		_products["hat_skateboard"] = new BBProduct("hat_skateboard", string.Empty, 0, 799, 0f, string.Empty);
		_products["hat_swimtoy"] = new BBProduct("hat_swimtoy", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_teddybear"] = new BBProduct("hat_teddybear", string.Empty, 0, 1599, 0f, string.Empty);
		_products["hat_tron"] = new BBProduct("hat_tron", string.Empty, 0, 1599, 0f, string.Empty);
		_products["reward_piece"] = new BBProduct("reward_piece", string.Empty, 0, 100, 0f, string.Empty);
		_products["reward_treasure"] = new BBProduct("reward_treasure", string.Empty, 0, 200, 0f, string.Empty);
		_products["reward_collection"] = new BBProduct("reward_collection", string.Empty, 0, 1000, 0f, string.Empty);
		_products["reward_world"] = new BBProduct("reward_world", string.Empty, 0, 2000, 0f, string.Empty);
	}

	/// <summary>
	/// Maps fender and gear ids to config boost values read once here. Config changes after
	/// construction are not picked up.
	/// </summary>
	private void SetInitialBoostClassData()
	{
		_boostClass = new Dictionary<string, int>();
		_boostClass["fender_twoengines"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_wingbigpipes"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_triplejet"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_spoiler2"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_1);
		_boostClass["fender_spoiler1"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_futuristicjet"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_futuristic"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_3);
		_boostClass["fender_formula1"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_3);
		_boostClass["fender_flamepipes"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_doublepipes"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_cosmic"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_1);
		_boostClass["fender_bigpipes"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["fender_basic"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_0);
		
		_boostClass["gear_aviator"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_construction"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_3);
		_boostClass["gear_cookie"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_1);
		_boostClass["gear_egg"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_1);
		_boostClass["gear_eighteenh"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_executor"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_3);
		_boostClass["gear_jetpilot"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_kiwi"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_knight"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_1);
		_boostClass["gear_motorcyclepolice"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_pineapple"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_pirate"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_skateboard"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_swimtoy"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_teddybear"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
		_boostClass["gear_tron"] = BBConfig.GetInt(BBConfig.GEAR_BOOST_2);
	}
}
