using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

public class ShopTests
{
	static StringWriter Run(params string[] lines)
	{
		var output = new StringWriter();
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
		return output;
	}

	static void NewPlayer()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
	}

	[Fact]
	public void OwningItemsOfKnownRarityRaisesTheLevelAndOpensTheMissionGate()
	{
		NewPlayer();
		GameManager gman = GameManager.Instance;
		Assert.Equal(0, gman.PlayerLevel);
		// A legendary car (4), an achievement car (4), a legendary helmet (4) and a rare arena (3): 15 XP, level 2 (12) but not 3 (16).
		gman.AddItemToPlayersCollection(ItemType.Car, 4);
		gman.AddItemToPlayersCollection(ItemType.Car, 1);
		gman.AddItemToPlayersCollection(ItemType.Helmet, 61);
		gman.AddItemToPlayersCollection(ItemType.Level, 41);
		Assert.Equal(15, gman.PlayerXP);
		Assert.Equal(2, gman.PlayerLevel);
		Assert.Equal("", Run("click MainMenu/ModeSelection", "wait 1").ToString());
		Assert.True(GameObject.Find("ModeSelectionMenu/missionButton").GetComponent<SoundButton>().interactable);
		Assert.False(GameObject.Find("ModeSelectionMenu/kothButton").GetComponent<SoundButton>().interactable);
		Assert.Equal("mission_stadiums", GameObject.Find("ModeSelectionMenu/missionButtonText").GetComponent<Text>().text);
	}

	[Fact]
	public void TheAchievementCarIsGrantedOnTheNextMenuOnceItsMissionsAreDone()
	{
		NewPlayer();
		PlayerDataManager.Instance.PlayerData.statistics.MissionCompleted = 10;
		Assert.Equal("", Run("click MainMenu/ModeSelection", "wait 1").ToString());
		Assert.Contains((int)CarID.monster, PlayerDataManager.Instance.PlayerData.openCarIds);
		Assert.Equal(4, GameManager.Instance.PlayerXP);
		Assert.Equal("achievement_rarity", GameObject.Find("DADialogManager/ItemRewardDialog(Clone)/ItemRarity").GetComponent<Text>().text);
	}

	/* A new player with the live-ops settings and network time the start uses, on the main menu with the billing initialised. */
	static void NewPlayerOnline()
	{
		log = new StringWriter();
		Console.SetError(log);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", NtpServer.Start());
		NewPlayer();
		Engine.Run(1);
		Assert.True(GameManager.Instance.IAPManager.IsInitialized());
	}

	static readonly TextWriter stderr = Console.Error;
	static StringWriter log;

	static void Offline()
	{
		Console.SetError(stderr);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
	}

	static string Owned()
	{
		Serializer.PlayerDataObject data = PlayerDataManager.Instance.PlayerData;
		return string.Join(",", data.coins, data.eventCurrency, data.GetHotTickets(), data.GetHotBolts(), data.openCarIds.Count, data.openHelmetIds.Count, data.openLevelIds.Count);
	}

	[Fact]
	public void AProductTappedInTheShopOpenedFromTheMainMenuIsRefusedAndGrantsNothing()
	{
		try {
			NewPlayerOnline();
			// The main menu's shop button (MainMenu.IAPOnClick).
			GameObject.Find("Canvas/MainMenu").GetComponent<MainMenu>().IAPOnClick();
			Run("wait 1");
			MenuHandler handler = GameObject.Find("Canvas").GetComponent<MenuHandler>();
			Assert.Equal(Menus.IAPShop, handler.CurrentMenu);
			foreach (IapControllers.IAPContentInfo iap in handler.iapShopMenuObj.GetComponent<IAPShopMenu>()._rotationController.GetIAPList(IAPTabCategory.Content)) {
				Assert.NotNull(GameObject.Find("IAPShopMenu/ScrollView/scrollViewContent/" + iap.name + "Card(Clone)"));
			}
			string owned = Owned();
			string save = Path.Combine(Application.persistentDataPath, "gamedatau");
			byte[] saved = File.ReadAllBytes(save);

			Assert.Equal("", Run("click StarterPackCard(Clone)/buyButton", "wait 2", "click EventCurrencyPackCard(Clone)/buyButton", "wait 2").ToString());
			Assert.Equal(owned, Owned());
			Assert.Equal(saved, File.ReadAllBytes(save));
			Assert.False(GameManager.Instance.IAPManager.ProcessingPayment());

			int coins = PlayerDataManager.Instance.PlayerData.coins;
			Assert.Equal("", Run("click WatchAdButtonCard(Clone)/buyButton", "wait 3").ToString());
			Assert.Equal(coins + 50, PlayerDataManager.Instance.PlayerData.coins);

			Assert.Equal("", Run("click IAPShopMenu/Back", "wait 1").ToString());
			Assert.Equal(Menus.Main, handler.CurrentMenu);
			Assert.DoesNotContain("Exception", log.ToString());
		}
		finally {
			Offline();
		}
	}

	[Fact]
	public void WithTheBackendLoggedInTheBillingDeclinesEachProductAndTheNextCanBeTried()
	{
		try {
			NewPlayerOnline();
			// Only here: the backend as if logged in, so that a purchase reaches the billing, which answers unpaid.
			typeof(PlayfabManager).GetProperty("Initialized").SetValue(GameManager.Instance.PlayfabManager, true);
			GameObject.Find("Canvas/MainMenu").GetComponent<MainMenu>().IAPOnClick();
			Run("wait 1");
			string owned = Owned();
			Run("click SmallHotBoltsPackCard(Clone)/buyButton", "wait 2", "click WarmUpPackCard(Clone)/buyButton", "wait 2");
			Assert.Contains("OnPurchaseFailed: FAIL. Product: 'sku_small_hot_bolts_pack', PurchaseFailureReason: PaymentDeclined", log.ToString());
			Assert.Contains("OnPurchaseFailed: FAIL. Product: 'sku_warm_up_pack', PurchaseFailureReason: PaymentDeclined", log.ToString());
			Assert.False(GameManager.Instance.IAPManager.ProcessingPayment());
			Assert.Equal(owned, Owned());
		}
		finally {
			Offline();
		}
	}
}
