/*
 * Checks that the game boots from the menu scene to its main menu and that player data outlives a
 * reboot in the folder named by GAME_DATA_PATH. Each test boots, saves a coin count and boots
 * again in the same folder, expecting the count back. The second test starts from an unreadable
 * save file.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Starts the menu scene in a fresh engine and returns what Commands.Show lists on screen, so
	/// callers can look for buttons by path.
	/// </summary>
	static StringWriter Boot()
	{
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		var screen = new StringWriter();
		Commands.Show(screen);
		return screen;
	}

	[Fact]
	public void NewPlayerBootsToTheMainMenuAndIsFoundAgain()
	{
		// The folder is only named here and not created, so the file check below shows that
		// booting writes the save into it.
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Assert.Contains("button /Canvas/MainMenu/ModeSelection", Boot().ToString());
		Assert.Equal(Utils.Menus.Main, GameObject.Find("Canvas").GetComponent<MenuHandler>().CurrentMenu);
		Assert.True(File.Exists(Path.Combine(folder, "gamedatau")));
		PlayerDataManager.Instance.PlayerData.coins = 1234;
		PlayerDataManager.Instance.SaveGame();

		Assert.Contains("button /Canvas/MainMenu/ModeSelection", Boot().ToString());
		Assert.Equal(1234, PlayerDataManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void ACorruptSaveFileBootsANewPlayerWhoseSavesLand()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		// The save exists but holds no save data, so boot has to fall back to a new player.
		File.WriteAllText(Path.Combine(folder, "gamedatau"), "not a save file");
		Assert.Contains("button /Canvas/MainMenu/ModeSelection", Boot().ToString());
		PlayerDataManager.Instance.PlayerData.coins = 1234;
		PlayerDataManager.Instance.SaveGame();

		// Only the reloaded coins are checked here: 1234 coins saved by the corrupt-start player
		// must come back.
		Boot();
		Assert.Equal(1234, PlayerDataManager.Instance.PlayerData.coins);
	}
}
