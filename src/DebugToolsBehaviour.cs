/*
 * Backs the debug testing panel. Its public methods are hooked to UI controls, and each one writes
 * straight into shared singletons: PlayerDataManager's PlayerData and RaidBossInfo, GameManager's
 * date fields, MissionManager and PlayerPrefs. Most currency and counter edits save at once.
 * Unlock edits only change the in-memory id sets, and they are written to disk when ApplyChanges
 * saves and reloads the Menu scene. Content buttons write through AddContentToPlayer and
 * RemoveContentFromPlayer and listen to OnDebugToolsRefreshed, which the bulk add and remove
 * methods raise so each button re-reads player state. Most actions return early outside a debug
 * build.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using QuameLio;
using Utils;

/// <summary>
/// Single panel instance reached through SingletonBase. Of its public object fields, only tabView
/// is ever assigned in this class, and only by ReloadDebugTools.
/// </summary>
public class DebugToolsBehaviour : SingletonBase<DebugToolsBehaviour>
{
	private GameManager _gman;

	public delegate void DoOnDebugToolsRefreshed();
	/// <summary>
	/// Starts with an empty delegate, so it always has at least that one handler. Content buttons
	/// add their RefreshButton to it.
	/// </summary>
	public event DoOnDebugToolsRefreshed OnDebugToolsRefreshed = () => { };

	/// <summary>
	/// Set to this GameObject in Start, so HideDebugMenu deactivates the whole panel.
	/// </summary>
	private GameObject testingMenu;
	public GameObject tabViewPrefab;
	/// <summary>
	/// Current tab container. ToggleActive shows or hides it, and ReloadDebugTools replaces it with
	/// a new prefab instance.
	/// </summary>
	public GameObject tabView;

	/// <summary>
	/// Label that the daily-mission date shifters fill with the SuperStar mission name for the new
	/// date.
	/// </summary>
	public Text dailyMissionName;

	/// <summary>
	/// Tracks whether the debug button image is drawn. It starts visible and is flipped by
	/// ToggleDebugToolsButtonVisibility.
	/// </summary>
	private bool _isDebugButtonVisible = true;
	public Image debugButtonImage;

	private void Start()
	{
		// Outside a debug build the panel's GameObject is destroyed.
		if (!Debug.isDebugBuild)
		{
			Destroy(gameObject);
		}

		_gman = SingletonBase<GameManager>.instance;
		testingMenu = gameObject;

		// Applies the starting alpha to the debug button image.
		SetDebugToolsButtonVisibility(_isDebugButtonVisible);
	}

	public void ToggleActive()
	{
		// The flip is based on activeInHierarchy, so under an inactive parent the view is set
		// active but still stays hidden.
		tabView.SetActive(!tabView.activeInHierarchy);
	}

	/// <summary>
	/// Rebuilds every tab's list from current data. Passing true also finds components on inactive
	/// children, so hidden tabs are reloaded too.
	/// </summary>
	public void ReloadContentTabs()
	{
		DebugToolsScrollView[] scrollsViews = GetComponentsInChildren<DebugToolsScrollView>(true);
		foreach (DebugToolsScrollView scrollView in scrollsViews)
		{
			scrollView.Reload();
		}

		DebugToolsMissionPoolList missionPoolList = GetComponentInChildren<DebugToolsMissionPoolList>(true);
		missionPoolList.Reload();

		DebugToolsMissionList missionList = GetComponentInChildren<DebugToolsMissionList>(true);
		missionList.Reload();
	}

	/// <summary>
	/// Writes one unlock into the open id sets. These are HashSets, so adding an id already present
	/// changes nothing. Content buttons call this whenever they toggle on.
	/// </summary>
	public void AddContentToPlayer(DebugToolsContentItemType debugToolsItemType, int id)
	{
		switch (debugToolsItemType)
		{
			case DebugToolsContentItemType.CAR:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Add(id);
				break;
			case DebugToolsContentItemType.HELMET:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Add(id);
				break;
			case DebugToolsContentItemType.LEVEL:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Add(id);
				break;
			// Mission buttons that are toggled on end up here and only log an error; no completion
			// is written.
			case DebugToolsContentItemType.MISSION:
				Debug.LogError("Not Implemented");
				break;
		}
	}

	/// <summary>
	/// Counterpart of AddContentToPlayer. Removing an absent id does nothing, and for missions it
	/// erases that mission's save through MissionManager.
	/// </summary>
	public void RemoveContentFromPlayer(DebugToolsContentItemType debugToolsItemType, int id)
	{
		switch (debugToolsItemType)
		{
			case DebugToolsContentItemType.CAR:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Remove(id);
				break;
			case DebugToolsContentItemType.HELMET:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Remove(id);
				break;
			case DebugToolsContentItemType.LEVEL:
				SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Remove(id);
				break;
			case DebugToolsContentItemType.MISSION:
				SingletonBase<MissionManager>.instance.EraseMissionSave(id);
				break;
		}
	}

	/// <summary>
	/// Unlocks every content info of the given kind that is unlocked by slot machine, IAP or
	/// achievement, then raises OnDebugToolsRefreshed so the buttons redraw. Nothing is saved until
	/// ApplyChanges.
	/// </summary>
	public void AddAllContentItems(DebugToolsContentItemType itemType)
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		ContentInfoScriptable[] infos = null;
		HashSet<int> openIds = null;

		switch (itemType)
		{
			case DebugToolsContentItemType.CAR:
				infos = SingletonBase<ResourceManagerMono>.instance.GetCarContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
				break;
			case DebugToolsContentItemType.HELMET:
				infos = SingletonBase<ResourceManagerMono>.instance.GetHelmetContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
				break;
			case DebugToolsContentItemType.LEVEL:
				infos = SingletonBase<ResourceManagerMono>.instance.GetArenaContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds;
				break;
			case DebugToolsContentItemType.MISSION:
				// Missions have no bulk unlock here; returning early also skips the refresh.
				return;
			default:
				break;
		}

		// The HashSet ignores duplicates, so running this twice leaves the set the same.
		foreach (var info in infos)
		{
			openIds.Add(info.ID);
		}

		NotifyUIElements();
	}

	/// <summary>
	/// Resets cars, helmets or arenas to a fixed set of five ids each, replacing whatever was open,
	/// then refreshes the buttons.
	/// </summary>
	public void RemoveAllContentItems(DebugToolsContentItemType itemType)
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		HashSet<int> openIds = null;

		switch (itemType)
		{
			case DebugToolsContentItemType.CAR:
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
				// Clearing before UnionWith makes the result exactly the listed ids rather than
				// the listed ids plus the old ones.
				openIds.Clear();
				openIds.UnionWith(new int[] { 7, 8, 9, 11, 15 });
				break;
			case DebugToolsContentItemType.HELMET:
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
				openIds.Clear();
				openIds.UnionWith(new int[] { 1, 5, 13, 14, 24 });
				break;
			case DebugToolsContentItemType.LEVEL:
				openIds = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds;
				openIds.Clear();
                openIds.UnionWith(new int[] { 1, 2, 7, 19, 21 });
				break;
			case DebugToolsContentItemType.MISSION:
				// Clears all mission saves and returns before NotifyUIElements, so mission buttons
				// keep their displayed state until the tabs reload.
				SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Clear();

                return;
			default:
				return;
		}

		NotifyUIElements();
	}

	/// <summary>
	/// Each subscribed RefreshButton calls Toggle, which writes its state back through
	/// AddContentToPlayer or RemoveContentFromPlayer. So a refresh also re-applies every button's
	/// current state to player data.
	/// </summary>
	private void NotifyUIElements()
	{
		if (OnDebugToolsRefreshed != null)
		{
			OnDebugToolsRefreshed();
		}
	}

	/// <summary>
	/// Persists player data, has GameManager recompute the player level, then reloads the Menu
	/// scene so the menus are built from the new state. The unlock helpers rely on this for their
	/// changes to be saved.
	/// </summary>
	public void ApplyChanges()
	{
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
		SingletonBase<GameManager>.Instance.RefreshPlayerLevel();
		SceneManager.LoadScene("Menu");
	}

	public void ReloadDebugTools()
	{
		// DestroyImmediate removes the old container at once, so the new object named
		// TabViewParent is the only child with that name when Find runs next time.
		DestroyImmediate(transform.Find("TabViewParent").gameObject);
		GameObject newParentTab = (GameObject)Instantiate(tabViewPrefab, Vector3.zero, Quaternion.identity);
		newParentTab.name = "TabViewParent";
		tabView = newParentTab;
		// Passing false for worldPositionStays keeps the prefab's local position, rotation and
		// scale under this panel.
		tabView.transform.SetParent(transform, false);
	}

	public void ToggleContentManagement()
	{
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Unlocks every slot-machine, IAP and achievement car, helmet and arena in one pass, then
	/// saves and reloads through ApplyChanges.
	/// </summary>
	public void OpenAllCarsLevelsHelmets()
	{
		if (!Debug.isDebugBuild)
			return;

		CarContentInfoScriptable[] carInfos = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });
		HelmetContentInfoScriptable[] helmetInfos = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });
		ArenaContentInfoScriptable[] arenaInfos = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(new UnlockedBy[] { UnlockedBy.SlotMachine, UnlockedBy.IAP, UnlockedBy.Achievement });

		for (int i = 0; i < carInfos.Length; ++i)
			SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Add(carInfos[i].ID);

		for (int i = 0; i < helmetInfos.Length; ++i)
			SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Add(helmetInfos[i].ID);

		for (int i = 0; i < arenaInfos.Length; ++i)
			SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Add(arenaInfos[i].ID);

		ApplyChanges();
	}

	/// <summary>
	/// Resets the three unlock sets to the GlobalConstants start lists and saves. Clearing first
	/// drops anything unlocked before.
	/// </summary>
	public void OpenBasicCarsLevelsHelmets()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Clear();
		SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Clear();
		SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Clear();

		SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.UnionWith(GlobalConstants.startCars);
		SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.UnionWith(GlobalConstants.startArenas);
		SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.UnionWith(GlobalConstants.startHelmets);

		ApplyChanges();
	}


	public void HideFPSCounter()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<GameManager>.Instance.showFPSCounter = false;
	}

	public void ChangeCoinBalance(int amount)
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(amount, CoinSinkOrSource.Debug, string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
		// Math.Abs keeps the coin animation count positive for either sign; for example, -500
		// plays 500 flying coins.
		SingletonBase<GameManager>.Instance.PlayFlyingCoins(Math.Abs(amount), false);
	}

	public void SetCoinsToZero()
	{
		if (!Debug.isDebugBuild)
			return;

		// Writes the field directly instead of going through AddCoins, then plays a one-coin
		// animation as visual feedback.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.coins = 0;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
		SingletonBase<GameManager>.Instance.PlayFlyingCoins(Math.Abs(1), false);
	}

	public void ChangeKeyBalance(int amount)
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddKeys(amount, string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void SetKeysToZero()
	{
		if (!Debug.isDebugBuild)
			return;

		// Direct field write rather than going through AddKeys, saved at once.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.keys = 0;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void ChangeBoltBalance(int amount)
	{
		if (!Debug.isDebugBuild)
			return;

		// Bolts go through PlayerDataManager rather than PlayerData, with "DebugTools" passed as
		// the source label.
		SingletonBase<PlayerDataManager>.Instance.AddBolts(amount, "DebugTools", string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void SetBoltsToZero()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts = 0;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void ChangeHotBoltBalance(int amount)
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.AddHotBolts(amount, "DebugTools", string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void SetHotBoltsToZero()
	{
		if (!Debug.isDebugBuild)
			return;

		// Subtracts the current balance from itself through SubstractHotBolts, so 40 hot bolts
		// minus 40 leaves 0 and that method's own bookkeeping runs instead of a raw field write.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.SubstractHotBolts(SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotBolts(), string.Empty, Rarity.None, string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void ChangeHotTicketBalance(int amount)
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(amount, EventCurrencySinkOrSource.Debug, string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void SetHotTicketsToZero()
	{
		if (!Debug.isDebugBuild)
			return;

		// Adds the negated balance, so 35 tickets plus -35 gives 0.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(-SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets(), EventCurrencySinkOrSource.Debug, string.Empty);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void OpenAllMissions()
	{
		if (!Debug.isDebugBuild)
			return;

		// The static flag on MissionRingView is what changes here, because AddAllContentItems
		// returns at once for MISSION.
		MissionRingView.ALL_MISSIONS_OPEN = true;
		AddAllContentItems(DebugToolsContentItemType.MISSION);
	}

	public void CloseAllMissions()
	{
		if (!Debug.isDebugBuild)
			return;

		// Clears the static flag and wipes all mission saves through RemoveAllContentItems.
		MissionRingView.ALL_MISSIONS_OPEN = false;
		RemoveAllContentItems(DebugToolsContentItemType.MISSION);
	}

	public void HideDebugMenu()
	{
		if (!Debug.isDebugBuild)
			return;

		testingMenu.SetActive(false);
	}

	public void ChangeLanguage()
	{
		if (!Debug.isDebugBuild)
			return;

		// Loads whatever GetNextLanguage returns and reloads Menu so the localized text is
		// redrawn.
		SingletonBase<LocalizationManager>.Instance.LoadLanguage(SingletonBase<LocalizationManager>.Instance.GetNextLanguage().ToString());
		SceneManager.LoadScene("Menu");
	}
	public void SetDropDownLanguage()
	{
		if (!Debug.isDebugBuild)
			return;

		// Finds the dropdown by name in the scene and casts its option index straight to
		// LocalizationManager.Languages, so the options must be listed in enum order.
		int value = GameObject.Find("LanguageDropdownmenu").GetComponent<Dropdown>().value;
		LocalizationManager.Languages lanTemp = (LocalizationManager.Languages)value;
		SingletonBase<LocalizationManager>.Instance.LoadLanguage(lanTemp.ToString());
		SceneManager.LoadScene("Menu");
	}

	public void AddPlayedKothGames()
	{
		if (!Debug.isDebugBuild)
			return;

		// Statistic counters go up by one per click and are saved at once.
		SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.gamesPlayed1PKot++;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void AddCompletedMissionCount()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.missionCompleted++;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	public void FaceBookLiked()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
	}

	/// <summary>
	/// Moves GameManager's today forward one day. Date drops the time part first, so the result is
	/// midnight of the next day.
	/// </summary>
	public void CreateNextDailyMission()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(1);

		// The daily mission date and the selected mission follow the new day, so the mission shown
		// matches it.
		SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

		SingletonBase<GameManager>.instance.SelectedDailyMission = SingletonBase<GameManager>.Instance.today;

		Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);

		// Shows the SuperStar calendar mission for the new day before Menu reloads.
		dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today,  CalendarType.SuperStar).MissionName;
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Same as CreateNextDailyMission but one day back; for example, 1 March becomes 28 or 29
	/// February.
	/// </summary>
	public void CreatePreviousDailyMission()
	{
		if (!Debug.isDebugBuild)
			return;

		SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(-1);

		SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

		SingletonBase<GameManager>.instance.SelectedDailyMission = SingletonBase<GameManager>.Instance.today;

		Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);

		dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, CalendarType.SuperStar).MissionName;
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Moves today to the last day of its month, or of the next month when today is already the
	/// last day. For example, 10 January moves 31 - 10 = 21 days on, to 31 January. From 31 January
	/// it first steps to 1 February, then 28 - 1 = 27 days on, to 28 February in a non-leap year.
	/// </summary>
	public void OpenWholeMonth()
	{
		if (!Debug.isDebugBuild)
			return;

		DateTime today = SingletonBase<GameManager>.Instance.today.Date;

		int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);

		if (daysInMonth == today.Day)
		{
			SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(1);

			today = SingletonBase<GameManager>.Instance.today.Date;
			daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
		}

		SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays(daysInMonth - today.Day);

		SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

		Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Subtracting today's day number always lands on the last day of the previous month; for
	/// example, 15 March minus 15 days is 28 or 29 February.
	/// </summary>
	public void PreviousMonth()
	{
		if (!Debug.isDebugBuild)
			return;

		DateTime today = SingletonBase<GameManager>.Instance.today.Date;

		int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);

		SingletonBase<GameManager>.Instance.today = SingletonBase<GameManager>.Instance.today.Date.AddDays( -(today.Day));

		SingletonBase<GameManager>.Instance.dailyMissionDate = SingletonBase<GameManager>.Instance.today;

		Debug.Log("today: " + SingletonBase<GameManager>.Instance.today.Day + " / " + SingletonBase<GameManager>.Instance.today.Month + " / " + SingletonBase<GameManager>.Instance.today.Year);
		dailyMissionName.text = "Current daily mission:\n" + SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, CalendarType.SuperStar).MissionName;
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Shows an interstitial only if ads are enabled and one is ready; otherwise the click does
	/// nothing.
	/// </summary>
	public void ShowInterstitial()
	{
		if (!Debug.isDebugBuild)
			return;

		if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsInterstitialReady())
			SingletonBase<AdsHelper>.Instance.ShowInterstitial(AdRewardType.Coins, "Debug Tools", 10);
	}

    public void ShowRewardedAd()
    {
        if (!Debug.isDebugBuild)
			return;

		if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsAdReady())
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(AdRewardType.None, "Debug Tools", 10);
    }

	/// <summary>
	/// For each day of the current month, asks MissionManager which SuperStar calendar mission maps
	/// to that date and adds its id to unlockedDailyMissions, then saves and reloads.
	/// </summary>
	public void UnlockAllCalendarMissions()
	{
		DateTime today = SingletonBase<GameManager>.Instance.today;
		System.Globalization.JulianCalendar jc = new System.Globalization.JulianCalendar();
		int days = jc.GetDaysInMonth(today.Year, today.Month);
		Debug.Log("Days in month: " + days);
		for (int i = 1; i <= days; i++)
		{
			int missionID = SingletonBase<MissionManager>.instance.GetMissionIDFromDate(new DateTime(today.Year, today.Month, i), CalendarType.SuperStar);
			SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions.Add(missionID);
			Debug.Log("Unlocked mission for " + new DateTime(today.Year, today.Month, i));
		}

		ApplyChanges();
	}

	/// <summary>
	/// Marks each day's SuperStar calendar mission of the current month as complete through
	/// MissionManager, then saves and reloads.
	/// </summary>
	public void CompleteAllCalendarMissions()
	{
		DateTime today = SingletonBase<GameManager>.Instance.today;
		System.Globalization.JulianCalendar jc = new System.Globalization.JulianCalendar();
		int days = jc.GetDaysInMonth(today.Year, today.Month);
		Debug.Log("Days in month: " + days);
		for (int i = 1; i <= days; i++)
		{
			RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetDailyMission(new DateTime(today.Year, today.Month, i), CalendarType.SuperStar);
			SingletonBase<MissionManager>.Instance.CompleteMission(mission.MissionID);
			Debug.Log("Completed mission for " + new DateTime(today.Year, today.Month, i));
		}


		ApplyChanges();
	}

	/// <summary>
	/// Does not call SaveGame; the change is only written by a later save such as ApplyChanges.
	/// </summary>
	public void OnClickChangeTickets(int amount)
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(amount, EventCurrencySinkOrSource.Debug, string.Empty);
	}
	/// <summary>
	/// The boss setters edit RaidBossInfo in memory, and none of them saves.
	/// </summary>
	public void OnClickBossStatus(bool available)
	{
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.available = available;
	}

	/// <summary>
	/// stage indexes RaidBossStageHealths, so it must be within that array; the boss then starts
	/// the stage at full health.
	/// </summary>
	public void OnClickSetPhase(int stage)
	{
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.stage = stage;
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossStageHealths[stage];
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth;
	}

	public void OnClickSetBossHealthLow()
	{
		// Sets health to 10% of max, truncated; for example, 1000 gives 100 and 15 gives 1.
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = (int)(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth * 0.1f);
	}

	public void OnClickSetBossHealthFull()
	{
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.MaxHealth;
	}

	public void OnClickCompleteEvent()
	{
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount = 1;
	}

	/// <summary>
	/// Resets both completion and loot, so the event can be finished and claimed again.
	/// </summary>
	public void OnClickUnCompleteEvent()
	{
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.completionCount = 0;
		SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.lootCollected = false;
	}

	/// <summary>
	/// Flips the forceTutorial pref between 0 and 1. A missing key reads as 0, so the first click
	/// sets it to 1.
	/// </summary>
	public void OnClickForceTutorial()
	{
		int value = PlayerPrefs.GetInt("forceTutorial", 0);

		PlayerPrefs.SetInt("forceTutorial", value == 1 ? 0 : 1);
		PlayerPrefs.Save();
	}

	public void OnClickCompleteTutorial()
	{
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only the image's alpha changes between opaque and transparent; the object itself stays
	/// active.
	/// </summary>
	public void ToggleDebugToolsButtonVisibility()
	{
		_isDebugButtonVisible = !_isDebugButtonVisible;
		SetDebugToolsButtonVisibility(_isDebugButtonVisible);
	}

	private void SetDebugToolsButtonVisibility(bool visible)
	{
		if (_isDebugButtonVisible)
		{
			debugButtonImage.color = new Color(1, 1, 1, 1.0f);
		}
		else
		{
			debugButtonImage.color = new Color(1, 1, 1, 0.0f);
		}
	}
}
