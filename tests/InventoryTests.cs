/*
 * Plays the inventory's crafting and info dialogs and the tutorial flow by loading real scenes on
 * a save folder and sending text commands. Play resets the engine and loads a scene on a new
 * folder, or on a given one to reopen an existing save, and returns a fresh output writer.
 * Tutorial tests store their step in PlayerPrefs first. Each test expects the command output to
 * stay empty.
 */
using System;
using System.IO;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The collection screen and the first-run tutorial, played from the start through the host's scenes and commands.
public class InventoryTests
{
	static PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	static StringWriter Play(string scene, string folder = null)
	{
		// Without a folder, a new temp folder gives an empty save; passing
		// Application.persistentDataPath reopens the last one.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder ?? Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Engine.Run(1);
		return new StringWriter();
	}

	static void Run(StringWriter output, params string[] lines)
	{
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
	}

	/// <summary>
	/// The price label inside a slot's craft button, found by name under the slot.
	/// </summary>
	static string Price(string slot) => GameObject.Find(slot + "/Buttons/Craft/Content/Price").GetComponent<Text>().text;

	[Fact]
	public void CraftingACarAndAHelmetFromTheInventoryOpenedThroughTheMainMenu()
	{
		StringWriter output = Play("Menu");
		// With 100 bolts, car 2 and helmet 165 cost 30 each, leaving 70 and then 40, which is
		// below the 90 that level 3 costs.
		Data.bolts = 100;
		Run(output, "click MainMenu/Inventory", "wait 1");
		Assert.Equal("30", Price("Car2"));
		Assert.Equal("90", Price("Level3"));
		Assert.Equal("Car7", GameObject.Find("Car7/Buttons/Name/Label").GetComponent<Text>().text);
		// Car 7 shows only its name and has no craft button.
		Assert.Null(GameObject.Find("Car7/Buttons/Craft"));

		Run(output, "click Car2/Buttons/Craft", "wait 3", "click Dialog/Craft", "wait 4", "click Dialog/Confirm", "wait 3");
		Assert.Equal(70, Data.bolts);
		Assert.Contains(2, Data.openCarIds);
		Run(output, "click Helmet165/Buttons/Craft", "wait 2", "click Dialog/Craft", "wait 4", "click Dialog/Confirm", "wait 3");
		Assert.Equal(40, Data.bolts);
		Assert.Contains(165, Data.openHelmetIds);

		// With 40 bolts the level craft opens the not-enough-bolts popup and spends nothing.
		Run(output, "click Level3/Buttons/Craft", "wait 2", "click Dialog/Craft", "wait 1");
		Assert.Equal("not_enough_bolts", GameObject.Find("Canvas/noBoltsPopupPrefab(Clone)/titleObj").GetComponent<Text>().text);
		Run(output, "click Dialog/Close", "wait 2");
		Assert.Equal("", output.ToString());
		Assert.Equal(40, Data.bolts);
		Assert.DoesNotContain(3, Data.openLevelIds);

		// Reopening the same folder shows that both crafts and the bolt balance were saved.
		Play("Menu", Application.persistentDataPath);
		Assert.Equal(40, Data.bolts);
		Assert.Contains(2, Data.openCarIds);
		Assert.Contains(165, Data.openHelmetIds);
	}

	[Fact]
	public void TheInfoOfALockedAchievementCarShowsTheConditionThatWinsIt()
	{
		StringWriter output = Play("Menu");
		Run(output, "click MainMenu/Inventory", "wait 1", "click Car90/Buttons/Info", "wait 2");
		Assert.Equal("", output.ToString());
		Assert.Equal("how_to_get", GameObject.Find("Inventory/Dialog/Description").GetComponent<Text>().text);
		Assert.Equal("achievement_SuperStarMissionsCompleted 10", GameObject.Find("Inventory/Dialog/Stats").GetComponent<Text>().text);
	}

