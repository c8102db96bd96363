/*
 * The main menu hub's scene data: the main-menu buttons that carry MenuButton or MenuSlider, the shop
 * button, the mode buttons wired onto their level-gated objects, the battle mode entry, the two-player
 * mode screen, the settings screen's slider panel and the back buttons of the screens the hub leads to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static partial class Scenes
{
	/* Click handlers whose button is a field of another name on the screen (OnClickKingOfTheHill → kothButton). */
	static readonly Dictionary<string, string> buttonFields = new Dictionary<string, string> {
		{ "KingOfTheHill", "kothButton" }, { "SuperstarStadium", "dailyTrialButton" },
	};

	static partial void HubMenu(GameObject canvas, MenuHandler handler)
	{
		MainMenu main = handler.mainMenuObj.GetComponent<MainMenu>();
		Target(main.settingsButton, Menus.Settings);
		Target(main.statsButton, Menus.Statistics);
		Target(main.casinoButton, Menus.PrizeMachine);
		Target(main.garageButton, Menus.Inventory);
		Target(main.playButton, Menus.ModeSelection);
		GameObject smallPlay = main.transform.Find("_smallPlayButtonLeft").gameObject;
		smallPlay.AddComponent<SoundButton>();
		Target(smallPlay, Menus.ModeSelection);
		Slider(main.socialMediaDropDownButton, main.transform);
		Child(main.gameObject, "IAP", typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(main, "IAPOnClick");

		GameObject modes = handler.modeSelectionMenuObj;
		Target(Child(modes, "BattleMode", typeof(SoundButton)), Menus.BattleModeMenu);
		Fill(modes.transform.Find("RaidBoss").gameObject.AddComponent<EnterRaidBossButton>());

		GameObject twoPlayer = handler.modeSelection2PMenuObj;
		Target(Child(twoPlayer, "Classic", typeof(SoundButton)), Menus.CarSelection);
		GameObject soccer = Child(twoPlayer, "Soccer2P", typeof(SoundButton), typeof(Soccer2PButton));
		soccer.GetComponent<Button>().onClick.AddPersistentListener(soccer.GetComponent<Soccer2PButton>(), "OnClickButton");

		GameObject panel = Child(handler.settingsMenuObj, "SettingsPanel", typeof(SoundButton));
		foreach (string social in new[] { "Facebook", "Everyplay", "MoreGames" }) {
			Child(panel, social, typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(main, "OnClick" + social);
		}
		Slider(panel, panel.transform);

		foreach (GameObject screen in new[] { handler.modeSelectionMenuObj, handler.modeSelection2PMenuObj, handler.carSelectionMenuObj, handler.settingsMenuObj,
			handler.statisticsMenuObj, handler.PrizeMachineObj, handler.playerLevelMenuPrefab }) {
			GameObject back = Child(screen, "Back", typeof(SoundButton));
			back.AddComponent<MenuButton>().isBackButton = true;
			back.GetComponent<Button>().onClick.AddPersistentListener(back.GetComponent<MenuButton>(), "Transition");
		}
	}

	/* A button carrying a MenuButton to its target screen. */
	static void Target(GameObject button, Menus menu)
	{
		button.AddComponent<MenuButton>().targetMenu = menu;
		button.GetComponent<Button>().onClick.AddPersistentListener(button.GetComponent<MenuButton>(), "Transition");
	}

	/* A button whose MenuSlider slides its panel of social buttons (Facebook, Everyplay, MoreGames under socials). */
	static void Slider(GameObject button, Transform socials)
	{
		MenuSlider slider = button.AddComponent<MenuSlider>();
		slider.facebookButton = socials.Find("Facebook").gameObject;
		slider.everyplayButton = socials.Find("Everyplay").gameObject;
		slider.MoreGamesButton = socials.Find("MoreGames").gameObject;
		button.GetComponent<Button>().onClick.AddPersistentListener(slider, "Toggle");
	}
}
