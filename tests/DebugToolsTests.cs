/*
 * Boots the Menu scene with Debug.isDebugBuild on or off and checks the debug tools. In a
 * development build, the panel's buttons add saved coins and mark the tutorial complete. Outside
 * one, the tools and the FPS counter are gone.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The debug tools of a development build, from the Menu and Game scenes the host builds.
public class DebugToolsTests
{
	static StringWriter Start(bool developmentBuild)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		// The flag is static and global, so the test that sets it clears it again in its finally
		// block.
		Debug.isDebugBuild = developmentBuild;
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		return new StringWriter();
	}

	[Fact]
	public void TheDebugPanelAddsSavedCoinsAndCompletesTheTutorial()
	{
		try {
			StringWriter output = Start(true);
			int coins = PlayerDataManager.Instance.PlayerData.coins;
			Commands.Run("click DebugTools/ChangeCoinBalance(100)", output);
			Commands.Run("click DebugTools/OnClickCompleteTutorial", output);
			Assert.Equal("", output.ToString());
			// Reloading the save shows that the 100 coins were written to disk and not only held
			// in memory.
			PlayerDataManager.Instance.LoadGame();
			Assert.Equal(coins + 100, PlayerDataManager.Instance.PlayerData.coins);
			Assert.Equal(1, PlayerPrefs.GetInt("tutorialCompleted"));
		}
		finally {
			Debug.isDebugBuild = false;
		}
	}

	[Fact]
	public void OutsideADevelopmentBuildTheDebugToolsRemoveThemselves()
	{
		Start(false);
		Assert.Null(GameObject.Find("DebugTools"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<FpsCounter>());
	}
}
