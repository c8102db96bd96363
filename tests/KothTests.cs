/*
 * Plays a one-player king-of-the-hill match from the menu by sending Commands lines, then checks
 * the helmet statistics, coins and per-arena high score that result. Four cars are made Legendary
 * and owned first, which raises the player level to exactly 3, and the koth button is then checked
 * to be interactable. The player's body smashes two AI helmets without ending the round. An AI
 * body then hits the player's helmet, which ends the round with 2 as the arena's high score.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class KothTests
{
	/// <summary>
	/// Only live cars of one side are returned, so a car smashed by the previous kill drops out and
	/// First picks a fresh opponent.
	/// </summary>
	static CarBehavior[] Cars(bool ai) => UnityEngine.Object.FindObjectsOfType<CarBehavior>().Where(c => c.AIControlled == ai && c.alive).ToArray();

	[Fact]
	public void SmashedAIHelmetsCountAndTheBestScoreIsKeptPerArena()
	{
		// A new empty temp folder gives fresh save data, which is why the level starts below 3.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var output = new StringWriter();
		GameManager gman = GameManager.Instance;
		Assert.True(gman.PlayerLevel < 3);
		// Four owned Legendary cars followed by RefreshPlayerLevel move the level from below 3 to
		// exactly 3, as the asserts around this loop check.
		foreach (int id in new[] { 2, 3, 4, 19 }) {
			gman.GetCar(id).rarity = Rarity.Legendary;
			PlayerDataManager.Instance.PlayerData.openCarIds.Add(id);
		}
		gman.RefreshPlayerLevel();
		Assert.Equal(3, gman.PlayerLevel);
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1" }) {
			Commands.Run(line, output);
		}
		Assert.True(GameObject.Find("ModeSelectionMenu/kothButton").GetComponent<SoundButton>().interactable);
		foreach (string line in new[] { "click ModeSelectionMenu/kothButton", "wait 1", "click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1" }) {
			Commands.Run(line, output);
		}
		// Commands wrote nothing while these lines ran, which confirms that each menu step went
		// through without a reported problem.
		Assert.Equal("", output.ToString());
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<KothScene>();
		Assert.False(scene.roundOver);
		int coins = PlayerDataManager.Instance.PlayerData.coins;

		// Each pass hits a live AI helmet with the player's body, waits 4 s, and checks that the
		// round is still open and that HelmetSmashed equals the kill number.
		for (int kills = 1; kills <= 2; kills++) {
			CarBehavior ai = Cars(true).First(), p1 = Cars(false).Single();
			Commands.Run("hit " + ai.name + "/Helmet " + p1.name + "/Body", output);
			Commands.Run("wait 4", output);
			Assert.Equal("", output.ToString());
			Assert.False(scene.roundOver);
			Assert.Equal(kills, PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed);
		}
		Assert.NotEmpty(Cars(true));
		CarBehavior enemy = Cars(true).First(), player = Cars(false).Single();
		// The reverse hit, with the player's helmet on an AI body, ends the round. With two kills
		// this gives a high score of 2 and coins raised by 2 times the reward multiplier.
		Commands.Run("hit " + player.name + "/Helmet " + enemy.name + "/Body", output);
		Commands.Run("wait 5", output);
		Assert.Equal("", output.ToString());
		Assert.True(scene.roundOver);
		// The high score is kept per arena, so it is read back by the id of the Arena that was
		// loaded.
		int level = UnityEngine.Object.FindObjectOfType<Arena>().id;
		Assert.Equal(2, gman.GetKothHighScoreForLevel(level));
		Assert.Equal(1, PlayerDataManager.Instance.PlayerData.statistics.GamesPlayed1PKot);
		Assert.Equal(3, PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed);
		Assert.Equal(coins + 2 * gman.GetRewardMultiplier(), PlayerDataManager.Instance.PlayerData.coins);
		Commands.Show(output);
		Assert.Contains("text   /Canvas/panelKothModeUI/finalScore: new_high_score", output.ToString());
	}
}
