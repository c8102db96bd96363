using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;

public class MainMenu : MenuScreenBase
{

    public GameObject socialMediaDropDownButton;
    public GameObject settingsButton;
    public GameObject playButton;

    public GameObject statsButton;
    public GameObject casinoButton;
    public GameObject casinoButtonHighlight;
    public GameObject garageButton;
    public GameObject logo;
    public RectTransform animatedFromBottom;
    public GameObject garageGuide;
    public GameObject prizeMachineGuide;

    [Header("New Content fields")]
    public DADialog newContentDialog;

    private LocalizationManager _lman;

    public BobbleheadController bobblehead;

    [SerializeField]
    private GameObject _obdeLiaPlayButton;
    [SerializeField]
    private GameObject _smallPlayButtonLeft;
    private bool _showingObdeliaPlayButton = true;

    /*
     * This a declaration for to interface function (Xcode lib will contains these function defs)
     *
     * IOS PLUGIN 
     *
    */
    [DllImport("__Internal")]  // use this
    public static extern bool CanOpenFbURL();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ShowItemsFromUnderPromo(true);
        HandleObdeLiaPlayButton();
    }

    protected override void OnDisable()
    {
        RemoteSettingsManager.Instance.OnRemoteSettingsUpdatedEvent -= ShowDailyRewardPopup;
    }

    protected override void Start()
    {
        base.Start();
        _lman = LocalizationManager.Instance;
        
        // track mainmenu visited
        if (PlayerDataManager.Instance.IsTutorialCompleted() || PlayerDataManager.Instance.GetCurrentTutorialStep() != TutorialSteps.Steps.FirstMenuLoad)
            return;

        var parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("stepName", "FirstMenuLoad")
        };
        AnalyticsController.GenericAnalyticsEvent("TutorialStepCompleted", parameters);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
        if (PlayerDataManager.Instance.PlayerData.coins >= 500 && PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed > 0 && GameManager.Instance.showPrizeMachinePopup)
        {
            prizeMachineGuide.SetActive(true);
        }
        else {
            prizeMachineGuide.SetActive(false);
        }
        if (PlayerDataManager.Instance.PlayerData.bolts >= 250 && PlayerDataManager.Instance.PlayerData.statistics.HelmetSmashed > 0 && GameManager.Instance.showGaragePopup)
        {
            garageGuide.SetActive(true);
        }
        else {
            garageGuide.SetActive(false);
        }

        if (GameManager.Instance.GetServerOrDeviceTime().Date > PlayerDataManager.Instance.PlayerData.iapStoreLastVisitDate.Date)
        {
            if (GameManager.Instance.GetServerOrDeviceTime().Date.DayOfWeek == DayOfWeek.Wednesday)
            {
                PlayerDataManager.Instance.PlayerData.seenGuideItems.Remove("NewIAPOffer");
            }
        }
    }

    public override void Hide() {
        base.Hide();
        if (bobblehead != null) {
            bobblehead.Hide();
        }
    }
    
    public override void DidEnterMenu() {
        base.DidEnterMenu();

        if (_gman.daStoreInfo.updateAvailable)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);

            Popup.BtnDelegate onBackBtn = () =>
            {
                popup.Hide();
            };

            Popup.BtnDelegate onMainMenuBtn = () =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
            };

            string body = GameManager.CurrentBundleVersionWithoutBuildNumber() + " → " + _gman.daStoreInfo.currentStoreVersion + "\n \n" + LocalizationManager.Instance.GetString("download_the_latest_update_for_content");
            string title = LocalizationManager.Instance.GetString("update_available");

            popup.Init(title, body, string.Empty, string.Empty, string.Empty, null, default(Vector2), onBackBtn, onMainMenuBtn);
            MenuHandlerScript.ShowPopup(popup);
            _gman.daStoreInfo.updateAvailable = false;
        }

        _gman.UpdateDailyChallenge();

        if (bobblehead != null) {
            bobblehead.AppearAnimation();
        }

        if (PlayerDataManager.Instance.IsTutorialCompleted())
        {
            if (RemoteSettingsManager.Instance.RemoteSettingsLoaded)
                ShowDailyRewardPopup();
            else
                RemoteSettingsManager.Instance.OnRemoteSettingsUpdatedEvent += ShowDailyRewardPopup;

            TryToShowRaidBossEventInfo();
            
            // AGEGATE 
            if (PlayerDataManager.Instance.PlayerData.consentAsked == 1 && DataCollectionSettings.IsUserEUCitizen())
            {
                AskPlayerAgeAndName();
            }
        }
    }


    void HandleObdeLiaPlayButton()
    {
        if (!PlayerDataManager.Instance.IsTutorialCompleted())
        {
            _smallPlayButtonLeft.SetActive(false);
            _obdeLiaPlayButton.SetActive(false);
            playButton.SetActive(true);
            _showingObdeliaPlayButton = false;
        }
    }

    private void ShowDailyRewardPopup()
    {
        Serializer.DailyReward dayReward = PlayerDataManager.Instance.GetDailyRewardObject();
        DailyRewardPopup dailyRewardPopup = MenuHandlerScript.GetDailyRewardPopup();
        DailyRewardPopup nextPopup = dayReward.TryGetDailyRewardPopup(dailyRewardPopup);
        if (nextPopup != null)
        {
            MenuHandlerScript.ShowPopup(nextPopup);
        }
        else {
            Destroy(dailyRewardPopup.gameObject);
            InitNewContentPopUp();
        }
    }

    void AskPlayerAgeAndName() {
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandler.GetPopup(Utils.Popups.driversLisenceAchievedPopup);

        Popup.BtnDelegate tmp = () =>
        {
            ShowDriversLisencePopup();
            popup.Hide();
        };

        Popup.BtnDelegate tmp2 = () =>
        {
        };

        popup.Init(LocalizationManager.Instance.GetString("congrats"), LocalizationManager.Instance.GetString("youve_now_earned_your_lisence"), string.Empty, string.Empty, string.Empty, null, default(Vector2), tmp, tmp2);
        menuHandler.ShowPopup(popup);
    }

    void ShowDriversLisencePopup() {
        
        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
        Popup popup = menuHandler.GetPopup(Utils.Popups.driversLisencePopup);

        Popup.BtnDelegate tmp = () =>
        {
        }; 

        Popup.BtnDelegate tmp2 = () =>
        {
        };
        
        popup.Init(LocalizationManager.Instance.GetString("drive_ahead_racing_lisence"), string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), tmp, tmp2);
        
        menuHandler.ShowPopup(popup, false, true);
    }

    public override void TransitionToPreviousScreen() {
        // show the quit game popup
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.QuitGamePopup);

        Popup.BtnDelegate tmp = () =>
        {
            popup.Hide();
        };

        Popup.BtnDelegate tmp2 = () =>
        {
            Application.Quit();
        };

        popup.Init(_lman.GetString("prompt_exit"), _lman.GetString("exit_description"), string.Empty, string.Empty, string.Empty, null, default(Vector2), tmp, tmp2);


        Sprite upSprite = AssetManager.Instance.GetSprite("button_quit_up");
        Sprite downSprite = AssetManager.Instance.GetSprite("button_quit_down");

       popup.SetButtonImage(popup.button2Obj, upSprite, downSprite);
        MenuHandlerScript.ShowPopup(popup);
    }

    public void OnClickMultiplayer() {
        _gman.selectedGameMode = Utils.GameMode.Multiplayer;
        MatchSettings.Instance.p1AIOn = false;
        MatchSettings.Instance.p2AIOn = false;

        TransitionToNextScreen(Utils.Menus.CarSelection);
    }

    public void OnClickModeSelection() {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection);
        if (TutorialSteps.CurrentStep != null)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    public void OnClickInventory() {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Inventory);
    }

    public void OnClickSpecialTimeAttackMenu() {

        if (!GameManager.Instance.HasInternetConnection() || !RemoteSettingsManager.Instance.RemoteSettingsLoaded)
        {
            return;
        }

        int prize = RemoteSettingsManager.Instance.SpecialTimeAttack.NextItemReward;
        if (prize == 0) // called when not ready (too early or too late) - do nothing until unlocked
            return;

        // special time attack still unavailable
        if (GameManager.Instance.GetRawServerTime() < PlayerDataManager.Instance.PlayerData.SpecialTimeAttackInfo.startTime)
        {
            if (prize > 0)
            {
                var carInfo = ResourceManagerMono.Instance.GetCarContentInfo(prize);
                Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.wheelsOnWednesdayNextWeekPrize);
                popup.Init(
                    string.Empty,
                    string.Empty,
                    carInfo.NameKey,
                    string.Empty,
                    string.Empty,
                    carInfo.Thumb,
                    default(Vector2),
                    () =>
                    {
                        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Inventory);
                        popup.Hide();
                    },
                    () =>
                    {
                        popup.Hide();
                    }
                );
                MenuHandlerScript.ShowPopup(popup);
            }
        }
        // special time attack ended
        else if (GameManager.Instance.GetRawServerTime() > PlayerDataManager.Instance.PlayerData.SpecialTimeAttackInfo.endTime)
        {
            return;
        }
        // special time attack available
        else
        {
            MenuHandlerScript.timeAttackMenuObj.GetComponent<TimeAttackMenu>().SetTimeAttackType(Utils.TimeAttackEvent.Special);
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.WheelsOnWednesday);
        }
    }

    public void OnClickDailyChallenge() {

        if (GameManager.Instance.PlayerLevel < 1 || GameManager.Instance.CurrentDailyChallenge == null)
            return;

            Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.DailyChallengePopup);
            popup2.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), null, null);
            MenuHandlerScript.ShowPopup(popup2);

        if (!PlayerDataManager.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    private bool InitNewContentPopUp() {

        DateTime date = GameManager.Instance.today;
        DateTime eventFirstDayDate = new DateTime(2018, 1, 17);

        DateTime event1stDayDate = new DateTime(2017,12, 1);

        if (date < event1stDayDate || date > eventFirstDayDate) {
            return false;
        }

        if (PlayerDataManager.Instance.PlayerData.seenGuideItems.Contains("winter_2017_new_content") ||
            PlayerDataManager.Instance.FirstRun || ((MonoBehaviour)DADialogManager.Instance).transform.childCount > 2) {
            return false;
        }

        List<Sprite> sprites = new List<Sprite>();
        List<string> localizationKeys = new List<string>();
        List<Vector2> scales = new List<Vector2>();

        List<int> carIDList = new List<int>() { 138, 139, 140, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187, 188, 41, 81, 82, 83, 84, 86, 89, 90, 91, 92, 93, 94 };
        List<int> helmetIDList = new List<int>() { 116, 117, 118, 119, 155, 156, 157, 158, 159, 160, 161, 162, 163, 23, 58, 59, 60, 61, 62, 65, 66, 67, 68, 69, 70 };
        List<int> arenaIDList = new List<int>() { 112, 154, 155, 156, 157, 158, 159, 160, 61, 62, 63, 64, 65, 66, 67, 68 };

        foreach (int currentId in carIDList)
        {
            var currentCarContent = ResourceManagerMono.Instance.GetCarContentInfo(currentId);
            sprites.Add(currentCarContent.Thumb);
            localizationKeys.Add(currentCarContent.LocalizationKey);
            scales.Add(new Vector2(2f, 2f));
        }

        foreach (int currentId in helmetIDList)
        {
            var currentHelmetContent = ResourceManagerMono.Instance.GetHelmetContentInfo(currentId);
            sprites.Add(currentHelmetContent.Thumb);
            localizationKeys.Add(currentHelmetContent.LocalizationKey);
            scales.Add(new Vector2(2.5f, 2.5f));
        }

        foreach (int currentId in arenaIDList)
        {
            var currentArenaContent = ResourceManagerMono.Instance.GetArenaContentInfo(currentId);
            sprites.Add(currentArenaContent.Thumb);
            localizationKeys.Add(currentArenaContent.LocalizationKey);
            scales.Add(new Vector2(2.5f, 2.5f));
        }

        GameObject NewContent = GameObject.Instantiate(newContentDialog.gameObject);
        InfoScrollDialog newContentDialogInfo = NewContent.GetComponent<InfoScrollDialog>();
        string eventStarted = LocalizationManager.Instance.GetFormattedString("x_event_begins", "winter");
        string[] emptyBody2Content = new string[scales.Count];
        newContentDialogInfo.SetUp(sprites.ToArray(), localizationKeys.ToArray(), scales.ToArray(), emptyBody2Content, eventStarted, true, true, null);
        NewContent.transform.SetParent(DADialogManager.Instance.transform, false);
        NewContent.transform.localScale = new Vector3(1f, 1f, 1f);
        DADialogManager.Instance.QueueDialogue(newContentDialogInfo);

        PlayerDataManager.Instance.PlayerData.seenGuideItems.Add("winter_2017_new_content");
        PlayerDataManager.Instance.SaveGame();
        
        return true;
    }

    private void TryToShowRaidBossEventInfo()
    {
        if (GameManager.Instance.PlayerLevel < 2) {
            return; // not to show item conclusion popup of seasonal event at tutorial or lvl 1
        }

        DateTime date = (Debug.isDebugBuild ? GameManager.Instance.today : GameManager.Instance.GetServerOrDeviceTime());
        bool isNowSeasonalEvent = RemoteSettingsManager.Instance.RemoteSettingsLoaded && date >= RemoteSettingsManager.Instance.RaidBossStartDate && date < RemoteSettingsManager.Instance.RaidBossEndDate;

        if (!isNowSeasonalEvent)
            return; // not the time of seasonal event, do not show.

        string seasonal = "starChampionEventInfoPopup"; // seasonal event
        if (!PlayerDataManager.Instance.PlayerData.seenGuideItems.Contains(seasonal))
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossEventInfoPopup);

            Popup.BtnDelegate tmp = () =>
            {
                MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection);
                popup.Hide();
            };
            popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), tmp);
            MenuHandlerScript.ShowPopup(popup);
           
            PlayerDataManager.Instance.PlayerData.seenGuideItems.Add(seasonal);
        }
    }

    public void IAPOnClick() {
        GameManager.Instance.CurrentIapTarget = "special";
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    public void OnClickOnline() {
    }

    public void OnClickEveryplay() {
        Debug.Log("Everyplay selected", null);
    }

    public void OnClickFacebook() {
        Debug.Log("Facebook selected", null);
        #if UNITY_ANDROID
        if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana") != false) {
            Application.OpenURL("fb://page/000000000000000");
        }
        else {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage");
        }
        #elif UNITY_IOS
        if (CanOpenFbURL())
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage");
        }
