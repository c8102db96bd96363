/*
 * Drives the host's Menu scene through scripted starts and text commands to check the daily
 * reward, the mascot's tips and promotions, the licence and consent forms, the data request form
 * and the daily challenge. xUnit builds a fresh instance for each test, so the constructor points
 * the save at a new temporary folder and routes standard error into log, and Dispose puts standard
 * error back and clears the server variables. Launch and Returning restart the engine on that same
 * folder, so what a test saves carries into its next start. Play and Screen share output and clear
 * it first; a Play result of "" means the commands printed nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

// Jobs 19-21, 26: the daily login reward, the daily challenge and its reward, the mascot's bubble and promotions, the age gate
// and consent, the data request form; each opened from the main menu of the host's Menu scene.
public class PopupsTests : IDisposable
{
	/// <summary>
	/// output collects what commands print; log receives standard error, which AssertNoException
	/// scans for reported exceptions.
	/// </summary>
	readonly StringWriter output = new StringWriter(), log = new StringWriter();
	/// <summary>
	/// Kept so Dispose can restore the real standard error after the redirection.
	/// </summary>
	readonly TextWriter stderr = Console.Error;

	public PopupsTests()
	{
		// A new temporary folder per test, so no other test's save is read.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Console.SetError(log);
		// The remote settings come from the test output folder; ntp.Value starts the time server
		// only on first use, and later tests reuse it.
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", ntp.Value);
	}

	public void Dispose()
	{
		Console.SetError(stderr);
		Environment.SetEnvironmentVariable("GAME_WEB_SERVER", null);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
	}

	// The live-ops settings and the time server the host starts with, and the data request service's stand-in.
	static readonly Lazy<string> ntp = new Lazy<string>(NtpServer.Start), service = new Lazy<string>(DataRequestService.Start);

	/// <summary>
	/// Matches the marker text, so any exception name followed by a colon anywhere in the log fails
	/// the test.
	/// </summary>
	void AssertNoException() => Assert.DoesNotContain("Exception: ", log.ToString());

	/// <summary>
	/// Read through the manager on every use, so it follows whichever instance the latest start
	/// created.
	/// </summary>
	static Serializer.PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	// A start of the game on the save in GAME_DATA_PATH: the Menu scene, one second of frames. What the last start's objects
	// log as the engine tears them down (no device does that) is not counted.
	void Launch(float seconds = 1)
	{
		// The previous start is checked before its log is cleared, so an exception there is not
		// lost.
		AssertNoException();
		Engine.Reset();
		log.GetStringBuilder().Clear();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		// Shorter runs let a test look at a popup before its timed steps happen, as the daily
		// reward test does with half a second.
		Engine.Run(seconds);
	}

	// A player in the given country (as the device's location tells it) who finished the tutorial on the first start, on the second start.
	void Returning(string country = "US", float seconds = 1)
	{
		Engine.Reset();
		log.GetStringBuilder().Clear();
		// Set after the reset and before the first start, so that start already reads the country.
		PlayerPrefs.SetString("countryCode", country);
		PlayerPrefs.Save();
		Launch();
		// The tutorial is marked done only between the two starts; only the second start runs for
		// the requested seconds.
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		PlayerPrefs.Save();
		Launch(seconds);
	}

	string Play(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		// Every line goes to Commands.Run in order into one buffer, so the result is the output of
		// the whole sequence.
		foreach (string line in lines) Commands.Run(line, output);
		return output.ToString();
	}

	string Screen()
	{
		output.GetStringBuilder().Clear();
		Commands.Show(output);
		return output.ToString();
	}

	[Fact]
	public void TheDailyRewardPaysDayOneThenDayTwoOnTheNextDayAndNothingTwiceADay()
	{
		// Half a second keeps the popup on screen before day one is paid, so the days can be read
		// with zero coins.
		Returning("US", 0.5f);
		string screen = Screen();
		// Days one to four pay 100, 150, 200 and 250; day five is shown as unknown.
		foreach (string reward in new[] { "Day1/RewardLabel: 100", "Day2/RewardLabel: 150", "Day3/RewardLabel: 200", "Day4/RewardLabel: 250", "Day5/RewardLabel: ?" }) {
			Assert.Contains("dailyRewardPopUpPrefab(Clone)/firstSetOfDaysPanel/" + reward, screen);
		}
		Assert.Equal(0, Data.coins);
		// One more second credits day one's 100 coins; two seconds later the popup shows the
		// countdown to the next reward.
		Assert.Equal("", Play("wait 1"));
		Assert.Equal(100, Data.coins);
		Assert.Equal("", Play("wait 2"));
		Assert.Contains("timeUntilRewardObj/Label: next_reward_in", Screen());
		Assert.Equal("", Play("click dailyRewardPopUpPrefab(Clone)/closeButton"));
		Assert.Null(GameObject.Find("dailyRewardPopUpPrefab(Clone)"));

		// A second start on the same day neither reopens the popup nor pays again.
		Launch();
		Assert.Null(GameObject.Find("dailyRewardPopUpPrefab(Clone)"));
		Assert.Equal(100, Data.coins);

		// The next day: the last reward was paid yesterday, and the next one is due from today's midnight.
		Data.dailyReward.previousRewardDate = Data.dailyReward.previousRewardDate.AddDays(-1);
		Data.dailyReward.nextRewardTime = Data.dailyReward.nextRewardTime.AddDays(-1);
		// Saved so the next start loads the shifted dates.
		PlayerDataManager.Instance.SaveGame();
		Launch();
		screen = Screen();
		AssertNoException();
		Assert.Contains("firstSetOfDaysPanel/Day1/BaseImage: bgPastDay", screen);
		Assert.Contains("firstSetOfDaysPanel/Day2/BaseImage: bgCurrentDay", screen);
		Assert.Equal("", Play("wait 1"));
		// 100 from day one plus 150 for day two gives 250, with a streak of two days.
		Assert.Equal(250, Data.coins);
		Assert.Equal(2, Data.dailyReward.consecutiveDays);
		AssertNoException();
	}

	[Fact]
	public void TheMascotTellsATutorialPlayerItsTipAndTheTipIsDismissed()
	{
		// The first start creates the save; the tutorial step is set between starts, so the second
		// start opens on the prize machine tip with the mascot highlighted.
		Launch();
		PlayerPrefs.SetInt("tutorialStep", (int)TutorialSteps.Steps.PlayPrizeMachineOne);
		PlayerPrefs.Save();
		Launch();
		Assert.Contains("text   /Canvas/MainMenu/bobblehead/BobbleheadBubble(Clone)/textElement: use_your_coins_in_prize_machine", Screen());
		Assert.True(GameObject.Find("MainMenu/bobblehead").GetComponent<HighlightableTutorialObject>().highlight.activeSelf);
		// Dismissing the tip removes both the bubble and the mascot.
		Assert.Equal("", Play("click BobbleheadBubble(Clone)/dismissButton", "wait 1"));
		Assert.Null(GameObject.Find("BobbleheadBubble(Clone)"));
		Assert.Null(GameObject.Find("MainMenu/bobblehead"));
		AssertNoException();
	}

	[Fact]
	public void TappingTheFacebookPromotionOpensThePageAndPaysTheLikeOnce()
	{
		Launch();
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		PlayerPrefs.Save();
		// With four promotions marked as seen, the next start shows the page-like promotion in the
		// mascot's bubble.
		Data.seenPromotionItemsCount = 4;
		PlayerDataManager.Instance.SaveGame();
		Launch();
		Assert.Contains("BobbleheadBubble(Clone)/textElement: like_on_facebook", Screen());
		int coins = Data.coins;
		// The button prints an open command with the page address and credits FBLikeRewardAmount
		// immediately.
		Assert.Equal("open http://www.facebook.com/ExampleGamePage\n", Play("click BobbleheadBubble(Clone)/button1"));
		Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, Data.coins);
		Play("wait 1");
		Assert.Null(GameObject.Find("BobbleheadBubble(Clone)"));
		// After a restart the reward is flagged as claimed and the balance is unchanged, so the
		// like is paid once.
		Launch();
		Assert.True(Data.fbLikeRewardReclaimed);
		Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, Data.coins);
		AssertNoException();
	}

	[Fact]
	public void AGermanPlayerGetsTheLicenceGivesANicknameAndAgeAndConsentAndTheSaveKeepsThem()
	{
		// A returning player in DE is offered the licence popup; its first button opens the form
		// with the nickname field.
		Returning("DE");
		string screen = Screen();
		Assert.Contains("driversLisenceAchievedPopup(Clone)/titleObj: congrats", screen);
		Assert.Equal("", Play("click driversLisenceAchievedPopup(Clone)/button1Obj", "wait 0.1"));
		screen = Screen();
		Assert.Contains("text   /Canvas/driversLisencePopup(Clone)/titleObj: drive_ahead_racing_lisence", screen);
		Assert.Contains("input  /Canvas/driversLisencePopup(Clone)/nicknameField: ", screen);
		// A nickname plus the over-16 button closes the form and brings up the consent popup.
		Assert.Equal("", Play("type driversLisencePopup(Clone)/nicknameField Speedy", "click driversLisencePopup(Clone)/ImOver16", "wait 0.1"));
		Assert.Null(GameObject.Find("driversLisencePopup(Clone)"));
		Assert.Contains("consentPopup(Clone)/titleObj: get_better_ads", Screen());
		Assert.Equal("", Play("click consentPopup(Clone)/IConsent", "wait 0.1"));
		Assert.Null(GameObject.Find("consentPopup(Clone)"));

		// After a restart the nickname, both flags and a consentAsked of 2 come from the save, and
		// the licence popup is not offered again.
		Launch();
		Assert.Equal("Speedy", Data.nickname);
		Assert.Equal(2, Data.consentAsked);
		Assert.True(DataCollectionSettings.IsUser16OrOlder);
		Assert.True(DataCollectionSettings.IsConsentGivenForDataCollection);
		Assert.Null(GameObject.Find("driversLisenceAchievedPopup(Clone)"));
		AssertNoException();
	}

	[Fact]
	public void AnAmericanPlayerIsNotAskedForAge()
	{
		// With country US no licence popup appears and consentAsked is 1.
		Returning("US", 3);
		Play("click dailyRewardPopUpPrefab(Clone)/closeButton");
		Assert.Null(GameObject.Find("driversLisenceAchievedPopup(Clone)"));
		Assert.Equal(1, Data.consentAsked);
		AssertNoException();
	}

	[Fact]
	public void ADataRequestFromTheSettingsReachesTheServiceWithThePlayersFieldsAndAnEmptyEmailIsRefused()
	{
		// Set before the starts, so the form posts to the service that service.Value started.
		Environment.SetEnvironmentVariable("GAME_WEB_SERVER", service.Value);
		Returning("US", 4);
		Assert.Equal("", Play("click dailyRewardPopUpPrefab(Clone)/closeButton", "click MainMenu/settingsButton", "wait 1", "click SettingsMenu/DataRequest", "wait 0.1"));
		Assert.Contains("dataRequestPopup(Clone)/erasureText: erase_all_data", Screen());
		// Count before sending, so only forms sent by this test are examined.
		int received = DataRequestService.Received.Count;
		// type with no text leaves the email empty; the send is refused with invalid_email and
		// nothing reaches the service.
		Assert.Equal("", Play("type dataRequestPopup(Clone)/emailText", "click dataRequestPopup(Clone)/DataRetrieve", "click dataRequestPopup(Clone)/IUnderstood",
			"click dataRequestPopup(Clone)/SendRequest", "wait 0.5"));
		Assert.Contains("dataRequestPopup(Clone)/errorMessage: invalid_email", Screen());
		Assert.Equal(received, DataRequestService.Received.Count);

		// A retrieval leaves a pending erasure as it is.
		DataCollectionSettings.IsDataRemovalRequested = true;
		Assert.Equal("", Play("type dataRequestPopup(Clone)/emailText player@mail.com", "click dataRequestPopup(Clone)/SendRequest", "wait 0.5"));
		// Skip passes earlier forms; Single requires exactly one new one.
		var form = DataRequestService.Received.Skip(received).Single();
		Assert.Equal("retrieve", form["type"]);
		Assert.Equal("player@mail.com", form["email"]);
		// The form carries the player's id from PlayerPrefs and the game's name; the popup then
		// closes.
		Assert.Equal(PlayerPrefs.GetString("CleverTap.UKAI"), form["ukai"]);
		Assert.Equal("driveahead!", form["gameName"]);
		Assert.Null(GameObject.Find("dataRequestPopup(Clone)"));
		Assert.True(DataCollectionSettings.IsDataRemovalRequested);
		AssertNoException();
	}

	// The path show prints for the player's car or the AI's.
	string Car(bool ai) => Regex.Matches(Screen(), @"^car +(\S+): player (\d)( \(AI\))?", RegexOptions.Multiline)
		.Single(m => m.Groups[3].Success == ai && (ai || m.Groups[2].Value == "1")).Groups[1].Value;

	[Fact]
	public void TheDailyChallengeShowsItsProgressAndItsRewardIsPaidOnTheMenuAfterTheWin()
	{
		Returning("US", 4);
		Assert.Equal("", Play("click dailyRewardPopUpPrefab(Clone)/closeButton"));
		// No challenge exists yet; four more open cars and a refreshed level lift the player to
		// level 1 or above.
		Assert.Null(GameManager.Instance.CurrentDailyChallenge);
		Data.openCarIds.UnionWith(new[] { 2, 3, 4, 19 });
		GameManager.Instance.RefreshPlayerLevel();
		Assert.True(GameManager.Instance.PlayerLevel >= 1);
		// The round trip through mode selection brings up the raid boss info popup, which is
		// dismissed before the daily challenge opens.
		Assert.Equal("", Play("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Back", "wait 1",
			"click raidBossEventInfoPopupPrefab(Clone)/button2Obj", "click MainMenu/DailyChallenge", "wait 0.1"));
		string screen = Screen();
		Assert.Contains("_dailyChallengeItemPrefab(Clone)/_missionDescription: win_x_games 3", screen);
		Assert.Contains("_dailyChallengeItemPrefab(Clone)/_progression: 0/3", screen);

		// Two of the three games won earlier today; the third one now.
		Data.dailyChallenge.endConditions[0].amountComplete = Data.dailyChallenge.status = 2;
		// With the condition and status both at 2, one more win completes the challenge of 3.
		Assert.Equal("", Play("click dailyChallengePopupPrefab(Clone)/Play", "wait 1", "click ModeSelectionMenu/Classic1P", "wait 1",
			"click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1"));
		for (int round = 0; round < 5; round++) {
			// Car matches screen lines beginning "car": the one marked (AI), or player 1's
			// unmarked one, and Single throws unless exactly one line matches. Each of five rounds
			// hits the AI's helmet with the player's body and waits six seconds.
			Assert.Equal("", Play("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", "wait 6"));
		}
		// The win has raised the status from 2 to 3.
		Assert.Equal(3, Data.dailyChallenge.status);
		int coins = Data.coins;
		// Going back returns to Menu, where the reward popup is shown.
		Assert.Equal("", Play("click Canvas/Back", "wait 6"));
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		screen = Screen();
		Assert.Contains("dailyChallengeRewardPopupPrefab(Clone)/titleObj: daily_challenge_complete", screen);
		Assert.Equal("", Play("click dailyChallengeRewardPopupPrefab(Clone)/button1Obj", "wait 1"));
		// The reward is 50 coins times the reward multiplier, paid once: a restart shows no popup
		// and adds nothing.
		Assert.Equal(coins + 50 * GameManager.Instance.GetRewardMultiplier(), Data.coins);
		Assert.Null(GameObject.Find("dailyChallengeRewardPopupPrefab(Clone)"));
		Launch();
		Assert.Equal(coins + 50 * GameManager.Instance.GetRewardMultiplier(), Data.coins);
		Assert.Null(GameObject.Find("dailyChallengeRewardPopupPrefab(Clone)"));
		AssertNoException();
	}
}
