/*
 * Fakes the game's server as ParseCloud functions and checks the wallet in ProductManager.
 * StoreServer records every coin and litku sync request and answers with balances the test sets.
 * StoreTest puts the screen state machine at "startscreen" before each test. The tests trace
 * free-before-bought spending, pending changes batched into syncs, failed syncs, the free litku
 * limit, rewards, and the server catalogue merged and cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's server as the store meets it (Parse cloud functions): the handshake, the catalogue
/// and the coin and litku syncs, each answering the balances that the test sets.
/// </summary>
static class StoreServer
{
	/// <summary>
	/// Requests in arrival order. Open and the matching Answer method clear them.
	/// </summary>
	public static readonly List<IDictionary<string, object>> coinSyncs = new List<IDictionary<string, object>>();
	public static readonly List<IDictionary<string, object>> litkuSyncs = new List<IDictionary<string, object>>();

	public static void Open(params Dictionary<string, object>[] products)
	{
		coinSyncs.Clear();
		litkuSyncs.Clear();
		ParseCloud.RegisterFunction("gameversion", r => new Dictionary<string, object> { { "gameversion", 1L } });
		ParseCloud.RegisterFunction("getproducts", r => new List<object>(products));
	}

	public static void AnswerCoinSyncs(int free, int bought)
	{
		coinSyncs.Clear();
		ParseCloud.RegisterFunction("synccoins", r => { coinSyncs.Add(r); return new Dictionary<string, object> { { "free_coins", (long)free }, { "bought_coins", (long)bought } }; });
	}

	public static void AnswerLitkuSyncs(int free, int bought)
	{
		litkuSyncs.Clear();
		ParseCloud.RegisterFunction("synclitku", r => { litkuSyncs.Add(r); return new Dictionary<string, object> { { "free_litku", (long)free }, { "bought_litku", (long)bought } }; });
	}

	public static Dictionary<string, object> Product(string id, int litku, int coins)
	{
		// A catalogue entry in the server's shape: litku and coin prices as longs, a real price of
		// 0.0 and an empty formatted price.
		return new Dictionary<string, object> { { "productID", id }, { "name", id }, { "litkuPrice", (long)litku }, { "realPrice", 0.0 }, { "coinPrice", (long)coins }, { "formatted", "" } };
	}

	public static int[] Sent(IDictionary<string, object> request)
	{
		// Reads consumes, free increments and bought increments, in that order. Convert.ToInt32
		// accepts whichever integer type the request boxed.
		return new int[] { Convert.ToInt32(request["consumes"]), Convert.ToInt32(request["free_increments"]), Convert.ToInt32(request["bought_increments"]) };
	}
}

/// <summary>
/// A store test starts, as a new run of the player does, with the screen state machine at its
/// start state (a level left playing by an earlier test would hold back every sync).
/// </summary>
public abstract class StoreTest : GameTest
{
	protected StoreTest()
	{
		// xUnit builds a new instance per test, so this runs before each one.
		BBStateMachine.ChangeState("startscreen");
	}
}

public class StoreWalletTests : StoreTest
{
	[Fact]
	public void CoinsAreTheAccountPlusPendingChangesPlusTheBatchBeingSynced()
	{
		PlayerData.OwnUser.freeCoins = 300;
		PlayerData.OwnUser.boughtCoins = 700;
		ProductManager wallet = ProductManager.Instance;
		List<int> changes = new List<int>();
		ProductManager.CoinAmountsChanged += delegate(int a) { changes.Add(a); };
		int[] sent = null;
		int totalWhileSyncing = -1;
		ParseCloud.RegisterFunction("synccoins", delegate(IDictionary<string, object> r) {
			sent = StoreServer.Sent(r);
			totalWhileSyncing = wallet.AvailableTotalCoins;
			return new Dictionary<string, object> { { "free_coins", 200L }, { "bought_coins", 500L } };
		});

		ConsumeAmounts spent = wallet.ConsumeCoins(500);
		// The 300 free coins go first, then 200 of the 700 bought.
		Assert.Equal(300, spent.Free);
		Assert.Equal(200, spent.Paid);
		Assert.Equal(0, wallet.AvailableFreeCoins);
		Assert.Equal(500, wallet.AvailableBoughtCoins);

		// The reward's sync sends the pending changes as one batch, which counts until the answer
		// puts the account's new balances in its place.
		wallet.GrantReward("reward_treasure");
		// The batch holds the 500 consumed, 200 free coins from the treasure reward and nothing
		// bought.
		Assert.Equal(new int[] { -500, 200, 0 }, sent);
		// During the sync the total is the account's 1000, less 500, plus 200: 700.
		Assert.Equal(700, totalWhileSyncing);
		Assert.Equal(200, PlayerData.OwnUser.freeCoins);
		Assert.Equal(500, PlayerData.OwnUser.boughtCoins);
		Assert.Equal(700, wallet.AvailableTotalCoins);

		// More than the balance spends all of it, free first.
		spent = wallet.ConsumeCoins(5000);
		Assert.Equal(200, spent.Free);
		Assert.Equal(500, spent.Paid);
		Assert.Equal(0, wallet.AvailableTotalCoins);
		// -500 spent, +200 rewarded, then -700 for the rest.
		Assert.Equal(new List<int> { -500, 200, -700 }, changes);
		// At a balance of 0, both consumes spend nothing and raise no change, so three changes
		// remain.
		Assert.Equal(0, wallet.ConsumeCoins(10).Free + wallet.ConsumeCoins(10).Paid);
		Assert.Equal(3, changes.Count);
	}

	[Fact]
	public void PendingLitkuGoesOnTheMinuteTimerAndAFailedSyncKeepsItForTheNext()
	{
		PlayerData.OwnUser.freeLitku = 100;
		ProductManager wallet = ProductManager.Instance;
		List<int> changes = new List<int>();
		ProductManager.LitkuAmountsChanged += delegate(int a) { changes.Add(a); };
		wallet.ConsumeLitku(30);

		// No server: the timer's batch fails and goes back into the pending changes.
		Engine.Step(60 * 60 + 2);
		Assert.Equal(new List<int> { -30, 0 }, changes);
		Assert.Equal(70, wallet.AvailableFreeLitku);

		StoreServer.AnswerLitkuSyncs(110, 0);
		wallet.GrantFreeLitku(BBProduct.Free.FriendBeaconCrate);
		wallet.SyncLitkuToServer();
		Assert.Single(StoreServer.litkuSyncs);
		// The kept -30 and the crate's 100 go out in one batch. The answer's 110 then replaces the
		// balance.
		Assert.Equal(new int[] { -30, 100, 0 }, StoreServer.Sent(StoreServer.litkuSyncs[0]));
		Assert.Equal(110, wallet.AvailableFreeLitku);
		// After the sync, the saved state holds no pending free consumes.
		Assert.Contains("\"free_consumes\":0", PlayerPrefs.GetString("productmanager"));
	}

	[Fact]
	public void NitroOnTheBirdsNitroEventSpendsFreeLitkuBeforeBought()
	{
		Application.LoadLevel(LevelData.TUTORIAL_ISLAND_LEVEL_NAME);
		new GameObject("Bird").AddComponent<PlayerBirdScript>().nitroUsedCount = 1;
		PlayerData.OwnUser.freeLitku = 4;
		PlayerData.OwnUser.boughtLitku = 100;
		ProductManager wallet = ProductManager.Instance;
		List<int> changes = new List<int>();
		ProductManager.LitkuAmountsChanged += delegate(int a) { changes.Add(a); };

		// The first event spends 10 litku, the 4 free and then 6 bought. The second spends
		// nothing, as the single change shows.
		EnvironmentManager.FirePlayerNitroEvent(0);
		EnvironmentManager.FirePlayerNitroEvent(1);

		Assert.Equal(new List<int> { -10 }, changes);
		Assert.Equal(0, wallet.AvailableFreeLitku);
		Assert.Equal(94, wallet.AvailableBoughtLitku);
		Assert.Equal(4, wallet.FreeNitroConsumedDuringLevel);
		Assert.Equal(6, wallet.BoughtNitroConsumedDuringLevel);
		Assert.Equal(10, wallet.LitkuConsumedDuringLevel);
		// Bought litku paid part of it, so GameAnalytics gets a Paid Fuel consumption.
		Assert.Contains(GA.Sent, l => l.Contains("Fuel Consumption:Paid Fuel:Nitro:Nitro 1"));

		// The bobopult's launch starts a new level's counts.
		BBStateMachine.ChangeState("level_bobopult");
		BBStateMachine.ChangeState("level_playing");
		// The level's counters are back to 0.
		Assert.Equal(0, wallet.LitkuConsumedDuringLevel);
		Assert.Equal(0, wallet.BoughtNitroConsumedDuringLevel);

		// Spending more than the balance spends what there is; at 0 nothing is spent or told.
		Assert.Equal(94, wallet.ConsumeLitku(500).Paid);
		Assert.Equal(0, wallet.ConsumeLitku(5).Paid);
		Assert.Equal(new List<int> { -10, -94 }, changes);
	}

	/// <summary>
	/// With no limit saved, a beacon crate's 100 stops at 500 and grants only 50. A limit of 0 lets
	/// all 100 through. An ice cube crate's 10 fits under the default. A paid pack grants nothing
	/// and raises no change.
	/// </summary>
	[Theory]
	[InlineData(-1, 450, BBProduct.Free.FriendBeaconCrate, 50)]
	[InlineData(0, 450, BBProduct.Free.FriendBeaconCrate, 100)]
	[InlineData(-1, 100, BBProduct.Free.IceCubeCrate, 10)]
	[InlineData(-1, 450, BBProduct.Litku.S, 0)]
	public void FreeLitkuGrantsStopAtTheConfiguredLimit(int limit, int free, string productID, int granted)
	{
		// A limit of -1 leaves the preference unset, so the default applies.
		if (limit >= 0)
		{
			PlayerPrefs.SetInt(BBConfig.FREE_LITKU_LIMIT, limit);
		}
		PlayerData.OwnUser.freeLitku = free;
		List<int> changes = new List<int>();
		ProductManager.LitkuAmountsChanged += delegate(int a) { changes.Add(a); };

		ProductManager.Instance.GrantFreeLitku(productID);

		Assert.Equal(free + granted, ProductManager.Instance.AvailableFreeLitku);
		Assert.Equal(granted == 0 ? new List<int>() : new List<int> { granted }, changes);
	}

	[Fact]
	public void RewardsGrantTheirCataloguePriceAsFreeCoinsInOneSync()
	{
		StoreServer.AnswerCoinSyncs(2100, 0);
		List<int> changes = new List<int>();
		ProductManager.CoinAmountsChanged += delegate(int a) { changes.Add(a); };

		// The piece built here grants 100, and the world reward takes the catalogue's 2000. Both
		// go to the server in one sync of 2100.
		ProductManager.Instance.GrantRewards(new List<BBProduct> { new BBProduct(BBProduct.Rewards.Piece, "", 0, 1, 0f), ProductManager.Instance.GetProduct(BBProduct.Rewards.World) });

		Assert.Equal(new List<int> { 100, 2000 }, changes);
		Assert.Single(StoreServer.coinSyncs);
		Assert.Equal(new int[] { 0, 2100, 0 }, StoreServer.Sent(StoreServer.coinSyncs[0]));
		Assert.Equal(2100, ProductManager.Instance.AvailableFreeCoins);
		// An unknown reward id throws.
		Assert.Throws<Exception>(() => ProductManager.Instance.GrantReward("reward_unknown"));
	}

	[Fact]
	public void TheServersCatalogueMergesIntoTheBuiltInOneAndIsReadBackNextRun()
	{
		StoreServer.Open(StoreServer.Product("hat_wizard", 0, 500), StoreServer.Product("hat_new", 0, 3000), StoreServer.Product("booster_magnet", 12, 0));
		PlayerData.OwnUser.freeLitku = 100;
		ProductManager wallet = ProductManager.Instance;
		// Until the server answers, the built-in catalogue holds: hat_wizard costs 1599 and there
		// is no hat_new.
		Assert.Equal(1599, wallet.GetProduct("hat_wizard").coinPrice);
		Assert.False(wallet.HasProduct("hat_new"));
		Assert.Equal(0, wallet.CheapestGoldPrice);
		wallet.ConsumeLitku(30);

		// The handshake, then the catalogue, each a frame after it is asked.
		Engine.Step(4);
		Assert.Equal(500, wallet.GetProduct("hat_wizard").coinPrice);
		Assert.Equal(3000, wallet.GetProduct("hat_new").coinPrice);
		// coin_M is not in the server's list, so it keeps its built-in price.
		Assert.Equal(14500, wallet.GetProduct("coin_M").coinPrice);
		Assert.Equal(500, wallet.CheapestGoldPrice);
		// This is booster_magnet's litku price of 12.
		Assert.Equal(12, wallet.MostExpensiveBoosterPrice);

		// The next run starts from the built-in catalogue and reads the cache over it.
		typeof(ProductManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		ProductManager next = ProductManager.Instance;
		Assert.NotSame(wallet, next);
		Assert.Equal(500, next.GetProduct("hat_wizard").coinPrice);
		Assert.Equal(3000, next.GetProduct("hat_new").coinPrice);
		// The 30 litku consumed earlier were saved too: 100 less 30.
		Assert.Equal(70, next.AvailableFreeLitku);
	}
}
