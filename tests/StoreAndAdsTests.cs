/*
 * Tests the in-app store and rewarded ads with their managers set up by hand rather than by the
 * menu scene. PlaceManagers gives each test its own data folder and a GameManager object whose two
 * components are disabled, creates empty player data, then adds only the components a test needs.
 * The purchase test registers a coin pack and checks that, while the backend is not initialized,
 * pricing fails, buying is refused and a reported payment grants no coins. The ad test shows one
 * rewarded ad and checks its coins, the close event and the session count.
 */
using System;
using System.IO;
using System.Reflection;
using IapControllers;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the same xUnit collection never run in parallel with each other.
/// </summary>
[Collection("Engine")]
public class StoreAndAdsTests
{
	const string Sku = "sku_coin_pack";

	/// <summary>
	/// Writes a private instance field; a misspelt field name makes GetField return null, and the
	/// call then throws.
	/// </summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	// The managers are placed as in the menu scene but only awoken: their start-up belongs to the whole game.
	static void PlaceManagers(params Type[] started)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		var managers = new GameObject("GameManager", typeof(GameManager), typeof(PlayerDataManager));
		managers.GetComponent<GameManager>().enabled = false;
		managers.GetComponent<PlayerDataManager>().enabled = false;
		// Player data starts empty, so the coin checks begin from 0.
		PlayerDataManager.Instance.CreateEmptyPlayerData();
		foreach (Type type in started)
			managers.AddComponent(type);
	}

	[Fact]
	public void ShopPurchaseIsRefused()
	{
		PlaceManagers();
		var coinPack = ScriptableObject.CreateInstance<IAPContentInfo>();
		Set(coinPack, "_IAPSKUString", Sku);
		Set(coinPack, "_isConsumable", true);
		Set(coinPack, "_coinAmount", 500);
		Resources.Register("IAPContentInfos/ContentInfos/CoinPack", coinPack);
		IAPManager store = GameManager.Instance.IAPManager;
		// The backend is asked to initialize but, as asserted below, is still not initialized
		// after a second of engine time.
		GameManager.Instance.PlayfabManager.Initialize();
		store.Initialize();
		Engine.Run(1f);

		Assert.True(store.IsInitialized());
		// An initialized store whose backend is not ready reports IAPManager.priceError and
		// refuses BuyItem.
		Assert.Equal(IAPManager.priceError, store.GetPriceAndCurrency(Sku));
		Assert.False(GameManager.Instance.PlayfabManager.Initialized);
		Assert.False(store.BuyItem(Sku));

		// As if the store reported a payment: the receipt still has to pass the backend's validation.
		string payload = "{\"json\":\"{\\\"productId\\\":\\\"" + Sku + "\\\"}\",\"signature\":\"c2lnbmF0dXJl\"}";
		// The payload is itself JSON embedded as a string, so JsonConvert.ToString quotes and
		// escapes it before it becomes the receipt's Payload value.
		string receipt = "{\"Store\":\"GooglePlay\",\"Payload\":" + Newtonsoft.Json.JsonConvert.ToString(payload) + "}";
		store.ProcessPurchase(receipt, Sku);
		Engine.Run(1f);

		Assert.False(store.ProcessingPayment());
		// No coins were granted: the pack's 500 never reach the player, who stays at 0.
		Assert.Equal(0, PlayerDataManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void RewardedAdGivesItsCoins()
	{
		PlaceManagers(typeof(RemoteSettingsManager), typeof(AdsHelper));
		bool closed = false;
		// The flag shows that the close event fired during the engine run.
		AdsHelper.Instance.RewardedAdClosed += () => closed = true;
		Engine.Run(1f);

		Assert.True(AdsHelper.Instance.IsAdReady());
		AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Main Menu", 50);
		Engine.Run(1f);

		Assert.True(closed);
		// The reward amount passed in lands in full: 0 + 50 = 50 coins, with one ad counted and
		// the next ad ready again.
		Assert.Equal(50, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Equal(1, AdsHelper.Instance.AdsWatchedThisSession);
		Assert.True(AdsHelper.Instance.IsAdReady());
	}
}
