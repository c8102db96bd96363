/*
 * Plays one classic round from the menu. Hitting the AI's helmet with player one's body ends the
 * round within 0.1 s, lights only player one's first star and raises the saved difficulty by one.
 * After five more seconds a new round is running with every AI car alive and the star kept.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// A car is named by its helmet's parent object, which is the path root used in hit lines.
	/// </summary>
	static string Car(bool ai) => UnityEngine.Object.FindObjectsOfType<HelmetBehavior>().Single(h => h.GetComponentInParent<CarBehavior>().AIControlled == ai).transform.parent.name;

	[Fact]
	public void SmashingTheAIsHelmetScoresARoundForPlayerOne()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var output = new StringWriter();
		foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/Classic1P", "wait 1",
			"click CarSelectionMenu/playButton", "wait 2", "click Canvas/TutorialButton", "wait 1" }) {
			Commands.Run(line, output);
		}
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<ClassicScene>();
		var ui = GameObject.Find("Canvas/panelClassicModeUI").GetComponent<ClassicModeUI>();
		Assert.False(scene.roundOver);
		Assert.False(ui.p1ScoreStars[0].activeSelf);
		// The difficulty is read before the hit, so the assert after it shows a rise of exactly
		// one.
		int difficulty = PlayerDataManager.Instance.PlayerData.gameDifficulty;

		Commands.Run("hit " + Car(true) + "/Helmet " + Car(false) + "/Body", output);
		Commands.Run("wait 0.1", output);
		Assert.Equal("", output.ToString());
		Assert.True(scene.roundOver);
		// The first score star turns on while its blank star turns off, and none of player two's
		// stars are lit.
		Assert.True(ui.p1ScoreStars[0].activeSelf);
		Assert.False(ui.p1BlancStars[0].activeSelf);
		Assert.DoesNotContain(ui.p2ScoreStars, s => s.activeSelf);
		Assert.Equal(difficulty + 1, PlayerDataManager.Instance.PlayerData.gameDifficulty);
		Commands.Show(output);
		Assert.Contains("image  /Canvas/panelClassicModeUI/_star: _blueSprite", output.ToString());

		Commands.Run("wait 5", output);
		Assert.False(scene.roundOver);
		Assert.True(UnityEngine.Object.FindObjectsOfType<CarBehavior>().Where(c => c.AIControlled).All(c => c.alive));
		Assert.True(ui.p1ScoreStars[0].activeSelf);
	}
}
