/*
 * Runs the raid boss menu screen: it shows the boss's name, health, stage, reward and ticket cost,
 * keeps four car slots, and spends event tickets to start a raid match. WillEnterMenu loads the
 * saved cars and calls Refresh, which caches RaidBossInfo in _info and sets cost; DidEnterMenu and
 * the click handlers rely on that cache. Playing and hunting both check tickets against cost and
 * open the purchase popup when the player has too few. Update and UpdateTimer watch
 * bossAvailableTime to switch the screen from hunting to fighting, and each tutorial popup shows
 * once, tracked by name in seenGuideItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;

public class RaidBossMenu : MenuScreenBase
{
	[SerializeField]
	private RaidBossLevelBadge _levelBadge;
	[SerializeField]
	private RaidTicketIndicator _ticketIndicator;
	[SerializeField]
	private Text _bossName;
	[SerializeField]
	private Text _bossNameShadow;
	[SerializeField]
	private RectTransform _bossHealth;
	[SerializeField]
	private Text _readyToFightText;
	[SerializeField]
	private GameObject _huntingDownContainer;
	[SerializeField]
	private Text _huntingDownTimerText;
	[SerializeField]
	private Text[] _startButtonText;
	[SerializeField]
	private RaidBossCostAsset costAsset;
	[SerializeField]
	private SoundButton _playButton;
	[SerializeField]
	private SoundButton _huntButton;
	[SerializeField]
	private Image _stageIndicator;
	[SerializeField]
	private RaidBossLootPanel _lootPanel;
	[SerializeField]
	private GameObject _rewardSlot;
	[SerializeField]
	private Text _rewardValue;
	[SerializeField]
	private Text _hpAmount;
	[SerializeField]
	private Sprite[] bossNumbers;

	/// <summary>
	/// Cached from PlayerDataManager by Refresh and null until the first Refresh, which is why
	/// Update checks it before use.
	/// </summary>
	private RaidBossInfo _info;
	/// <summary>
	/// Car id per slot, where 0 means an empty slot; WillEnterMenu replaces this array with the
	/// saved one from PlayerDataManager.
	/// </summary>
	private int[] _selectedCars = new int[4];
	/// <summary>
	/// Tickets one fight costs; Refresh overwrites it with RaidBossPlayCost, or with 0 once the
	/// event is completed.
	/// </summary>
	private int cost = 2;

	protected override void OnActiveSceneChanged(UnityEngine.SceneManagement.Scene from,
		UnityEngine.SceneManagement.Scene to)
	{
		base.OnActiveSceneChanged(from, to);
		// Only runs when the player comes back to the menu scene from a raid boss match.
		if (to.name.Equals("Menu")
			&& SingletonBase<GameManager>.Instance.lastGameMode == Utils.MatchType.RaidBoss)
		{
			// If the boss has not reappeared yet, a one-time popup explains hunting or waiting and
			// counts down to bossAvailableTime.
			if (!SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.available)
			{
				string guideItemName = "raidBossHuntOrWaitPopup";
				if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideItemName))
				{
					Popup hintPopup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossHuntOrWait);
					hintPopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null,
						new Vector2(), delegate
						{
							hintPopup.Hide();
						}, null);
					MenuHandlerScript.ShowPopup(hintPopup);
					hintPopup.GetComponent<HuntBossDialog>()
						.SetTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime);
					// Marking the item as seen keeps this popup from showing on later returns.
					SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName);
				}
			}

			// An empty ticket balance brings up the purchase popup straight away.
			if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency == 0)
			{
				ShowEventCurrencyPopup();
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Removes the purchase analytics handler in case the screen closes before any purchase
		// reports back.
		AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
	}
	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		// Each tutorial popup shows at most once, since its name goes into seenGuideItems right
		// after it is shown.
		string guideItemName1 = "raidBossTutorialPopup1";
		if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideItemName1))
		{
			Popup hintPopup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup1);
			hintPopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null,
				new Vector2(), delegate { hintPopup.Hide(); }, null);
			MenuHandlerScript.ShowPopup(hintPopup);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName1);
		}

		string guideItemName2 = "raidBossTutorialPopup2";
		if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideItemName2))
		{
			Popup hintPopup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup2);
			hintPopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null,
				new Vector2(), delegate { hintPopup.Hide(); }, null);
			MenuHandlerScript.ShowPopup(hintPopup);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName2);
		}

		// Grants the starting tickets once and saves at once, so the gift is not repeated if the
		// game closes; _info must already have been set by Refresh here.
		if (!SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.initialTicketsGiven)
		{
			int currency = _info.RaidBossInitialTickets;
			SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(currency,
				Utils.EventCurrencySinkOrSource.InitialEventCurrency, string.Empty);
			SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.initialTicketsGiven = true;
			SingletonBase<PlayerDataManager>.Instance.SaveGame();

			Popup popupGiftedTickets = MenuHandlerScript.GetPopup(Utils.Popups.giveTicketsPopup);
			popupGiftedTickets.Init(string.Empty,
				SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_tickets", new string[] { SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossInitialTickets +
                                                                                                 string.Empty }), string.Empty, string.Empty, string.Empty, null,
				new Vector2(), delegate { popupGiftedTickets.Hide(); }, null);
			MenuHandlerScript.ShowPopup(popupGiftedTickets);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideItemName2);
		}

		// A finished event whose loot has not been collected shows the win popup, and confirming
		// it opens the loot box on _lootPanel.
		if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.EventCompleted
			&& !SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.LootCollected)
		{
			Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossWinPopup);
			popup.Init(string.Empty,
				string.Empty, string.Empty, string.Empty, string.Empty, null,
				new Vector2(),
				delegate
				{
					_lootPanel.StartHighlightParticles();
					_lootPanel.OpenLootBox();
					popup.Hide();
				}, null);
			MenuHandlerScript.ShowPopup(popup);
		}

		// The reward slot is hidden once the event is completed.
		_rewardSlot.SetActive(!SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.EventCompleted);
	}

	public void ShowEventCurrencyPopup()
	{
		// The popup's first text is the ticket amount in the pack and its third is the localized
		// price.
		Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.EventCurrencyIapPopup);
		string eventCurrencyPackSKU = "sku_event_currency_pack";
		popup.Init(string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(eventCurrencyPackSKU).EventCurrencyAmount,
			SingletonBase<LocalizationManager>.Instance.GetString("buy_event_currency_popup_text"),
            SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(eventCurrencyPackSKU), string.Empty, string.Empty, null,
			new Vector2(),
			delegate {
				// Subscribes just before buying, so the conversion event is tied to this popup;
				// the handler removes itself on its first call.
				AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
				AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
				IAPManager.PurchaseEventActive = true;
				SingletonBase<GameManager>.Instance.IAPManager.BuyItem(eventCurrencyPackSKU); popup.Hide();
			},
			delegate { popup.Hide(); });
		AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown", null);
		MenuHandlerScript.ShowPopup(popup);
	}

	private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
	{
		// Unsubscribes on any purchase report, so only the first purchase after the popup is
		// checked against the pack SKU.
		AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
		string eventCurrencyPackSKU = "sku_event_currency_pack";
		if (sku.Equals(eventCurrencyPackSKU))
		{
			AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted", null);
		}
	}

	/// <summary>
	/// Returns true only when no slot holds 0.
	/// </summary>
	private bool IsAllCarsSelected()
	{
		foreach (int carid in _selectedCars)
		{
			if (carid == 0)
				return false;
		}

		return true;
	}

    /// <summary>
    /// Builds content info for the filled slots in slot order, skipping ids of 0 or below, so the
    /// list can hold fewer than four items.
    /// </summary>
    public List<ContentInfoScriptable> GetSelectedItems()
    {
        List<ContentInfoScriptable> items = new List<ContentInfoScriptable>();
        foreach (int carId in _selectedCars)
        {
            if (carId > 0)
            {
                items.Add(SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carId));
            }
        }

        return items;
    }

    /// <summary>
    /// Flashes the car buttons on, off, on, off with 0.2 s real-time gaps, about 0.6 s in all, to
    /// point at empty slots; real time keeps it running even when the time scale is 0.
    /// </summary>
    private IEnumerator BlinkCarButtons()
	{
		foreach (RaidBossCarButton carButton in GetComponentsInChildren<RaidBossCarButton>())
		{
			carButton.Blink(true);
		}

		yield return new WaitForSecondsRealtime(.2f);

		foreach (RaidBossCarButton carButton in GetComponentsInChildren<RaidBossCarButton>())
		{
			carButton.Blink(false);
		}

		yield return new WaitForSecondsRealtime(.2f);


		foreach (RaidBossCarButton carButton in GetComponentsInChildren<RaidBossCarButton>())
		{
			carButton.Blink(true);
		}

		yield return new WaitForSecondsRealtime(.2f);


		foreach (RaidBossCarButton carButton in GetComponentsInChildren<RaidBossCarButton>())
		{
			carButton.Blink(false);
		}
	}

    public void OnClickPlay()
    {
        if (!IsAllCarsSelected())
        {
            StartCoroutine(BlinkCarButtons());
            return;
        }

        // An available boss or a completed event goes straight to a fight; otherwise the player
        // pays to hunt the boss down early.
        if (_info.available || _info.EventCompleted)
        {
            PlayMission();
        }
        else
        {
            Hunt();
        }
    }

	public void OnClickRewardInfo()
	{
		// The reward explanation only shows while the event is still running.
		if (!_info.EventCompleted)
		{
			{
				Popup hintPopup = MenuHandlerScript.GetPopup(Utils.Popups.raidBossTutorialPopup2);
				hintPopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null,
					new Vector2(), delegate { hintPopup.Hide(); }, null);
				MenuHandlerScript.ShowPopup(hintPopup);
			}
		}
	}

	public void PlayMission()
	{
		// With cost 0 after completion, this check passes for any balance of zero or more.
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency < cost)
		{
			Debug.LogWarning("Not enough tickets");
			ShowEventCurrencyPopup();
			return;
		}

		StartMission(cost);
	}

	private void Hunt()
	{
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency < cost)
		{
			Debug.LogWarning("Not enough tickets");
			ShowEventCurrencyPopup();
			return;
		}

		// Hunting makes the boss available at once and then starts the match, at the same cost as
		// a normal fight.
		_info.SetAvailable();
		StartMission(cost);
	}

	/// <summary>
	/// The cost parameter shadows the field. Steps run in order: spend tickets, record them, set up
	/// the mission and match settings, send analytics, and load the Game scene last so everything
	/// is in place before it starts.
	/// </summary>
	private void StartMission(int cost)
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(-cost,
			Utils.EventCurrencySinkOrSource.RaidBossPlay, string.Empty);

		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketsUsed += cost;
		// The mission id is read from RaidBossMissionIds at the current stage, so stage must be a
		// valid index into that list.
		RuntimeMission mission =
			SingletonBase<MissionManager>.Instance.GetMission(
				SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossMissionIds[
					SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.stage]);
		// After the boss has been beaten at least once, the mission's rewards are replaced with
		// 100 coins plus 200 coins tied to an ad reward.
		if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount > 0)
		{
			mission.Rewards = new Reward[2];
			mission.Rewards[0] = new Reward(Utils.RewardType.Coins, 100);
			mission.Rewards[1] = new Reward(Utils.RewardType.CoinsWithAdReward, 200);
		}
		SingletonBase<MissionManager>.Instance.SetUp(mission, default(System.DateTime));

		// The same car ids go to the match and to the saved selection.
		SingletonBase<MatchSettings>.Instance.SetP1Cars(_selectedCars);
		SingletonBase<PlayerDataManager>.Instance.SetBossCars(_selectedCars);

		SingletonBase<MatchSettings>.Instance.useMultipleCars = true;

		// Player one is driven by the human and player two, the boss side, by AI.
		SingletonBase<MatchSettings>.Instance.p1AIOn = false;
		SingletonBase<MatchSettings>.Instance.p2AIOn = true;
		SingletonBase<MatchSettings>.Instance.demoMode = false;

		SingletonBase<MatchSettings>.Instance.p1CarSpawnImmunityTime = 2;

		SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
		SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.RaidBoss;
		// game start analytics
	
		
		List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>()
		{
			new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
			new KeyValuePair<string, object>("game_mode", "RaidBoss"),
			new KeyValuePair<string, object>("game_start_cause", "Menu"),
			new KeyValuePair<string, object>("last_game_mode", SingletonBase<GameManager>.Instance.lastGameMode.ToString()),

			new KeyValuePair<string, object>("boss_name", _info.Name),
			new KeyValuePair<string, object>("boss_health", _info.health.ToString()),
			new KeyValuePair<string, object>("boss_starting_health", _info.MaxHealth.ToString()),
			new KeyValuePair<string, object>("boss_phase", _info.stage.ToString()),
			new KeyValuePair<string, object>("boss_vehicle", (((CarID) mission.CarPoolP2[0]).ToString()))
		};

		// GameStarted carries a new match id plus the boss's name, health, starting health, stage
		// and the first car id in the mission's P2 car pool.
		AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters);

		UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// Saves the selection after every change so it survives leaving the screen; index must lie
	/// within the array.
	/// </summary>
	public void SetCar(int index, int carId)
	{
		_selectedCars[index] = carId;
		SingletonBase<PlayerDataManager>.Instance.SetBossCars(_selectedCars);
	}

	public int CarAt(int index)
	{
		Debug.Log("getting car at " + index + " when lenght is " + _selectedCars.Length);
		return _selectedCars[index];
	}

	/// <summary>
	/// Loads the saved cars before refreshing the car buttons, then refreshes the screen and starts
	/// the countdown to the boss's return.
	/// </summary>
	public override void WillEnterMenu()
	{
		_selectedCars = SingletonBase<PlayerDataManager>.Instance.GetBossCars();
		foreach(RaidBossCarButton b in GetComponentsInChildren<RaidBossCarButton>()) {
			b.Refresh();
		}
		Refresh();
		// The coroutine receives bossAvailableTime as it is now and does not see later changes to
		// it.
		StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime));
	}

	protected override void Update()
	{
		base.Update();
		if (_info != null)
		{
			// Once server or device time reaches bossAvailableTime, the boss becomes available and
			// Refresh switches the screen from hunt to play.
			System.DateTime now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			if (now >= SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.bossAvailableTime && !_info.available)
			{
				_info.SetAvailable();
				Refresh();
			}
		}
	}

	private void Refresh()
	{
		_info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;

		// A completed event is free to play and shows the free play label.
		cost = _info.EventCompleted ? 0 : _info.RaidBossPlayCost;
		if (!_info.EventCompleted)
		{
			cost = _info.RaidBossPlayCost;
			_readyToFightText.text = SingletonBase<LocalizationManager>.Instance.GetString("ready_to_fight");
		}
		else
		{
			cost = 0;
			_readyToFightText.text = SingletonBase<LocalizationManager>.Instance.GetString("free_play");
		}

		// Every start button label shows the same cost.
		foreach (Text buttonText in _startButtonText)
		{
			buttonText.text = cost + "";
		}

		_levelBadge.Refresh(_info);
		_ticketIndicator.Refresh();
		_bossName.text = _info.Name;
		// The shadow text is optional and may be left unassigned.
		if (_bossNameShadow != null)
		{
			_bossNameShadow.text = _info.Name;
		}

		// The health bar scales through its right anchor: with 300 of 1200 health, anchorMax.x is
		// 0.25, so the bar fills a quarter of its parent.
		float healthPercent = (float)_info.health / (float)_info.MaxHealth;
		_bossHealth.anchorMax = new Vector2(healthPercent, 1f);

		_hpAmount.text = _info.health + "/" + _info.MaxHealth;

		// The stage picks the stage sprite, so bossNumbers needs one sprite for each stage.
		_stageIndicator.sprite = bossNumbers[_info.stage];
		_rewardValue.text = _info.Reward + "";
		// Exactly one of play and hunt is shown, and the ready text and the hunting countdown swap
		// along with them.
		_playButton.gameObject.SetActive(_info.available);
		_huntButton.gameObject.SetActive(!_info.available);
		_readyToFightText.gameObject.SetActive(_info.available);
		_huntingDownContainer.SetActive(!_info.available);
		_lootPanel.Refresh();
	}

	/// <summary>
	/// Rewrites the countdown once per real-time minute and ends when targetTime is reached; the
	/// last text stays until Refresh hides the container.
	/// </summary>
	private IEnumerator UpdateTimer(System.DateTime targetTime)
	{
		while (true)
		{
			System.DateTime now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			System.TimeSpan timeUntilEvent = targetTime - now;

			if (timeUntilEvent > System.TimeSpan.Zero)
			{
				_huntingDownTimerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetFullLocalizedTimer(now, targetTime);
			}
			else
			{
				yield break;
			}

			yield return new WaitForSecondsRealtime(60f);
		}
	}
}
