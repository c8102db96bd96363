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
}
