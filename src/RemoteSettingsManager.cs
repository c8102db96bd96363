/*
 * Reads live-event settings from Unity Remote Settings once per run and holds them for the rest of
 * the game. OnAwake fills every value with a built-in default. Start subscribes to
 * RemoteSettings.Updated and forces a fetch. The first update then overwrites each value whose key
 * exists, parsing compact delimited strings and JSON into arrays, dictionaries and lists. After
 * that it sets RemoteSettingsLoaded and raises OnRemoteSettingsUpdatedEvent. Callers read the
 * public properties directly, or pull raid boss data through FetchRaidBossInfo, and get defaults
 * for any key the server did not send.
 */
using System;
using CalbeDex;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Globalization;
using Utils;

/// <summary>
/// Singleton that owns all remotely tunable event values; every property has a private setter, so
/// only the load path in this class changes them after startup.
/// </summary>
public class RemoteSettingsManager : SingletonBase<RemoteSettingsManager>
{
    /// <summary>
    /// One set of timed-challenge rules. Two instances exist: DefaultTimeAttack and
    /// SpecialTimeAttack. Each is filled from its own family of remote keys.
    /// </summary>
    public class TimeAttackRemote
    {
        public int TimeAttackPlayCost;
        public string TimeAttackEvents;
        public bool TimeAttackOverrideRewards;
        public string TimeAttackRewards;
        public int TimeAttackHypeDays;
        public int TimeAttackTicketAdReward;
        public int TimeAttackMinutesBetweenAds;
        public int TimeAttackInitialTickets;
        public int TimeAttackDisableAdButtonAfterTicketCount;
        public string TimeAttackTheme;
        public string TimeAttackArena;
        public int NextItemReward;
        public string TimeAttackMusic;
        public string TimeAttackHeader;
		public int MontlyRewardForPopup;

        /// <summary>
        /// Sets the values used when no remote key overrides a field. TimeAttackArena, and for the
        /// default event also TimeAttackHeader, NextItemReward and MontlyRewardForPopup, are never
        /// read from remote in this class, so they keep these values.
        /// </summary>
        public void ResetDefaults()
        {
            TimeAttackPlayCost = 1;
            TimeAttackEvents = string.Empty;
            TimeAttackOverrideRewards = false;
            TimeAttackRewards = string.Empty;
            TimeAttackHypeDays = 7;
            TimeAttackTicketAdReward = 4;
            TimeAttackMinutesBetweenAds = 180;
            TimeAttackInitialTickets = 10;
            TimeAttackDisableAdButtonAfterTicketCount = 10;
            TimeAttackTheme = "default";
            TimeAttackArena = "SpiderParkAttack";
            NextItemReward = 0;
            TimeAttackMusic = "iyasu_looped";
            TimeAttackHeader = string.Empty;
			MontlyRewardForPopup = 0;
        }
    }

    /// <summary>
    /// One menu background option parsed from "menu.backgroundscene". Cars and Helmets always hold
    /// at least one valid enum value once the entry is in the list. Weekday strings are kept
    /// exactly as sent.
    /// </summary>
    public class BackgroundSceneRemote
    {
        public LevelID Level;
        public List<CarID> Cars = new List<CarID>();
        public List<HelmetID> Helmets = new List<HelmetID>();
        public List<string> EnabledOnWeekDays = new List<string>();
    }

    /// <summary>
    /// One scheduled notification: the local time it is meant for and its text per lowercased
    /// language code.
    /// </summary>
    public class RemotePushNotification
    {
        public DateTime timeToShow;
        public Dictionary<string, string> translations = new Dictionary<string, string>();
    }

    /// <summary>
    /// GetTimeAttack picks between these two by event type; both are created and reset in OnAwake
    /// before any remote value is applied.
    /// </summary>
    public TimeAttackRemote DefaultTimeAttack;
    public TimeAttackRemote SpecialTimeAttack;
    /// <summary>
    /// Replaced as a whole when "menu.backgroundscene" exists, even if no entry in it parses, in
    /// which case it becomes empty.
    /// </summary>
    public List<BackgroundSceneRemote> BackgroundScenesByWeekdays = new List<BackgroundSceneRemote>();

    /// <summary>
    /// Set to true only at the end of the first OnRemoteSettingsUpdated, after every key has been
    /// applied.
    /// </summary>
    public bool RemoteSettingsLoaded { get; private set; }
    /// <summary>
    /// The defaults put the start at DateTime.MaxValue and the end at DateTime.MinValue, so no
    /// moment lies between them until both remote dates parse.
    /// </summary>
    public DateTime RaidBossStartDate { get; private set; }
    public DateTime RaidBossEndDate { get; private set; }
    /// <summary>
    /// -1 is the value used when "RaidBossEventID" is absent.
    /// </summary>
    public int RaidBossEventID { get; private set; }

