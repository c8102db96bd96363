/*
 * Tests the daily reward calendar, the daily challenge and the player level against managers that
 * GameSetup builds on a throwaway save folder. Most tests Boot a first session, then Reboot on the
 * same save to act as a returning player. They build only the UI objects the code under test looks
 * up, set player data or the game clock directly, and read the results back from the live
 * singletons. Helmets and RewardPopup must run after the managers exist, because they write into
 * the content asset and into the hierarchy that Label searches.
 */
using System;
using System.Globalization;
using System.IO;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static GameSetup;

/// <summary>
/// Tests in the same xUnit collection never run in parallel. These tests need that because the
/// engine, the console redirection and the environment variables are process-wide.
/// </summary>
[Collection("Engine")]
public class EconomyTests : IDisposable
{
	/// <summary>
	/// xUnit calls Dispose after each test on that test's own instance, so the error stream is
	/// restored and the settings variable cleared even when an assertion failed.
	/// </summary>
	public void Dispose()
	{
		Stop();
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
	}

	/// <summary>
	/// Read through Instance on every use, so after Reboot it returns the new manager's data rather
	/// than the first session's.
	/// </summary>
	static PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;
	// A new player's first session: the managers on a fresh save.
	static void Boot()
	{
		Start();
		Managers();
		// Lets the engine run so the managers' start-up has finished before a test reads Data or
		// Game.
		Engine.Run(3);
	}

	static GameManager Game => GameManager.Instance;

