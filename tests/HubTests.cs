/*
 * Checks the main menu's navigation by loading the Menu scene on a fresh save and clicking through
 * it with text commands. Start records whether the tutorial counts as done before the scene loads,
 * which decides what the player may open.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

public class HubTests
{
	static MenuHandler Start(bool tutorialCompleted)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		// Written before the scene loads so the menu can read it at start-up.
		PlayerPrefs.SetInt("tutorialCompleted", tutorialCompleted ? 1 : 0);
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Engine.Run(1);
		return UnityEngine.Object.FindObjectOfType<MenuHandler>();
	}

	static void Play(StringWriter output, params string[] lines)
	{
		foreach (string line in lines) {
			Commands.Run(line, output);
		}
	}

	[Fact]
	public void EscapeAsksToQuitAndNoClosesItThenTheSettingsButtonOpensItsScreenAndBackReturnsToAWorkingMenu()
	{
		MenuHandler handler = Start(true);
		var output = new StringWriter();
		Play(output, "key Escape", "wait 1");
		Popup popup = GameObject.Find("Canvas/quitGamePopupPrefab(Clone)").GetComponent<Popup>();
		Assert.Equal("prompt_exit", popup.titleObj.GetComponent<Text>().text);
		Assert.True(popup.button1Obj.GetComponent<Button>().IsInteractable());
		Assert.True(popup.button2Obj.GetComponent<Button>().IsInteractable());
		Play(output, "click quitGamePopupPrefab(Clone)/button1Obj", "wait 1");
		// Unity's == reports a destroyed object as null, so this confirms the popup was destroyed;
		// Assert.Null would only check the C# reference.
		Assert.True(popup == null);
		// Here button1Obj answers no: the popup closes and the application keeps running.
		Assert.False(Application.hasQuit);

		Play(output, "click MainMenu/settingsButton", "wait 1");
		Assert.Equal(Menus.Settings, handler.CurrentMenu);
		Assert.False(handler.mainMenuObj.activeSelf);
		Play(output, "click SettingsMenu/Back", "wait 1");
		Assert.Equal(Menus.Main, handler.CurrentMenu);
		Assert.False(handler.settingsMenuObj.activeSelf);
		Play(output, "click MainMenu/playButton", "wait 1");
		Assert.Equal(Menus.ModeSelection, handler.CurrentMenu);
		Assert.Equal("", output.ToString());
	}

	[Fact]
	public void ALevelZeroPlayerCannotEnterKingOfTheHillOrTheSuperstarStadium()
	{
		MenuHandler handler = Start(false);
		var output = new StringWriter();
		Assert.Equal(0, GameManager.Instance.PlayerLevel);
		// At level 0 with the tutorial not done, neither button opens its mode, so the menu stays
		// on mode selection and the game mode is not set to Koth.
		Play(output, "click MainMenu/playButton", "wait 1", "click ModeSelectionMenu/kothButton", "click ModeSelectionMenu/dailyTrialButton", "wait 1");
		Assert.Equal(Menus.ModeSelection, handler.CurrentMenu);
		Assert.Null(GameObject.Find("ModeSelectionMenu/KingOfTheHill"));
		Assert.Null(GameObject.Find("ModeSelectionMenu/SuperstarStadium"));
		Assert.NotEqual(GameMode.Koth, GameManager.Instance.selectedGameMode);
		Assert.Equal("", output.ToString());
	}
}
