/*
 * Runs the pre-match screen where players pick cars, helmets and an arena, then starts a match.
 * OnEnable lays the screen out by game mode and by the AI flags in MatchSettings. Classic and KOTH
 * get a one-player or two-player layout, while an event mode applies the first matching
 * EventMissionTemplate and stores it in currentTemplate for StartEventGame. Update keeps the start
 * button enabled only while all five scroll views report an unlocked selection, and OnClickPlay
 * checks this again before it builds a tutorial mission or a free match, logs a GameStarted event
 * and loads the Game scene. OnClickPlayEvent charges event currency or opens a ticket-pack popup,
 * whose purchase is tracked by a one-shot IapBought handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Utils;

public class CarSelectionMenu : MenuScreenBase
{	
	public GameObject chooseHelmetButton;
	public Sprite helmetUpImage, helmetDownImage, carUpImage, carDownImage;
	public GameObject enableBlueCarsScrollButton, enableRedCarsScrollButton, enableBlueHelmetsScrollButton, enableRedHelmetsScrollButton, enableArenasScrollButton;
	public GameObject scrollViewCarsBlue, scrollViewCarsRed, scrollViewHelmetsBlue, scrollViewHelmetsRed, scrollViewArenas;
	[SerializeField] private GameObject playButton;
	[SerializeField] private GameObject playButtonEvent;
	/// <summary>
	/// Searched in OnEnable, and the first template whose requiredGameMode matches the selected
	/// mode is used; ClearEventItems undoes the element toggles of every template here.
	/// </summary>
	[SerializeField] private EventMissionTemplate[] eventTemplates;
	/// <summary>
	/// Set only by SetAvailableItems and read by StartEventGame, so it stays null until an event
	/// mode has been entered through OnEnable.
	/// </summary>
	private EventMissionTemplate currentTemplate;
	public GameObject caption;
	public GameObject startGameButton;


	private LocalizationManager lman;
	private bool _resourcesLoaded;

	private int _activeBlueCarID, _activeRedCarID, _activeBlueHelmetID, _activeRedHelmetID, _activeArena;
	/// <summary>
	/// _scrollListActive decides whether the back button cancels a scroll list or leaves the
	/// screen.
	/// </summary>
	private bool _scrollListButtonSelected, _submitButtonDown, _scrollListActive;

	public GameObject carSelectionScrollViewItemPrefab;

    /// <summary>
    /// True while the car lists are showing. SwapCarsToHelmets flips it before it acts, so every
    /// layout that forces the car lists into view must also reset it to true, as SetAvailableItems
    /// and OnEnable do.
    /// </summary>
    private bool showCars = true;

	private int _tutorialDefaultHelmet = 1; //help determine which helmet to focus on when tutorial 3 kicks off when reaching ready to play screen

	protected override void Update()
	{
		base.Update();
		// Polled every frame. The check also includes views that the current layout hides, such as
		// the red car list in a one-player game, so those must still report an unlocked selection
		// for the button to enable.
		if(scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
		{
			startGameButton.GetComponent<SoundButton>().interactable = true;
		}
		else
		{	
			startGameButton.GetComponent<SoundButton>().interactable = false;
		}
	}

	public override void Show()
	{
		base.Show();
		// Refreshes all five lists after base.Show, including lists hidden by the current layout.
		scrollViewArenas.GetComponent<ArenaScrollView>().Refresh();
		scrollViewCarsBlue.GetComponent<CarScrollView>().Refresh();
		scrollViewCarsRed.GetComponent<CarScrollView>().Refresh();
		scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().Refresh();
		scrollViewHelmetsRed.GetComponent<HelmetScrollView>().Refresh();
	}

	/// <summary>
	/// Will disable unused car selection stuff. Will enable car for both players, if needed.
	/// </summary>
	private void SetAvailableItems(EventMissionTemplate current)
	{
		// StartEventGame later reads missionTemplate and allowChoosingHelmets from this template.
		currentTemplate = current;

		// By default both players' car lists show and the helmet lists stay hidden until the
		// helmet toggle is pressed.
		scrollViewCarsBlue.SetActive(true);
		scrollViewHelmetsBlue.SetActive(false);
		scrollViewCarsRed.SetActive(true);
		scrollViewHelmetsRed.SetActive(false);

		if (current.allowChoosingHelmets){
			chooseHelmetButton.SetActive(true);
			// The anchors are copied before reparenting with worldPositionStays false, then the
			// world position is set, so the helmet list lands exactly where the car list sits and
			// SwapCarsToHelmets swaps them in place.
			RectTransform helmets = scrollViewHelmetsBlue.transform as RectTransform;
			RectTransform cars = scrollViewCarsBlue.transform as RectTransform;
			helmets.anchorMin = cars.anchorMin;
			helmets.anchorMax = cars.anchorMax;
			helmets.SetParent(cars.parent, false);
			helmets.position = cars.position;			
		}else{
			chooseHelmetButton.SetActive(false);
		}

		// The arena list is hidden in events, so no arena is picked from it on this path.
		scrollViewArenas.SetActive(false);

		// The template's own lists are applied last, so they override the defaults set above.
		foreach (GameObject toEnable in current.elementsEnabled){
			toEnable.SetActive(true);
		}

		foreach (GameObject toDiable in current.elementsDisabled){
			toDiable.SetActive(false);
		}

		showCars = true;
	}

	/// <summary>
	/// Reverses the toggles of all templates, not only the last one applied: disabled elements are
	/// shown again and enabled ones hidden. The arena list is also shown again, because
	/// SetAvailableItems hides it.
	/// </summary>
	private void ClearEventItems()
	{
		scrollViewArenas.SetActive(true);
		foreach(EventMissionTemplate template in eventTemplates){
			foreach (GameObject toEnable in template.elementsDisabled){
				toEnable.SetActive(true);
			}

			foreach(GameObject toDiable in template.elementsEnabled){
				toDiable.SetActive(false);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		lman = LocalizationManager.Instance;
		GameManager gman = GameManager.Instance;
		// The selected mode is copied on every enable, so a mode change made elsewhere takes
		// effect the next time this screen appears.
		MatchSettings.Instance.gameMode = gman.selectedGameMode;
		// classic mode
		if (gman.selectedGameMode == GameMode.Classic){
			// The arena list is told whether to offer KOTH levels or classic levels.
			scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(false);
			playButton.SetActive(true);
			playButtonEvent.SetActive(false);
			ClearEventItems();
		// KOTH mode
		}else if (gman.selectedGameMode == GameMode.Koth){
			scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(true);
			playButton.SetActive(true);
			playButtonEvent.SetActive(false);
			ClearEventItems();
		//Event mode
		}else{
			// In event modes the first matching template wins, and the return skips both the
			// player-count layout and the hiding of the enable-scroll buttons. When no template
			// matches, execution falls through to the layouts below.
			foreach(EventMissionTemplate template in eventTemplates){
				if (template.requiredGameMode == gman.selectedGameMode){
					playButton.SetActive(false);
					playButtonEvent.SetActive(true);
					SetAvailableItems(template);
					return;
				}
			}		
		}


		// 1 player game
		if (!MatchSettings.Instance.p1AIOn && MatchSettings.Instance.p2AIOn)
		{
			// One-player layout: only the blue lists show, and the blue helmet list moves into the
			// red helmet list's slot, so car and helmet appear side by side and the toggle button
			// is hidden.
			scrollViewCarsBlue.SetActive(true);
			scrollViewHelmetsBlue.SetActive(true);
			scrollViewCarsRed.SetActive(false);
			scrollViewHelmetsRed.SetActive(false);
			chooseHelmetButton.SetActive(false);
			RectTransform scrollHelmets = (scrollViewHelmetsBlue.transform as RectTransform);
			RectTransform redHelmets = (scrollViewHelmetsRed.transform as RectTransform);
			scrollHelmets.anchorMin = redHelmets.anchorMin;
			scrollHelmets.anchorMax = redHelmets.anchorMax;
			scrollHelmets.SetParent(redHelmets.parent, false);
			scrollHelmets.position = redHelmets.position;
            showCars = true;

			// Player two's car becomes a one-element array holding 0, and the helmet and level are
			// zeroed; the analytics code logs 0 ids as "random".
			MatchSettings.Instance.SetP2Cars(new int[1]);
			MatchSettings.Instance.p2Helmet = 0;
			MatchSettings.Instance.level = 0;
			// The blue helmet enable button is moved onto the red car button's spot, using the
			// same anchor, parent and position sequence as the scroll view.
			RectTransform enableBlueHelmetButton = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
			RectTransform redCarPosition = enableRedCarsScrollButton.GetComponent<RectTransform>();
			enableBlueHelmetButton.anchorMin = redCarPosition.anchorMin;
			enableBlueHelmetButton.anchorMax = redCarPosition.anchorMax;
			enableBlueHelmetButton.transform.SetParent(redCarPosition.parent,false);
			enableBlueHelmetButton.position = redCarPosition.position;
			positionEnableScrolllistButtons();

		}

		// 2 player game
		if (!MatchSettings.Instance.p1AIOn && !MatchSettings.Instance.p2AIOn)
		{
			// Two-player layout: both car lists show, and the blue helmet list is stacked over the
			// blue car list so the toggle swaps between them.
			scrollViewCarsBlue.SetActive(true);
			scrollViewHelmetsBlue.SetActive(false);
			scrollViewCarsRed.SetActive(true);
			scrollViewHelmetsRed.SetActive(false);
			chooseHelmetButton.SetActive(true);
					
			RectTransform scrollHelmets = scrollViewHelmetsBlue.transform as RectTransform;
			RectTransform scrollCars = scrollViewCarsBlue.transform as RectTransform;
			scrollHelmets.anchorMin = scrollCars.anchorMin;
			scrollHelmets.anchorMax = scrollCars.anchorMax;
			scrollHelmets.SetParent(scrollCars.parent, false);
			scrollHelmets.position = scrollCars.position;
            showCars = true;
       

			// The blue helmet enable button is stacked on the blue car enable button in the same
			// way.
			RectTransform enableBlueHelmetButton = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
			RectTransform pos = enableBlueCarsScrollButton.GetComponent<RectTransform>();
			enableBlueHelmetButton.anchorMin = pos.anchorMin;
			enableBlueHelmetButton.anchorMax = pos.anchorMax;
			enableBlueHelmetButton.transform.SetParent(pos.parent,false);
			enableBlueHelmetButton.position = pos.position;
			positionEnableScrolllistButtons();
		}


		// Reached only in classic and KOTH, so all five enable buttons end up hidden even after
		// they were repositioned above.
		enableBlueCarsScrollButton.SetActive(false);
		enableRedCarsScrollButton.SetActive(false);
		enableBlueHelmetsScrollButton.SetActive(false);
		enableRedHelmetsScrollButton.SetActive(false);
		enableArenasScrollButton.SetActive(false);


	}

	public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        // when entering tutorial 3 this car selection screen will show. Set any tutorial specific settings here
        if (TutorialSteps.CurrentStep as PlayClassicMatch != null)
        {
            // The list is built first if needed, so that the subscription below has items to
            // report.
            CarScrollView carList = scrollViewCarsBlue.GetComponent<CarScrollView>();
            if (!carList.carListCreated)
            {
                carList.CreateList();
            }
            // Removed in CarScrollviewItemSelected after the first pick, so the tutorial advances
            // only once.
            carList.OnItemSelected += CarScrollviewItemSelected;

            HelmetScrollView helmetList = scrollViewHelmetsBlue.GetComponent<HelmetScrollView>();
            // The helmet and arena lists are locked during this tutorial step. The helmet list is
            // also jumped to _tutorialDefaultHelmet, leaving only the blue car list usable.
            helmetList.touchEnabled = false;
            helmetList.inputControlEnabled = false;
            helmetList.CancelAllTouches();
            helmetList.GoToHelmet(_tutorialDefaultHelmet);

            ScrollViewBehavior arenaList = scrollViewArenas.GetComponent<ScrollViewBehavior>();
            arenaList.touchEnabled = false;
            arenaList.inputControlEnabled = false;
            arenaList.CancelAllTouches();

        }
    }

	public void CarScrollviewItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem csvi = item.GetComponent<CarSelectionScrollViewItem>();

        // we've selected a car, we dont need to listen anymore
        scrollViewCarsBlue.GetComponent<CarScrollView>().OnItemSelected -= CarScrollviewItemSelected;


        // advance tutorial
        TutorialSteps.CurrentStep.NextPhase();
    }

	protected override void OnAppleTVBackButtonClick()
	{
		// When a list is active, focus returns to firstSelectedButton and every list is locked;
		// otherwise the screen transitions back.
		if (_scrollListActive) // cancel current scroll list
		{
			EventSystem.current.SetSelectedGameObject(firstSelectedButton);
			disableAllScrollLists();
		}
		else // move to the former screen
		{
			TransitionToPreviousScreen();
		}
	}

	public void setArenaScrollActive()
	{
	}

	public void setBlueCarsScrollActive()
	{
	}

	public void setBlueHelmetsScrollActive()
	{
	}

	public void setRedCarsScrollActive()
	{
	}

	public void setRedHelmetsScrollActive()
	{
	}

	public void positionEnableScrolllistButtons()
	{
		GameManager gman = GameManager.Instance;
		Vector2 position = new Vector2(-0.5f, -4.5f);
	}
	public void disableAllScrollLists()
	{
		// Each of the five lists gets the same treatment: touch and input disabled,
		// allowTouchFromAnywhere set true, and pending touches cancelled.
		ScrollViewBehavior c = scrollViewCarsBlue.GetComponent(typeof(ScrollViewBehavior)) as ScrollViewBehavior;
		c.touchEnabled = false;
		c.inputControlEnabled = false;
		c.allowTouchFromAnywhere = true;
		c.CancelAllTouches();
		
		ScrollViewBehavior cr = scrollViewCarsRed.GetComponent(typeof(ScrollViewBehavior)) as ScrollViewBehavior;
		cr.touchEnabled = false;
		cr.inputControlEnabled = false;
		cr.allowTouchFromAnywhere = true;
		cr.CancelAllTouches();
		
		ScrollViewBehavior h = scrollViewHelmetsBlue.GetComponent(typeof(ScrollViewBehavior)) as ScrollViewBehavior;
		h.touchEnabled = false;
		h.inputControlEnabled = false;
		h.allowTouchFromAnywhere = true;
		h.CancelAllTouches();

		ScrollViewBehavior hr = scrollViewHelmetsRed.GetComponent(typeof(ScrollViewBehavior)) as ScrollViewBehavior;
		hr.touchEnabled = false;
		hr.inputControlEnabled = false;
		hr.allowTouchFromAnywhere = true;
		hr.CancelAllTouches();

		ScrollViewBehavior a = scrollViewArenas.GetComponent(typeof(ScrollViewBehavior)) as ScrollViewBehavior;
		a.touchEnabled = false;
		a.inputControlEnabled = false;
		a.allowTouchFromAnywhere = true;
		a.CancelAllTouches();
	}

	public void OnClickPlayEvent()
	{
		
		// The price comes from remote settings, and the match starts only when the balance covers
		// it. For example, with price 3 and balance 5 the balance drops to 2 and the game starts;
		// with a balance of 2 the popup shows and nothing is charged.
		int price = RemoteSettingsManager.Instance.EventCalendarMultiplayerMatchPrize;
		if (PlayerDataManager.Instance.PlayerData.eventCurrency >= price){
			// The currency is deducted before StartEventGame runs, as an EventPlay sink with an
			// empty detail string.
			PlayerDataManager.Instance.PlayerData.AddEventCurrency(-price, Utils.EventCurrencySinkOrSource.EventPlay, string.Empty);
			StartEventGame();
		}else{
			
			ShowBuyTicketsPopup();
		}


	}

	private void StartEventGame(){

		// MatchSettings is always set to Classic here, whatever the event mode; the event's rules
		// come from the mission built below.
		MatchSettings.Instance.gameMode = GameMode.Classic;
		MatchSettings.Instance.useMultipleCars = false;

		AudioManager.Instance.ChangeMusic(AudioManager.Instance.basicMusicFile);

		MatchSettings.Instance.useMultipleCars = false;

		// A fresh RuntimeMission is built from the stored template each time, so the pool
		// overrides below affect only this match.
		MissionManager.Instance.SetUp(new RuntimeMission(currentTemplate.missionTemplate), new System.DateTime());
		// Each player's car pool is pinned to the car they chose.
		MissionManager.Instance.Mission.CarPoolP1 = new CarID[] {(CarID)MatchSettings.Instance.P1Car};
        MissionManager.Instance.Mission.CarPoolP2 = new CarID[] { (CarID)MatchSettings.Instance.P2Car };
		// Helmet pools are overridden only when the template allows helmet choice; otherwise they
		// stay as the RuntimeMission built them.
		if (currentTemplate.allowChoosingHelmets){
			MissionManager.Instance.Mission.HelmetPoolP1 = new HelmetID[] {(HelmetID)MatchSettings.Instance.p1Helmet};
			MissionManager.Instance.Mission.HelmetPoolP2 = new HelmetID[] {(HelmetID)MatchSettings.Instance.p2Helmet};
		}

		// Both AI flags are cleared, so an event match always has two human players.
		MatchSettings.Instance.p1AIOn = false;
		MatchSettings.Instance.p2AIOn = false;
		MatchSettings.Instance.demoMode = false;

		// Event matches are logged as "2P Classic". Car, arena and helmet ids of 0 are logged as
		// "random", and other ids by their enum names.
		string mode = "2P Classic"; 
		List<KeyValuePair<string, object>> ParameterList = new List<KeyValuePair<string, object>> ()
		{
			new KeyValuePair<string, object>("game_id",         GameManager.Instance.GenerateMatchID ()),
			new KeyValuePair<string, object>("game_mode",       mode.ToString()),
			new KeyValuePair<string, object>("game_start_cause","Menu"),
			new KeyValuePair<string, object>("last_game_mode",  GameManager.Instance.lastGameMode.ToString()),

			new KeyValuePair<string, object>("vehicle_selection", MatchSettings.Instance.P1Car == 0 ?  "random" : ((CarID)MatchSettings.Instance.P1Car).ToString()),
			new KeyValuePair<string, object>("arena_selection",   MatchSettings.Instance.level == 0 ? "random" : ((LevelID)MatchSettings.Instance.level).ToString()),
			new KeyValuePair<string, object>("helmet_selection",  MatchSettings.Instance.p1Helmet == 0 ? "random" : ((HelmetID)MatchSettings.Instance.p1Helmet).ToString()),
		};
		
		AnalyticsController.GenericAnalyticsEvent ("GameStarted", ParameterList);


		MatchSettings.Instance.demoMode = false;
		// The scene load is requested before activeScene is updated; the screen sets both on every
		// path that starts a match.
		SceneManager.LoadScene("Game");
		GameManager.Instance.activeScene = Utils.Scenes.Main;
	}

	void ShowBuyTicketsPopup()
	{
		// The popup is fetched from the MenuHandler in this screen's parents, so the screen must
		// sit under one.
		MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
		LocalizationManager lman = LocalizationManager.Instance;
		Popup popup = menuHandler.GetPopup(Utils.Popups.EventCurrencyIapPopup);
		
		string eventCurrencyPackSKU = "sku_event_currency_pack";
		
		// The buy delegate subscribes to IapBought before it calls BuyItem, so
		// HandleEventCurrencyIapAnalytics is in place when the purchase result is reported.
		Popup.BtnDelegate buyEventCurrencyCompanion = delegate {
			
			AnalyticsController.IapBought -= 
				new AnalyticsController.IapBoughtEventHandler (HandleEventCurrencyIapAnalytics);
			AnalyticsController.IapBought += 
				new AnalyticsController.IapBoughtEventHandler (HandleEventCurrencyIapAnalytics);

			IAPManager.PurchaseEventActive = true;
			GameManager.Instance.IAPManager.BuyItem (eventCurrencyPackSKU);
			popup.Hide();
        };


		Popup.BtnDelegate noBonusesBonuses = delegate {
			popup.Hide();
        };

		// The title is ":" followed by the pack's event currency amount, and the price text comes
		// from IAPManager for the same SKU.
		popup.Init (":"+GameManager.Instance.IAPManager.GetIAPContentInfo(eventCurrencyPackSKU).EventCurrencyAmount, 
		            lman.GetString("get_more_tickets"), 
		            GameManager.Instance.IAPManager.GetPriceAndCurrency(eventCurrencyPackSKU),
			        string.Empty,
			        string.Empty,
		            null, 
		            new Vector2 (-5, -5), 
		            buyEventCurrencyCompanion,
			        noBonusesBonuses);
		
		// A "shown" event is logged here, and the matching "converted" event is logged in the
		// IapBought handler.
		AnalyticsController.GenericAnalyticsEvent ("PopupEventCurrencyShown");
		menuHandler.ShowPopup (popup);
	}

	private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount){
		
		// A new delegate instance still removes the earlier subscription, because C# delegate
		// removal compares the target and method. This makes the handler one-shot for each popup
		// purchase.
		AnalyticsController.IapBought -= 
			new AnalyticsController.IapBoughtEventHandler (HandleEventCurrencyIapAnalytics);
		
		string eventCurrencyPackSKU = "sku_event_currency_pack";
		
		// Any IapBought event triggers the unsubscribe above, but conversion is logged only when
		// the SKU is the event currency pack.
		if (sku.Equals(eventCurrencyPackSKU)){
			AnalyticsController.GenericAnalyticsEvent ("PopupEventCurrencyConverted");
		}
		
	}
	public void OnClickPlay()
	{
		// This repeats Update's five-view check. Player one's car and the level must then be 0 or
		// listed as open, while player two's picks are not checked against the open lists here.
		// Failing any check ends at the Debug.Log below.
		if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
		{
			if (MatchSettings.Instance.P1Car == 0 || PlayerDataManager.Instance.PlayerData.openCarIds.Contains(MatchSettings.Instance.P1Car))
			{
				if (MatchSettings.Instance.level == 0 || PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(MatchSettings.Instance.level))
				{
					MatchSettings.Instance.gameMode = GameManager.Instance.selectedGameMode;

					// Solo classic games with fewer than five recorded 1P score games start a
					// tutorial mission instead. A count of 0 keeps mission 984, counts 1 to 4
					// select 985 to 988, and for example a count of 3 loads 987 while a count of 5
					// goes to the free-play branch.
					int gamePlayCount = PlayerDataManager.Instance.PlayerData.statistics.GamesPlayed1PScore;
					if (gamePlayCount < 5 && MatchSettings.Instance.p2AIOn && MatchSettings.Instance.gameMode == GameMode.Classic)
					{

						RuntimeMission runtime = MissionManager.Instance.GetMission(984);
						if (gamePlayCount == 1)
						{
							runtime = MissionManager.Instance.GetMission(985);
						}
						else if (gamePlayCount == 2)
						{
							runtime = MissionManager.Instance.GetMission(986);
						}
						else if (gamePlayCount == 3)
						{
							runtime = MissionManager.Instance.GetMission(987);
						}
						else if (gamePlayCount == 4)
						{
							runtime = MissionManager.Instance.GetMission(988);
						}
						MatchSettings.Instance.useMultipleCars = false;
						// Player one's car and helmet pools are pinned to their picks.
						runtime.CarPoolP1 = new CarID[] { (CarID)MatchSettings.Instance.P1Car };
						runtime.HelmetPoolP1 = new HelmetID[] { (HelmetID)MatchSettings.Instance.p1Helmet };
						// The level is taken from the arena list's current item rather than the
						// earlier MatchSettings.level check, and the level pool is pinned only
						// when that id is non-zero.
						int idx = scrollViewArenas.GetComponent<ArenaScrollView>().CurrentItem;
						GameObject item = scrollViewArenas.GetComponent<ArenaScrollView>().ObjectAtIndex(idx, true);
						MatchSettings.Instance.level = item.GetComponent<CarSelectionScrollViewItem>().objectId;
						if (MatchSettings.Instance.level != 0)
							runtime.LevelPool = new LevelID[] { (LevelID)MatchSettings.Instance.level };

						MissionManager.Instance.SetUp(runtime, new DateTime ());

						// The mission type is set after SetUp and before the scene loads, so the
						// game sees this match as a tutorial.
						GameManager.Instance.currentMissionType = MissionType.Tutorial;

						MatchSettings.Instance.p1AIOn = false;
						MatchSettings.Instance.p2AIOn = true;
						MatchSettings.Instance.demoMode = false;

						// The goal target logged is the first description replace string, or "-"
						// when there are none.
						List<KeyValuePair<string, object>> ParameterList = new List<KeyValuePair<string, object>> ()
						{
							new KeyValuePair<string, object>("game_id",         GameManager.Instance.GenerateMatchID ()),
							new KeyValuePair<string, object>("game_mode",       "Tutorial mission"),
							new KeyValuePair<string, object>("game_start_cause","Menu"),
							new KeyValuePair<string, object>("last_game_mode",  GameManager.Instance.lastGameMode.ToString()),
							new KeyValuePair<string, object>("mission_name", runtime.MissionName),
							new KeyValuePair<string, object>("mission_goal_type", runtime.MissionDescrption),
							new KeyValuePair<string, object>("mission_goal_target", runtime.MissionDescriptionReplaceStrings != null && runtime.MissionDescriptionReplaceStrings.Length > 0 ? runtime.MissionDescriptionReplaceStrings[0]: "-"),
						};
						
						AnalyticsController.GenericAnalyticsEvent ("GameStarted", ParameterList);
						

						SceneManager.LoadScene("Game");
						GameManager.Instance.activeScene = Utils.Scenes.Main;
					}
					else
					{

						// Free play clears any mission, resets both football scores and reads the
						// level from the arena list as the tutorial branch does.
						MatchSettings.Instance.gameMode = GameManager.Instance.selectedGameMode;

						MatchSettings.Instance.useMultipleCars = false;
						_gman.footballScore1 = 0;
						_gman.footballScore2 = 0;
						MissionManager.Instance.SetNoMission();

						int idx = scrollViewArenas.GetComponent<ArenaScrollView>().CurrentItem;
						GameObject item = scrollViewArenas.GetComponent<ArenaScrollView>().ObjectAtIndex(idx, true);
						MatchSettings.Instance.level = item.GetComponent<CarSelectionScrollViewItem>().objectId;
						
						int p1CarId = MatchSettings.Instance.P1Car;
						int p2CarId = MatchSettings.Instance.P2Car;
						int levelId = MatchSettings.Instance.level;
						
						string mode = ""; 
						// The label is "1P KOTH" or "1P Classic" when player two is AI, and "2P
						// Classic" for any human-versus-human match, including KOTH. Other modes
						// with AI leave it empty.
						if (MatchSettings.Instance.p2AIOn)
						{
							if (MatchSettings.Instance.gameMode == GameMode.Koth)
							{
								mode = "1P KOTH";
							}
							else if (MatchSettings.Instance.gameMode == GameMode.Classic)
							{
								mode = "1P Classic";
							}
						}
						else{
							mode = "2P Classic";
						}
						
						List<KeyValuePair<string, object>> ParameterList = new List<KeyValuePair<string, object>> ()
						{
							new KeyValuePair<string, object>("game_id",         GameManager.Instance.GenerateMatchID ()),
							new KeyValuePair<string, object>("game_mode",       mode.ToString()),
							new KeyValuePair<string, object>("game_start_cause","Menu"),
							new KeyValuePair<string, object>("last_game_mode",  GameManager.Instance.lastGameMode.ToString()),
							
							new KeyValuePair<string, object>("vehicle_selection", MatchSettings.Instance.P1Car == 0 ?  "random" : ((CarID)MatchSettings.Instance.P1Car).ToString()),
							new KeyValuePair<string, object>("arena_selection",   MatchSettings.Instance.level == 0 ? "random" : ((LevelID)MatchSettings.Instance.level).ToString()),
							new KeyValuePair<string, object>("helmet_selection",  MatchSettings.Instance.p1Helmet == 0 ? "random" : ((HelmetID)MatchSettings.Instance.p1Helmet).ToString()),
						};
						
						AnalyticsController.GenericAnalyticsEvent ("GameStarted", ParameterList);


						MatchSettings.Instance.demoMode = false;
						SceneManager.LoadScene("Game");
						GameManager.Instance.activeScene = Utils.Scenes.Main;
					}

					// The music changes in both branches after the scene load is requested, and
					// the return skips the failure log.
					AudioManager.Instance.ChangeMusic(AudioManager.Instance.basicMusicFile);
					
					return;
				}
			}
		}

		Debug.Log("Not selected playable car / helmet / arena");
	}

	/// <summary>
	/// Because of Conditional("DEBUG"), calls to this method are removed from builds without the
	/// DEBUG symbol. It sets the random mirror flag and then runs the normal play path.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public void PlayRandomMirrorMatch()
	{
		_gman.randomMirrorMatchesOn = true;
		OnClickPlay();
	}

	/// <summary>
	/// This function toggles the scroll views between helmet and car selection.
	/// It starts by only displaying the helmet scroll views, instead of the car scroll views.
	/// </summary>
	public void SwapCarsToHelmets()
	{
        // check whether the state is show helmet or show cars.
        showCars = !showCars; // toggle the state

		// showCars has already been flipped, so true means switching back to cars. The button then
		// shows the helmet sprites to offer the swap again. Both red lists are toggled too,
		// whatever the current layout.
		if(showCars)
        { // show cars

            // change the image of the button.
            SpriteState state = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            state.pressedSprite = helmetDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = state;
            chooseHelmetButton.GetComponent<Image>().sprite = helmetUpImage;

            // toggle the scroll views. 
            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(true);
            scrollViewHelmetsBlue.SetActive(false);
            scrollViewHelmetsRed.SetActive(false);
        }
        else
        { // show helmets

            // change the image of the button.
            SpriteState state = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            // In helmet view the button shows the car sprites, and both helmet lists become
            // active.
            state.pressedSprite = carDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = state;
            chooseHelmetButton.GetComponent<Image>().sprite = carUpImage;

            // toggle the scroll views.
            scrollViewCarsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(false);
            scrollViewHelmetsBlue.SetActive(true);
            scrollViewHelmetsRed.SetActive(true);
        }
        
	}

}