    // -------------------------------------------------
    #region RaidBoss remote variables
    private string _raidBossName;
    /// <summary>
    /// Raid boss values are private and reach callers only through FetchRaidBossInfo.
    /// </summary>
    private int _raidBossStageCount;
    private int _raidBossCoinLoot;
    /// <summary>
    /// The per-stage arrays are indexed by stage number. Their length comes from the number of
    /// comma-separated entries received, not from _raidBossStageCount.
    /// </summary>
    private int[] _raidBossMissionIds;
    private int[] _raidBossStageHealths;
    private int[] _raidBossWaitMinutesPerStage;
    private int _raidBossLootCar;
    private int _raidBossLootHelmet;
    private int _raidBossInitialTickets;
    private int _raidBossAdTicketReward;
    private int[] _raidBossPlayCostPerStage;
    private int _raidbossMinutesBetweenAds;
    #endregion

    public int GameOverOfferShowEveryNth { get; private set; }
    public int GameOverOfferViewTime { get; private set; }

    //Bobblehead cloud messages
    public Dictionary<string, string> BobbleheadCloudMessage { get; private set; }
    public string BobbleheadCloudMessageGuideName { get; private set; }
    public int BobbleheadCloudMessagePriority { get; private set; }
    public bool BobbleheadCloudMessageActive { get; private set; }

    //Expiration date for Soccer offer
    public DateTime SoccerOfferExpires { get; private set; }
	
    //Calendar tickets
    public int EventCalendarMultiplayerMatchPrize { get; private set; }
    public int EventCalendarOpeningPrizeFutureIncrease { get; private set; }
    public int EventCalendarOpeningPrizePastDay { get; private set; }
    public int EventCalendarOpeningPrizePresentDay { get; private set; }
    public int EventCalendarHoursBetweenAds { get; private set; }
    public int EventCalendarTicketsFromAd { get; private set; }
    public int EventCalendarInitialTickets { get; private set; }

    //Daily reward tickets
    public Dictionary<DateTime, int> DailyRewardTickets { get; private set; }

    //Daily reward hottickets
    public Dictionary<DateTime, int> DailyRewardHotTickets { get; private set; }

    public Dictionary<string, string> DisabledIAPsByWeekdays { get; private set; }

    //Wheels on Wednesday info popup
    public string WheelsOnWednesdayInfoPopup1 { get; private set; }

    //Push notifications
    public List<RemotePushNotification> PushNotifications { get; private set; }

    //Interstitial related remote settings
    public float InterstitialCooldownAfterRewardedVideo { get; private set; }
    public float InterstitialCooldownAfterInterstitial { get; private set; }
    public float InterstitialCooldownBeforeFirstOne { get; private set; }
    public bool InterstitialShowDuringTutorial { get; private set; }

    /// <summary>
    /// Makes OnRemoteSettingsUpdated apply settings only once per run. Any later Updated call is
    /// logged and ignored, so values and PushNotifications never change after the first load.
    /// </summary>
    private bool _remoteSettingsUpdatedCalled = false;

    public delegate void OnRemoteSettingsUpdatedDelegate();

    //This event is for signalling that the remote settings just got updated
    //Always check RemoteSettingsLoaded to see if remote settings actually are loaded by now.
    public event OnRemoteSettingsUpdatedDelegate OnRemoteSettingsUpdatedEvent = () => { };

    // -------------------------------------------------
    protected override void OnAwake()
    {
        Debug.Log("Remote settings OnAwake");

        // Start after end means a raid window test fails until remote dates replace both.
        RaidBossStartDate = DateTime.MaxValue;
        RaidBossEndDate = DateTime.MinValue;
        RaidBossEventID = -1;
        _raidBossName = string.Empty;
        // Default raid boss: four stages with matching four-entry arrays, and -1 for "no
        // car/helmet loot".
        _raidBossStageCount = 4;
        _raidBossCoinLoot = 5000;
        _raidBossMissionIds = new int[] { 30001, 30002, 30003, 30004 };
        _raidBossStageHealths = new int[] { 20, 25, 25, 30 };
        _raidBossWaitMinutesPerStage = new int[] { 60, 120, 180, 240 };
        _raidBossLootCar = -1;
        _raidBossLootHelmet = -1;
        _raidBossInitialTickets = 12;
        _raidBossAdTicketReward = 3;
        _raidBossPlayCostPerStage = new int[] { 2, 2, 2, 2 };
        _raidbossMinutesBetweenAds = 3;

        EventCalendarMultiplayerMatchPrize = 1;
        EventCalendarOpeningPrizeFutureIncrease = 1;
        EventCalendarOpeningPrizePastDay = 4;
        EventCalendarOpeningPrizePresentDay = 2;
        EventCalendarHoursBetweenAds = 8;
        EventCalendarTicketsFromAd = 4;
        EventCalendarInitialTickets = 12;

        BobbleheadCloudMessage = new Dictionary<string, string>();
        BobbleheadCloudMessageGuideName = string.Empty;
        BobbleheadCloudMessagePriority = 50;
        BobbleheadCloudMessageActive = false;

        SoccerOfferExpires = DateTime.MinValue;

        GameOverOfferShowEveryNth = 1;
        GameOverOfferViewTime = 10;

        // Both time attack sets start from identical defaults; only the remote keys make them
        // differ.
        DefaultTimeAttack = new TimeAttackRemote();
        SpecialTimeAttack = new TimeAttackRemote();

        DefaultTimeAttack.ResetDefaults();
        SpecialTimeAttack.ResetDefaults();

        // Collections start empty rather than null, so readers can enumerate them whether or not
        // remote data ever arrives.
        DailyRewardTickets = new Dictionary<DateTime, int>();

        DailyRewardHotTickets = new Dictionary<DateTime, int>();

        DisabledIAPsByWeekdays = new Dictionary<string, string>();

        WheelsOnWednesdayInfoPopup1 = string.Empty;

        PushNotifications = new List<RemotePushNotification>();

        // Interstitial cooldown defaults, overwritten by the "interstitial.*" float keys.
        InterstitialCooldownAfterRewardedVideo = 900.0f;
        InterstitialCooldownAfterInterstitial = 180.0f;
        InterstitialCooldownBeforeFirstOne = 60.0f;
        InterstitialShowDuringTutorial = false;
    }

