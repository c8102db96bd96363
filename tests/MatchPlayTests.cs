/*
 * Plays classic one-player matches the way a player types them, then calls Start again on the same
 * save folder to read back what was stored. Start resets the engine and loads Menu. Run sends
 * lines and fails the test if any of them returns false. Car reads a car's path from the Show
 * dump, and Play uses Car and Run for five rounds won or lost. The tests cover car choice and
 * steering, win and loss rewards, duplicate car names, bad arguments, a locked car, quitting, the
 * rewarded ad and the interstitial cooldown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A classic match played from the start through the host's commands, as a player types them.
public class MatchPlayTests
{
	/// <summary>
	/// The first four lines stop at car selection, so a test can change the car before the last
	/// four start the match.
	/// </summary>
	static readonly string[] toMatch = { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Classic1P", "wait 1",
		"click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1" };

	/// <summary>
	/// Calling Start again with a folder used earlier reloads the save written there, which is how
	/// tests check what a match stored.
	/// </summary>
	static void Start(string folder)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
	}

	static string Run(params string[] lines)
	{
		var output = new StringWriter();
		foreach (string line in lines) {
			// Commands.Run returns false for a line that ends the host, as the quit test expects,
			// so every line sent through here must leave the host running.
			Assert.True(Commands.Run(line, output));
		}
		return output.ToString();
	}

	/* The path show prints for the car of the AI or of player one. */
	static string Car(bool ai)
	{
		var output = new StringWriter();
		Commands.Show(output);
		// Group 1 is the path, group 2 the player number, and group 3 matches only on AI lines. A
		// non-AI match must also be player 1, so "car P: player 2 (AI)" yields P when ai is true.
		return Regex.Matches(output.ToString(), @"^car +(\S+): player (\d)( \(AI\))?", RegexOptions.Multiline)
			.Single(m => m.Groups[3].Success == ai && (ai || m.Groups[2].Value == "1")).Groups[1].Value;
	}

	/* Five rounds: each time the loser's helmet meets the winner's body. */
	static string Play(bool win)
	{
		var output = new StringWriter();
		for (int round = 0; round < 5; round++) {
			// When the player should win, Car(win) names the AI, so the AI's helmet is the one
			// hit. Paths are read again every round after the previous six-second wait.
			string loser = Car(win), winner = Car(!win);
			output.Write(Run("hit " + loser + "/Helmet " + winner + "/Body", "wait 6"));
		}
		return output.ToString();
	}

	[Fact]
	public void AFiveNilWinTypedAsAPlayerReachesTheSavedStatistics()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Start(folder);
		int coins = PlayerDataManager.Instance.PlayerData.coins;
		// Only the first four lines run here, so the player's car can still be changed.
		Assert.Equal("", Run(toMatch.Take(4).ToArray()));
		Assert.Equal(0, MatchSettings.Instance.P2Car);
		// Two clicks on the blue list's right arrow move P1Car off 0, while P2Car stays 0.
		Assert.Equal("", Run("click CarSelectionMenu/scrollViewCarsBlueRight", "wait 0.5", "click CarSelectionMenu/scrollViewCarsBlueRight", "wait 0.5"));
		int picked = MatchSettings.Instance.P1Car;
		Assert.NotEqual(0, picked);
		Assert.Equal("", Run(toMatch.Skip(4).ToArray()));
		// The part of the path before '#' is the spawned prefab's name, which shows that the match
		// uses the car picked above.
		Assert.Equal("/Car" + picked + "(Clone)", Car(false).Split('#')[0]);
		// Holding the on-screen Left control sets the player car's Input to 1, and releasing it
		// sets Input back to 0.
		Assert.Equal("", Run("press Canvas/panel1PControls/Left", "wait 0.2"));
		Assert.Equal(1f, UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).Input);
		Assert.Equal("", Run("release Canvas/panel1PControls/Left", "wait 0.2"));
		Assert.Equal(0f, UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => !c.AIControlled).Input);

		// A 5-0 win is counted as played, won and flawless, and it pays 25 coins. The reload below
		// confirms that all of this was saved.
		Assert.Equal("", Play(true));
		Assert.True(PlayerDataManager.Instance.wonClassic);

		Start(folder);
		var stats = PlayerDataManager.Instance.PlayerData.statistics;
		Assert.Equal(1, stats.GamesPlayed1PScore);
		Assert.Equal(1, stats.GamesWon1PScore);
		Assert.Equal(1, stats.FlawlessVictories);
		Assert.Equal(coins + 25, PlayerDataManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void ALostGameStillPaysTwoCoinsAndCountsAsPlayed()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Start(folder);
		int coins = PlayerDataManager.Instance.PlayerData.coins;
		Run(toMatch);
		Assert.Equal("", Play(false));
		Assert.False(PlayerDataManager.Instance.wonClassic);

		Start(folder);
		var stats = PlayerDataManager.Instance.PlayerData.statistics;
		Assert.Equal(1, stats.GamesPlayed1PScore);
		Assert.Equal(0, stats.GamesWon1PScore);
		// A loss still pays 2 coins and counts as a game played but not won.
		Assert.Equal(coins + 2, PlayerDataManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void TheTwoCarsOfOneModelHaveTheirOwnPaths()
	{
		Start(Directory.CreateTempSubdirectory().FullName);
		Run(toMatch);
		CarBehavior[] cars = UnityEngine.Object.FindObjectsOfType<CarBehavior>();
		// With both cars sharing one name, plain names are ambiguous. Car must still return two
		// distinct paths, and Commands.Find must resolve each path to its own car.
		cars[1].name = cars[0].name;
		string ai = Car(true), player = Car(false);
		Assert.NotEqual(ai, player);
		Assert.Same(cars.Single(c => c.AIControlled).gameObject, Commands.Find(ai));
		Assert.Same(cars.Single(c => !c.AIControlled).gameObject, Commands.Find(player));
	}

	[Fact]
	public void ABadArgumentIsReportedAndTheHostGoesOn()
	{
		Start(Directory.CreateTempSubdirectory().FullName);
		// Each of the four lines yields exactly one line of output, and Run's asserts show that
		// none of them ends the host. A valid wait afterwards prints nothing.
		string output = Run("key RightArrow", "wait soon", "axis HorizontalP1", "button");
		Assert.Equal(4, output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.Equal("", Run("wait 0.1"));
	}

	[Fact]
	public void ALockedCarCannotBePlayed()
	{
		Start(Directory.CreateTempSubdirectory().FullName);
		Run("click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Classic1P", "wait 1");
		var play = GameObject.Find("CarSelectionMenu/playButton").GetComponent<SoundButton>();
		var list = GameObject.Find("CarSelectionMenu/scrollViewCarsBlue").GetComponent<CarScrollView>();
		// The loop scrolls right until P1Car is neither 0 nor in openCarIds. Every open car passed
		// on the way leaves play enabled.
		while (PlayerDataManager.Instance.PlayerData.openCarIds.Contains(MatchSettings.Instance.P1Car) || MatchSettings.Instance.P1Car == 0) {
			Assert.True(play.interactable);
			Run("click CarSelectionMenu/scrollViewCarsBlueRight", "wait 0.5");
		}
		Assert.False(play.interactable);
		Run("click CarSelectionMenu/playButton", "wait 2");
		// Clicking the disabled play button leaves Menu as the active scene.
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void QuittingFromTheMainMenuEndsTheHost()
	{
		Start(Directory.CreateTempSubdirectory().FullName);
		// With the tutorial marked done, Escape opens the quit popup. Its second button ends the
		// host, so that line returns false.
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Run("key Escape", "wait 1");
		Assert.False(Commands.Run("click quitGamePopupPrefab(Clone)/button2Obj", new StringWriter()));
	}

	[Fact]
	public void TheEndScreensRewardedAdPaysFromAFinishedMatch()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", NtpServer.Start());
		try {
			Start(folder);
			// Five earlier scored games are set before the match. With remote settings and the NTP
			// server, the finished match shows an end-screen offer of 75 coins and has no mission
			// set.
			PlayerDataManager.Instance.PlayerData.statistics.GamesPlayed1PScore = 5;
			Run(toMatch);
			Assert.Null(MissionManager.Instance.Mission);
			Play(true);
			int coins = PlayerDataManager.Instance.PlayerData.coins;
			var offer = GameObject.Find("Canvas/panelClassicModeUI/_gameOverOffer");
			Assert.NotNull(offer);
			Assert.Equal("75", offer.transform.Find("_prizeLabel").GetComponent<UnityEngine.UI.Text>().text);
			// Collecting hides the offer and adds 75 coins, and the reload on the same folder
			// shows that the coins were saved.
			Assert.Equal("", Run("click Canvas/panelClassicModeUI/_gameOverOffer/CollectPrize", "wait 1"));
			Assert.False(offer.activeSelf);
			Assert.Equal(coins + 75, PlayerDataManager.Instance.PlayerData.coins);

			Start(folder);
			Assert.Equal(coins + 75, PlayerDataManager.Instance.PlayerData.coins);
		}
		finally {
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
			Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
		}
	}

	[Fact]
	public void AnInterstitialDueAfterAMatchShowsItsSponsorThenTheMenuAndNoneDuringTheCooldown()
	{
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		try {
			Start(Directory.CreateTempSubdirectory().FullName);
			PlayerPrefs.SetInt("tutorialCompleted", 1);
			Run(toMatch);
			// A minute passes before the match. Leaving through Back then shows an interstitial
			// over the Game scene, and five seconds later Menu loads and INTERSTITIAL_COIN_REWARD
			// has been paid.
			Run("wait 60");
			Play(true);
			int coins = PlayerDataManager.Instance.PlayerData.coins;
			Assert.Equal("", Run("click Canvas/Back", "wait 1"));
			Assert.NotNull(GameObject.Find("Canvas/InterstitialPopup(Clone)"));
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Run("wait 5");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(coins + Utils.GlobalConstants.INTERSTITIAL_COIN_REWARD, PlayerDataManager.Instance.PlayerData.coins);

			// A second match left at once returns to Menu with no interstitial, because it falls
			// inside the cooldown after the first.
			Assert.Equal("", Run("click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1", "click Canvas/Back"));
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Null(GameObject.Find("Canvas/InterstitialPopup(Clone)"));
		}
		finally {
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		}
	}
}