	[Fact]
	public void TheTutorialSceneGrantsTheFirstCarFightsThreeOpponentsAndPaysTheChestOnTheWayToTheMenu()
	{
		StringWriter output = Play("Tutorial");
		Run(output, "click boxSprite", "wait 4");
		// Opening the box grants car 19, the car the tutorial fight is played with.
		Assert.Contains(19, Data.openCarIds);
		Run(output, "click InvisibleButton", "wait 6", "press Canvas/panel1PControls/Right", "wait 1", "release Canvas/panel1PControls/Right");
		// The reward button appears only after all three opponents are hit and the final wait.
		foreach (int opponent in new[] { 2, 3, 4 }) {
			Assert.Null(GameObject.Find("rewardButton"));
			Run(output, "hit Car" + opponent + "(Clone)/Helmet Car19(Clone)/Body", "wait 3");
		}
		Run(output, "wait 3");
		Assert.NotNull(GameObject.Find("rewardButton"));
		Assert.Equal("", output.ToString());
		int coins = Data.coins;
		Run(output, "click rewardButton", "wait 5");

		Assert.Equal("", output.ToString());
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(GameObject.Find("Canvas/MainMenu").activeInHierarchy);
		// The chest pays 700 coins and leaves the tutorial at its first-menu step.
		Assert.Equal(coins + 700, Data.coins);
		Assert.Equal((int)TutorialSteps.Steps.FirstMenuLoad, PlayerPrefs.GetInt("tutorialStep"));
		Assert.Contains(19, Data.openCarIds);

		// The next start goes straight to the menu.
		Engine.Reset();
		TextReader input = Console.In;
		// Main reads commands from standard input, so one quit line lets it return.
		Console.SetIn(new StringReader("quit\n"));
		try {
			Program.Main(new string[0]);
		}
		finally {
			Console.SetIn(input);
			// Cleared so values left in the process do not reach later tests.
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
			Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
		}
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheCraftVehicleTutorialStepEndsWhenTheCraftedCarsDialogIsClosed()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		// The step is saved in the new folder before Play resets the engine again on that same
		// folder, so the menu starts at CraftVehicle.
		PlayerPrefs.SetInt("tutorialStep", (int)TutorialSteps.Steps.CraftVehicle);
		PlayerPrefs.Save();
		StringWriter output = Play("Menu", Application.persistentDataPath);
		Run(output, "click MainMenu/Inventory", "wait 1", "click Car2/Buttons/Craft", "wait 3");
		// Opening the craft dialog moves the step to phase 3, closing it returns it to phase 2,
		// and crafting reaches phase 4.
		Assert.Equal(3, TutorialSteps.CurrentStep.GetPhase());
		Run(output, "click Dialog/Close", "wait 3");
		Assert.Equal(2, TutorialSteps.CurrentStep.GetPhase());

		Run(output, "click Car2/Buttons/Craft", "wait 3", "click Dialog/Craft", "wait 4");
		Assert.IsType<CraftVehicle>(TutorialSteps.CurrentStep);
		Assert.Equal(4, TutorialSteps.CurrentStep.GetPhase());
		Run(output, "click Dialog/Confirm", "wait 3");
		Assert.Equal("", output.ToString());
		Assert.Equal((int)TutorialSteps.Steps.PlayPrizeMachineTwo, PlayerPrefs.GetInt("tutorialStep"));
		Assert.Contains(2, Data.openCarIds);
		// Confirming ends at PlayPrizeMachineTwo with 20 bolts left after the 30-bolt car.
		Assert.Equal(20, Data.bolts);
	}

	[Fact]
	public void TheDailyChallengeStepWaitsForLevelOneAndItsPopupEndsTheTutorial()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		PlayerPrefs.SetInt("tutorialStep", (int)TutorialSteps.Steps.DailyChallenge);
		PlayerPrefs.Save();
		StringWriter output = Play("Menu", Application.persistentDataPath);
		Assert.Equal(0, GameManager.Instance.PlayerLevel);
		// At level 0 the button opens no popup and the phase stays 0.
		Run(output, "click MainMenu/DailyChallenge", "wait 1");
		Assert.Null(GameObject.Find("Canvas/dailyChallengePopupPrefab(Clone)"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialPhase"));

		// Three owned cars bring the player to level 1 once the level is refreshed.
		Data.openCarIds.Add(3);
		Data.openCarIds.Add(4);
		Data.openCarIds.Add(19);
		GameManager.Instance.RefreshPlayerLevel();
		Assert.Equal(1, GameManager.Instance.PlayerLevel);
		// The main menu is entered again through the inventory before the button is tried once
		// more.
		Run(output, "click MainMenu/Inventory", "wait 1", "click Inventory/Back", "wait 1", "click MainMenu/DailyChallenge", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialPhase"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialCompleted"));
		Run(output, "click dailyChallengePopupPrefab(Clone)/Play", "wait 1");
		Assert.Equal("", output.ToString());
		// Playing the popup's challenge completes the tutorial and opens car selection.
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialCompleted"));
		Assert.True(GameObject.Find("Canvas/CarSelectionMenu").activeInHierarchy);
	}
}