    // -------------------------------------------------
    void Start()
    {
        Debug.Log("Remote settings start");
        // The handler is attached before ForceUpdate so an update raised by the fetch reaches
        // OnRemoteSettingsUpdated.
        RemoteSettings.Updated += OnRemoteSettingsUpdated;
        RemoteSettings.ForceUpdate();
    }

    // -------------------------------------------------
    public TimeAttackRemote GetTimeAttack(TimeAttackEvent type)
    {
        // Any event type other than TimeAttackEvent.Default returns SpecialTimeAttack.
        return type == TimeAttackEvent.Default ? DefaultTimeAttack : SpecialTimeAttack;
    }

    // -------------------------------------------------
    private void OnRemoteSettingsUpdated()
    {
        // Second and later updates return here before touching any value; see
        // _remoteSettingsUpdatedCalled.
        if (_remoteSettingsUpdatedCalled)
        {
            Debug.Log("OnRemoteSettingsUpdated was called more than once");
            return;
        }

        _remoteSettingsUpdatedCalled = true;

        Debug.Log("Got remote settings");
        // Each block below follows one pattern: CheckRemoteSetting guards the key, then the
        // current value is passed as the fallback. A missing or unreadable key therefore keeps the
        // default from OnAwake.
        string remoteKey = "RaidBossStartTime";
        if (CheckRemoteSetting(remoteKey))
        {
            string maintenanceString = RemoteSettings.GetString(remoteKey, string.Empty);
            DateTime date;
            // Raid and offer times use "yyyy/MM/dd HH:mm" with the invariant culture, and
            // DateTimeStyles.None leaves the result's Kind unspecified. A string in another format
            // only logs an error and keeps the previous date.
            if (DateTime.TryParseExact(maintenanceString, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                RaidBossStartDate = date;
            }
            else
            {
                Debug.LogError("#RemoteSettings: value for 'RaidBossStartTime' (" + maintenanceString + ") is not in an acceptable format");
            }
        }
        remoteKey = "RaidBossEndTime";
        if (CheckRemoteSetting(remoteKey))
        {
            string maintenanceString = RemoteSettings.GetString(remoteKey, string.Empty);
            DateTime date;
            if (DateTime.TryParseExact(maintenanceString, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                RaidBossEndDate = date;
            }
            else
            {
                Debug.LogError("#RemoteSettings: value for 'raidBossEndTime' (" + maintenanceString + ") is not in an acceptable format");
            }
        }

        remoteKey = "RaidBossEventID";
        if (CheckRemoteSetting(remoteKey))
        {
            RaidBossEventID = RemoteSettings.GetInt(remoteKey, RaidBossEventID);
        }

        remoteKey = "RaidBossName";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossName = RemoteSettings.GetString(remoteKey, _raidBossName);
        }

        remoteKey = "RaidBossStageCount";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossStageCount = RemoteSettings.GetInt(remoteKey, _raidBossStageCount);
        }

        remoteKey = "RaidBossCoinLoot";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossCoinLoot = RemoteSettings.GetInt(remoteKey, _raidBossCoinLoot);
        }

        remoteKey = "RaidBossMissions";
        if (CheckRemoteSetting(remoteKey))
        {
            // A malformed list keeps the whole previous array rather than a partial one; see
            // RemoteStringToIntArray.
            _raidBossMissionIds = RemoteStringToIntArray(remoteKey, _raidBossMissionIds);
        }

