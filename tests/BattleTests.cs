using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Single throws unless exactly one living car belongs to that player, so call this only while
	/// one car per player is alive.
	/// </summary>
	static CarBehavior Car(int player) => UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.alive && c.GetPlayer() == player);

	/* The path show prints for the player's living (or dead) car (#n tells cars of the same name apart). */
	static string Path(int player, bool dead = false)
	{
		var shown = new StringWriter();
		Commands.Show(shown);
		// Contains("dead") == dead picks the living line when dead is false and the dead one when
		// it is true. If no line matches, or more than one does, Single throws.
		string line = shown.ToString().Split('\n').Single(l => l.StartsWith("car ") && l.Contains(": player " + player) && l.Contains("dead") == dead);
		// For a line such as "car Cars/Red#2: player 1", dropping the "car " prefix and cutting at
		// the first colon leaves "Cars/Red#2".
		return line.Substring(4).Trim().Split(':')[0];
	}

	/// <summary>
	/// DeclaredOnly with NonPublic only finds fields declared on the exact type, so the loop walks
	/// up the base types to reach private fields of ancestors. It returns null when no type has the
	/// field, which makes the callers' (bool) casts throw.
	/// </summary>
	static object Get(object o, string field)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(o);
		}
		return null;
	}

	/// <summary>
	/// Each test gets a fresh temporary data folder, so prefs and saves do not leak between tests.
	/// The variable is set before the engine starts, because persistentDataPath reads it on each
	/// access. Engine.Run(1) runs one frame so the menu exists before any command is run.
	/// </summary>
	static StringWriter Start()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		return new StringWriter();
	}

	[Fact]
	public void TwoPlayersSteerEachWinsARoundAndTheMatchPaysFiveCoins()
	{
		StringWriter output = Start();
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Classic2P", "wait 1", "click ModeSelection2PMenu/Classic", "wait 1",
			"click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1" }) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<ClassicScene>();
		Assert.False(Car(1).AIControlled);
		Assert.False(Car(2).AIControlled);
		Commands.Run("press Canvas/panel2PControls/P1Right", output);
		Commands.Run("press Canvas/panel2PControls/P2Left", output);
		Commands.Run("wait 0.1", output);
		// These checks fix the mapping: the right button gives player 1 an input of -1, and the
		// left button gives player 2 an input of +1.
		Assert.Equal(-1f, Car(1).Input);
		Assert.Equal(1f, Car(2).Input);
		Commands.Run("release Canvas/panel2PControls/P1Right", output);
		Commands.Run("release Canvas/panel2PControls/P2Left", output);
		Commands.Run("wait 0.1", output);
		Assert.Equal(0f, Car(1).Input);
		Assert.Equal(0f, Car(2).Input);
		int coins = PlayerDataManager.Instance.PlayerData.coins;

		/* Red wins the second round, blue the others. */
		int[] losers = { 2, 1, 2, 2, 2, 2 };
		// After round r the expected scores count the losers so far: a loser of 2 scores for
		// player 1. For example, after the second round, losers {2,1} give 1–1; after all six
		// rounds it is 5–1.
		for (int round = 0; round < losers.Length; round++) {
			Assert.False((bool)Get(scene, "_gameOver"));
			// The loser's helmet is hit by the other car's body; 3 - loser maps player 1 to 2 and
			// player 2 to 1.
			Commands.Run("hit " + Path(losers[round]) + "/Helmet " + Path(3 - losers[round]) + "/Body", output);
			Commands.Run("wait 6", output);
			Assert.Equal("", output.ToString());
			Assert.Equal(losers.Take(round + 1).Count(l => l == 2), Get(scene, "p1Score"));
			Assert.Equal(losers.Take(round + 1).Count(l => l == 1), Get(scene, "p2Score"));
		}
		Assert.True((bool)Get(scene, "_gameOver"));
		Assert.Equal(coins + 5, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Equal(1, PlayerDataManager.Instance.PlayerData.statistics.GamesPlayed2PScore);
		Commands.Show(output);
		Assert.Contains("text   /Canvas/panelClassicModeUI/winText: blue_wins", output.ToString());
	}

	[Fact]
	public void EventSoccerCostsATicketAndAGoalScoresThroughTheGoal()
	{
		StringWriter output = Start();
		var data = PlayerDataManager.Instance.PlayerData;
		// With no tickets, the event play button opens the purchase popup instead of loading a
		// scene, which is why the Menu scene is still active below.
		data.eventCurrency = 0;
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Classic2P", "wait 1", "click ModeSelection2PMenu/Soccer2P", "wait 1",
			"click CarSelectionMenu/playButtonEvent", "wait 1" }) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Commands.Show(output);
		Assert.Contains("text   /Canvas/eventCurrencyIapPopupPrefab(Clone)/descriptionObj: get_more_tickets", output.ToString());
		output.GetStringBuilder().Clear();

		// With two tickets granted, closing the popup and pressing play again should spend one
		// ticket, leaving 1.
		data.eventCurrency = 2;
		foreach (string line in new[] { "click eventCurrencyIapPopupPrefab(Clone)/button2Obj", "wait 1", "click CarSelectionMenu/playButtonEvent", "wait 2" }) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
		Assert.Equal(1, PlayerDataManager.Instance.PlayerData.eventCurrency);
		Assert.NotNull(GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>());
		Assert.True(UnityEngine.Object.FindObjectOfType<Arena>().isFootballArena);
		Assert.All(UnityEngine.Object.FindObjectsOfType<HelmetBehavior>(), h => Assert.NotNull(h.transform.Find("HelmetShieldEffect(Clone)")));
		// By the assertions that follow, a ball in GoalRight scores for player 1 and wrecks player
		// 2's car.
		Commands.Run("hit Ball GoalRight", output);
		Commands.Run("wait 1", output);
		Assert.Equal("", output.ToString());
		Assert.Equal(1, GameManager.Instance.footballScore1);
		Assert.Equal(0, GameManager.Instance.footballScore2);
		Assert.Equal("blue_scores", GameObject.Find("FootballModeUI/scoreText").GetComponent<Text>().text);
		Assert.False(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.GetPlayer() == 2).alive);
		Assert.True(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.GetPlayer() == 1).alive);

		/* The ball comes back after the goal; the wreck that leaves the field is replaced by a new car; the third goal ends the match. */
		foreach (string line in new[] { "wait 2", "hit " + Path(2, true) + "/Body OutOfBounds", "wait 2" }) {
			Commands.Run(line, output);
		}
		Assert.NotNull(Car(2));
		foreach (string line in new[] { "hit Ball GoalRight", "wait 3", "hit Ball GoalRight", "wait 3" }) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
		Assert.Equal(3, GameManager.Instance.footballScore1);
		Assert.True(GameObject.Find("Canvas/panelGameOverMenu").activeInHierarchy);
		Assert.Equal("blue_wins", GameObject.Find("FootballModeUI/winText").GetComponent<Text>().text);
		// This is checked as an absolute number, so it depends on the coin count that the fresh
		// data folder from Start begins with.
		Assert.Equal(5, PlayerDataManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void ABattleOfThreeCarsEndsWhenTheLastRedCarIsSmashedAndWinsABadge()
	{
		StringWriter output = Start();
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/BattleMode", "wait 7", "click BattleModeMenu/Shuffle", "wait 2" }) {
			Commands.Run(line, output);
		}
		var menu = UnityEngine.Object.FindObjectOfType<ZENBERA.Menu.BattleModeMenu>();
		Assert.Equal(3, menu.SelectedCars.Count);
		Assert.Equal(LevelTheme.Winter, menu.SelectedCars[0].Theme);
		// This check only passes once the opponent label has moved past its waiting text.
		Assert.NotEqual("connecting to driver hub", GameObject.Find("BattleModeMenu/_opponentName").GetComponent<Text>().text);
		int[] picked = menu.SelectedCars.Select(c => c.ID).ToArray();
		foreach (string line in new[] { "click BattleModeMenu/Play", "wait 5" }) {
			Commands.Run(line, output);
		}
		Assert.Equal("", output.ToString());
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BattleScene>();
		Assert.Equal(0, PlayerDataManager.Instance.PlayerData.battleBadges);
		// The three cars shuffled in the menu must arrive as player 1's cars in the same order.
		Assert.Equal(picked, MatchSettings.Instance.GetP1Cars());
		Assert.All(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Where(c => c.GetPlayer() == 2), c => Assert.True(c.AIControlled));

		// Each pass smashes one of player 2's cars with player 1's body. The round must still be
		// open before each hit, and must be over after the third.
		for (int car = 0; car < 3; car++) {
			Assert.False(scene.roundOver);
			Commands.Run("hit " + Path(2) + "/Helmet " + Path(1) + "/Body", output);
			Commands.Run("wait 3", output);
			Assert.Equal("", output.ToString());
		}
		Assert.True(scene.roundOver);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<CarBehavior>(), c => c.GetPlayer() == 2 && c.alive);
		// The badge is checked after LoadGame, so the count of 1 must hold after LoadGame has run,
		// not only before it.
		PlayerDataManager.Instance.LoadGame();
		Assert.Equal(1, PlayerDataManager.Instance.PlayerData.battleBadges);
	}
}
