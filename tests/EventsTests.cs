/*
 * Plays the time attack and raid boss events end to end in the host's Menu scene, driving it with
 * text commands such as click, wait and hit and checking player data and scene objects after each
 * step. Start writes the shipped remote settings, with the test's changes, into the save folder.
 * It points the game at that file and at a local NTP server before the menu loads. Stop clears
 * both and restores the error stream from a finally block. Each test expects the shared command
 * output to stay empty.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

// The live-ops events from the mode selection, as a player plays them: the time attack events and the raid boss.
public class EventsTests
{
	/// <summary>
	/// Commands.Run writes into this shared writer; Start clears it before each test.
	/// </summary>
	static readonly StringWriter output = new StringWriter();

	// A new player on the shipped live-ops settings (with the given keys changed) and network time from this machine.
	static void Start(Action<JObject> settings = null)
	{
		GameSetup.Start();
		// The callback edits the parsed JSON before it is written out, so the shipped file itself
		// is never changed.
		JObject json = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json")));
		settings?.Invoke(json);
		string path = Path.Combine(Application.persistentDataPath, "remote.json");
		File.WriteAllText(path, json.ToString());
		// Both variables are set before the Menu scene loads so the managers it creates read them.
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", path);
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", NtpServer.Start());
		output.GetStringBuilder().Clear();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
	}

	static void Stop()
	{
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
		GameSetup.Stop();
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
	}

	/// <summary>
	/// Returns the first alive car with the given AI flag; First throws if there is none.
	/// </summary>
	static CarBehavior Car(bool ai) => UnityEngine.Object.FindObjectsOfType<CarBehavior>().First(c => c.AIControlled == ai && c.alive);
	static Serializer.PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	[Fact]
	public void TheDefaultTimeAttackPicksACarPlaysOnATicketAndSavesScoreRecordAndRewardStep()
	{
		Start();
		try {
			Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/TimeAttackMenu", "wait 1",
				"click timeAttackTutorialPopup1Prefab(Clone)/button1Obj", "click timeAttackTutorialPopup2Prefab(Clone)/button1Obj", "wait 1");
			int tickets = Data.eventCurrency, coins = Data.coins;
			// After the two tutorial popups the new player holds 10 event tickets.
			Assert.Equal(10, tickets);
			Play("click TimeAttackMenu/Play", "wait 1");
			GameObject list = GameObject.Find("ItemListOverlay/Container");
			Assert.True(list.activeSelf);
			// Picking the car in row 2 closes the list and makes it the first time attack car.
			Play("click CarList/Row 2/CarItem(Clone)", "wait 1");
			Assert.False(list.activeSelf);
			int car = PlayerDataManager.Instance.GetTimeAttackCars()[0];
			Assert.True(PlayerDataManager.Instance.PlayerHasCar(car));
			Play("click TimeAttackMenu/Play", "wait 1", "click Canvas/TutorialButton", "wait 3");
			// Starting the run costs one ticket and spawns the chosen car as the player's.
			Assert.Equal(tickets - 1, Data.eventCurrency);
			Assert.Equal("Car" + car + "(Clone)", Car(false).name);

			// The player's body hits the AI car's helmet. After the run the test expects 200 as
			// score, best score and the one reward step reached, worth 100 coins.
			Play("hit " + Car(true).name + "/Helmet " + Car(false).name + "/Body", "wait 40");
			TimeAttackInfo info = Data.TimeAttackInfo;
			Assert.Equal(200, info.score);
			Assert.Equal(200, info.bestScore);
			Assert.Equal(new[] { 200 }, info.rewardStepsReached.ToArray());
			Assert.Equal(coins + 100, Data.coins);
			Play("click BoughtItemDialog(Clone)/_button", "wait 1", "click ObdeLiaWednesdayWheelsEventInfoPopup06_HowToCraft(Clone)/Close", "wait 1");
			Assert.Equal("", output.ToString());
			GameSetup.AssertNoException();

			// Out of tickets, the menu offers the ticket pack instead of a run.
			Data.eventCurrency = 0;
			Play("click Canvas/Back", "wait 3", "click TimeAttackMenu/Play", "wait 1");
			Assert.NotNull(GameObject.Find("Canvas/eventCurrencyIapPopupPrefab(Clone)"));
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(0, Data.eventCurrency);
			GameSetup.AssertNoException();
		}
		finally {
			Stop();
		}
	}

	[Fact]
	public void TheSpecialTimeAttackOpensFromItsTimedButtonAndPlaysOnHotTickets()
	{
		DateTime today = DateTime.Today;
		// The setting holds event id 100 and a window from yesterday to six days ahead. The quoted
		// slashes stay slashes whatever the current culture's date separator is.
		Start(json => json["timeattackspecial.events"] = "100,900," + today.AddDays(-1).ToString("yyyy'/'MM'/'dd HH:mm") + "," + today.AddDays(6).ToString("yyyy'/'MM'/'dd HH:mm"));
		try {
			Play("click MainMenu/ModeSelection", "wait 1");
			Assert.Equal("wheels_on_wednesday", GameObject.Find("SpecialTimeAttackMenu/Content/Title").GetComponent<UnityEngine.UI.Text>().text);
			Play("click ModeSelectionMenu/SpecialTimeAttackMenu", "wait 1", "click wheelsOnWednesdayCombinedPopup(Clone)/button1Obj", "wait 1");
			Assert.Equal(TimeAttackEvent.Special, TimeAttackMenu.TimeAttackType);
			Assert.Equal(100, Data.SpecialTimeAttackInfo.eventID);
			// The combined popup grants 5 hot tickets, and the special run spends one of them
			// instead of an event ticket.
			Assert.Equal(5, Data.GetHotTickets());
			int tickets = Data.eventCurrency;
			Play("click TimeAttackMenu/Play", "wait 1", "click CarList/Row 0/CarItem(Clone)", "wait 1", "click TimeAttackMenu/Play", "wait 1", "click Canvas/TutorialButton", "wait 1");
			Assert.Equal(4, Data.GetHotTickets());
			Assert.Equal(tickets, Data.eventCurrency);
			Assert.NotNull(GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<TimeAttack.Mechanics.TimeAttackScene>());
			Assert.Equal("", output.ToString());
			GameSetup.AssertNoException();

			// Without hot tickets the menu offers the hot ticket packs instead of a run.
			Data.AddHotTickets(-4, EventCurrencySinkOrSource.Debug, string.Empty);
			Play("click Canvas/Back", "wait 3", "click TimeAttackMenu/Play", "wait 1", "click CarList/Row 0/CarItem(Clone)", "wait 1", "click TimeAttackMenu/Play", "wait 1");
			Assert.NotNull(GameObject.Find("Canvas/buyHotTicketsPopup(Clone)"));
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			GameSetup.AssertNoException();
		}
		finally {
			Stop();
		}
	}

	[Fact]
	public void ALevelTwoPlayerPicksFourCarsLosesOneHitsTheBossDownAndOpensTheLootChest()
	{
		// One stage of health 3 on mission 30001, with car 19 and helmet 24 as loot, so three hits
		// end the event.
		Start(json => {
			json["RaidBossStageCount"] = 1;
			json["RaidBossMissions"] = "30001";
			json["RaidBossStageHealths"] = "3";
			json["RaidBossCarLoot"] = 19;
			json["RaidBossHelmetLoot"] = 24;
		});
		try {
			// Owning these four cars puts the player at level 2, as the test requires.
			foreach (int id in new[] { 3, 4, 41, 86 }) {
				Data.openCarIds.Add(id);
			}
			GameManager.Instance.RefreshPlayerLevel();
			Assert.Equal(2, GameManager.Instance.PlayerLevel);
			Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/RaidBoss", "wait 1",
				"click raidBossTutorialPopup1Prefab(Clone)/button1Obj", "click raidBossTutorialPopup2Prefab(Clone)/button1Obj", "click giveTicketsPopup(Clone)/button1Obj", "wait 1");
			// The tutorial popups and the ticket gift leave 12 tickets.
			Assert.Equal(12, Data.eventCurrency);
			Play("click RaidBossMenu/Play", "wait 1");
			// Play with empty car slots stays in the menu.
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			for (int slot = 0; slot < 4; slot++) {
				// Slot n is filled from row n, giving four different owned cars.
				Play("click RaidBossMenu/Car" + slot, "click CarList/Row " + slot + "/CarItem(Clone)");
			}
			int[] cars = PlayerDataManager.Instance.GetBossCars();
			Assert.Equal(4, cars.Distinct().Count());
			Assert.All(cars, id => Assert.True(PlayerDataManager.Instance.PlayerHasCar(id)));
			Play("click RaidBossMenu/Play", "wait 2", "click Canvas/TutorialButton", "wait 3");
			// The raid costs 2 tickets, from 12 to 10, and starts with the first picked car.
			Assert.Equal(10, Data.eventCurrency);
			Assert.Equal("Car" + cars[0] + "(Clone)", Car(false).name);

			string boss = Car(true).name;
			Assert.Equal("Car100(Clone)", boss);
			Play("hit " + boss + "/Helmet " + Car(false).name + "/Body", "wait 0.5");
			// Each hit on the boss's helmet takes one from its stage health: 3 to 2 here, then to
			// 0 after the two hits below.
			Assert.Equal(2, PlayerDataManager.Instance.RaidBossInfo.health);
			// The boss wrecks the first car and the second picked car comes in its place once the wreck has gone.
			Play("hit " + Car(false).name + "/Helmet " + boss + "/Body", "wait 4");
			Assert.Equal("Car" + cars[1] + "(Clone)", Car(false).name);
			Play("hit " + boss + "/Helmet " + Car(false).name + "/Body", "wait 0.5", "hit " + boss + "/Helmet " + Car(false).name + "/Body", "wait 2");
			Assert.True(MissionManager.Instance.IsCurrentlyComplete());
			Assert.True(PlayerDataManager.Instance.RaidBossInfo.EventCompleted);
			Play("click missionCompleteBar/NormalReward", "wait 1");
			Assert.Equal("you_win", GameObject.Find("panelRaidBossUI/_messageBox/_headline").GetComponent<UnityEngine.UI.Text>().text);
			Play("click Canvas/Back", "wait 3");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);

			// Back in the raid menu the beaten boss offers its loot chest.
			int coins = Data.coins;
			Play("click raidBossWinPopup(Clone)/button1Obj", "wait 5");
			Assert.True(PlayerDataManager.Instance.RaidBossInfo.LootCollected);
			// Reading the save back with the game's binary formatter shows LootCollected was
			// written to disk, not only set in memory.
			using (FileStream save = File.OpenRead(Path.Combine(Application.persistentDataPath, PlayerDataManager.saveFileName)))
				Assert.True(((Serializer.PlayerDataObject)new Utils.Binary.AheadBinaryFormatter().Deserialize(save)).RaidBossInfo.LootCollected);
			// The chest pays 5000 coins and the loot car 19.
			Assert.Equal(coins + 5000, Data.coins);
			Assert.True(PlayerDataManager.Instance.PlayerHasCar(19));
			Assert.Equal("", output.ToString());
			GameSetup.AssertNoException();
		}
		finally {
			Stop();
		}
	}
}