	// Helmets as the content asset lists them; the level counts every helmet the player owns beyond the start ones.
	static void Helmets(UnlockedBy unlockedBy, Rarity rarity, int firstId, int count)
	{
		// Replaces the whole helmet list rather than adding to it: Helmets(..., 200, 2) leaves
		// exactly ids 200 and 201.
		var helmets = new ContentInfoScriptable[count];
		for (int i = 0; i < count; i++)
		{
			helmets[i] = ScriptableObject.CreateInstance<HelmetContentInfoScriptable>();
			Set(helmets[i], "_itemType", ItemType.Helmet);
			Set(helmets[i], "_id", firstId + i);
			Set(helmets[i], "_gameAvailibility", unlockedBy);
			Set(helmets[i], "_rarity", rarity);
		}
		// Content is the asset GameSetup.Managers created and gave to the resource manager, so
		// this call must come after Managers.
		Set(Content, "_helmetContentInfoEntries", helmets);
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// The daily reward popup with its three five-day strips, inactive until shown.
	static DailyRewardPopup RewardPopup()
	{
		var root = new GameObject("DailyRewardPopup");
		// Kept inactive so the popup's own start-up waits until a test calls SetActive(true),
		// after TryGetDailyRewardPopup has been given the popup.
		root.SetActive(false);
		var popup = root.AddComponent<DailyRewardPopup>();
		popup.closeButton = Child(root, "Close");
		popup.spinButton = Child(root, "Spin");
		popup.exclamationBubble = Child(root, "Bubble", typeof(Animator));
		popup.timeUntilRewardObj = Child(root, "Timer");
		Child(popup.timeUntilRewardObj, "Label", typeof(Text));
		popup.spinLights = new GameObject[5];
		popup.sparkles = new ParticleSystem[5];
		for (int i = 0; i < 5; i++)
		{
			popup.spinLights[i] = Child(root, "Light" + i);
			popup.sparkles[i] = Child(root, "Sparkle" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		}
		GameObject[] panels = new GameObject[3];
		for (int p = 0; p < 3; p++)
		{
			// Panel, day and element names form the paths that Label and the assertions look up,
			// such as Days0/Day1/RewardLabel, so renaming any of them breaks those lookups.
			panels[p] = Child(root, "Days" + p, typeof(RectTransform), typeof(Animator));
			for (int d = 1; d <= 5; d++)
			{
				GameObject day = Child(panels[p], "Day" + d);
				foreach (string image in new[] { "BaseImage", "Glow", "CheckMark", "RewardImage", "Coin" }) Child(day, image, typeof(Image));
				foreach (string text in new[] { "DayLabel", "RewardLabel" }) Child(day, text, typeof(Text));
			}
		}
		// The strips are the first five days, the next five, and an animated copy of the next
		// five; the fifth-day test reads day 1 of the animated strip as day 6.
		popup.firstSetOfDaysPanel = panels[0];
		popup.nextSetOfDaysPanel = panels[1];
		popup.nextSetOfDaysAnimatedPanel = panels[2];
		return popup;
	}

	/// <summary>
	/// Transform.Find returns null for a path that does not exist, so a wrong panel, day or label
	/// name ends in a NullReferenceException rather than a failed assertion.
	/// </summary>
	static string Label(DailyRewardPopup popup, int panel, int day, string label) =>
		popup.transform.Find("Days" + panel + "/Day" + day + "/" + label).GetComponent<Text>().text;

	[Fact]
	public void ReturningPlayerGetsTheFirstDaysCoinsAndTheCountdown()
	{
		Boot();
		Reboot();
		DailyRewardPopup popup = RewardPopup();
		// Getting the same popup instance back means a reward is due on this second session.
		Assert.Same(popup, Data.dailyReward.TryGetDailyRewardPopup(popup));
		popup.gameObject.SetActive(true);
		// The payout and labels asserted below are expected only after the popup is activated and
		// the engine has run.
		Engine.Run(4);

		Assert.Equal(100, Data.coins);
		Assert.Equal(1, Data.dailyReward.consecutiveDays);
		// The next reward is due at the start of tomorrow, not 24 hours after this claim.
		Assert.Equal(Game.today.Date.AddDays(1), Data.dailyReward.nextRewardTime);
		Assert.Equal("1", Label(popup, 0, 1, "DayLabel"));
		Assert.Equal("100", Label(popup, 0, 1, "RewardLabel"));
		Assert.Equal("150", Label(popup, 0, 2, "RewardLabel"));
		Assert.True(popup.transform.Find("Days0/Day1/CheckMark").GetComponent<Image>().enabled);
		Assert.True(popup.spinButton.activeSelf);
		// Only the leading key of the timer text is checked, since the remaining time depends on
		// the clock.
		Assert.StartsWith("next_reward_in ", popup.timeUntilRewardObj.transform.Find("Label").GetComponent<Text>().text);
		AssertNoException();
	}

	[Fact]
	public void StreakGrowsDailyWaitsWithinTheDayAndRestartsAfterAMissedDay()
	{
		Boot();
		// On the very first session no reward is offered.
		Assert.Null(Data.dailyReward.TryGetDailyRewardPopup(RewardPopup()));
		Reboot();
		DailyRewardPopup popup = RewardPopup();
		// From a fixed noon, plus 11 hours is late the same day and plus 20 hours is the next
		// morning.
		var noon = new DateTime(2026, 3, 10, 12, 0, 0);
		Game.today = noon;
		Assert.NotNull(Data.dailyReward.TryGetDailyRewardPopup(popup));
		Game.today = noon.AddHours(11);
		// At 23:00 the same day, today's reward is already taken, so nothing is offered.
		Assert.Null(Data.dailyReward.TryGetDailyRewardPopup(popup));
		Game.today = noon.AddHours(20);
		// At 08:00 the next day a new calendar day has begun, so the streak goes from 1 to 2 and
		// day 2 shows 150.
		Assert.NotNull(Data.dailyReward.TryGetDailyRewardPopup(popup));
		Assert.Equal(2, Data.dailyReward.consecutiveDays);
		Assert.Equal("150", Label(popup, 0, 2, "RewardLabel"));

		// Three days after the first claim and two after the second, one whole day was skipped, so
		// the streak starts over at 1.
		Game.today = noon.AddDays(3);
		Assert.NotNull(Data.dailyReward.TryGetDailyRewardPopup(popup));
		Assert.Equal(1, Data.dailyReward.consecutiveDays);
	}

	[Fact]
	public void TicketCalendarDaysPayTicketsInsteadOfCoins()
	{
		// The variable is set before Boot so the managers read this file, and Dispose clears it
		// afterwards.
		string settings = Path.Combine(Directory.CreateTempSubdirectory().FullName, "remote.json");
		DateTime today = DateTime.Now.Date;
		// The invariant culture writes the slashes as they stand. The test expects today's entry
		// to pay 2 hot tickets and tomorrow's day to show 3.
		File.WriteAllText(settings, "{\"DailyRewardHotTickets\": \"" + today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "_2\", " +
			"\"DailyRewardTickets\": \"" + today.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "_3\"}");
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", settings);
		Boot();
		Reboot();
		// Read after Reboot so the comparison starts from the returning player's balance, whatever
		// the first session gave.
		int hotTickets = Data.GetHotTickets();
		DailyRewardPopup popup = RewardPopup();
		Data.dailyReward.TryGetDailyRewardPopup(popup);
		popup.gameObject.SetActive(true);
		Engine.Run(4);

		Assert.Equal(hotTickets + 2, Data.GetHotTickets());
		Assert.Equal(0, Data.coins);
		Assert.Equal("3", Label(popup, 0, 2, "RewardLabel"));
		AssertNoException();
	}

	[Fact]
	public void EveryFifthDayGivesAnItemAndBoltsForOneAlreadyOwned()
	{
		Boot();
		Reboot();
		// A single rare helmet, id 200, so the fifth-day item can only be that helmet.
		Helmets(UnlockedBy.SlotMachine, Rarity.Rare, 200, 1);
		int bolts = Data.bolts;
		// Two passes: the first claim grants helmet 200, and the second finds it already owned and
		// pays bolts instead.
		for (int owned = 0; owned < 2; owned++)
		{
			// A streak of 4, with yesterday's claim and a reward due today, makes this claim day
			// 5.
			Data.dailyReward.consecutiveDays = 4;
			Data.dailyReward.previousRewardDate = Game.today.Date.AddDays(-1);
			Data.dailyReward.nextRewardTime = Game.today.Date;
			DailyRewardPopup popup = RewardPopup();
			Data.dailyReward.TryGetDailyRewardPopup(popup);
			popup.gameObject.SetActive(true);
			Engine.Run(4);
			// Day 5 shows "?" for its item, and the animated strip numbers on from 6.
			Assert.Equal("?", Label(popup, 0, 5, "RewardLabel"));
			Assert.Equal("6", Label(popup, 2, 1, "DayLabel"));
		}
		Assert.Contains(200, Data.openHelmetIds);
		// Exactly one duplicate payout, because the first pass added the helmet rather than bolts;
		// coins stay 0 since neither claim was a coin day.
		Assert.Equal(bolts + GlobalConstants.DUPLICATE_RARE_RARITY_DUST, Data.bolts);
		Assert.Equal(0, Data.coins);
		AssertNoException();
	}

	[Fact]
	public void LevelOnePlayerGetsTheDailyChallengeAndWinningItPaysOnTheNextMenuEntry()
	{
		Boot();
		// Owning two helmets beyond the starting set puts the player at level 1, where challenges
		// are drawn.
		Helmets(UnlockedBy.SlotMachine, Rarity.Legendary, 200, 2);
		Game.AddItemToPlayersCollection(ItemType.Helmet, 200);
		Game.AddItemToPlayersCollection(ItemType.Helmet, 201);
		// Whether wins count depends on this object's p2AIOn flag, as the two
		// IncreaseMissionEndCondition calls below show.
		var match = new GameObject("MatchSettings", typeof(MatchSettings)).GetComponent<MatchSettings>();
		Game.UpdateDailyChallenge();
		DailyChallenge challenge = Game.CurrentDailyChallenge;
		Assert.Equal("win_x_games", challenge.descriptionKey);
		// The first draw is win_x_games, due at the start of the next day by server or device
		// time.
		Assert.Equal(Game.GetServerOrDeviceTime().Date.AddDays(1), challenge.deadline);

		var scene = new GameObject("Scene");
		scene.SetActive(false);
		BaseScene game = scene.AddComponent<BaseScene>();
		game.IncreaseMissionEndCondition(Utils.EndConditionType.WinGames, 3);
		// Three wins with p2AIOn false leave the status at 0; the same three with it true bring
		// the status to 3 and complete the challenge.
		Assert.Equal(0, challenge.status);
		match.p2AIOn = true;
		game.IncreaseMissionEndCondition(Utils.EndConditionType.WinGames, 3);

		Assert.Equal(3, challenge.status);
		// Completion also raises the statistic and records the challenge's IdKey in
		// completedDailyChallenges.
		Assert.Equal(1, Data.statistics.DailyChallengesCompleted);
		Assert.Equal(new[] { challenge.IdKey() }, Data.completedDailyChallenges);

		// The next menu entry shows the queued reward; its first button collects it.
		GameObject prefab = Engine.Prefab("RewardPopup");
		var reward = prefab.AddComponent<Popup>();
		reward.titleObj = Child(prefab, "Title", typeof(Text));
		reward.button1Obj = Child(prefab, "Collect", typeof(Button));
		reward.button2Obj = Child(prefab, "Double", typeof(Button));
		Child(reward.button1Obj, "Label", typeof(Text));
		Child(reward.button2Obj, "Label", typeof(Text));
		var menus = new GameObject("Canvas", typeof(MenuHandler));
		Set(menus.GetComponent<MenuHandler>(), "dailyChallengeRewardPopupPrefab", prefab);
		// Entering the main menu is what shows the popup queued by the completed challenge.
		Child(menus, "Main", typeof(MenuScreenBase)).GetComponent<MenuScreenBase>().DidEnterMenu();
		Popup shown = menus.GetComponentInChildren<Popup>();
		Assert.Equal("daily_challenge_complete", shown.titleObj.GetComponent<Text>().text);
		// Double shows 100 while Collect pays 50, and collecting leaves no queued popup behind.
		Assert.Equal("100", shown.button2Obj.GetComponentInChildren<Text>().text);
		shown.button1Obj.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(50, Data.coins);
		Assert.Empty(Data.pendingAchievementPopups);
		AssertNoException();
	}

	[Fact]
	public void NoChallengeBelowLevelOneOneLastsUntilItsDeadlineAndRecentlyWonOnesAreNotDrawn()
	{
		Boot();
		// A leftover entry: at level 0 the update clears this list as well as drawing nothing.
		Data.previousDailyChallenges.Add("old");
		Game.UpdateDailyChallenge();
		Assert.Null(Game.CurrentDailyChallenge);
		Assert.Empty(Data.previousDailyChallenges);

		Helmets(UnlockedBy.SlotMachine, Rarity.Legendary, 200, 2);
		Game.AddItemToPlayersCollection(ItemType.Helmet, 200);
		Game.AddItemToPlayersCollection(ItemType.Helmet, 201);
		Game.UpdateDailyChallenge();
		DailyChallenge first = Game.CurrentDailyChallenge;
		Game.UpdateDailyChallenge();
		// A second update before the deadline keeps the same object, not just an equal one.
		Assert.Same(first, Game.CurrentDailyChallenge);

		// One second past the deadline forces a new draw, after which previousDailyChallenges
		// holds two entries.
		first.deadline = Game.GetServerOrDeviceTime().AddSeconds(-1);
		Game.UpdateDailyChallenge();
		Assert.Equal("win_x_rounds", Game.CurrentDailyChallenge.descriptionKey);
		Assert.Equal(2, Data.previousDailyChallenges.Count);

		// With these three ids marked completed and a forced refresh, the draw still comes out as
		// win_x_rounds, so recently won challenges are left out.
		Data.completedDailyChallenges.AddRange(new[] { "win_x_games%0%0%0", "smash_x_helmets%0%0%0", "make_x_headshots%0%0%0" });
		Game.UpdateDailyChallenge(forceRefresh: true);
		Assert.Equal("win_x_rounds", Game.CurrentDailyChallenge.descriptionKey);
	}

	[Fact]
	public void OwnedItemsRaiseTheLevelAndOnlyItsOwnGoalUnlocksTheAchievementCar()
	{
		Boot();
		Assert.Equal(0, Game.PlayerLevel);
		var car = ScriptableObject.CreateInstance<CarContentInfoScriptable>();
		Set(car, "_itemType", ItemType.Car);
		Set(car, "_id", (int)CarID.monster);
		Set(car, "_gameAvailibility", UnlockedBy.Achievement);
		Set(car, "_prefab", Engine.Prefab("Monster"));
		// The prefab gets a CarBehavior marked Rarity.Achievement to match the car's
		// UnlockedBy.Achievement.
		car.Prefab.AddComponent<CarBehavior>().rarity = Rarity.Achievement;
		Set(Content, "_carContentInfoEntries", new ContentInfoScriptable[] { car });
		Helmets(UnlockedBy.SlotMachine, Rarity.Common, 200, 4);
		// Four common helmets raise the level from 0 to 1.
		for (int id = 200; id < 204; id++) Game.AddItemToPlayersCollection(ItemType.Helmet, id);
		Assert.Equal(1, Game.PlayerLevel);

		// Nine missions with five flawless victories unlock nothing, while ten missions do, so the
		// mission count is this car's own goal.
		Data.statistics.MissionCompleted = 9;
		Data.statistics.FlawlessVictories = 5;
		Assert.Empty(Game.UnlockItems(ItemType.Car));
		Data.statistics.MissionCompleted = 10;
		Assert.Single(Game.UnlockItems(ItemType.Car));
		Assert.Contains((int)CarID.monster, Data.openCarIds);
		// The unlocked car lifts the XP to 12 and the level to 2.
		Assert.Equal(12, Game.PlayerXP);
		Assert.Equal(2, Game.PlayerLevel);
		AssertNoException();
	}

	[Fact]
	public void LevelStopsAtTwentyAndItemsWithoutDataCountNothing()
	{
		Boot();
		// Three hundred helmets of this rarity, ids 200 to 499, are all marked owned; id 999 has
		// no content entry.
		Helmets(UnlockedBy.SlotMachine, Rarity.LegendaryObdelia, 200, 300);
		for (int id = 200; id < 500; id++) Data.openHelmetIds.Add(id);
		Data.openHelmetIds.Add(999);
		Game.RefreshPlayerLevel();
		// 1500 XP over 300 helmets is 5 each. Id 999 adds nothing, and the level stops at 20.
		Assert.Equal(1500, Game.PlayerXP);
		Assert.Equal(20, Game.PlayerLevel);
	}
}