        remoteKey = "RaidBossStageHealths";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossStageHealths = RemoteStringToIntArray(remoteKey, _raidBossStageHealths);
        }

        remoteKey = "WaitMinutesPerStage";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossWaitMinutesPerStage = RemoteStringToIntArray(remoteKey, _raidBossWaitMinutesPerStage);
        }

        remoteKey = "RaidBossPlayCostPerStage";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossPlayCostPerStage = RemoteStringToIntArray(remoteKey, _raidBossPlayCostPerStage);
        }

        remoteKey = "RaidBossCarLoot";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossLootCar = RemoteSettings.GetInt(remoteKey, _raidBossLootCar);
        }

        remoteKey = "RaidBossHelmetLoot";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossLootHelmet = RemoteSettings.GetInt(remoteKey, _raidBossLootHelmet);
        }

        remoteKey = "RaidBossInitialTickets";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossInitialTickets = RemoteSettings.GetInt(remoteKey, _raidBossInitialTickets);
        }

        remoteKey = "RaidBossAdTicketReward";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidBossAdTicketReward = RemoteSettings.GetInt(remoteKey, _raidBossAdTicketReward);
        }

        remoteKey = "RaidBossMinutesBetweenAds";
        if (CheckRemoteSetting(remoteKey))
        {
            _raidbossMinutesBetweenAds = RemoteSettings.GetInt(remoteKey, _raidbossMinutesBetweenAds);
        }

        remoteKey = "BobbleheadCloudMessage";
        if (CheckRemoteSetting(remoteKey))
        {
            // An empty string returns the current dictionary. Otherwise only well-formed
            // "lang_text" pairs are kept.
            BobbleheadCloudMessage = RemoteStringToTranslationDict(remoteKey, BobbleheadCloudMessage);
        }

        remoteKey = "BobbleheadCloudMessageGuideName";
        if (CheckRemoteSetting(remoteKey))
        {
            BobbleheadCloudMessageGuideName = RemoteSettings.GetString(remoteKey, BobbleheadCloudMessageGuideName);
        }

        remoteKey = "BobbleheadCloudMessagePriority";
        if (CheckRemoteSetting(remoteKey))
        {
            BobbleheadCloudMessagePriority = RemoteSettings.GetInt(remoteKey, BobbleheadCloudMessagePriority);
        }

        remoteKey = "BobbleheadCloudMessageActive";
        if (CheckRemoteSetting(remoteKey))
        {
            BobbleheadCloudMessageActive = RemoteSettings.GetBool(remoteKey, BobbleheadCloudMessageActive);
        }

        remoteKey = "SoccerOfferExpires";
        if (CheckRemoteSetting(remoteKey))
        {
            // Same format as the raid boss dates; on failure SoccerOfferExpires stays
            // DateTime.MinValue.
            string expiresString = RemoteSettings.GetString(remoteKey, string.Empty);
            DateTime date;
            if (DateTime.TryParseExact(expiresString, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                SoccerOfferExpires = date;
            }
            else
            {
                Debug.LogError("#RemoteSettings: value for 'SoccerOfferExpires' (" + expiresString + ") is not in an acceptable format");
            }
        }



        remoteKey = "EventCalendarMultiplayerMatchPrize";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarMultiplayerMatchPrize = RemoteSettings.GetInt(remoteKey, EventCalendarMultiplayerMatchPrize);
        }

        remoteKey = "EventCalendarOpeningPrizeFutureIncrease";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarOpeningPrizeFutureIncrease = RemoteSettings.GetInt(remoteKey, EventCalendarOpeningPrizeFutureIncrease);
        }

        remoteKey = "EventCalendarOpeningPrizePastDay";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarOpeningPrizePastDay = RemoteSettings.GetInt(remoteKey, EventCalendarOpeningPrizePastDay);
        }

        remoteKey = "EventCalendarOpeningPrizePresentDay";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarOpeningPrizePresentDay = RemoteSettings.GetInt(remoteKey, EventCalendarOpeningPrizePresentDay);
        }

        remoteKey = "EventCalendarHoursBetweenAds";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarHoursBetweenAds = RemoteSettings.GetInt(remoteKey, EventCalendarHoursBetweenAds);
        }

        remoteKey = "EventCalendarTicketsFromAd";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarTicketsFromAd = RemoteSettings.GetInt(remoteKey, EventCalendarTicketsFromAd);
        }

        remoteKey = "EventCalendarInitialTickets";
        if (CheckRemoteSetting(remoteKey))
        {
            EventCalendarInitialTickets = RemoteSettings.GetInt(remoteKey, EventCalendarInitialTickets);
        }

        // Keys for the default time attack are "TimeAttack..." names plus "timeattack.theme" and
        // "timeattack.music"; the special set uses "timeattackspecial.*".
        remoteKey = "TimeAttackPlayCost";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackPlayCost = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackPlayCost);
        }

        remoteKey = "TimeAttackEvents";
        if (CheckRemoteSetting(remoteKey))
        {
            // Here the fallback is string.Empty, not the current value, unlike most other keys.
            DefaultTimeAttack.TimeAttackEvents = RemoteSettings.GetString(remoteKey, string.Empty);
        }

        remoteKey = "TimeAttackOverrideRewards";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackOverrideRewards = RemoteSettings.GetBool(remoteKey, false);
        }

        remoteKey = "TimeAttackRewards";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackRewards = RemoteSettings.GetString(remoteKey, string.Empty);
        }


        remoteKey = "TimeAttackHypeDays";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackHypeDays = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackHypeDays);
        }

        remoteKey = "TimeAttackTicketAdReward";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackTicketAdReward = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackTicketAdReward);
        }

        remoteKey = "TimeAttackMinutesBetweenAds";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackMinutesBetweenAds = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackMinutesBetweenAds);
        }

        remoteKey = "TimeAttackDisableAdButtonAfterTicketCount";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackDisableAdButtonAfterTicketCount = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackDisableAdButtonAfterTicketCount);
        }

        remoteKey = "TimeAttackInitialTickets";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackInitialTickets = RemoteSettings.GetInt(remoteKey, DefaultTimeAttack.TimeAttackInitialTickets);
        }

        remoteKey = "timeattack.theme";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackTheme = RemoteSettings.GetString(remoteKey, DefaultTimeAttack.TimeAttackTheme);
        }


        remoteKey = "timeattack.music";
        if (CheckRemoteSetting(remoteKey))
        {
            DefaultTimeAttack.TimeAttackMusic = RemoteSettings.GetString(remoteKey, DefaultTimeAttack.TimeAttackMusic);
        }





        // Special time attack values, applied after the default ones and to a separate object, so
        // the two sets never share a field.
        remoteKey = "timeattackspecial.playcost";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackPlayCost = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackPlayCost);
        }

        remoteKey = "timeattackspecial.events";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackEvents = RemoteSettings.GetString(remoteKey, string.Empty);
        }

        remoteKey = "timeattackspecial.reward.override";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackOverrideRewards = RemoteSettings.GetBool(remoteKey, false);
        }

        remoteKey = "timeattackspecial.reward.rewards";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackRewards = RemoteSettings.GetString(remoteKey, string.Empty);
        }

        remoteKey = "timeattackspecial.reward.nextItemReward";
        if (CheckRemoteSetting(remoteKey))
        {
            // Falls back to 0 rather than the current NextItemReward; both are 0 after
            // ResetDefaults.
            SpecialTimeAttack.NextItemReward = RemoteSettings.GetInt(remoteKey, 0);
        }

        remoteKey = "timeattackspecial.hypedays";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackHypeDays = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackHypeDays);
        }

        remoteKey = "timeattackspecial.ticketad.tickets";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackTicketAdReward = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackTicketAdReward);
        }

        remoteKey = "timeattackspecial.ticketad.minutesbetweenads";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackMinutesBetweenAds = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackMinutesBetweenAds);
        }

        remoteKey = "timeattackspecial.ticketad.disableAdButtonAfterTicketCount";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackDisableAdButtonAfterTicketCount = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackDisableAdButtonAfterTicketCount);
        }

        remoteKey = "timeattackspecial.initialtickets";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackInitialTickets = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.TimeAttackInitialTickets);
        }

        remoteKey = "timeattackspecial.theme";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackTheme = RemoteSettings.GetString(remoteKey, SpecialTimeAttack.TimeAttackTheme);
        }

        remoteKey = "timeattackspecial.music";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackMusic = RemoteSettings.GetString(remoteKey, SpecialTimeAttack.TimeAttackMusic);
        }

        remoteKey = "timeattackspecial.header";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.TimeAttackHeader = RemoteSettings.GetString(remoteKey, SpecialTimeAttack.TimeAttackHeader);
        }

        remoteKey = "timeattackspecial.popup.monthlyarena";
        if (CheckRemoteSetting(remoteKey))
        {
            SpecialTimeAttack.MontlyRewardForPopup = RemoteSettings.GetInt(remoteKey, SpecialTimeAttack.MontlyRewardForPopup);
        }

        remoteKey = "GameOverOfferShowEveryNth";
        if (CheckRemoteSetting(remoteKey))
        {
            GameOverOfferShowEveryNth = RemoteSettings.GetInt(remoteKey, GameOverOfferShowEveryNth);
        }

        remoteKey = "GameOverOfferViewTime";
        if (CheckRemoteSetting(remoteKey))
        {
            GameOverOfferViewTime = RemoteSettings.GetInt(remoteKey, GameOverOfferViewTime);
        }

        // The ticket and hot ticket keys are parsed the same way into dictionaries keyed by
        // calendar date.
        remoteKey = "DailyRewardTickets";
        if (CheckRemoteSetting(remoteKey))
        {
            DailyRewardTickets = RemoteStringToDailyRewardDict(remoteKey, DailyRewardTickets);
        }

        remoteKey = "DailyRewardHotTickets";
        if (CheckRemoteSetting(remoteKey))
        {
            DailyRewardHotTickets = RemoteStringToDailyRewardDict(remoteKey, DailyRewardHotTickets);
        }

        remoteKey = "iap.disabledbyweekdays";
        if (CheckRemoteSetting(remoteKey))
        {
            DisabledIAPsByWeekdays = RemoteStringToDisabledIAPDict(remoteKey, DisabledIAPsByWeekdays);
        }

        remoteKey = "wow.infopopup1";
        if (CheckRemoteSetting(remoteKey))
        {
            WheelsOnWednesdayInfoPopup1 = RemoteSettings.GetString(remoteKey, WheelsOnWednesdayInfoPopup1);
        }

        // All eight push notification keys are appended to the same PushNotifications list in key
        // order, so one key's entries are never replaced by another's. An empty string is skipped
        // before any JSON parsing.
        remoteKey = "pushnotifications";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications2";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications3";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications4";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications5";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications6";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications7";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "pushnotifications8";
        if (CheckRemoteSetting(remoteKey))
        {
            string notifications = RemoteSettings.GetString(remoteKey, string.Empty);
            if (!string.IsNullOrEmpty(notifications))
            {
                ParseRemotePushnotifications(notifications);
            }
        }

        remoteKey = "interstitial.cooldownafter.rewardedvideo";
        if (CheckRemoteSetting(remoteKey))
        {
            InterstitialCooldownAfterRewardedVideo = RemoteSettings.GetFloat(remoteKey, InterstitialCooldownAfterRewardedVideo);
        }

        remoteKey = "interstitial.cooldownafter.interstitial";
        if (CheckRemoteSetting(remoteKey))
        {
            InterstitialCooldownAfterInterstitial = RemoteSettings.GetFloat(remoteKey, InterstitialCooldownAfterInterstitial);
        }

        remoteKey = "interstitial.cooldownbefore.firstone";
        if (CheckRemoteSetting(remoteKey))
        {
            InterstitialCooldownBeforeFirstOne = RemoteSettings.GetFloat(remoteKey, InterstitialCooldownBeforeFirstOne);
        }

        remoteKey = "interstitial.showduring.tutorial";
        if (CheckRemoteSetting(remoteKey))
        {
            InterstitialShowDuringTutorial = RemoteSettings.GetBool(remoteKey, InterstitialShowDuringTutorial);
        }

        remoteKey = "menu.backgroundscene";
        if (CheckRemoteSetting(remoteKey))
        {
            // The list is rebuilt from the string, and the defaults here are just the empty list
            // from the field initializer.
            BackgroundScenesByWeekdays = RemoteStringToBackgroundSceneList(remoteKey);
        }

        // The flag is set before the event fires, so handlers that check RemoteSettingsLoaded see
        // true.
        RemoteSettingsLoaded = true;
        OnRemoteSettingsUpdatedEvent();
    }

    /// <summary>
    /// Parses entries of the form "level,car.car,helmet.helmet,day.day" separated by ';'. Level,
    /// car and helmet are the integer values of LevelID, CarID and HelmetID. For example
    /// "3,1.2,5,Mon.Wed" gives level 3, cars 1 and 2, helmet 5 and days "Mon" and "Wed", provided
    /// each number is defined in its enum.
    /// </summary>
    private List<BackgroundSceneRemote> RemoteStringToBackgroundSceneList(string key)
    {
        List<BackgroundSceneRemote> list = new List<BackgroundSceneRemote>();

        string str = RemoteSettings.GetString(key, string.Empty);
        // An empty setting yields one empty entry, which fails the four-field test, so the result
        // is an empty list.
        string[] data = str.Split(';');

        foreach (string data2 in data)
        {
            BackgroundSceneRemote bgs = new BackgroundSceneRemote();
            string[] dataPiece = data2.Split(',');
            // Entries without exactly four comma fields are skipped silently, with no log.
            if (dataPiece.Length != 4)
            {
                continue;
            }

            int level;
            if (!int.TryParse(dataPiece[0], out level))
            {
                continue;
            }
            // Enum.IsDefined rejects numbers outside LevelID, so only named levels are cast.
            if (!Enum.IsDefined(typeof(LevelID), level))
            {
                continue;
            }
            bgs.Level = (LevelID)level;

            string [] cars = dataPiece[1].Split('.');
            foreach (var car in cars)
            {
                int carResult;
                if (!int.TryParse(car, out carResult))
                {
                    continue;
                }
                if (!Enum.IsDefined(typeof(CarID), carResult))
                {
                    continue;
                }
                bgs.Cars.Add((CarID)carResult);
            }
            // Invalid car numbers are dropped one by one, but an entry with no valid car left is
            // discarded entirely; helmets follow the same rule below.
            if (bgs.Cars.Count == 0)
            {
                continue;
            }

            string[] helmets = dataPiece[2].Split('.');
            foreach (var helmet in helmets)
            {
                int helmetResult;
                if (!int.TryParse(helmet, out helmetResult))
                {
                    continue;
                }
                if (!Enum.IsDefined(typeof(HelmetID), helmetResult))
                {
                    continue;
                }
                bgs.Helmets.Add((HelmetID)helmetResult);
            }
            if (bgs.Helmets.Count == 0)
            {
                continue;
            }

            // Weekday tokens are not validated or trimmed; whatever text sits between the dots is
            // stored.
            bgs.EnabledOnWeekDays.AddRange(dataPiece[3].Split('.'));

            list.Add(bgs);
        }

        return list;
    }

    // -------------------------------------------------
    private bool CheckRemoteSetting(string key)
    {
        // Logs a warning for every key the server does not send. The caller then keeps its current
        // value.
        if (!RemoteSettings.HasKey(key))
        {
            Debug.LogWarning("RemoteSettings does not have the key " + key);
            return false;
        }
        return true;
    }

    // -------------------------------------------------
    private int[] RemoteStringToIntArray(string key, int[] defaultValue)
    {
        //format is assumed to be: 123,2,222,55,.....
        string s = RemoteSettings.GetString(key, string.Empty);
        // A missing or empty value returns the caller's default array unchanged.
        if (string.IsNullOrEmpty(s))
        {
            return defaultValue;
        }

        bool result = true;
        // Format is comma-separated integers, and whitespace around each one is trimmed. For
        // example "20, 25,25" gives {20,25,25}.
        string[] integerStrings = s.Split(',');
        int[] values = new int[integerStrings.Length];
        for (int i = 0; i < integerStrings.Length; ++i)
        {
            // The first entry that fails to parse stops the loop. For "60,120,x" the failure is at
            // index 2, and the default is returned instead of a partial array.
            if (!int.TryParse(integerStrings[i].Trim(), out values[i]))
            {
                result = false;
                Debug.LogError("#RemoteSettings: unable to parse csv string to int array (key:" + key + ", index " + i + ", value " + integerStrings[i] + ")");
                break;
            }
        }
        return result ? values : defaultValue;
    }

    // -------------------------------------------------
    private Dictionary<string, string> RemoteStringToTranslationDict(string key, Dictionary<string, string> defaultValue)
    {
        string s = RemoteSettings.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(s))
        {
            return defaultValue;
        }

        // Entries are "lang_text" pairs separated by ';', e.g. "en_Hi;de_Hallo" gives {en: Hi, de:
        // Hallo}. Text containing '_' splits into more than two parts and that entry is rejected.
        // A non-empty string always returns a new dictionary, even if every entry was rejected.
        Dictionary<string, string> result = new Dictionary<string, string>();
        string[] entries = s.Split(';');
        for (int i = 0; i < entries.Length; ++i)
        {
            string[] pair = entries[i].Split('_');
            if (pair.Length == 2 && !string.IsNullOrEmpty(pair[0]) && !string.IsNullOrEmpty(pair[1]))
            {
                // A language code that appears twice in the string keeps its last text.
                result[pair[0]] = pair[1];
            }
            else
            {
                Debug.LogError("#RemoteSettings: Invalid translation found at RemoteStringToTranslationDict() for key " + key + " at index " + i);
            }
        }
        return result;
    }

    // -------------------------------------------------
    private void ParseRemotePushnotifications(string notificationsJson)
    {
        try
        {
            // Expects a JSON array of objects, each with a "date" string and a "translations"
            // object mapping language code to text.
            CalbeDex.SimpleJSON.JSONNode notifsJsonNode = CalbeDex.SimpleJSON.JSONNode.Parse(notificationsJson);
            for (int i = 0; i < notifsJsonNode.Count; ++i)
            {
                RemotePushNotification notif = new RemotePushNotification();
                string dateString = notifsJsonNode[i]["date"];
                DateTime timeToShow;
                // Notification dates are day first, "dd/MM/yyyy HH:mm", unlike the year-first raid
                // and offer dates. An entry whose date fails is logged and skipped, and the rest
                // continue.
                if (DateTime.TryParseExact(dateString, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out timeToShow))
                {
                    notif.timeToShow = timeToShow;
                }
                else
                {
                    Debug.LogError("Can't parse remote pushnotification string " + dateString + " to DateTime");
                    continue;
                }

                CalbeDex.SimpleJSON.JSONNode translationsJsonNode = notifsJsonNode[i]["translations"];
                // The cast to JSONObject throws if "translations" is not an object. The catch
                // below then ends this key's parsing, and entries already added stay in
                // PushNotifications.
                foreach (KeyValuePair<string, CalbeDex.SimpleJSON.JSONNode> kvp in (CalbeDex.SimpleJSON.JSONObject)translationsJsonNode)
                {
                    // Language codes are lowercased so lookups do not depend on the case used in
                    // the remote data; the JSONNode value converts to its string form.
                    notif.translations.Add(kvp.Key.ToLower(), kvp.Value);
                }

                PushNotifications.Add(notif);
            }
        }
        catch (Exception e)
        {
            // Any exception here abandons only the rest of this one key's notifications; the other
            // pushnotifications keys are still parsed by the caller.
            Debug.LogError("Exception encountered while parsing push notifications from RemoteSettings: " + e.ToString());
        }
    }

    // -------------------------------------------------
    private Dictionary<DateTime, int> RemoteStringToDailyRewardDict(string key, Dictionary<DateTime, int> defaultValue)
    {
        string s = RemoteSettings.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(s))
        {
            return defaultValue;
        }

        Dictionary<DateTime, int> result = new Dictionary<DateTime, int>();
        // Entries are "yyyy/MM/dd_amount" separated by ';'. Each date becomes a midnight DateTime
        // key mapped to the integer amount.
        string[] entries = s.Split(';');
        for (int i = 0; i < entries.Length; ++i)
        {
            string[] pair = entries[i].Split('_');
            if (pair.Length == 2 && !string.IsNullOrEmpty(pair[0]) && !string.IsNullOrEmpty(pair[1]))
            {
                DateTime key_date;
                if (DateTime.TryParseExact(pair[0], "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out key_date))
                {
                    // A non-numeric amount is logged and skipped, and a date that appears twice
                    // keeps its last amount.
                    int amount;
                    if (int.TryParse(pair[1], out amount))
                    {
                        result[key_date] = amount;
                    }
                    else
                    {
                        Debug.LogError("#RemoteSettings: Invalid amount found at RemoteStringToDailyRewardDict()");
                    }
                }
                else
                {
                    Debug.LogError("#RemoteSettings: Invalid dateTime found at RemoteStringToDailyRewardDict()");
                }
            }
            else
            {
                Debug.LogError("#RemoteSettings: Invalid dateTime or amount found at RemoteStringToDailyRewardDict()");
            }
        }
        return result;
    }

    // -------------------------------------------------
    private Dictionary<string, string> RemoteStringToDisabledIAPDict(string key, Dictionary<string, string> defaultValue)
    {
        string s = RemoteSettings.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(s))
        {
            return defaultValue;
        }

        Dictionary<string, string> result = new Dictionary<string, string>();
        string[] entries = s.Split(';');
        for (int i = 0; i < entries.Length; ++i)
        {
            // Entries are two comma-separated fields separated by ';'. The first field becomes the
            // key and the second the value, so a repeated first field keeps its last value.
            string[] pair = entries[i].Split(',');
            if (pair.Length == 2 && !string.IsNullOrEmpty(pair[0]) && !string.IsNullOrEmpty(pair[1]))
            {
                result[pair[0]] = pair[1];
            }
            else
            {
                Debug.LogError("#RemoteSettings: Invalid values in disabled IAPs");
            }
        }
        return result;
    }

    // -------------------------------------------------
    public void FetchRaidBossInfo(RaidBossInfo info)
    {
        // A null info is ignored. Otherwise every raid boss value is copied onto the object the
        // caller passes in.
        if (info == null)
        {
            return;
        }

        info.eventID = RaidBossEventID;
        info.Name = _raidBossName;
        info.StageCount = _raidBossStageCount;
        info.LootCoins = _raidBossCoinLoot;
        // Arrays are handed over by reference, so the caller shares the same instances this
        // manager holds.
        info.RaidBossMissionIds = _raidBossMissionIds;
        info.RaidBossStageHealths = _raidBossStageHealths;
        info.WaitMinutesPerStage = _raidBossWaitMinutesPerStage;
        // info.stage must already be set and lie within the stage health array. With the defaults,
        // stage 2 gives MaxHealth 25.
        info.MaxHealth = _raidBossStageHealths[info.stage];
        info.LootCar = _raidBossLootCar;
        info.LootHelmet = _raidBossLootHelmet;
        info.RaidBossInitialTickets = _raidBossInitialTickets;
        info.RaidBossAdTicketReward = _raidBossAdTicketReward;
        info.RaidBossPlayCostPerStage = _raidBossPlayCostPerStage;
        info.RaidBossMinutesBetweenAds = _raidbossMinutesBetweenAds;
    }
}
