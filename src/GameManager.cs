/*
 * Acts as the central hub of the game. On start it fixes today's date, picks the daily challenge,
 * restores the player's region and grants rewards from saved missions. It then sets up the
 * sub-managers and starts background coroutines for network time, session analytics, store version
 * checks and reminder notifications. Unlocked items live in PlayerDataManager's save data, and
 * AddItemToPlayersCollection is the single path that adds them, saves, optionally syncs to
 * PlayFab, recomputes the level and raises OnPlayerDataChange. Player level is never stored:
 * GetPlayerXp sums points for owned items and RefreshPlayerLevel maps that sum to a level through
 * GetRequiredXpForLevel. Session statistics are written to PlayerPrefs during play and are sent
 * and reset on the next launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Uses SingletonBase, so other code reaches this object as
/// SingletonBase&lt;GameManager&gt;.Instance. OnAwake runs the base setup before anything else in
/// the class.
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
    #region Public fields
    public bool debugVersion = false;
    public bool randomItemsDisabledInDebug = false;
    /// <summary>
    /// Only a flag here; whatever reads it decides when suddenDeathTime replaces the normal value.
    /// </summary>
    public bool overrideSuddenDeathTimeInDebug = true;
    public float suddenDeathTime = 900;
    public bool showFPSCounter = true;
    public DAThemeTemplate defaultTheme;
    /// <summary>
    /// Holds the menus to rebuild when returning to the menu scene, in bottom-to-top order (see
    /// StoreMenuStack). It starts with just the main menu.
    /// </summary>
    public List<Utils.Menus> initialMenuOrder = new List<Utils.Menus>() { Utils.Menus.Main };
    /// <summary>
    /// Maps a campaign name to the country codes it is enabled for. The entry "ALL" enables it
    /// everywhere (see ShouldShowCampaign).
    /// </summary>
    public Dictionary<string, HashSet<string>> activeCampaigns = new Dictionary<string, HashSet<string>>();
    /// <summary>
    /// Replaced with a fresh instance in OnAwake, so values set on it before Awake do not survive.
    /// </summary>
    public MultiplayerSettings multiplayerSettings;
    public Utils.GameMode selectedGameMode;
    /// <summary>
    /// Written by OnActiveSceneChanged when the Game scene loads. It keeps its previous value when
    /// no branch matches the current mission or mode.
    /// </summary>
    public Utils.MatchType lastGameMode;
    public bool adWatched = false;
    [HideInInspector]
    public bool showGaragePopup = true;
    [HideInInspector]
    public bool showPrizeMachinePopup = true;
    #endregion

    #region Private fields
    TimeManager _timeManager;
    AchievementManager _achievementManager = new AchievementManager();
    LeaderboardManager _leaderboardManager = new LeaderboardManager();
    Utils.PromotionManager _promotionManager = new Utils.PromotionManager();
    VideoRecordingManager _videoRecordingManager = new VideoRecordingManager();
    PlayfabManager _playfabManager = new PlayfabManager();
    IAPManager _iapManager = new IAPManager();
    SuperstarDataObjects _superstarDataObjects = new SuperstarDataObjects();
    /// <summary>
    /// Set to Time.time once in OnAwake.
    /// </summary>
    public float lastPlaySessionTimeUpdate;
    [HideInInspector]
    public string CurrentIapTarget = "normal";
    /// <summary>
    /// Set from server or device time at Start, and refreshed by PollNetworkTimeRoutine once
    /// network time and login are both available.
    /// </summary>
    public DateTime today = new DateTime();
    /// <summary>
    /// Backing fields for SelectedDailyMission and SelectedEventMission. default(DateTime) means
    /// "not chosen yet".
    /// </summary>
    System.DateTime _selectedDailyMission;
    System.DateTime _selectedEventMission;
    /// <summary>
    /// Set equal to today at Start.
    /// </summary>
    public System.DateTime dailyMissionDate = new DateTime();
    [HideInInspector]
    public Utils.Scenes activeScene;
    int _activeLevel = 0;
    int _activeP1Car = 0;
    int _activeP2Car = 0;
    int _activeP1Helmet = 0;
    int _activeP2Helmet = 0;
    /// <summary>
    /// A value of -1 means "not computed yet": the PlayerLevel and PlayerXP getters call
    /// RefreshPlayerLevel when they see a negative value.
    /// </summary>
    int _playerLevel = -1;
    int _playerXP = -1;
    public int footballScore1 = 0;
    public int footballScore2 = 0;
    public int footballCrossPromoCounter = 0;
    /// <summary>
    /// Field name kept as spelled; other code refers to it by this name.
    /// </summary>
    public int secondsSurvided = 0;
    /// <summary>
    /// Raised by HandleRateUsPopupWinstreak. It is never cleared in this class.
    /// </summary>
    public bool showRateUsPopup = false;
    /// <summary>
    /// Counts consecutive wins, but only while the rate-us popup has not been shown (see
    /// HandleRateUsPopupWinstreak).
    /// </summary>
    public int winStreak = 0;
    public bool randomMirrorMatchesOn;
    /// <summary>
    /// Cached by GetIapShopMenu after the first successful lookup.
    /// </summary>
    IAPShopMenu _iapShopMenu;
    [SerializeField]
    CountryCodes _playerRegion;
    [HideInInspector]
    public bool InitCompleted = false;
    /// <summary>
    /// Filled in by GetStoreVersion.OnFinished when the store check completes. It keeps its default
    /// values if the check never ran or failed.
    /// </summary>
    public DAStoreInfo daStoreInfo;
    /// <summary>
    /// Set by GenerateMatchID and read through MatchId. It stays null until the first call.
    /// </summary>
    string matchId;
    /// <summary>
    /// Created lazily by the ThemeManager getter from defaultTheme.
    /// </summary>
    ThemeManager _themeManager;
    /// <summary>
    /// Starts with an empty handler, so invoking it is a no-op until listeners subscribe.
    /// </summary>
    public event DoOnPlayerDataChange OnPlayerDataChange = () => { };
    static DoOnPlayerDataChange cis;

    public delegate void DoOnPlayerDataChange();

    /// <summary>
    /// Version string read from the store page, plus whether it is newer than the running build.
    /// </summary>
    public struct DAStoreInfo
    {
        public string currentStoreVersion;
        public bool updateAvailable;
    }

    /// <summary>
    /// Describes the current multiplayer session: the local player, whether it hosts, the host id
    /// and the mode.
    /// </summary>
    public class MultiplayerSettings
    {
        public Multiplayer player;
        public bool isHost;
        public int hostID;
        public MultiplayerMode multiplayerMode;
    }

    public enum MultiplayerMode
    {
        Normal,
        Football
    }
    #endregion

    #region Properties
    public Utils.MissionType currentMissionType { get; set; }

    /// <summary>
    /// Reads straight through to the saved data. It is null when UpdateDailyChallenge cleared it
    /// for a player below level 1.
    /// </summary>
    public Serializer.DailyChallenge CurrentDailyChallenge
    {
        get { return SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge; }
    }

    public Serializer.MissionPool CurrentMissionPool { get; set; }

    /// <summary>
    /// Creates a TimeManager on first access if none exists. OnAwake normally creates one earlier.
    /// </summary>
    public TimeManager TimeManager
    {
        get
        {
            if (_timeManager == null)
            {
                _timeManager = new TimeManager(this);
            }
            return _timeManager;
        }

        private set
        {
            _timeManager = value;
        }
    }

    /// <summary>
    /// On first read it becomes the current server or device time. Assigning default(DateTime)
    /// makes the next read reset it to now.
    /// </summary>
    public System.DateTime SelectedDailyMission
    {
        get
        {
            if (_selectedDailyMission == default(System.DateTime))
            {
                _selectedDailyMission = GetServerOrDeviceTime();
            }
            return _selectedDailyMission;
        }
        set
        {
            _selectedDailyMission = value;
        }
    }

    public System.DateTime SelectedEventMission
    {
        get
        {
            if (_selectedEventMission == default(System.DateTime))
            {
                _selectedEventMission = GetServerOrDeviceTime();
            }
            return _selectedEventMission;
        }
        set
        {
            _selectedEventMission = value;
        }
    }
    public AchievementManager AchievementManager { get { return _achievementManager; } }
    public LeaderboardManager LeaderboardManager { get { return _leaderboardManager; } }
    public Utils.PromotionManager PromotionManager { get { return _promotionManager; } }
    public VideoRecordingManager VideoRecordingManager { get { return _videoRecordingManager; } }

    public PlayfabManager PlayfabManager { get { return _playfabManager; } }
    public IAPManager IAPManager { get { return _iapManager; } }

    /// <summary>
    /// Only CheckGeoLocation and SetPlayerRegion change this.
    /// </summary>
    public CountryCodes PlayerRegion
    {
        get { return _playerRegion; }
        private set { _playerRegion = value; }
    }

    public string MatchId
    {
        get { return matchId; }
    }

    /// <summary>
    /// Builds a ThemeManager from defaultTheme on first access and reuses it afterwards.
    /// </summary>
    public ThemeManager ThemeManager
    {
        get
        {
            if (_themeManager != null)
            {
                return _themeManager;
            }

            _themeManager = new ThemeManager(defaultTheme);

            return _themeManager;
        }

        private set
        {
            _themeManager = value;
        }
    }
    /// <summary>
    /// Computed on demand: a negative backing value triggers RefreshPlayerLevel, which also fills
    /// PlayerXP.
    /// </summary>
    public int PlayerLevel
    {
        get
        {
            if (_playerLevel < 0)
            {
                RefreshPlayerLevel();
            }

            return _playerLevel;
        }

        private set
        {
            _playerLevel = value;
        }
    }
    /// <summary>
    /// Shares the same lazy refresh as PlayerLevel, so reading either property computes both.
    /// </summary>
    public int PlayerXP
    {
        get
        {
            if (_playerXP < 0)
            {
                RefreshPlayerLevel();
            }

            return _playerXP;
        }

        private set
        {
            _playerXP = value;
        }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Plain setters and getters for the ids selected for the next match. No validation is done on
    /// the ids.
    /// </summary>
    public void SetActiveLevel(int id)
    {
        _activeLevel = id;
    }

    public void SetActiveP1Car(int id)
    {
        _activeP1Car = id;
    }

    public void SetActiveP2Car(int id)
    {
        _activeP2Car = id;
    }
    public void SetActiveP1Helmet(int id)
    {
        _activeP1Helmet = id;
    }

    public void SetActiveP2Helmet(int id)
    {
        _activeP2Helmet = id;
    }

    public int GetActiveLevelId()
    {
        return _activeLevel;
    }

    public int GetActiveP1CarId()
    {
        return _activeP1Car;
    }

    public int GetActiveP2CarId()
    {
        return _activeP2Car;
    }
    public int GetActiveP1HelmetId()
    {
        return _activeP1Helmet;
    }

    public int GetActiveP2HelmetId()
    {
        return _activeP2Helmet;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Hooks the scene-change callback that OnDestroy later removes. It also creates the
    /// multiplayer settings and the TimeManager before any Start method can ask for them.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        activeScene = Utils.Scenes.Menu;

        SceneManager.activeSceneChanged += OnActiveSceneChanged;

        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;

        multiplayerSettings = new MultiplayerSettings();
        _timeManager = new TimeManager(this);
        lastPlaySessionTimeUpdate = Time.time;
    }

    /// <summary>
    /// Runs as a coroutine so it can wait half a second of real time after fixing today's date.
    /// Ordering matters. The daily challenge is chosen before the geo check and reward recovery.
    /// PlayerLevel is computed lazily inside UpdateDailyChallenge and again explicitly before
    /// InitCompleted is set. PlayFab and notification scheduling run only after the tutorial is
    /// done.
    /// </summary>
    IEnumerator Start()
    {
        // Captured before the wait, so UpdateDailyChallenge and ShowNextWeekObdeLiaPrize compare
        // against this value even if network time arrives later.
        today = GetServerOrDeviceTime();
        dailyMissionDate = today;
        yield return new WaitForSecondsRealtime(0.5f);
        ThemeManager.StopPollingTheme();
        // This profiler sample wraps the synchronous startup work; it ends right after
        // InitCompleted is set.
        UnityEngine.Profiling.Profiler.BeginSample("game manager");
        Debug.Log("Profiler begin, frame " + Time.frameCount);
        UpdateDailyChallenge();
        CheckGeoLocation();
        // Runs before the achievement manager is initialized in this method, and sets achievement
        // values from the current unlock counts.
        GiveMissedRewards();

        StartCoroutine(PollNetworkTimeRoutine());

        InitSettings();

        // The store page is downloaded only on a local-area network connection, not on a carrier
        // connection.
        if (UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            StartCoroutine(CheckStoreForUpdates());
        }

        _promotionManager.Initialize();

        _superstarDataObjects.Initialize();

        if (PlayerPrefs.HasKey("LogInEnabled") == false || PlayerPrefs.GetInt("LogInEnabled") == 0) //don't show multiple login popups
        {
            _achievementManager.Initialize();
        }

        _iapManager.Initialize();

        _videoRecordingManager.Initialize();

        StartCoroutine(HandleSessionDataAnalytics());

        RefreshPlayerLevel();
        InitCompleted = true;

        UnityEngine.Profiling.Profiler.EndSample();

        // Both checks test the same tutorial flag. The first starts PlayFab login and sync; the
        // second handles notifications.
        if (SingletonBase<PlayerDataManager>.instance.IsTutorialCompleted())//attempt login and playfab syncup
        {
            _playfabManager.Initialize();
        }

        if (SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
        {
            // When remote settings already loaded, notifications are scheduled now. Otherwise
            // RemoteSettingsUpdated runs once on the next update event.
            if (SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
            {
                RemoteSettingsUpdated();
            }
            else
            {
                SingletonBase<RemoteSettingsManager>.Instance.OnRemoteSettingsUpdatedEvent += RemoteSettingsUpdated;
            }
        }
        StartCoroutine(ShowNextWeekObdeLiaPrize());
    }

    /// <summary>
    /// Unsubscribes itself before scheduling, so a later settings update does not schedule the
    /// notifications a second time.
    /// </summary>
    void RemoteSettingsUpdated()
    {
        Debug.Log("#GameMan Remotesettings updated");
        SingletonBase<RemoteSettingsManager>.Instance.OnRemoteSettingsUpdatedEvent -= RemoteSettingsUpdated;
        StartCoroutine(HandleLocalNotifications());
    }

    /// <summary>
    /// Reports the previous session. SessionLength was saved every five seconds by SaveSessionData,
    /// and the per-match-type counters were raised by OnActiveSceneChanged. The event must be sent
    /// and the values reset before SaveSessionData starts, because that coroutine immediately
    /// overwrites SessionLength with this session's time.
    /// </summary>
    IEnumerator HandleSessionDataAnalytics()
    {
        //get this basically at the start of each application session
        yield return new WaitForSecondsRealtime(2.0f);
        SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.IncreaseSessionCount();
        // Each MatchType name doubles as a PlayerPrefs key, which is how OnActiveSceneChanged
        // stores the counts.
        string[] matchTypeStrings = Enum.GetNames(typeof(Utils.MatchType));
        var args = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("Session_duration", (int)PlayerPrefs.GetFloat("SessionLength"))
        };
        for (int i = 0; i < matchTypeStrings.Length; i++)
        {
            // The NA entry is not sent as a match count.
            if (matchTypeStrings[i].Equals("NA"))
            {
                continue;
            }
            Debug.Log("Sending last session analytics. Matches played - " + matchTypeStrings[i] + " - " + PlayerPrefs.GetInt(matchTypeStrings[i]));
            args.Add(new KeyValuePair<string, object>("Matches_played_" + matchTypeStrings[i], PlayerPrefs.GetInt(matchTypeStrings[i])));
        }
        AnalyticsController.GenericAnalyticsEvent("SessionEnded", args);
        PlayerPrefs.SetFloat("SessionLength", 0.0f);
        for (int i = 0; i < matchTypeStrings.Length; i++)
        {
            PlayerPrefs.SetFloat(matchTypeStrings[i], 0.0f);
        }
        StartCoroutine(SaveSessionData());
    }

    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens. The id is also kept for MatchId.
    /// </summary>
    public string GenerateMatchID()
    {
        matchId = Guid.NewGuid().ToString("N");
        return matchId;
    }

    /// <summary>
    /// Runs every frame. When the social login state disagrees with LogInEnabled (0 pairs with
    /// signed in), the flag is flipped to match and the game is saved. For example, signing in
    /// while the flag is 1 sets it to 0.
    /// </summary>
    void Update()
    {
        if (Social.localUser.authenticated != (PlayerPrefs.GetInt("LogInEnabled") == 0))
        {
            if (PlayerPrefs.GetInt("LogInEnabled") == 0)
            {
                PlayerPrefs.SetInt("LogInEnabled", 1);
            }
            else
            {
                PlayerPrefs.SetInt("LogInEnabled", 0);
            }

            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }
    }

    /// <summary>
    /// Sums points over every owned car, arena and helmet, skipping the starting items listed in
    /// GlobalConstants. Points by rarity are Common 2, Rare 3, Legendary 4 and Achievement 4.
    /// Baseball, Boss and IAP give 0. The four remaining tiers give 2, 3, 4 and 5. For example, one
    /// extra Rare car plus one extra Common helmet gives 5 XP. Items whose data cannot be found are
    /// logged and skipped.
    /// </summary>
    public int GetPlayerXp()
    {
        int xp = 0;
        foreach (int carId in SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds)
        {
            bool isStartingItem = false;

            for (int k = 0; k < Utils.GlobalConstants.startCars.Length; k++)
            {
                if (carId == Utils.GlobalConstants.startCars[k])
                {
                    isStartingItem = true;
                }
            }

            if (isStartingItem)
            {
                continue;
            }

            // GetCar returns the CarBehavior on the car's prefab. This branch handles a prefab
            // without that component.
            CarBehavior car = GetCar(carId);
            if (car == null)
            {
                Debug.LogError("GetPlayerXp, no car found with id " + carId);
                continue;
            }

            if (car.rarity == Rarity.Common)
            {
                xp += 2;
            }
            else if (car.rarity == Rarity.Rare)
            {
                xp += 3;
            }
            else if (car.rarity == Rarity.Legendary)
            {
                xp += 4;
            }
            else if (car.rarity == Rarity.Achievement)
            {
                xp += 4;
            }
            else if (car.rarity == Rarity.Baseball)
            {

            }
            else if (car.rarity == Rarity.Boss)
            {

            }
            else if (car.rarity == Rarity.IAP)
            {

            }
            else if (car.rarity == Rarity.CommonObdelia)
            {
                xp += 2;
            }
            else if (car.rarity == Rarity.RareObdelia)
            {
                xp += 3;
            }
            else if (car.rarity == Rarity.EpicObdelia)
            {
                xp += 4;
            }
            else if (car.rarity == Rarity.LegendaryObdelia)
            {
                xp += 5;
            }
        }

        foreach (int arenaId in SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds)
        {
            bool isStartingItem = false;

            for (int k = 0; k < Utils.GlobalConstants.startArenas.Length; k++)
            {
                if (arenaId == Utils.GlobalConstants.startArenas[k])
                {
                    isStartingItem = true;
                }
            }

            if (isStartingItem)
            {
                continue;
            }

            ArenaContentInfoScriptable arena = GetLevel(arenaId);
            if (arena == null)
            {
                Debug.LogError("GetPlayerXp, no arena found with id " + arenaId);
                continue;
            }

            if (arena.Rarity == Rarity.Common)
            {
                xp += 2;
            }
            else if (arena.Rarity == Rarity.Rare)
            {
                xp += 3;
            }
            else if (arena.Rarity == Rarity.Legendary)
            {
                xp += 4;
            }
            else if (arena.Rarity == Rarity.Achievement)
            {
                xp += 4;
            }
            else if (arena.Rarity == Rarity.Baseball)
            {

            }
            else if (arena.Rarity == Rarity.Boss)
            {

            }
            else if (arena.Rarity == Rarity.IAP)
            {

            }
            else if (arena.Rarity == Rarity.CommonObdelia)
            {
                xp += 2;
            }
            else if (arena.Rarity == Rarity.RareObdelia)
            {
                xp += 3;
            }
            else if (arena.Rarity == Rarity.EpicObdelia)
            {
                xp += 4;
            }
            else if (arena.Rarity == Rarity.LegendaryObdelia)
            {
                xp += 5;
            }
        }

        foreach (int helmetID in SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds)
        {
            bool isStartingItem = false;

            for (int k = 0; k < Utils.GlobalConstants.startHelmets.Length; k++)
            {
                if (helmetID == Utils.GlobalConstants.startHelmets[k])
                {
                    isStartingItem = true;
                }
            }

            if (isStartingItem)
            {
                continue;
            }

            ContentInfoScriptable helmet = GetHelmet(helmetID);
            if (helmet == null)
            {
                Debug.LogError("GetPlayerXp, no helmet found with id " + helmetID);
                continue;
            }

            if (helmet.Rarity == Rarity.Common)
            {
                xp += 2;
            }
            else if (helmet.Rarity == Rarity.Rare)
            {
                xp += 3;
            }
            else if (helmet.Rarity == Rarity.Legendary)
            {
                xp += 4;
            }
            else if (helmet.Rarity == Rarity.Achievement)
            {
                xp += 4;
            }
            else if (helmet.Rarity == Rarity.Baseball)
            {

            }
            else if (helmet.Rarity == Rarity.Boss)
            {

            }
            else if (helmet.Rarity == Rarity.IAP)
            {

            }
            else if (helmet.Rarity == Rarity.CommonObdelia)
            {
                xp += 2;
            }
            else if (helmet.Rarity == Rarity.RareObdelia)
            {
                xp += 3;
            }
            else if (helmet.Rarity == Rarity.EpicObdelia)
            {
                xp += 4;
            }
            else if (helmet.Rarity == Rarity.LegendaryObdelia)
            {
                xp += 5;
            }
        }
        return xp;
    }

    /// <summary>
    /// Builds the cumulative XP table on every call. Level 0 is 0 and level 1 is 8. Levels 2 to 5
    /// are 8 plus 2^level: 12, 16, 24 and 40. From level 6 on each step adds 75: level 6 is 83,
    /// level 7 is 158, and level 24 is 8 + 75 × 19 = 1433. Valid input is 0 to 24; any other index
    /// throws IndexOutOfRangeException.
    /// </summary>
    public int GetRequiredXpForLevel(int level)
    {
        int maxLevels = 25;
        int levelIncrement = 75;
        int dubblingLevels = 6;
        int topChange = 8;
        int[] levels = new int[maxLevels];
        levels[0] = 0;
        levels[1] = topChange;
        for (int i = 2; i < dubblingLevels; i++)
        {
            levels[i] = topChange + (int)Math.Pow(2, i);
        }
        int c = 1;
        for (int i = dubblingLevels; i < maxLevels; i++)
        {
            levels[i] = topChange + (c * levelIncrement);
            c++;
        }
        return levels[level];
    }

    /// <summary>
    /// Scans downward from level 20 and keeps the first level whose threshold the XP reaches. For
    /// example, 30 XP passes level 4 (24) but not level 5 (40), so the level is 4. Level 20 is
    /// therefore the highest this method assigns, even though the table runs to 24.
    /// </summary>
    public void RefreshPlayerLevel()
    {
        int l = 0;
        int xp = GetPlayerXp();

        for (int i = 20; i >= 0; i--)
        {
            if (xp >= GetRequiredXpForLevel(i))
            {
                l = i;
                break;
            }
        }

        PlayerLevel = l;
        PlayerXP = xp;
    }

    /// <summary>
    /// Replays the rewards of every mission in MissionSaves, granting any car, helmet or arena the
    /// player still lacks. This catches rewards that were earned but never added. Each grant also
    /// queues an achievement popup. Hardcore and superstar statistics are filled from these counts
    /// only when they are still 0. A missing mission id is skipped.
    /// </summary>
    void GiveMissedRewards()
    {
        int hardcoreCompleted = 0;
        int superstarAchieved = 0;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves != null)
        {
            foreach (var missionSave in SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves.Keys)
            {
                RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(missionSave);
                if (mission == null)
                {
                    continue;
                }
                foreach (var reward in mission.Rewards)
                {
                    if (reward.type == Utils.RewardType.Helmet && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Helmet, reward.value, true, true, true, "MissionReward", string.Empty);
                        var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, reward.value, mission.MissionDescrption);
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                    }
                    else if (reward.type == Utils.RewardType.Car && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Car, reward.value, true, true, true, "MissionReward", string.Empty);
                        var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Car, reward.value, mission.MissionDescrption);
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                    }
                    else if (reward.type == Utils.RewardType.Level && !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(reward.value))
                    {
                        AddItemToPlayersCollection(Utils.ItemType.Level, reward.value, true, true, true, "MissionReward", string.Empty);
                        var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Level, reward.value, mission.MissionDescrption);
                        SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                    }
                    // Unlike the item rewards above, boss achievements are reported again every
                    // time this runs. There is no ownership check for them.
                    if (reward.type == Utils.RewardType.BossAchievement)
                    {
                        _achievementManager.CompleteAchievementType(AchievementManager.AchievementType.DefeatBoss, reward.value);
                    }
                }
                if (mission.IsHardCoreVersion)
                {
                    hardcoreCompleted++;
                }
                if (mission.IsSuperstarMission)
                {
                    superstarAchieved++;
                }

            }
        }
        // Only seeds the statistic when it is 0; an existing nonzero count is never replaced.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted == 0 && hardcoreCompleted > 0)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.HardcoreMissionCompleted = hardcoreCompleted;
        }
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.superstarMissionCompleted == 0 && superstarAchieved > 0)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.SuperStarMissionCompleted = superstarAchieved;
        }

        //Package Achievement Check
        int itemsLockedCount = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count + SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Count + SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count - 15; //(5car, 5helmetId, 5arena)
        // Every casino count subtracts the five starting items per category, so a player who owns
        // only starting items gets 0 for each.
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinItemsFromCasino, itemsLockedCount);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinArenasFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Count - 5);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinCarsFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count - 5);
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinHelmetsFromCasino, SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Count - 5);

    }


    // The following region method should be used only for testing purpose. 
    #region 'Regions methods'

    public void SetPlayerRegion(CountryCodes region)
    {
        // Changes the region only in development builds; in release builds the call does nothing.
        if (Debug.isDebugBuild)
        {
            PlayerRegion = region;
        }
    }

    #endregion

    /// <summary>
    /// Looks for an object named "Canvas" and takes the shop menu from its MenuHandler. When that
    /// canvas has no MenuHandler it returns null, and because nothing was cached the next call
    /// searches again.
    /// </summary>
    public IAPShopMenu GetIapShopMenu()
    {
        if (_iapShopMenu == null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas.GetComponent<MenuHandler>() != null)
            {
                MenuHandler mh = canvas.GetComponent<MenuHandler>();
                _iapShopMenu = mh.iapShopMenuObj.GetComponent<IAPShopMenu>();
            }
        }
        return _iapShopMenu;
    }

    /// <summary>
    /// Cancels the notifications scheduled last time, which used ids 0 to count-1 as saved under
    /// "DA.notification_count". It then schedules four fixed reminders with ids 0 to 3 at 1, 3, 7
    /// and 14 days, with delays in milliseconds. Remote push entries get the following ids. The new
    /// count is saved so the next run can cancel exactly these ids.
    /// </summary>
    IEnumerator HandleLocalNotifications()
    {
        var notifCount = PlayerPrefs.GetInt("DA.notification_count", 0);
        for (int i = 0; i < notifCount; i++)
        {
            LocalNotification.CancelNotification(i);
        }
        notifCount = 0;
        yield return 0; //cancelling was buggy. Made sure it has a chance to complete before sending new notifications.

        LocalNotification.SendNotification(notifCount++, 86400000L /* 1 day */, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("new_daily_mission_available"), new Color32(14, 90, 196, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
        LocalNotification.SendNotification(notifCount++, 259200000L /* 3 days */, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("claim_daily_prize"), new Color32(14, 90, 196, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
        LocalNotification.SendNotification(notifCount++, 604800000L /* 7 days */, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("take_a_ride"), new Color32(14, 90, 196, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
        LocalNotification.SendNotification(notifCount++, 1209600000L /* 14 days */, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("we_miss_you"), new Color32(14, 90, 196, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);

        // A remote entry is skipped if it is due less than an hour from now, which includes past
        // times. It is also skipped if it has no translation for the current language name in
        // lower case.
        foreach (var notif in SingletonBase<RemoteSettingsManager>.Instance.PushNotifications)
        {
            var currentTime = GetServerOrDeviceTime();
            var pushTime = notif.timeToShow - currentTime;
            if (pushTime.TotalSeconds < 3600.0) continue;
            string text = string.Empty;
            if (notif.translations.TryGetValue(SingletonBase<LocalizationManager>.Instance.language.ToString().ToLower(), out text))
            {
                LocalNotification.SendNotification(notifCount++, pushTime, "DriveAhead", text, new Color32(14, 90, 196, 255), true, true, true, "", null, "default", new LocalNotification.Action[0]);
            }
        }

        PlayerPrefs.SetInt("DA.notification_count", notifCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A player who never signed in is marked with LogInEnabled 1 so the login prompt is not shown
    /// on the next launch. The TimeManager is destroyed here, so it must not be used after quit.
    /// </summary>
    void OnApplicationQuit()
    {
        if (PlayerPrefs.HasKey("LogInEnabled") == false || PlayerPrefs.GetInt("LogInEnabled") == 0) //don't show multiple login popups
        {
            if (Social.localUser.authenticated == false)
            {
                PlayerPrefs.SetInt("LogInEnabled", 1);
                Debug.Log("Do not ask for log in again");
            }
        }

        float sessionTime = Time.realtimeSinceStartup;
        Debug.Log("Application quitting");
        Debug.Log("session time: " + sessionTime + " seconds");
        _timeManager.Destroy();

        SendPlayerStateAnalytics();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            //app paused / closed
            SendPlayerStateAnalytics();
        }
    }

    void SendPlayerStateAnalytics()
    {
    }

    /// <summary>
    /// Shows the coins a finished mission awarded once the next scene loads, then zeroes the
    /// pending amount so it is not shown twice.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission != 0)
        {
            PlayFlyingCoins(SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission, true);
            SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
        }
    }

    /// <summary>
    /// Runs until the object is destroyed, saving the seconds since startup every five seconds. The
    /// next launch reads this value as the previous session's length.
    /// </summary>
    IEnumerator SaveSessionData()
    {
        while (true)
        {
            PlayerPrefs.SetFloat("SessionLength", Time.realtimeSinceStartup);
            PlayerPrefs.Save();
            yield return new WaitForSecondsRealtime(5.0f);
        }
    }

    /// <summary>
    /// Counts each match start for session analytics. Missions are classified by mission type, and
    /// a raid-boss mission overrides that. Free play is classified by the selected game mode. The
    /// count is stored in PlayerPrefs under the MatchType name. Unused assets are released on every
    /// scene change, not only for the Game scene.
    /// </summary>
    void OnActiveSceneChanged(Scene from, Scene to)
    {
        Debug.Log("Active scene changed from " + from.name + " to " + to.name);
        if (to.name.Equals("Game"))
        {
            var activeMission = SingletonBase<MissionManager>.Instance.Mission;
            if (activeMission != null)
            {
                if (currentMissionType == Utils.MissionType.Daily)
                {
                    lastGameMode = Utils.MatchType.CalendarMission;
                }
                else if (currentMissionType == Utils.MissionType.Campaign)
                {
                    lastGameMode = Utils.MatchType.CampaignMission;
                }
                else if (currentMissionType == Utils.MissionType.Tutorial)
                {
                    lastGameMode = Utils.MatchType.Classic;
                }

                // Checked after the mission-type branches, so a raid-boss mission is always
                // recorded as RaidBoss whatever its mission type.
                if (activeMission.GameMode == Utils.GameMode.RaidBoss)
                {
                    lastGameMode = Utils.MatchType.RaidBoss;
                }
            }
            else
            {
                if (selectedGameMode == Utils.GameMode.Classic)
                {
                    lastGameMode = Utils.MatchType.Classic;
                }
                else if (selectedGameMode == Utils.GameMode.Koth)
                {
                    lastGameMode = Utils.MatchType.Koth;
                }
                else if (selectedGameMode == Utils.GameMode.Multiplayer)
                {
                    lastGameMode = Utils.MatchType.Wifi;
                }
            }

            int count = PlayerPrefs.GetInt(lastGameMode.ToString(), 0);
            PlayerPrefs.SetInt(lastGameMode.ToString(), count + 1);
            Debug.Log("Updated session analytics. " + lastGameMode.ToString() + " - " + (count + 1));
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A canvas may host a MenuHandler in menus or a GameUI in matches. Whichever is found plays
    /// the coin animation and clears the pending mission coins. Nothing happens when there is no
    /// object named "Canvas".
    /// </summary>
    public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
    {
        if (GameObject.Find("Canvas") != null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas.GetComponent<MenuHandler>() != null)
            {
                canvas.GetComponent<MenuHandler>().PlayFlyingCoins(amount, playCoins);
                SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
            }
            if (canvas.GetComponent<GameUI>() != null)
            {
                canvas.GetComponent<GameUI>().PlayFlyingCoins(amount, playCoins);
                SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = 0;
            }
        }
    }

    /// <summary>
    /// Saves a menu stack in bottom-to-top order. Copying a Stack through its constructor reverses
    /// it, so popping the copy starts from the original bottom. For example, a stack with Shop
    /// pushed on top of Main is saved as [Main, Shop]. An empty stack is saved as [Main].
    /// </summary>
    public void StoreMenuStack(Stack<Utils.Menus> oldStack)
    {
        initialMenuOrder.Clear();
        if (oldStack.Count < 1)
        {
            initialMenuOrder.Add(Utils.Menus.Main);
        }
        else
        {
            Stack<Utils.Menus> temp = new Stack<Utils.Menus>(oldStack);
            int n = temp.Count;
            for (int i = 0; i < n; i++)
            {
                initialMenuOrder.Add(temp.Pop());
            }
        }
    }

    /// <summary>
    /// Writes default preference values only for keys that are not yet set, so the player's choices
    /// are kept.
    /// </summary>
    void InitSettings()
    {
        if (!PlayerPrefs.HasKey("MusicEnabled"))
        {
            PlayerPrefs.SetInt("MusicEnabled", 1);
        }
        if (!PlayerPrefs.HasKey("SoundFXEnabled"))
        {
            PlayerPrefs.SetInt("SoundFXEnabled", 1);
        }
        if (!PlayerPrefs.HasKey("RandomObjectsEnabled"))
        {
            PlayerPrefs.SetInt("RandomObjectsEnabled", 1);
        }
        if (!PlayerPrefs.HasKey("EveryplayEnabled"))
        {
            int androidYearClass = AndroidYearClass.GetAndroidYearClass();
            if (androidYearClass < 2013) //devices released before 2013 won't be able to handle Everyplay
            {
                // Stores -1 instead of 0 here, which keeps this case distinct from a later 0.
                PlayerPrefs.SetInt("EveryplayEnabled", -1);
            }
            else
            {
                PlayerPrefs.SetInt("EveryplayEnabled", 1);
            }
        }
    }

    /// <summary>
    /// The saved countryCode takes precedence. Otherwise a non-empty "countryCode" PlayerPrefs
    /// value is copied into the save data and saved. With neither, PlayerRegion stays None.
    /// </summary>
    void CheckGeoLocation()
    {
        PlayerRegion = CountryCodes.None;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode == null)
        {
            string countryCode = PlayerPrefs.GetString("countryCode");
            if (countryCode != null && !countryCode.Equals(string.Empty))
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode = countryCode;
                PlayerRegion = HelperMethods.StringToCountryCode(countryCode);
                SingletonBase<PlayerDataManager>.Instance.SaveGame();
            }
        }
        else
        {
            PlayerRegion = HelperMethods.StringToCountryCode(SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode);
        }
    }

    // Get the title data
    public Dictionary<string, string> GetYoutubeContent()
    {
        return _playfabManager.youtubeContent;
    }

    /// <summary>
    /// Unknown campaigns are hidden. A campaign with "ALL" shows everywhere; otherwise it shows
    /// only when the saved country code is listed. A player with no saved country code sees only
    /// "ALL" campaigns.
    /// </summary>
    public bool ShouldShowCampaign(string campaignName)
    {
        if (!SingletonBase<GameManager>.Instance.activeCampaigns.ContainsKey(campaignName))
        {
            return false;
        }
        HashSet<string> enabledCountries = SingletonBase<GameManager>.Instance.activeCampaigns[campaignName];
        if (enabledCountries.Contains("ALL"))
        {
            return true;
        }
        else
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode == null)
            {
                return false;
            }
            if (enabledCountries.Contains(SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True only for cars and levels whose Theme is the ObdeLia theme. Helmets and other item
    /// types always return false.
    /// </summary>
    public bool IsObdeLiaContent(ContentInfoScriptable info, Utils.ItemType itemType)
    {
        switch (itemType)
        {
            case Utils.ItemType.Car:
                if (info.Theme == Utils.LevelTheme.ObdeLia)
                {
                    return true;
                }
                return false;
            case Utils.ItemType.Helmet:
                //Helmets are not part of obdelia
                return false;
            case Utils.ItemType.Level:
                if (info.Theme == Utils.LevelTheme.ObdeLia)
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Invokes every listener subscribed to OnPlayerDataChange.
    /// </summary>
    public void NotifyPlayerDataChange()
    {
        if (OnPlayerDataChange != null)
        {
            // Notify everybody that may be interested.
            OnPlayerDataChange();
        }
    }

    /// <summary>
    /// Keeps the current challenge while its deadline is still in the future, unless forceRefresh
    /// is set. Players below level 1 get no challenge and their history is cleared, so the two
    /// fixed starter challenges come again later. Every challenge chosen here is added to
    /// previousDailyChallenges and becomes the saved current challenge.
    /// </summary>
    public void UpdateDailyChallenge(bool forceRefresh = false)
    {
        if (!forceRefresh && SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge != null && SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge.deadline.CompareTo(GetServerOrDeviceTime()) > 0)
        {
            return;
        }

        // Reading PlayerLevel here can trigger RefreshPlayerLevel when the level is still
        // uncomputed.
        if (PlayerLevel < 1)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Clear();
            SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge = null;
            return;
        }

        Serializer.DailyChallenge dc;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Count < 2)
        {
            //All this is ugly as hell, but we need two challenges that are rather easy to complete and/or to get around to.
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Count == 0)
            {
                dc = StaticDataObjects.DailyChallenges[2].instantiatedChallenge();
            }
            else
            {
                dc = StaticDataObjects.DailyChallenges[0].instantiatedChallenge();
            }
        }
        else
        {
            // The loop has a bound: at 100 iterations the current candidate is instantiated and
            // kept without further checks.
            int iterations = 0;
            for (; ; iterations++)
            {
                dc = StaticDataObjects.DailyChallenges[UnityEngine.Random.Range(0, StaticDataObjects.DailyChallenges.Length)];
                bool skip = false;
                if (dc.shootingCarRequired)
                {
                    foreach (int carId in SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds)
                    {
                        if (StaticDataObjects.ShootingCarIds.Contains(carId))
                        {
                            skip = true;
                            break;
                        }
                    }
                }

                if (SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count >= dc.completedChallengesRequired)
                {
                    skip = true;
                }

                if (!skip && iterations < 100)
                {
                    continue;
                }
                dc = dc.instantiatedChallenge();

                // A challenge whose key is among the last five completed is rejected and the loop
                // draws again, until the iteration cap is reached.
                if (!ChallengeCompletedRecently(dc, 5) || iterations >= 100)
                {
                    break;//too many iterations just go with what you have!
                }
            }
        }

        // The deadline is midnight at the start of the next day on the server or device clock. For
        // example, a challenge picked at 14:30 on a given day expires at 00:00 of the following
        // day.
        dc.deadline = GetServerOrDeviceTime().Date.AddDays(1.0);
        SingletonBase<PlayerDataManager>.Instance.PlayerData.previousDailyChallenges.Add(dc.IdKey());
        SingletonBase<PlayerDataManager>.Instance.PlayerData.dailyChallenge = dc;
    }

    /// <summary>
    /// Looks only at the last sampleSize entries of completedDailyChallenges. For example, with 12
    /// completions and a sample size of 5, indices 7 to 11 are checked. A shorter list is checked
    /// in full.
    /// </summary>
    public bool ChallengeCompletedRecently(Serializer.DailyChallenge challenge, int sampleSize)
    {
        string challengeKey = challenge.IdKey();

        for (int j = Mathf.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count - sampleSize); j < SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges.Count; j++)
        {
            string previouslyCompletedChallengeKey = SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges[j];
            if (challengeKey.Equals(previouslyCompletedChallengeKey))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Completion keys carry the description key before the first '%', and only that part is
    /// compared. For example, a stored key "desc%3" counts toward "desc". A null list returns 0.
    /// </summary>
    public int ChallengeTypeCompletionCount(string challengeDescriptionKey)
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges == null)
        {
            return 0;
        }

        int count = 0;
        foreach (string key in SingletonBase<PlayerDataManager>.Instance.PlayerData.completedDailyChallenges)
        {
            string itemKey = key.Split(new char[] { '%' })[0];
            if (itemKey.Equals(challengeDescriptionKey))
            {
                // Descriptions are equal, so this is a match.
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns false when no TimeManager exists yet, instead of throwing.
    /// </summary>
    public bool HasInternetConnection()
    {
        if (_timeManager == null)
        {
            return false;
        }
        return _timeManager.HasInternetConnectivity();
    }

    /// <summary>
    /// Unlike HasInternetConnection, this does not guard against a missing TimeManager.
    /// </summary>
    public DateTime GetRawServerTime()
    {
        return _timeManager.GetRawServerTime();
    }

    public bool TimeManagerAvailable()
    {
        return !(_timeManager == null);
    }

    /// <summary>
    /// Development builds always use the device's local clock, which lets testers change the date.
    /// Release builds ask the TimeManager, which is created on demand.
    /// </summary>
    public DateTime GetServerOrDeviceTime()
    {
        if (Debug.isDebugBuild)
        {
            return DateTime.Now;
        }
        return TimeManager.GetServerOrDeviceTime();
    }

    /// <summary>
    /// Returns 0 when no scores exist or the level has no entry yet.
    /// </summary>
    public int GetKothHighScoreForLevel(int levelID)
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores != null)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.ContainsKey(levelID))
            {
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores[levelID];
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Stores the value as given, even if it is lower than the current record. Nothing is stored or
    /// saved when the score dictionary is null.
    /// </summary>
    public void SetKothHighScoreForLevel(int levelID, int newHighScore)
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores != null)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.ContainsKey(levelID))
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores[levelID] = newHighScore;
            }
            else
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.kothHighScores.Add(levelID, newHighScore);
            }
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }
    }

    /// <summary>
    /// The single path for granting items. The order is: add to save data, save, sync to PlayFab,
    /// recompute the level, notify. Listeners therefore see the new level. An unknown item type
    /// returns before anything is saved or synced. This method does not check ownership; callers
    /// check whether the item is already open.
    /// </summary>
    public void AddItemToPlayersCollection(Utils.ItemType itemType, int itemID, bool syncToPlayfab = false, bool saveGame = true, bool notifyPlayerDataChange = true, string source = "", string productId = "")
    {
        string playfabCatalogueName = string.Empty;
        string playfabCharacterID = string.Empty;
        string playfabTagPrefix = string.Empty;

        switch (itemType)
        {
            case Utils.ItemType.Car:
                SingletonBase<PlayerDataManager>.Instance.AddCarToPlayer(itemID, source, productId, notifyPlayerDataChange);

                // Setup playfab sync info
                playfabCatalogueName = "Cars";
                playfabCharacterID = PlayfabManager.CarCharacterID;
                // The prefix ends with a dot because the PlayFab call appends the item id to it.
                playfabTagPrefix = "driveahead.items.cars.";
                break;

            case Utils.ItemType.Helmet:

                SingletonBase<PlayerDataManager>.Instance.AddHelmetToPlayer(itemID, source, productId, notifyPlayerDataChange);

                //Setup Playfab sync info
                playfabCatalogueName = "Helmets";
                playfabCharacterID = PlayfabManager.HelmetCharacterID;
                playfabTagPrefix = "driveahead.items.helmets.";
                break;

            case Utils.ItemType.Level:
                SingletonBase<PlayerDataManager>.Instance.AddArenaToPlayer(itemID, source, productId, notifyPlayerDataChange);

                // Setup Playfab sync info
                playfabCatalogueName = "Levels";
                playfabCharacterID = PlayfabManager.LevelCharacterID;
                playfabTagPrefix = "driveahead.items.levels.";
                break;
            default:
                return; // invalid item, we shouldn't continue
        }

        if (saveGame)
        {
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }

        if (syncToPlayfab)
        {
            int[] items = new int[] { itemID };

            // We expect a string that is like "driveahead.items.cars.ID" so the prefix ends with a '.'.
            PlayfabManager.TryGiveItemsToCharacter(playfabCatalogueName, playfabCharacterID, items, playfabTagPrefix);
        }

        // Runs even when saving and syncing are turned off, so PlayerLevel and PlayerXP always
        // reflect the new item.
        RefreshPlayerLevel();

        if (notifyPlayerDataChange)
        {
            // Notify everybody that may be interested.
            NotifyPlayerDataChange();
        }
    }

    public Serializer.SaleIAP GetSaleIapObject()
    {
        return SingletonBase<PlayerDataManager>.Instance.PlayerData.saleIAP;
    }


    /// <summary>
    /// Owning the helmet with id 999 doubles coin rewards; otherwise the multiplier is 1.
    /// </summary>
    public int GetRewardMultiplier()
    {
        int m = 1;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(999))
        {
            m *= 2;
        }

        return m;
    }

    /// <summary>
    /// Converts mission-data rewards into runtime Reward objects, keeping each value, and passes
    /// them on. A type without a matching case leaves reward.type at its default value.
    /// </summary>
    public void GiveRewards(Serializer.Mission.Reward[] rewards, bool giveCoins, string descriptionKey = "")
    {
        Reward[] rwds = new Reward[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            Reward reward = new Reward();
            reward.value = rewards[i].value;
            switch (rewards[i].type)
            {
                case Serializer.Mission.RewardType.Coins:
                    reward.type = Utils.RewardType.Coins;
                    break;
                case Serializer.Mission.RewardType.Car:
                    reward.type = Utils.RewardType.Car;
                    break;
                case Serializer.Mission.RewardType.Level:
                    reward.type = Utils.RewardType.Level;
                    break;
                case Serializer.Mission.RewardType.Helmet:
                    reward.type = Utils.RewardType.Helmet;
                    break;
                case Serializer.Mission.RewardType.Keys:
                    reward.type = Utils.RewardType.Keys;
                    break;
                case Serializer.Mission.RewardType.BossAchievement:
                    reward.type = Utils.RewardType.BossAchievement;
                    break;
                case Serializer.Mission.RewardType.CoinsWithAdReward:
                    reward.type = Utils.RewardType.CoinsWithAdReward;
                    break;
                case Serializer.Mission.RewardType.CoinsByRarity:
                    reward.type = Utils.RewardType.CoinsByRarity;
                    break;
                default:
                    break;
            }
            rwds[i] = reward;
        }
        GiveRewards(rwds, giveCoins, descriptionKey);
    }

    /// <summary>
    /// Coins are granted only when giveCoins is true, multiplied by GetRewardMultiplier. Keys are
    /// always granted. Cars, arenas and helmets the player already owns are skipped; new ones are
    /// added, saved, synced and get an achievement popup. CoinsWithAdReward and CoinsByRarity have
    /// no branch here, so they grant nothing.
    /// </summary>
    public void GiveRewards(Reward[] rewards, bool giveCoins, string descriptionKey = "")
    {
        foreach (Reward reward in rewards)
        {
            if (reward.type == Utils.RewardType.Coins && giveCoins)
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(reward.value * GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward);
            }
            else if (reward.type == Utils.RewardType.Keys)
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddKeys(reward.value, "MissionReward");
            }
            else if (reward.type == Utils.RewardType.Car)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Car, reward.value, true, true, true, "MissionReward", string.Empty);
                    var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Car, reward.value, descriptionKey);
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                }
            }
            else if (reward.type == Utils.RewardType.Level)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Level, reward.value, true, true, true, "MissionReward", string.Empty);
                    var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Level, reward.value, descriptionKey);
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                }
            }
            else if (reward.type == Utils.RewardType.Helmet)
            {
                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(reward.value))
                {
                    AddItemToPlayersCollection(Utils.ItemType.Helmet, reward.value, true, true, true, "MissionReward", string.Empty);
                    var achievementItem = new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, reward.value, descriptionKey);
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.pendingAchievementPopups.Add(achievementItem);
                }
            }
            else if (reward.type == Utils.RewardType.BossAchievement)
            {
                AchievementManager.CompleteAchievementType(AchievementManager.AchievementType.DefeatBoss, reward.value);
            }
        }
    }

    /// <summary>
    /// Counts a streak only until the popup has been shown once. It asks for the popup after at
    /// least 20 scored single-player games and three wins in a row. For example, win, win, loss,
    /// win leaves the streak at 1.
    /// </summary>
    public void HandleRateUsPopupWinstreak(bool matchWon)
    {
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.rateUsPopupShown)
        {
            winStreak = matchWon ? winStreak + 1 : 0;
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PScore >= 20 && winStreak >= 3)
            {
                showRateUsPopup = true;
            }
        }
    }

    /// <summary>
    /// Collects the ids of all items of the given type that are unlocked by the given source.
    /// </summary>
    /// <returns>HashSet of item ids</returns>
    public HashSet<int> GetAllUnlockableItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> unlockableCandidates = new HashSet<int>();

        switch (itemType)
        {
            case Utils.ItemType.Car:
                CarContentInfoScriptable[] carInfos = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(unlockedBy);
                for (int i = 0; i < carInfos.Length; i++)
                {
                    unlockableCandidates.Add(carInfos[i].ID);
                }
                break;
            case Utils.ItemType.Helmet:
                HelmetContentInfoScriptable[] helmetInfos = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(unlockedBy);
                for (int i = 0; i < helmetInfos.Length; i++)
                {
                    unlockableCandidates.Add(helmetInfos[i].ID);
                }
                break;
            case Utils.ItemType.Level:
                ArenaContentInfoScriptable[] arenaInfos = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(unlockedBy);
                for (int i = 0; i < arenaInfos.Length; i++)
                {
                    unlockableCandidates.Add(arenaInfos[i].ID);
                }
                break;
        }
        return unlockableCandidates;
    }

    /// <summary>
    /// Returns the unlockable ids of this type that the player already owns; the set comes from
    /// GetAllUnlockableItems and is reduced in place.
    /// </summary>
    public HashSet<int> GetUnlockedItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        var candidates = GetAllUnlockableItems(itemType, unlockedBy);

        switch (itemType)
        {
            case Utils.ItemType.Car:
                candidates.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds);
                break;
            case Utils.ItemType.Helmet:
                candidates.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds);
                break;
            case Utils.ItemType.Level:
                candidates.IntersectWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds);
                break;
        }
        return candidates;
    }

    /// <summary>
    /// Returns the ids unlockable by the given source that the player does not own yet. Null car
    /// entries are skipped. The arena and helmet lists are used without that null check. Unknown
    /// item types return an empty set.
    /// </summary>
    public HashSet<int> GetLockedItems(Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
    {
        HashSet<int> unlockableCandidates = new HashSet<int>();

        switch (itemType)
        {
            case Utils.ItemType.Car:
                CarContentInfoScriptable[] carInfos = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfos(unlockedBy);
                for (int i = 0; i < carInfos.Length; i++)
                {
                    if (carInfos[i] != null)
                    {
                        unlockableCandidates.Add(carInfos[i].ID);
                    }
                }
                unlockableCandidates.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds);
                return unlockableCandidates;
            case Utils.ItemType.Level:
                ArenaContentInfoScriptable[] arenaInfos = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfos(unlockedBy);
                for (int i = 0; i < arenaInfos.Length; i++)
                {
                    unlockableCandidates.Add(arenaInfos[i].ID);
                }
                unlockableCandidates.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds);
                return unlockableCandidates;
            case Utils.ItemType.Helmet:
                HelmetContentInfoScriptable[] helmetInfos = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(unlockedBy);
                for (int i = 0; i < helmetInfos.Length; i++)
                {
                    unlockableCandidates.Add(helmetInfos[i].ID);
                }
                unlockableCandidates.ExceptWith(SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds);
                return unlockableCandidates;
            default:
                return unlockableCandidates;
        }
    }



    /// <summary>
    /// Checks the locked items against all defined achievement conditions.
    /// Call this any time player accomplished something.
    /// </summary>
    /// <returns>A list of items unlockd during the check</returns>
    public List<StaticDataObjects.AchievementCondition> UnlockItems(Utils.ItemType itemType)
    {
        // Only items that are unlocked by achievements are considered.
        var lockedItemIDs = GetLockedItems(itemType, Utils.UnlockedBy.Achievement);

        var id_array = new int[lockedItemIDs.Count];

        lockedItemIDs.CopyTo(id_array);

        StaticDataObjects.AchievementCondition[] conditions = StaticDataObjects.achievementConditions;

        List<StaticDataObjects.AchievementCondition> conditionsMet = new List<StaticDataObjects.AchievementCondition>();
        // Compares every locked id against every condition. Each met condition grants its item
        // with PlayFab sync and is returned, so the caller can show what was unlocked.
        for (int i = 0; i < id_array.Length; i++)
        {
            for (int c = 0; c < conditions.Length; c++)
            {
                if (id_array[i] == conditions[c].itemToBeUnlockedID && conditions[c].itemTypeToBeUnlocked == itemType)
                {
                    if (CheckAchievementCondition(conditions[c].achievementConditionType, conditions[c].itemIDForCondition, conditions[c].valueToAchieve))
                    {
                        // Condition met, add the item to player's collection
                        AddItemToPlayersCollection(itemType, id_array[i], true, true, true, "Achievement", string.Empty);

                        // Add to the met condition list
                        conditionsMet.Add(conditions[c]);
                    }
                }
            }
        }
        return conditionsMet;
    }

    public CarBehavior GetCar(int carId)
    {
        return SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carId).Prefab.GetComponent<CarBehavior>();
    }

    public ArenaContentInfoScriptable GetLevel(int levelId)
    {
        return SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(levelId);
    }

    public ContentInfoScriptable GetHelmet(int helmetId)
    {
        return SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetId);
    }

    /// <summary>
    /// Compares the matching statistic with valueToAchieve, inclusive. For example, 10 flawless
    /// victories satisfy a target of 10. Unknown condition types return false.
    /// </summary>
    public bool CheckAchievementCondition(Utils.AchievementConditionType achievementConditionType, int itemToTestAgainst, int valueToAchieve)
    {
        switch (achievementConditionType)
        {
            case Utils.AchievementConditionType.FlawlessVictories:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.FlawlessVictories >= valueToAchieve;
            case Utils.AchievementConditionType.GamesPlayed1PScore:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed1PScore >= valueToAchieve;
            case Utils.AchievementConditionType.GamesPlayed2PScore:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.GamesPlayed2PScore >= valueToAchieve;
            case Utils.AchievementConditionType.MissionsCompleted:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.MissionCompleted >= valueToAchieve;
            case Utils.AchievementConditionType.SuperStarMissionsCompleted:
                return SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.superstarMissionCompleted >= valueToAchieve;
            default:
                return false;
        }
    }

    /// <summary>
    /// Waits two seconds of real time, then shows the next-week prize popup once. It requires a
    /// finished tutorial, saved time-attack info, the "TimeAttackNextWeekPrizePopup" flag set to 1,
    /// a positive NextItemReward, and a start date after the saved end time. The flag is cleared
    /// and saved before the popup appears, so it is not shown again.
    /// </summary>
    IEnumerator ShowNextWeekObdeLiaPrize()
    {
        yield return new WaitForSecondsRealtime(2.0f);
        if (!SingletonBase<PlayerDataManager>.instance.IsTutorialCompleted())
            yield break;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo == null) //set after headline
        {
            yield break;
        }
        // This value is used directly as a car id in GetCarContentInfo below.
        int count = SingletonBase<RemoteSettingsManager>.Instance.SpecialTimeAttack.NextItemReward;
        bool golden = today > SingletonBase<PlayerDataManager>.Instance.PlayerData.SpecialTimeAttackInfo.endTime;
        if (PlayerPrefs.GetInt("TimeAttackNextWeekPrizePopup", 0) == 1 && count > 0 && golden)
        {
            CarContentInfoScriptable carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(count);
            PlayerPrefs.SetInt("TimeAttackNextWeekPrizePopup", 0);
            PlayerPrefs.Save();
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas.GetComponent<MenuHandler>() != null)
            {
                MenuHandler handler = canvas.GetComponent<MenuHandler>();
                Popup popup = handler.GetPopup(Utils.Popups.wheelsOnWednesdayNextWeekPrize);
                // The first button opens the inventory and hides the popup; the second only hides
                // it.
                popup.Init(string.Empty, string.Empty, carInfo.NameKey, string.Empty, string.Empty, carInfo.Thumb, new Vector2(), () =>
                {
                    handler.TransitionToNextScreen(Utils.Menus.Inventory);
                    popup.Hide();
                }, () =>
                {
                    popup.Hide();
                }, -1f);
                handler.ShowPopup(popup, false);
            }
        }
    }

    /// <summary>
    /// Missing missions, missions with no saved pool and missions not found in their pool count as
    /// locked. Otherwise a mission's position in its pool is compared with the number unlocked. For
    /// example, with missionsUnlocked 3, positions 0 to 2 are open and position 3 is locked. A
    /// hardcore variant takes its parent's position and is compared with hardcoreMissionsUnlocked.
    /// </summary>
    public bool IsMissionLocked(int MissionID)
    {
        RuntimeMission mission = SingletonBase<MissionManager>.Instance.GetMission(MissionID);
        if (mission == null)
        {
            return true;
        }

        Serializer.MissionPool pool = null;
        foreach (Serializer.MissionPool p in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
        {
            if (p.id == mission.MissionPoolType)
            {
                pool = p;
                break;
            }
        }
        if (pool == null)
        {
            Debug.LogError("Mission pool not found for mission " + mission.MissionName);
            return true;
        }

        int currentMission = 0;
        foreach (RuntimeMission missionInPool in pool.missions)
        {
            if (missionInPool.MissionID == mission.MissionID)
            {
                if (currentMission >= pool.missionsUnlocked)
                {
                    return true;
                }
                return false;
            }
            else if (missionInPool.HardcoreVersion != null && missionInPool.HardcoreVersion.MissionID == mission.MissionID)
            {
                if (currentMission >= pool.hardcoreMissionsUnlocked)
                {
                    return true;
                }
                return false;
            }
            currentMission++;
        }

        Debug.LogError("Mission " + mission.MissionName + " not found in pool " + pool.nameKey);
        return true;
    }

    /// <summary>
    /// Always returns false; no device check is made.
    /// </summary>
    public bool DeviceCanHandleFullScreenBlur()
    {
        return false;
    }

    /// <summary>
    /// Always returns false, like DeviceCanHandleFullScreenBlur.
    /// </summary>
    public bool DeviceCanHandleNormalMaps()
    {
        return false;
    }

    /// <summary>
    /// Invoke looks the method up by its name string, so renaming StopVideoRecording breaks this
    /// call without a compile error.
    /// </summary>
    public void StopVideoRecordingAfterDelay(float delay)
    {
        Invoke("StopVideoRecording", delay);
    }

    /// <summary>
    /// Stops the recorder only when video recording is enabled in the resource manager.
    /// </summary>
    void StopVideoRecording()
    {
        if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
        {
            _videoRecordingManager.videoRecorder.StopRecording();
        }
    }

    /// <summary>
    /// Starts the page download through ThreadedJob and waits for the job's WaitFor coroutine to
    /// finish.
    /// </summary>
    IEnumerator CheckStoreForUpdates()
    {
        GetStoreVersion getStoreVersionJob = new GetStoreVersion();
        getStoreVersionJob.Start();
        yield return StartCoroutine(getStoreVersionJob.WaitFor());
    }

    /// <summary>
    /// Reads the version shown on the store page. ThreadFunction does the download and regex match,
    /// and OnFinished writes the result into daStoreInfo on the singleton.
    /// </summary>
    public class GetStoreVersion : ThreadedJob
    {
        /// <summary>
        /// Defaults to the running build's version. If the page has no version match, OnFinished
        /// compares the build with itself and no update is flagged.
        /// </summary>
        private string _storeVersion = CurrentBundleVersionWithoutBuildNumber();
        private string _error = string.Empty;

        protected override void ThreadFunction()
        {
            System.Net.WebClient webClient = new System.Net.WebClient();
            string pageURL = "https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en";
            string pageContents;
            try
            {
                pageContents = webClient.DownloadString(pageURL);
            }
            catch (System.Net.WebException)
            {

                _error = "Error downloading the resource: " + pageURL;
                return;
            }
            catch (NotSupportedException)
            {
                _error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
                return;
            }
            finally
            {
                webClient.Dispose();
            }

            // Captures the text between the softwareVersion attribute's closing quote and bracket
            // and the next '<'. Surrounding whitespace is trimmed.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\"softwareVersion\">(.*?)<");
            System.Text.RegularExpressions.Match m = regex.Match(pageContents);
            if (m.Success)
            {
                _storeVersion = m.Groups[1].ToString();
                _storeVersion = _storeVersion.Trim();
            }
        }

        /// <summary>
        /// A download error is logged and leaves daStoreInfo untouched. Otherwise the store version
        /// is always recorded. The update flag is set only when that version is valid and newer
        /// than the build, and it is never cleared here.
        /// </summary>
        protected override void OnFinished()
        {
            if (!_error.Equals(string.Empty))
            {
                Debug.LogError(_error);
                return;
            }

            Instance.daStoreInfo.currentStoreVersion = _storeVersion;
            if (PlayerDataManager.IsVersionStringValid(_storeVersion) && PlayerDataManager.VersionIsOlderThan(CurrentBundleVersionWithoutBuildNumber(), _storeVersion))
            {
                Instance.daStoreInfo.updateAvailable = true;
            }
            Debug.Log("Store version: " + _storeVersion);
        }
    }

    /// <summary>
    /// Removes the scene-change handler added in OnAwake.
    /// </summary>
    void OnDestroy()
    {
        Debug.LogWarning("Game manager is destroyed!");
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    /// <summary>
    /// When the version contains a 'b', it keeps everything before the character that precedes the
    /// first 'b'. Otherwise it returns the whole version string.
    /// </summary>
    public static string CurrentBundleVersionWithoutBuildNumber()
    {
        string[] parsedVersion = CurrentBundleVersion.version.Split(new char[] { '.' });
        int b = CurrentBundleVersion.version.IndexOf('b');
        string storeVersionWithoutBuildNumber = string.Empty;
        if (b > -1)
        {
            storeVersionWithoutBuildNumber = CurrentBundleVersion.version.Substring(0, b - 1);
        }
        else
        {
            storeVersionWithoutBuildNumber = CurrentBundleVersion.version;
        }
        return storeVersionWithoutBuildNumber;
    }

    /// <summary>
    /// Checks once per frame until both network time and PlayFab login have succeeded. It then
    /// refreshes today from the server and starts the theme query.
    /// </summary>
    IEnumerator PollNetworkTimeRoutine()
    {
        bool poll = true;
        while (poll)
        {
            if (SingletonBase<GameManager>.Instance.TimeManager.NetworkTimeAquired && PlayfabManager.LoginSuccesful)
            {
                today = GetServerOrDeviceTime();
                PlayfabManager.StartGameThemeQuery();
                poll = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Compares width divided by height with 2.0. For example, 2340 × 1080 gives about 2.17 and
    /// returns true, while 1920 × 1080 gives about 1.78 and returns false. A portrait screen gives
    /// a ratio below 1.
    /// </summary>
    public bool IsExtraWideScreen()
    {
        float deviceScreenRatio = (float)Screen.width / (float)Screen.height;

        if (deviceScreenRatio > 2.0f)
        {
            return true;
        }
        return false;
    }
    #endregion
}
