using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
	static CarBehavior Car(int player) => UnityEngine.Object.FindObjectsOfType<CarBehavior>().Single(c => c.alive && c.GetPlayer() == player);

	static object Get(object o, string field)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(o);
		}
		return null;
	}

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
		Commands.Run("axis HorizontalP1 1", output);
		Commands.Run("axis HorizontalP2 -1", output);
		Commands.Run("wait 0.1", output);
		Assert.Equal(-1f, Car(1).Input);
		Assert.Equal(1f, Car(2).Input);
		int coins = PlayerDataManager.Instance.PlayerData.coins;

		for (int round = 0; round < 6; round++) {
			int loser = round == 1 ? 1 : 2;
			Assert.True(round < 5, scene.roundOver + " " + string.Join(",", UnityEngine.Object.FindObjectsOfType<CarBehavior>().Select(c => c.name + c.alive + c.GetPlayer() + c.transform.Find("Helmet").GetComponent<Collider2D>().enabled)) + " " + GameObject.Find("Managers").GetComponent<GameManager>());
			Commands.Run("hit " + Car(loser).name + "/Helmet " + Car(3 - loser).name + "/Body", output);
			Commands.Run("wait 6", output);
			Assert.Equal("", output.ToString());
			Assert.Equal((round == 0 ? 1 : round) + "-" + (round == 0 ? 0 : 1), Get(scene, "p1Score") + "-" + Get(scene, "p2Score"));
		}
		Assert.Equal(5, Get(scene, "p1Score"));
		Assert.Equal(1, Get(scene, "p2Score"));
		Assert.True((bool)Get(scene, "_gameOver"));
		Assert.Equal(coins + 5, PlayerDataManager.Instance.PlayerData.coins);
		Assert.Equal(1, PlayerDataManager.Instance.PlayerData.statistics.GamesPlayed2PScore);
	}
}
