/*
 * The event menu for both event types, switched by a static type that must be set before the menu
 * enables. Entering the menu loads the event info, shows each tutorial once, grants the free
 * starting tickets once per event, then fills the progress bar, counters and background scene from
 * the mission's rewards. Pressing play checks for an app update, a chosen car and enough tickets
 * or event currency. It then either spends the cost and loads the Game scene, or opens a purchase
 * popup. A ticket-change event keeps the ad buttons and ad bubble in step with the balance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeAttackMenu : MenuScreenBase
{	
	//Default is the original TimeAttack and WheelsOnWednesday for special/hot-wheelsTimeAttack
	private static Utils.TimeAttackEvent timeAttackType = default(Utils.TimeAttackEvent);
	/// <summary>
	/// Static, so the chosen type outlives this instance and is shared by every reader of the
	/// property; OnEnable and DidEnterMenu both read it, so SetTimeAttackType must run before the
	/// menu opens.
	/// </summary>
	public static Utils.TimeAttackEvent TimeAttackType { get { return timeAttackType; } }
	public void SetTimeAttackType(Utils.TimeAttackEvent type)
	{
		timeAttackType = type;
	}

	[SerializeField]
	private Text playButtonTicketCost;
	[SerializeField]
	private Text playButtonTicketCostObdelia;
	[SerializeField]
	private ProgressBarBehaviour progressBarBehaviour;
	[SerializeField]
	private RuntimeMission mission;
	[SerializeField]
	private Text totalScoreCounter;
	[SerializeField]
	private Text bestScoreCounter;
	[SerializeField]
	private Text nextRewardCounter;
	[SerializeField]
	private GameObject nextRewardText;
	[SerializeField]
	private Text timeAttackDurationInfoText;
	[SerializeField]
	private Text timeLeftCounter;
	/// <summary>
	/// One slot per car; 0 marks an empty slot. WillEnterMenu replaces this array with the saved
	/// selection, so its length comes from player data after that.
	/// </summary>
	private int[] _selectedCars = new int[1];

	[SerializeField]
	private GameObject _adButtons;

	[SerializeField]
	private GameObject _adBuble;

	[SerializeField]
	private Text _adBubbleTicketCounter;

	[SerializeField]
	private SpecialHeaderBehaviour _headerBehaviour;

	private TimeAttackInfo _info;
	/// <summary>
	/// Holds 1 until UpdateMenuSettings reads the remote play cost; OnClickPlay, both start methods
	/// and the ad bubble all compare against this value.
	/// </summary>
	private int cost = 1;

	/// <summary>
	/// Any slot still 0 blocks play; an empty array counts as fully selected.
	/// </summary>
	private bool IsAllCarsSelected()
	{
		foreach(var carButton in _selectedCars)
		{
			if(carButton == 0)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Skips empty slots, so an unchosen car adds nothing instead of a lookup for ID 0.
	/// </summary>
	public List<ContentInfoScriptable> GetSelectedItems()
	{
		var selectedItems = new List<ContentInfoScriptable>();

		foreach(var carButton in _selectedCars)
		{
			if(carButton > 0)
				selectedItems.Add(SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carButton));
		}

		return selectedItems;
	}

	protected override void OnActiveSceneChanged(Scene from, Scene to)
	{
		base.OnActiveSceneChanged(from, to);
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Undoes the ad unit switch made in OnEnable for the special event and drops the ticket
	/// subscription so a disabled menu stops reacting.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();

		if(timeAttackType == Utils.TimeAttackEvent.Special)
			SingletonBase<AdsHelper>.Instance.ChangeAdUnitId(AdUnitIdType.Mopub);

		PlayerDataManager.HotTicketsChanged -= OnHotTicketsChanged;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if(timeAttackType == Utils.TimeAttackEvent.Special)
			SingletonBase<AdsHelper>.Instance.ChangeAdUnitId(AdUnitIdType.Obdelia);

		// Runs the handler once before subscribing so the ad buttons and bubble match the current
		// balance straight away; the amount argument is not used by the handler.
		OnHotTicketsChanged(0);
		PlayerDataManager.HotTicketsChanged += OnHotTicketsChanged;
	}

	public override void DidEnterMenu()
	{
		// Order matters below: _info must be loaded before the tutorials and ticket grant, and
		// mission must be set before CheckRewardsFromRemote, UpdateMenuSettings and
		// UpdateBackgroundScene, which all read it.
		base.DidEnterMenu();


		if(timeAttackType == Utils.TimeAttackEvent.Default)
			_adBuble.SetActive(false);

		_info = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(timeAttackType);

		if(timeAttackType == Utils.TimeAttackEvent.Special)
		{
			// The key includes the event ID, so the tutorial shows once for each new event rather
			// than once ever.
			string itemKey = "WoWTutorialPopups" + _info.eventID;
			if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(itemKey))
			{
				// Runs before the grant below, so on a first visit the popup still sees
				// freeTicketsClaimed as false and shows its ticket container.
				ShowObdeliaInfoPopups();
				SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(itemKey);
			}

			// Both conditions must hold; after a grant both fields are set and saved at once, so
			// re-entering the same event grants nothing. Example: freeTicketsClaimed false,
			// claimed from 4, event 5 gives the remote initial amount once.
			if(_info != null && !_info.freeTicketsClaimed && _info.freeTicketsClaimedFromID < _info.eventID)
			{
				var initialTickets = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(timeAttackType).TimeAttackInitialTickets;
				SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(
					initialTickets,
					Utils.EventCurrencySinkOrSource.InitialEventCurrency,
					string.Empty
				);
				_info.freeTicketsClaimed = true;
				_info.freeTicketsClaimedFromID = _info.eventID;
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}

			string showCraftingGuideItem = "hotBoltCraftingTutorialPopup";
			if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(showCraftingGuideItem))
			{
				int minCost = int.MaxValue;

				foreach(ContentInfoScriptable cContent in SingletonBase<ResourceManagerMono>.Instance.CarContentInfoArray)
				{
					if(cContent.Theme == Utils.LevelTheme.ObdeLia)
					{
						if(!SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(cContent.ID))
						{
							int cost = cContent.GetHotBoltPrice();
							if(cost < minCost)
								minCost = cost;
						}
					}
				}
			}

		}
		else
		{
			// This key has no event ID, so the default tutorial shows only once per save.
			string itemKey = "defaultTimeAttackTutorialPopups";
			if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(itemKey))
			{
				ShowDefaultTimeAttackIntroPopups();
				SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(itemKey);
			}

			// Same once-per-event guard as the special branch, but the grant goes to event
			// currency instead of hot tickets.
			if(_info != null && !_info.freeTicketsClaimed && _info.freeTicketsClaimedFromID < _info.eventID)
			{
				var initialTickets = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(timeAttackType).TimeAttackInitialTickets;
				SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(
					initialTickets,
					Utils.EventCurrencySinkOrSource.InitialEventCurrency,
					string.Empty
				);
				_info.freeTicketsClaimed = true;
				_info.freeTicketsClaimedFromID = _info.eventID;
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
			}
		}
		mission = SingletonBase<MissionManager>.Instance.GetMission(_info.missionID);

		// Must run before UpdateMenuSettings so the goal markers and next-reward counter use the
		// overridden reward list.
		CheckRewardsFromRemote();

		UpdateMenuSettings();
		OnHotTicketsChanged(0);
		UpdateBackgroundScene();

		//Special TimeAttack - Turn a Next Week Prize popup on next time we open the menu.
		if(TimeAttackType == Utils.TimeAttackEvent.Special && SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.NextItemReward > 0)
		{
			Debug.Log("Triggering popup");
			PlayerPrefs.SetInt("TimeAttackNextWeekPrizePopup", 1);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// When the remote override is on, the mission's reward list is replaced with the player-data
	/// rewards; otherwise the mission keeps its own list.
	/// </summary>
	private void CheckRewardsFromRemote()
	{
		if(SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(timeAttackType).TimeAttackOverrideRewards)
		{
			mission.timeAttackReward = SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(timeAttackType);
		}
	}
	
	/// <summary>
	/// Collects car and helmet rewards for the background scene, falling back to the monster car
	/// and biker helmet when the rewards hold none of either.
	/// </summary>
	private void UpdateBackgroundScene()
	{
		var carRewards = new List<CarID>();
		var helmetRewards = new List<HelmetID>();

		foreach(var reward in mission.timeAttackReward)
		{
			if(reward.rewardType == Utils.TimeAttackRewardType.Car)
				carRewards.Add((CarID)reward.value);
			if(reward.rewardType == Utils.TimeAttackRewardType.Helmet)
				helmetRewards.Add((HelmetID)reward.value);
		}

		if(carRewards.Count == 0)
			carRewards.Add(CarID.monster);

		if(helmetRewards.Count == 0)
			helmetRewards.Add(HelmetID.biker);

		// Looks the object up by name on each call, so the loaded scene needs an object named
		// SceneManager with a BackgroundScene component.
		var bgScene = GameObject.Find("SceneManager").GetComponent<BackgroundScene>();

		// Uses the first entry of LevelPool, so the mission needs at least one level.
		bgScene.PlayBGScene((int)mission.LevelPool[0], Utils.GameMode.Koth, helmetRewards.ToArray(), carRewards.ToArray());
	}

	/// <summary>
	/// Shows the tutorial for the current type without touching the seen-guide keys.
	/// </summary>
	public void ShowInfoPopups()
	{
		if(TimeAttackType == Utils.TimeAttackEvent.Default)
			ShowDefaultTimeAttackIntroPopups();
		else if(TimeAttackType == Utils.TimeAttackEvent.Special)
			ShowObdeliaInfoPopups();
	} 

	private void ShowObdeliaInfoPopups()
	{
		var popup = MenuHandlerScript.GetPopup(Utils.Popups.wheelsOnWednesdayCombined) as ObdeLiaCombinedPopup;
		popup.ToggleTicketContainer(_info.freeTicketsClaimed ? false : true);
		// Debug builds use GameManager.today so event timing can be set by hand. The timer starts
		// one minute before now: at 10:00 with an 12:00 end it is built from 9:59, a span of 2
		// hours 1 minute.
		var timeNow = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
		timeNow = timeNow.AddMinutes(-1);
		popup.SetTimer(SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(timeNow, _info.endTime));
		popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2),
			() => 
			{
				popup.Hide();
			}, null);
		MenuHandlerScript.ShowPopup(popup, false);
	}

	private void ShowDefaultTimeAttackIntroPopups()
	{
		Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.timeAttackTutorialPopup1);
		popup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2),
			() => 
			{
				popup.Hide();
			}, null);
		MenuHandlerScript.ShowPopup(popup, false);

		// The second popup is told the event type before Init, and both are shown back to back
		// with no wait between them.
		Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.timeAttackTutorialPopup2);
		popup2.GetComponent<TimeAttackTutorialDialog2>().SetType(timeAttackType);
		popup2.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2),
			() => 
			{
				popup2.Hide();
			}, null);
		MenuHandlerScript.ShowPopup(popup2, false);
	}

	private void UpdateMenuSettings()
	{
		cost = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(timeAttackType).TimeAttackPlayCost;
		// Both play buttons show the same remote cost, so the label is right whichever button the
		// layout uses.
		playButtonTicketCostObdelia.text = playButtonTicketCost.text = cost.ToString();

		progressBarBehaviour.TimeAttackEvent = timeAttackType;
		progressBarBehaviour.SetGoalMarkers(mission);
		progressBarBehaviour.SetProgressBarLocation(_info.score);

		totalScoreCounter.text = _info.score.ToString();
		bestScoreCounter.text = _info.bestScore.ToString();

		var eventDuration = _info.endTime - _info.startTime;
		// Whole hours, truncated: a 47.5 hour event shows 47.
		timeAttackDurationInfoText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("play_fast_to get_prizes", new string[]{((int)eventDuration.TotalHours).ToString()});

		_adBubbleTicketCounter.text = "+" + SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(timeAttackType).TimeAttackTicketAdReward;

		var timeNow = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
		timeNow = timeNow.AddMinutes(-1);
		timeLeftCounter.text = SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(timeNow, _info.endTime);
		
		// Finds the smallest required score strictly above the current score. Rewards at 100, 250
		// and 500 with a score of 250 give 500; with no such reward the int.MaxValue sentinel
		// remains and the counter is hidden.
		int nextReward = int.MaxValue;

		foreach(TimeAttackReward reward in mission.timeAttackReward)
		{
			if(reward.requiredScore > _info.score && (reward.requiredScore < nextReward))
			{
				nextReward = reward.requiredScore;
			}
		}

		if(nextReward != int.MaxValue)
		{
			nextRewardCounter.gameObject.SetActive(true);
			nextRewardText.SetActive(true);
			nextRewardCounter.text = nextReward.ToString();
		}
		else
		{
			nextRewardCounter.gameObject.SetActive(false);
			nextRewardText.SetActive(false);
		}

		if(timeAttackType == Utils.TimeAttackEvent.Special && _headerBehaviour != null)
		{
			_headerBehaviour.SetHeader(SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.TimeAttackHeader);
		}
	}

	public override void WillEnterMenu()
	{
		// The selection is loaded before the buttons refresh, so each button refresh runs after
		// _selectedCars holds the saved cars.
		_selectedCars = SingletonBase<PlayerDataManager>.Instance.GetTimeAttackCars();

		var buttons = GetComponentsInChildren<RaidBossCarButton>();

		foreach(var button in buttons)
			button.Refresh();
	}

	/// <summary>
	/// No bounds check: an index at or past the selection length throws.
	/// </summary>
	public int CarAt(int index)
	{
		Debug.Log("getting car at " + index + " when lenght is " + _selectedCars.Length);
		return _selectedCars[index];
	}
	
	/// <summary>
	/// Order of checks: an available update blocks everything, then an empty car slot opens the
	/// first car button instead of playing, then the balance decides between starting and a
	/// purchase popup. The music changes in both of the last cases, even when only a popup opens.
	/// </summary>
	public void OnClickPlay()
	{
		if(CheckUpdateAvailable())
			return;

		if(!IsAllCarsSelected())
		{
			var buttons = GetComponentInChildren<RaidBossCarButton>();
			buttons.OnClick();
			return;
		}

		if(TimeAttackType == Utils.TimeAttackEvent.Special)
		{
			if(SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets() < cost)
				ShowBuyHotTicketsPopup();
			else
				StartWheelsOnWdnesdayMission();
		}
		else
		{
			if(SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency < cost)
				ShowEventCurrencyPopup();
			else
				StartMission();
		}

		SwitchMusic();
	}

	/// <summary>
	/// Returns true when it has shown the update popup, which aborts the play press; the download
	/// button opens the store page and leaves the popup open.
	/// </summary>
	bool CheckUpdateAvailable()
	{
		if(_gman.daStoreInfo.updateAvailable)
		{
			var popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);
			Popup.BtnDelegate btnUpdateClose = new Popup.BtnDelegate
			(
				delegate
				{
					popup.Hide();
				}
			);
			Popup.BtnDelegate btnUpdateDownload = new Popup.BtnDelegate
			(
				delegate
				{
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
				}
			);
			// Reads as the installed version, an arrow, the store version, then the localized
			// prompt.
			string messageUpdate = GameManager.CurrentBundleVersionWithoutBuildNumber() + " → " + _gman.daStoreInfo.currentStoreVersion + "\n \n" + SingletonBase<LocalizationManager>.Instance.GetString("download_the_latest_update_for_content");
			string title = SingletonBase<LocalizationManager>.Instance.GetString("update_available");
			popup.Init(title, messageUpdate, string.Empty, string.Empty, string.Empty, null, default(Vector2), btnUpdateClose, btnUpdateDownload);
			MenuHandlerScript.ShowPopup(popup, false);
			return true;
		}
		return false;
	}

	void SwitchMusic()
	{
		if(TimeAttackType == Utils.TimeAttackEvent.Default)
		{
			SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<RemoteSettingsManager>.Instance.DefaultTimeAttack.TimeAttackMusic);
		}
		else
		{
			SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.TimeAttackMusic);
		}
	}
	
	/// <summary>
	/// Spends the cost by adding a negative amount and does not check the balance again, so
	/// OnClickPlay's comparison is the guard. StartMission repeats these steps for event currency
	/// with a different analytics mode, so a change to one needs the same change in the other.
	/// </summary>
	public void StartWheelsOnWdnesdayMission()
	{
		SingletonBase<PlayerDataManager>.Instance.SetTimeAttackCars(_selectedCars);
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(
			-cost,
			Utils.EventCurrencySinkOrSource.WheelsOnWednesday,
			string.Empty
		);
		// Only the first selected car goes into the mission's pool.
		mission.CarPoolP1 = new CarID[] {(CarID)_selectedCars[0]};
		mission.TimeAttackType = timeAttackType;
		// SetUp is called before the match settings below are written, and both must be in place
		// before the Game scene loads at the end.
		SingletonBase<MissionManager>.Instance.SetUp(mission, default(System.DateTime));
		SingletonBase<MatchSettings>.Instance.SetP1Cars(_selectedCars);
		SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		SingletonBase<MatchSettings>.Instance.demoMode = false;

		SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
		SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.TimeAttack;

		// A P1 car of 0 is logged as random; the rarity lookup still asks for content info of that
		// car value.
		List<KeyValuePair<string, object>> analyticsParameters = new List<KeyValuePair<string, object>>()
		{
			{ new KeyValuePair<string, object>( "game_id", SingletonBase<GameManager>.Instance.GenerateMatchID() ) },
			{ new KeyValuePair<string, object>( "game_mode", "WheelsOnWednesday" ) },
			{ new KeyValuePair<string, object>( "game_start_cause", "Menu" ) },
			{ new KeyValuePair<string, object>( "vehicle_selection", SingletonBase<MatchSettings>.Instance.P1Car == 0 ? "random" : ((CarID)SingletonBase<MatchSettings>.Instance.P1Car).ToString() ) },
			{ new KeyValuePair<string, object>( "vehicle_selection_rarity", SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(SingletonBase<MatchSettings>.Instance.P1Car).Rarity.ToString() ) },
			{ new KeyValuePair<string, object>( "total_score", totalScoreCounter.text ) }
		};
		// Logged before LoadScene, while the menu and its score text still exist.
		AnalyticsController.GenericAnalyticsEvent("GameStarted", analyticsParameters);

		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// The default-event counterpart of StartWheelsOnWdnesdayMission: same order of steps, but it
	/// spends event currency and tags analytics with the TimeAttack mode.
	/// </summary>
	public void StartMission()
	{
		SingletonBase<PlayerDataManager>.Instance.SetTimeAttackCars(_selectedCars);
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(
			-cost,
			Utils.EventCurrencySinkOrSource.TimeAttack,
			string.Empty
		);
		mission.CarPoolP1 = new CarID[] {(CarID)_selectedCars[0]};
		mission.TimeAttackType = timeAttackType;
		SingletonBase<MissionManager>.Instance.SetUp(mission, default(System.DateTime));
		SingletonBase<MatchSettings>.Instance.SetP1Cars(_selectedCars);
		SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		SingletonBase<MatchSettings>.Instance.demoMode = false;

		SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
		SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.TimeAttack;

		List<KeyValuePair<string, object>> analyticsParameters = new List<KeyValuePair<string, object>>()
		{
			{ new KeyValuePair<string, object>( "game_id", SingletonBase<GameManager>.Instance.GenerateMatchID() ) },
			{ new KeyValuePair<string, object>( "game_mode", "TimeAttack" ) },
			{ new KeyValuePair<string, object>( "game_start_cause", "Menu" ) },
			{ new KeyValuePair<string, object>( "vehicle_selection", SingletonBase<MatchSettings>.Instance.P1Car == 0 ? "random" : ((CarID)SingletonBase<MatchSettings>.Instance.P1Car).ToString() ) },
			{ new KeyValuePair<string, object>( "vehicle_selection_rarity", SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(SingletonBase<MatchSettings>.Instance.P1Car).Rarity.ToString() ) },
			{ new KeyValuePair<string, object>( "total_score", totalScoreCounter.text ) }
		};
		AnalyticsController.GenericAnalyticsEvent("GameStarted", analyticsParameters);

		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// Offers one currency pack: the amount and price are read from the store content for the
	/// pack's SKU, and the popup takes the buy action first and the cancel action second.
	/// </summary>
	public void ShowEventCurrencyPopup()
	{
		var popup = MenuHandlerScript.GetPopup(Utils.Popups.EventCurrencyIapPopup);

		string eventCurrencyPackSKU = "sku_event_currency_pack";

		Popup.BtnDelegate btnEventCurrencyCancel = new Popup.BtnDelegate(
			delegate
			{
				popup.Hide();
			});

		Popup.BtnDelegate btnEventCurrency = new Popup.BtnDelegate(
			delegate
			{
				// The flag is set before BuyItem starts the purchase, and the popup hides whether
				// or not the purchase goes through.
				IAPManager.PurchaseEventActive = true;
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(eventCurrencyPackSKU);
				popup.Hide();
			});

		popup.Init(string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(eventCurrencyPackSKU).EventCurrencyAmount,
			string.Empty,
			SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(eventCurrencyPackSKU),
			string.Empty,
			string.Empty,
			null,
			default(Vector2),
			btnEventCurrency,
			btnEventCurrencyCancel);

		AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown");
		MenuHandlerScript.ShowPopup(popup, false);
	}

	/// <summary>
	/// Offers two ticket packs, small and large, each with its amount and price; both button slots
	/// are buy actions, so there is no cancel action here.
	/// </summary>
	public void ShowBuyHotTicketsPopup()
	{
		var popup = MenuHandlerScript.GetPopup(Utils.Popups.buyHotTicketsPopup);
		string hotTicketsMiniPackSKU = "sku_small_hot_tickets_pack";
		string hotTicketsMegaSalePackSKU = "sku_large_hot_tickets_pack";
		Popup.BtnDelegate btnHotTicketBuy = new Popup.BtnDelegate(
			delegate
			{
				IAPManager.PurchaseEventActive = true;
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(hotTicketsMiniPackSKU);
				popup.Hide();
			});

		Popup.BtnDelegate btnEventCurrency2 = new Popup.BtnDelegate(
			delegate
			{
				IAPManager.PurchaseEventActive = true;
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(hotTicketsMegaSalePackSKU);
				popup.Hide();
			});
			
		popup.Init(string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(hotTicketsMiniPackSKU).HotTicketAmount,
			string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(hotTicketsMegaSalePackSKU).HotTicketAmount,
			SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(hotTicketsMiniPackSKU),
			SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(hotTicketsMegaSalePackSKU),
			SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_percent_more", new[]{"+60%"}),
			null,
			default(Vector2),
			btnHotTicketBuy,
			btnEventCurrency2);

		AnalyticsController.GenericAnalyticsEvent("PopupHotTicketShown");
		MenuHandlerScript.ShowPopup(popup, false);
	}

	/// <summary>
	/// Saves the whole selection on every change, so a selection survives leaving the menu; index
	/// must be inside the current array.
	/// </summary>
	public void SetCar(int index, int carId)
	{
		_selectedCars[index] = carId;
		SingletonBase<PlayerDataManager>.Instance.SetTimeAttackCars(_selectedCars);
	}

	/// <summary>
	/// Blinks the car buttons on twice over 0.6 seconds; realtime waits keep it running while the
	/// game is paused.
	/// </summary>
	private IEnumerator BlinkCarButtons()
	{
		toggleBlink(true);
		yield return new WaitForSecondsRealtime(0.2f);
		toggleBlink(false);
		yield return new WaitForSecondsRealtime(0.2f);
		toggleBlink(true);
		yield return new WaitForSecondsRealtime(0.2f);
		toggleBlink(false);
	}

	void toggleBlink(bool value)
	{
		var buttons = GetComponentsInChildren<RaidBossCarButton>();

		foreach(var button in buttons)
		{
			button.Blink(value);
		}
	}

	/// <summary>
	/// The threshold is inclusive: with a remote limit of 10, a balance of 10 counts as too many.
	/// An unknown type keeps 0 tickets against int.MaxValue, so it never counts as too many.
	/// </summary>
	bool PlayerHasTooManyTickets()
	{
		var tickets = 0;
		int max = int.MaxValue;

		if(TimeAttackType == Utils.TimeAttackEvent.Special)
		{
			tickets = SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets();
			max = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Special).TimeAttackDisableAdButtonAfterTicketCount;
		}
		else if(TimeAttackType == Utils.TimeAttackEvent.Default)
		{
			tickets = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency;
			max = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Default).TimeAttackDisableAdButtonAfterTicketCount;
		}
		return tickets >= max;
	}

	/// <summary>
	/// Called on enable and on every ticket change. At the threshold the ad buttons hide; below it
	/// they show only when an ad is ready, and an unready ad leaves their current state as it is.
	/// </summary>
	void OnHotTicketsChanged(int amount)
	{
		if(PlayerHasTooManyTickets())
		{
			if(_adButtons.activeInHierarchy)
				_adButtons.SetActive(false);
		}
		else
		{
			if(SingletonBase<AdsHelper>.Instance.IsAdReady() && !_adButtons.activeInHierarchy)
				_adButtons.SetActive(true);
		}

		// The default event stops here; DidEnterMenu hides its bubble.
		if(TimeAttackType == Utils.TimeAttackEvent.Default)
			return;

		// For the special event the bubble shows only while hot tickets are below the play cost,
		// e.g. 0 tickets against a cost of 1.
		_adBuble.SetActive(SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets() < cost);
	}
}
