/*
 * Runs the game mode selection screen. On entry it decides whether to show the daily stadium
 * guide, then locks mode buttons below fixed player levels and may offer a once-a-day special time
 * attack popup. Each click handler sets human or AI players in MatchSettings and moves to the next
 * screen, but several can be intercepted first. An update-available popup blocks time attack and
 * raid boss, and a one-time cross promotion popup takes over navigation for classic and superstar
 * modes. The event stadium hands out tickets through a chain of five info popups before the event
 * calendar opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;

public class ModeSelectionMenu : MenuScreenBase
{
    [SerializeField]
    private GameObject missionButton;

    [SerializeField]
    private GameObject kothButton;

    [SerializeField]
    private GameObject dailyTrialButton;

    [SerializeField]
    private GameObject eventButton;

    [SerializeField]
    private GameObject eventStadiumButton;

    [SerializeField]
    private Text missionButtonText;

    [SerializeField]
    private Text kothButtonText;

    [SerializeField]
    private Text dailyTrialButtonText;

    [SerializeField]
    private Text eventButtonText;

    [SerializeField]
    private Text eventStadiumButtonText;

    [SerializeField]
    private GameObject missionButtonDisabled;

    [SerializeField]
    private GameObject kothButtonDisabled;

    [SerializeField]
    private GameObject dailyTrialButtonDisabled;

    [SerializeField]
    private GameObject eventButtonDisabled;

    [SerializeField]
    private GameObject eventStadiumButtonDisabled;

    [SerializeField]
    private GameObject _dailyMissionGuide;

    [SerializeField]
    private GameObject _dailyMissionFirstTimeGuide;

    const bool DISABLE_MISSION_POOL_MENU = false;

    protected override void Awake()
    {
	    base.Awake();
    }

    public override void WillEnterMenu()
    {        		
        // The daily guide shows only when the player level is at least 4, the current server or
        // device date is later than the last superstar stadium visit date, and at least one helmet
        // has been smashed. Removing DailyMissionGuide from the seen items lets the guide show
        // again.
        if(_gman.PlayerLevel >= 4 && _gman.GetServerOrDeviceTime().Date > SingletonBase<PlayerDataManager>.Instance.PlayerData.superstarStadiumLastVisitDate.Date && SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HelmetSmashed > 0)
        {
            _dailyMissionGuide.SetActive(true);
            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Remove("DailyMissionGuide");            
        }
        else
        {
            _dailyMissionGuide.SetActive(false);            
        }

        // The first-time guide takes priority: while it is active, the daily guide is hidden even
        // when the conditions above were met.
        if(_dailyMissionFirstTimeGuide.activeInHierarchy)
        {
            _dailyMissionGuide.SetActive(false);
        }
	}

    public override void DidEnterMenu()
	{
        base.DidEnterMenu();

        // Buttons are relocked on every entry, so a level gained since the last visit takes effect
        // before the popup check.
        LockButtonsBehindPlayerLevel();
        ShowPlayNowObdeliaPopup();
    }

    private void LockButtonsBehindPlayerLevel()
    {
		// Thresholds: missions need level 2, King of the Hill 3, daily trial 4. In each locked
		// label the number shown is one above the value compared, so at level 1 the mission button
		// shows 3. At level 3 the mission and King of the Hill buttons are open, while the daily
		// trial stays locked and shows 5.
		int playerLevel = _gman.PlayerLevel;

		if (playerLevel < 2)  //disable for level < 2
		{
			missionButton.GetComponent<SoundButton>().interactable = false;
            missionButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", new string[]{ 3.ToString()});
		}
        else
        {
            missionButton.GetComponent<SoundButton>().interactable = true;
            missionButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("mission_stadiums");
        }

        if (playerLevel < 4)  //disable for level < 4
        {
            dailyTrialButton.GetComponent<SoundButton>().interactable = false;
            dailyTrialButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", new string[] { 5.ToString() });
        }
        else
        {
            dailyTrialButton.GetComponent<SoundButton>().interactable = true;
            dailyTrialButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("superstar_stadium");
        }

        if (playerLevel < 3)  //disable for level < 3
        {
            kothButton.GetComponent<SoundButton>().interactable = false;
            kothButtonText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", new string[] { 4.ToString() });
        }
        else
        {
            kothButton.GetComponent<SoundButton>().interactable = true;
            kothButtonText.text = SingletonBase<LocalizationManager>.Instance.GetString("king_of_the_hill");
        }

		// The disabled overlays are optional and null-checked, and they follow the same thresholds
		// as the buttons above.
		if (missionButtonDisabled != null) {
			missionButtonDisabled.SetActive(playerLevel < 2);
		}
		if (kothButtonDisabled != null) {
			kothButtonDisabled.SetActive(playerLevel < 3);
		}
		if (dailyTrialButtonDisabled != null) {
			dailyTrialButtonDisabled.SetActive(playerLevel < 4);
		}
    }

    public void OnClickClassic1P()
    {
        MatchSettings matchSettings = SingletonBase<MatchSettings>.Instance;
        // Classic mode with player 1 human and player 2 controlled by AI.
        matchSettings.p1AIOn = false;
        matchSettings.p2AIOn = true;
        _gman.selectedGameMode = Utils.GameMode.Classic;

        //Check if we need to show the popup
        bool init = InitDASportsCrossPromo(Utils.Menus.CarSelection);
        // When the cross promotion popup was shown, its buttons handle the move to car selection,
        // so the screen only changes here when no popup appeared.
        if (!init)
        {
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.CarSelection);
        }

        // The tutorial is advanced whether or not the popup intercepted the move.
        if (TutorialSteps.CurrentStep != null) {
            TutorialSteps.CurrentStep.NextPhase();
        }
    }

    public void OnClickClassic2P()
    {
        MatchSettings matchSettings = SingletonBase<MatchSettings>.Instance;
        // Both players are human, and the next screen is the two-player mode menu.
        matchSettings.p1AIOn = false;
        matchSettings.p2AIOn = false;
        _gman.selectedGameMode = Utils.GameMode.Classic;

        bool init =  InitDASportsCrossPromo(Utils.Menus.ModeSelection2P);
        if (!init)
        {
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection2P);
        }

        // Using this button marks the two-player guide as seen.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("Wifi2PGuide");
    }

    public void OnClickEventStadium()
    {
		MatchSettings matchSettings = SingletonBase<MatchSettings>.Instance;
		matchSettings.p1AIOn = false;
		matchSettings.p2AIOn = true;

        // Initial tickets are due once their available time lies before the current server or
        // device time.
        if (SingletonBase<PlayerDataManager>.Instance.GetEventInitialTicketsAvailableTime() < SingletonBase<GameManager>.Instance.GetServerOrDeviceTime()) {
            // The amount comes from remote settings. The available time is moved forward and the
            // game is saved before any popup appears, so the grant is recorded even if the popups
            // are closed early.
            int EventCalendarInitialTickets = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarInitialTickets;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(EventCalendarInitialTickets, Utils.EventCurrencySinkOrSource.InitialCalendarCurrency);
            SingletonBase<PlayerDataManager>.Instance.MoveInitialTicketAvailableTimeToNextMonth();
            SingletonBase<PlayerDataManager>.Instance.SaveGame();

            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup1);
            Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup2);
            Popup popup3 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup3);
            Popup popup4 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup4);
            Popup popup5 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup5);

            // Each button hides its own popup and shows the next one, chaining popups one to five
            // in order.
            Popup.BtnDelegate BtnDelegate1 = delegate() {
                popup.Hide();
                MenuHandlerScript.ShowPopup(popup2);
            };

            Popup.BtnDelegate BtnDelegate2 = delegate() {
                popup2.Hide();
                MenuHandlerScript.ShowPopup(popup3);
            };

            Popup.BtnDelegate BtnDelegate3 = delegate() {
                popup3.Hide();
                MenuHandlerScript.ShowPopup(popup4);
            };

            Popup.BtnDelegate BtnDelegate4 = delegate() {
                popup4.Hide();
                MenuHandlerScript.ShowPopup(popup5);
            };

            // The last popup has two exits: its first button opens the event calendar, its second
            // sets the IAP target to "special" and opens the shop.
            Popup.BtnDelegate BtnDelegate5 = delegate() {
                MenuHandlerScript.TransitionToNextScreen(Utils.Menus.EventCalendar);
                popup5.Hide();
            };

            Popup.BtnDelegate BtnDelegateIAP = delegate() {
                _gman.CurrentIapTarget = "special";
                MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
                popup5.Hide();
            };

            // All five popups are wired before the first is shown, so each step of the chain
            // reaches an initialised popup.
            popup.Init("", "", "", "", "", null, default(Vector2), BtnDelegate1);
            popup2.Init("", "", "", "", "", null, default(Vector2), BtnDelegate2);
            popup3.Init("", "", "", "", "", null, default(Vector2), BtnDelegate3);
            popup4.Init("", "", "", "", "", null, default(Vector2), BtnDelegate4);
            popup5.Init("", "", "", "", "", null, default(Vector2), BtnDelegate5, BtnDelegateIAP);
            
            MenuHandlerScript.ShowPopup(popup);
        } else {
            // When no tickets are due, the calendar opens directly with no popups.
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.EventCalendar);
        }
    }

    // Returns true if there is an update available, false if not
    private bool CheckUpdateAvailable()
    {
        // The popup shows the current bundle version, an arrow to the store version and a
        // localized message. Cancel only hides it; OK opens the store page and leaves the popup
        // shown.
        if (_gman.daStoreInfo.updateAvailable)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);

            Popup.BtnDelegate cancel = delegate () {
                popup.Hide();
            };

            Popup.BtnDelegate ok = delegate () {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game&hl=en");
            };

            string body = GameManager.CurrentBundleVersionWithoutBuildNumber() + " → " + _gman.daStoreInfo.currentStoreVersion + "\n \n" + SingletonBase<LocalizationManager>.Instance.GetString("download_the_latest_update_for_content");
            string updateAvailString = SingletonBase<LocalizationManager>.Instance.GetString("update_available");

            popup.Init(updateAvailString, body, "", "", "", null, default(Vector2), cancel, ok);
            MenuHandlerScript.ShowPopup(popup);

            // Returning true lets callers abort their own navigation, so the mode stays closed
            // while an update is pending.
            return true;
        }
        return false;
    }

    public void OnClickTimeAttackMenu()
    {
        if (CheckUpdateAvailable())
        {
            return;
        }
        // The type is set on the time attack menu before switching to it; the special handler sets
        // Special instead.
        MenuHandlerScript.timeAttackMenuObj.GetComponent<TimeAttackMenu>().SetTimeAttackType(Utils.TimeAttackEvent.Default);
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.TimeAttack);
    }

    public void OnClickSpecialTimeAttackMenu()
    {
        if (CheckUpdateAvailable())
        {
            return;
        }

        // Read before the time check so the preview can show the next reward.
        int itemReward = SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.NextItemReward;
        //if now is before the current week I will show the 'sneak peek'
        if (_gman.GetRawServerTime() < SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo.startTime)
        {
            // Before the event starts, the menu never opens. With a reward id above 0, a popup
            // previews that car, with a first button that goes to the inventory and a second that
            // only closes; with 0 nothing is shown.
            if (itemReward > 0) //Check to not show empty rewards
            {
                CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(itemReward);
                Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.wheelsOnWednesdayNextWeekPrize);
                popup.Init("", "", carContentInfo.NameKey, "", "", carContentInfo.Thumb,default(Vector2),
                  delegate ()
                  {
                      MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Inventory);
                      popup.Hide();
                  },
                  delegate ()
                  {
                      popup.Hide();
                  });
                MenuHandlerScript.ShowPopup(popup);
            }
            return;
        }

        // From the start time on, the time attack menu is switched to the Special type before the
        // screen change.
        MenuHandlerScript.timeAttackMenuObj.GetComponent<TimeAttackMenu>().SetTimeAttackType(Utils.TimeAttackEvent.Special);
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.WheelsOnWednesday);
    }


    public void OnClickSuperstarStadium()
    {
        MatchSettings matchSettings = SingletonBase<MatchSettings>.Instance;
        matchSettings.p1AIOn = false;
        matchSettings.p2AIOn = true;
        // Goes straight to the superstar stadium unless the cross promotion popup takes over.
        if (!InitDASportsCrossPromo(Utils.Menus.SuperstarStadium))
        {
            MenuHandlerScript.TransitionToNextScreen(Utils.Menus.SuperstarStadium);
        }
    }

    private bool InitDASportsCrossPromo(Utils.Menus nextMenu)
    {
        // Shown at most once: the campaign must be active, the player must not have seen it, and
        // this must not be the first run.
        if (_gman.ShouldShowCampaign("SportsPopup") && !SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains("da_sports_cross_promo") && !SingletonBase<PlayerDataManager>.Instance.FirstRun)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.DaSportsCrossPromo);
            // Marked seen and saved before the popup appears, so closing the app while it is open
            // does not bring it back.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("da_sports_cross_promo");
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
            // Both buttons hide the popup and continue to nextMenu; this one also logs an
            // analytics event marked as coming from the popup and opens the store page.
            Popup.BtnDelegate btnGo = delegate() { //yes
                List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
                    new KeyValuePair<string, object>("From", "Popup")
                };
                AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", parameters);

                Application.OpenURL("https://itunes.apple.com/us/app/example-sports/id0000000000?mt=8");

                popup.Hide();
                MenuHandlerScript.TransitionToNextScreen(nextMenu);
            };

            Popup.BtnDelegate btnEnd = delegate() { //no
                popup.Hide();
                MenuHandlerScript.TransitionToNextScreen(nextMenu);
            };

            popup.Init("", SingletonBase<LocalizationManager>.Instance.GetString("soccer_matches_are_kicking_off"), "", "", "", null, default(Vector2), btnGo, btnEnd);
            MenuHandlerScript.ShowPopup(popup, true);
            // True tells the caller that the popup now owns the transition, so the caller must not
            // move on by itself.
            return true;
        }

        return false;
    }

    private void ShowPlayNowObdeliaPopup()
    {
        // Needs a finished tutorial, event info, and today strictly between the event's start and
        // end times.
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
        {
            return;
        }
        
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo == null)
        {
            return;
        }

        bool isEvent = (_gman.today > SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo.startTime && _gman.today < SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo.endTime);
        
        if (!isEvent)
        {
            return;
        }
        
        string key = "modeselection.playobdelia.lastseen";
        DateTime lastSeen;
        // The stored value keeps only the date, so it parses as that day's midnight and the
        // 24-hour gap counts from there. With nothing stored, the date of DateTime.MinValue is
        // used, so a first check passes.
        if (!DateTime.TryParse(PlayerPrefs.GetString(key, DateTime.MinValue.ToLongDateString()), out lastSeen))
        {
            lastSeen = DateTime.MinValue;
        }
        if ((DateTime.Now - lastSeen).TotalHours < 24)
        {
            return;
        }
        
        // The time is stored before the prize check, so even when no popup follows, the next
        // attempt waits another day.
        lastSeen = DateTime.Now;
        PlayerPrefs.SetString("modeselection.playobdelia.lastseen", lastSeen.ToLongDateString());
        PlayerPrefs.Save();

        TimeAttackReward[] rewards = SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special);
        // Takes the last special reward as the prize, so the array must hold at least one entry. A
        // value of 0 means no prize and ends here.
        int lastPrize = rewards[rewards.Length - 1].value;
        if (lastPrize == 0) return; //Check in case we forget to put a prize in the config file
        
        CarContentInfoScriptable prize = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(lastPrize);
        // The popup is built through the MenuHandler on the object named Canvas; if that object
        // has none, nothing is shown.
        GameObject dumbCanvas = GameObject.Find("Canvas");
        if(dumbCanvas.GetComponent<MenuHandler>() != null)
        {
            MenuHandler handler = dumbCanvas.GetComponent<MenuHandler>();
            Popup popup = handler.GetPopup(Utils.Popups.wheelsOnWednesdayPlayNowPopup);
            // Its first button sets the special time attack type and opens that menu; the second
            // only closes.
            popup.Init("", "", prize.NameKey, "", "", prize.Thumb, default(Vector2),
              delegate ()
              {
                  handler.timeAttackMenuObj.GetComponent<TimeAttackMenu>().SetTimeAttackType(Utils.TimeAttackEvent.Special);
                  handler.TransitionToNextScreen(Utils.Menus.WheelsOnWednesday);
                  popup.Hide();
              },
              delegate ()
              {
                  popup.Hide();
              });
            handler.ShowPopup(popup);
        }   

    }

    public void OnClickMission()
    {
        // Marks the mission guide as seen, then moves on through this screen's own
        // TransitionToNextScreen.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add("DinosaurPoolGuide01");
        TransitionToNextScreen(Utils.Menus.MissionMenu);
    }

    public void OnClickKingOfTheHill()
    {
        // King of the Hill is set on both the game manager and the match settings, with player 2
        // as AI.
        _gman.selectedGameMode = Utils.GameMode.Koth;
        SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Koth;         
        SingletonBase<MatchSettings>.Instance.p2AIOn = true;
        TransitionToNextScreen(Utils.Menus.CarSelection);
    }

    public void OnClickSports()
    {
        // Logs the same cross promotion event as the popup, marked as coming from this menu, then
        // opens the store page.
        List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>
        {
            new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
            new KeyValuePair<string, object>("From", "ModeSelectionMenu")
        };
        AnalyticsController.GenericAnalyticsEvent("CrossPromoClickedSports", parameters);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sports");
    }

	public void OnClickRaidBoss() {
        // Same update check as the time attack buttons; a pending update keeps the raid boss
        // screen closed.
        if (CheckUpdateAvailable())     {  return; }
        
        Debug.Log("Raid boss");
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.RaidBoss);
	}
}
