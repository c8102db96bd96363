/*
 * Boots managers through GameSetup and checks start-up behaviour the player sees: the sign-in
 * flag, default settings and their persistence, reminder notifications, the licence and consent
 * popups, the data request form, the rate-us prompt and the update notice. Popups are built in
 * code. PopupPrefab makes a Popup prefab, Menus puts it on a MenuHandler field, and Main adds a
 * main-menu screen that is entered on the next frame. Returning writes a remote settings file of
 * pushes built by Push, and Dispose clears that variable after Stop.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameSetup;

// Jobs 25-29: sign-in flag, GDPR age gate and consent, settings, rate-us prompt, reminder notifications.
[Collection("Engine")]
public class PlayerTests : IDisposable
{
	public void Dispose()
	{
		Stop();
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
	}

	/// <summary>
	/// Reading through the manager each time means that after Reboot this returns the reloaded
	/// data.
	/// </summary>
	static Serializer.PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	/// <summary>
	/// Running three seconds lets the managers finish their start-up work before the checks.
	/// </summary>
	static void Boot()
	{
		Managers();
		Engine.Run(3);
	}

	// A returning player (tutorial done) whose live-ops config carries the given push notifications.
	static void Returning(string pushes)
	{
		Start();
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		// The file holds only a pushnotifications array. Pending is cleared so that only
		// notifications from this boot are counted.
		string settings = Path.Combine(Application.persistentDataPath, "remote.json");
		File.WriteAllText(settings, "{\"pushnotifications\": [" + pushes + "]}");
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", settings);
		LocalNotification.Pending.Clear();
	}

	/// <summary>
	/// The format drops seconds, so a push dated two days ahead can fall up to a minute short,
	/// which is why the delay check allows a range.
	/// </summary>
	static string Push(TimeSpan from, string language, string text) =>
		"{\"date\": \"" + DateTime.Now.Add(from).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "\", \"translations\": {\"" + language + "\": \"" + text + "\"}}";

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// The menu canvas, with the given popup prefab under the MenuHandler field that names it.
	static MenuHandler Menus(string field, GameObject prefab)
	{
		var canvas = new GameObject("Canvas", typeof(MenuHandler));
		// Set assigns the MenuHandler field named by field, so field must match one of its fields.
		Set(canvas.GetComponent<MenuHandler>(), field, prefab);
		return canvas.GetComponent<MenuHandler>();
	}

	// The nickname and age popup with its field and error label, the nickname typed in.
	static DriversLisence Typed(DriversLisence licence, string nickname)
	{
		// Both fields are wired to new children before TypingEnded checks the name. The tests show
		// that it sets the error label's alpha to 1 for a refused name and to 0 for an accepted
		// one.
		Set(licence, "nicknameField", Child(licence.gameObject, "Nickname", typeof(InputField)).GetComponent<InputField>());
		Set(licence, "errorText", Child(licence.gameObject, "Error", typeof(Text)).GetComponent<Text>());
		licence.GetComponentInChildren<InputField>().text = nickname;
		licence.TypingEnded();
		return licence;
	}

	static Text Label(Component popup, string name) => popup.transform.Find(name).GetComponent<Text>();

	// A popup prefab: a Popup with a title, a description and a labelled first button, and any other components.
	static GameObject PopupPrefab(string name, params Type[] components)
	{
		GameObject prefab = Engine.Prefab(name);
		var popup = prefab.AddComponent<Popup>();
		foreach (Type component in components) prefab.AddComponent(component);
		// Popup's fields point at children named Title, Text and Button, and a Text labels the
		// button.
		popup.titleObj = Child(prefab, "Title", typeof(Text));
		popup.descriptionObj = Child(prefab, "Text", typeof(Text));
		popup.button1Obj = Child(prefab, "Button", typeof(Button));
		Child(popup.button1Obj, "Label", typeof(Text));
		return prefab;
	}

	// The main menu screen, its buttons and guides as plain objects, as the menus' first screen; the next frame enters it.
	static void Main(MenuHandler menus)
	{
		new GameObject("MatchSettings", typeof(MatchSettings));
		new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		var screen = new GameObject("Main");
		screen.SetActive(false);
		var main = screen.AddComponent<MainMenu>();
		// Every GameObject field of MainMenu, public or not, gets an empty child of the same name,
		// so none of them is null when the screen is entered.
		foreach (var field in typeof(MainMenu).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			if (field.FieldType == typeof(GameObject)) field.SetValue(main, Child(screen, field.Name));
		screen.transform.SetParent(menus.transform);
		menus.mainMenuObj = screen;
	}

	/// <summary>
	/// Single fails the test when no popup or more than one popup is open.
	/// </summary>
	static Popup Shown(MenuHandler menus) => menus.GetComponentsInChildren<Popup>().Single();

	[Fact]
	public void NotSignedInPlayerIsMarkedNotToBeAskedAgain()
	{
		Start();
		Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("LogInEnabled"));
		AssertNoException();
	}

	[Fact]
	public void AchievementsButtonWithoutSignInSaysSorry()
	{
		Start();
		Boot();
		MenuHandler menus = Menus("infoPopupPrefab", PopupPrefab("Info"));
		Main(menus);
		Engine.Run(0.1f);
		// Without sign-in, the achievements button opens the info popup titled sorry.
		menus.mainMenuObj.GetComponent<MainMenu>().OnClickAchievements();
		Assert.Equal("sorry", Shown(menus).titleObj.GetComponent<Text>().text);
		AssertNoException();
	}

	[Fact]
	public void ReturningPlayerGetsTheFourRemindersAndTheRemotePush()
	{
		Returning(Push(TimeSpan.FromDays(2), "English", "Race!"));
		Boot();
		// Keys 0 to 3 are the four reminders, from one day out to fourteen days out, and key 4 is
		// the English push. The stored count of 5 covers all of them.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, LocalNotification.Pending.Keys.OrderBy(i => i));
		Assert.Equal(TimeSpan.FromDays(1), LocalNotification.Pending[0].Delay);
		Assert.Equal("new_daily_mission_available", LocalNotification.Pending[0].Message);
		Assert.Equal(TimeSpan.FromDays(14), LocalNotification.Pending[3].Delay);
		Assert.Equal("Race!", LocalNotification.Pending[4].Message);
		// The push lost its seconds in formatting and time passed during the boot, so its delay
		// lies within two minutes below two days.
		Assert.InRange(LocalNotification.Pending[4].Delay, TimeSpan.FromDays(2) - TimeSpan.FromMinutes(2), TimeSpan.FromDays(2));
		Assert.Equal(5, PlayerPrefs.GetInt("DA.notification_count"));
		AssertNoException();
	}

	[Fact]
	public void LastRunsRemindersAreCancelledAndNearOrUntranslatedPushesSkipped()
	{
		Returning(Push(TimeSpan.FromMinutes(30), "English", "Soon") + "," + Push(TimeSpan.FromDays(2), "German", "Los!"));
		// A count of 6 and a pending entry at key 5 act as the last run's notifications. The boot
		// cancels them, skips the push due in 30 minutes and the German-only one, and leaves the
		// four reminders with a count of 4.
		PlayerPrefs.SetInt("DA.notification_count", 6);
		LocalNotification.Pending[5] = new LocalNotification.Notification { Message = "old" };
		Boot();
		Assert.Equal(new[] { 0, 1, 2, 3 }, LocalNotification.Pending.Keys.OrderBy(i => i));
		Assert.Equal(4, PlayerPrefs.GetInt("DA.notification_count"));
	}

	[Fact]
	public void NoRemindersBeforeTheTutorialIsDone()
	{
		Returning(Push(TimeSpan.FromDays(2), "English", "Race!"));
		// This resets the flag that Returning set, so nothing is scheduled even though a push is
		// configured.
		PlayerPrefs.SetInt("tutorialCompleted", 0);
		Boot();
		Assert.Empty(LocalNotification.Pending);
	}

	[Fact]
	public void FirstBootWritesTheDefaultSettingsAndEveryplayOffOnAnUnknownDevice()
	{
		Start();
		Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundFXEnabled"));
		Assert.Equal(1, PlayerPrefs.GetInt("RandomObjectsEnabled"));
		// The last of the four settings defaults to -1 on this device, while the others default to
		// 1.
		Assert.Equal(-1, PlayerPrefs.GetInt("EveryplayEnabled"));
	}

	[Fact]
	public void PlayersSettingsSurviveTheNextBoot()
	{
		Start();
		Boot();
		// The settings are zeroed and saved before Reboot, which must keep them instead of writing
		// the defaults again.
		foreach (string key in new[] { "MusicEnabled", "SoundFXEnabled", "RandomObjectsEnabled", "EveryplayEnabled" }) PlayerPrefs.SetInt(key, 0);
		PlayerPrefs.Save();
		Reboot();
		foreach (string key in new[] { "MusicEnabled", "SoundFXEnabled", "RandomObjectsEnabled", "EveryplayEnabled" }) Assert.Equal(0, PlayerPrefs.GetInt(key));
	}

	[Fact]
	public void ReturningEuPlayerEarnsTheLicenceAndTheAdultsNicknameAndConsentAreSaved()
	{
		Start();
		Boot();
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Reboot();
		// The next daily reward is set a day after today, so none is due when the menu opens.
		Data.dailyReward.nextRewardTime = GameManager.Instance.today.AddDays(1);
		MenuHandler menus = Menus("driversLisenceAchievedPopup", PopupPrefab("LicenceAchieved"));
		menus.driversLisencePopup = PopupPrefab("Licence", typeof(DriversLisence));
		menus.consentPopup = PopupPrefab("Consent", typeof(RectTransform), typeof(ConsentPopup));
		menus.dailyRewardPopUpPrefab = Engine.Prefab("DailyReward");
		menus.dailyRewardPopUpPrefab.AddComponent<DailyRewardPopup>();
		Main(menus);
		Engine.Run(0.1f);
		// The first popup is the licence-achieved one, and its button leads on to the licence
		// popup.
		Assert.Equal("congrats", Shown(menus).titleObj.GetComponent<Text>().text);
		Shown(menus).button1Obj.GetComponent<Button>().onClick.Invoke();
		Engine.Run(0.1f);

		// An accepted nickname with the over-16 choice closes the licence popup and opens consent,
		// and consenting leaves no popup open.
		Typed(menus.GetComponentInChildren<DriversLisence>(), "Speedy").ImOver16();
		Engine.Run(0.1f);
		Assert.Null(menus.GetComponentInChildren<DriversLisence>());
		menus.GetComponentInChildren<ConsentPopup>().IConsent();

		Assert.Null(menus.GetComponentInChildren<Popup>());
		Assert.True(DataCollectionSettings.IsUser16OrOlder);
		Assert.True(DataCollectionSettings.IsConsentGivenForDataCollection);
		// Destroying the canvas first lets the next boot start without these popups.
		UnityEngine.Object.DestroyImmediate(menus.gameObject);
		Reboot();
		Assert.Equal("Speedy", Data.nickname);
		// consentAsked reads 2 here after consent, and it also reads 2 after the under-16 path in
		// the next test.
		Assert.Equal(2, Data.consentAsked);
		AssertNoException();
	}

	[Fact]
	public void BadNicknameIsRefusedAndUnderSixteensAreNotAskedForConsent()
	{
		Start();
		Boot();
		var licence = new GameObject("DriversLisence", typeof(Popup), typeof(DriversLisence)).GetComponent<DriversLisence>();
		Engine.Run(0.1f);
		Typed(licence, "BigDickDriver");
		// A refused name shows the error at full alpha, and choosing under 16 then leaves the
		// nickname empty and shows invalid_nickname.
		Assert.Equal(1f, Label(licence, "Error").color.a);
		licence.ImUnder16();
		Assert.Equal("invalid_nickname", Label(licence, "Error").text);
		Assert.Equal(string.Empty, Data.nickname);

		// An accepted name hides the error. Choosing under 16 then closes the popup, records the
		// player as not 16 or older with consentAsked 2, opens no consent popup, and saves the
		// nickname for the next boot.
		licence.GetComponentInChildren<InputField>().text = "Kid";
		licence.TypingEnded();
		Assert.Equal(0f, Label(licence, "Error").color.a);
		licence.ImUnder16();
		Assert.False(licence.gameObject.activeSelf);
		Assert.False(DataCollectionSettings.IsUser16OrOlder);
		Assert.Equal(2, Data.consentAsked);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ConsentPopup>());
		Reboot();
		Assert.Equal("Kid", Data.nickname);
		AssertNoException();
	}

	[Fact]
	public void DataRequestChecksEmailTypeAndTermsInTurnAndAFailedUploadChangesNothing()
	{
		Start();
		Boot();
		new GameObject("CleverTap", typeof(CleverTapController));
		var popup = new GameObject("DataRequest", typeof(Popup), typeof(GDPRDataRequest));
		var request = popup.GetComponent<GDPRDataRequest>();
		// Three checkmark children are wired by name, and Understood starts inactive so the terms
		// begin unaccepted.
		foreach (string mark in new[] { "checkmarkDataRetrieve", "checkmarkDataErasure", "checkmarkUnderstood" }) Set(request, mark, Child(popup, mark));
		popup.transform.Find("checkmarkUnderstood").gameObject.SetActive(false);
		var email = Child(popup, "Email", typeof(InputField)).GetComponent<InputField>();
		Set(request, "emailText", email);
		foreach (string text in new[] { "errorMessage", "erasureText", "erasureSubText" }) Set(request, text, Child(popup, text, typeof(Text)).GetComponent<Text>());
		Engine.Run(0.1f);
		Assert.Equal("erase_all_data", Label(request, "erasureText").text);

		email.text = "player@mail";
		request.SendRequest();
		Assert.Equal("invalid_email", Label(request, "errorMessage").text);
		email.text = "player@mail.com";
		request.SendRequest();
		Assert.Equal("select_request_type", Label(request, "errorMessage").text);
		request.OnClickDataErasure();
		request.SendRequest();
		Assert.Equal("accept_the_terms_first", Label(request, "errorMessage").text);
		request.OnClickIUnderstood();
		request.SendRequest();
		// Once every check passes the error fades to alpha 0, yet a frame later the popup is still
		// open and no data removal is recorded.
		Assert.Equal(0f, Label(request, "errorMessage").color.a);
		Engine.Run(0.1f);
		Assert.True(popup.activeSelf);
		Assert.False(DataCollectionSettings.IsDataRemovalRequested);
	}

	// A player with 20 scored single-player games behind them.
	static MenuHandler RateUsMenus()
	{
		Start();
		Boot();
		// Twenty games is the threshold under test, since at 19 a win streak sets no prompt.
		Data.statistics.GamesPlayed1PScore = 20;
		return Menus("rateUsPrefab", PopupPrefab("RateUs"));
	}

	static void EnterMenu(MenuHandler menus) => Child(menus.gameObject, "Main", typeof(MenuScreenBase)).GetComponent<MenuScreenBase>().DidEnterMenu();

	[Fact]
	public void ThreeWinsInARowAskForARatingOnceAndForAll()
	{
		MenuHandler menus = RateUsMenus();
		// Three wins in a row set the prompt, which appears when a menu screen is entered. After
		// Reboot, rateUsPopupShown is still true.
		for (int i = 0; i < 3; i++) GameManager.Instance.HandleRateUsPopupWinstreak(true);
		EnterMenu(menus);
		Assert.Equal("rate_the_game", Shown(menus).descriptionObj.GetComponent<Text>().text);
		Reboot();
		Assert.True(Data.rateUsPopupShown);
		AssertNoException();
	}

	[Fact]
	public void ALossOrTooFewGamesOrAnEarlierPromptAskNothing()
	{
		MenuHandler menus = RateUsMenus();
		// The loss resets the streak, leaving two wins. At 19 games a third win sets nothing, and
		// at 20 games an earlier prompt marked as shown blocks it too.
		foreach (bool won in new[] { true, true, false, true, true }) GameManager.Instance.HandleRateUsPopupWinstreak(won);
		Data.statistics.GamesPlayed1PScore = 19;
		GameManager.Instance.HandleRateUsPopupWinstreak(true);
		Assert.False(GameManager.Instance.showRateUsPopup);
		Data.statistics.GamesPlayed1PScore = 20;
		Data.rateUsPopupShown = true;
		GameManager.Instance.HandleRateUsPopupWinstreak(true);
		EnterMenu(menus);
		Assert.Null(menus.GetComponentInChildren<Popup>(true));
	}

	[Fact]
	public void NewerStoreVersionIsAnnouncedOnceOnTheMainMenu()
	{
		Start();
		Boot();
		GameManager.Instance.daStoreInfo.currentStoreVersion = "99.0";
		GameManager.Instance.daStoreInfo.updateAvailable = true;
		MenuHandler menus = Menus("updateAvailablePrefab", PopupPrefab("UpdateAvailable"));
		Main(menus);
		Engine.Run(0.1f);
		Assert.Equal("update_available", Shown(menus).titleObj.GetComponent<Text>().text);
		// The description begins with the running version without its build number, an arrow and
		// the store version. Showing it clears updateAvailable, so the notice appears once.
		Assert.StartsWith(GameManager.CurrentBundleVersionWithoutBuildNumber() + " → 99.0", Shown(menus).descriptionObj.GetComponent<Text>().text);
		Assert.False(GameManager.Instance.daStoreInfo.updateAvailable);
		AssertNoException();
	}
}