#endif
    }

    public void OnClickMoreGames() {
        Debug.Log("More Games selected", null);
        Application.OpenURL("market://search?q=pub:Pribevik+Ltd.");
    }

    public void OnClickAchievements() {
        
        if (Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        } else {
            GameManager.Instance.AchievementManager.Initialize();
			Social.localUser.Authenticate(success =>
			{
				if (success)
				{
					Social.ShowAchievementsUI();
					PlayerPrefs.SetInt("LogInEnabled", 0);
				}
				else {

					PlayerPrefs.SetInt("LogInEnabled", 1);

					Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);

					Popup.BtnDelegate onCancelBtn = () =>
					{
						popup.Hide();
					};

					string title = LocalizationManager.Instance.GetString("sorry");
					string body = LocalizationManager.Instance.GetString("couldnt_log_into_googleplay_for_achievements");

					popup.Init(title, body, string.Empty, string.Empty, string.Empty, null, default(Vector2), onCancelBtn);
					MenuHandlerScript.ShowPopup(popup);
				}
			});
        }
    }

    public void ShowItemsFromUnderPromo(bool show)
    {

        garageButton.SetActive(show);
        casinoButton.SetActive(show);
        logo.SetActive(show);

        if (_showingObdeliaPlayButton)
        {
            _obdeLiaPlayButton.SetActive(show);
            _smallPlayButtonLeft.SetActive(show);
        }
        else {
            playButton.SetActive(show);
        }
    }
}
