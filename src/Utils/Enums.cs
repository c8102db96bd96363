/*
 * The game's shared enumerations: game modes, menus and popups, item kinds and themes, rewards,
 * currency sinks and sources, missions, calendars and match bookkeeping. Values that are stored
 * (save file, PlayerPrefs) or mirrored by another enum keep the order their users rely on.
 */
namespace Utils
{
	public enum GameMode
	{
		Classic,
		Koth,
		Football,
		Multiplayer,
		RaidBoss,
		TimeAttack,
		Battle,
		DerbyDeath,
		EventSoccer
	}

	public enum Menus
	{
		Null,
		Main,
		CarSelection,
		Casino,
		ModeSelection,
		ModeSelection2P,
		Statistics,
		IAPShop,
		MissionMenu,
		MissionSelection,
		Settings,
		SuperstarStadium,
		Calendar,
		EventCalendar,
		Inventory,
		PrizeMachine,
		PlayerLevel,
		RaidBoss,
		TimeAttack,
		WheelsOnWednesday,
		BattleModeMenu
	}

	public enum Popups
	{
		Info,
		NotifyPopup,
		NoCoins,
		NoBoltsPopup,
		CoinReward,
		Gift,
		Iap,
		SaleIap,
		CoinPackIapPopup,
		EventCurrencyIapPopup,
		RateUs,
		QuitGamePopup,
		UpdateAvailable,
		WinPopup,
		ZeroWinChance,
		LevelUpPopup,
		LevelUpInfoPopup,
		ItemUnlockedPopup,
		ImageWithDescriptionPopup,
		TextWithCoinShowerPopup,
		DeviceInfoPopup,
		ReplaysNotAvailable,
		SkipMissionPopup,
		UnlockDailyMission,
		unlockEventMission,
		DailyChallengePopup,
		DailyChallengeReward,
		PrizeMachinePopUp,
		SerpentInfoPopup,
		DaSportsCrossPromo,
		IxroMexCrossPromo,
		RaidBossLootChestInfo,
		buyHotBoltsPopup,
		buyHotTicketsPopup,
		craftWithHotbolts,
		giveHotTickets,
		giveTicketsPopup,
		consentPopup,
		dataRequestPopup,
		dataRequestConfirmationPopup,
		driversLisencePopup,
		driversLisenceAchievedPopup,
		eventCalendarInfoPopup1,
		eventCalendarInfoPopup2,
		eventCalendarInfoPopup3,
		eventCalendarInfoPopup4,
		eventCalendarInfoPopup5,
		eventCalendarInfoPopup6,
		raidBossEventInfoPopup,
		raidBossHuntOrWait,
		raidBossTutorialPopup1,
		raidBossTutorialPopup2,
		raidBossWinPopup,
		timeAttackTutorialPopup1,
		timeAttackTutorialPopup2,
		wheelsOnWednesdayCombined,
		wheelsOnWednesdayInfo1,
		wheelsOnWednesdayInfo2,
		wheelsOnWednesdayInfo3,
		wheelsOnWednesdayInfo4,
		wheelsOnWednesdayInfo5,
		wheelsOnWednesdayInfo6,
		wheelsOnWednesdayNextWeekPrize,
		wheelsOnWednesdayPlayNowPopup
	}

	public enum ItemType
	{
		Car,
		Helmet,
		Level
	}

	// Sorted lists group content by this order (CarScrollView, ArenaScrollView).
	public enum LevelTheme
	{
		Default,
		Grassy,
		Halloween,
		Winter,
		Motordrome,
		Dinosaurs,
		Robots,
		Alien,
		Football,
		China,
		ChinaNight,
		Summer2017,
		ObdeLia
	}

	public enum UnlockedBy
	{
		NONE,
		SlotMachine,
		IAP,
		Achievement,
		NotAvailableAtAll
	}

	public enum TimeAttackEvent
	{
		Default,
		Regular = Default,
		Special = 2,
		AFeud
	}

	public enum TimeAttackPhaseType
	{
		Enemies,
		Boss,
		Special
	}

	public enum TimeAttackTheme
	{
		Default,
		ObdeLia
	}

	// Same order as Serializer.Mission.EndConditionType, which BaseScene maps by name.
	public enum EndConditionType
	{
		AllWinConditions,
		AllLossConditions,
		AllConditions,
		WinRounds,
		LoseRounds,
		WinGames,
		LoseGames,
		CollectItems,
		KothScore,
		KillBoss,
		KillSpecificEnemy,
		SmashHelmets,
		HeadShots,
		WaterKills,
		SawbladeKills,
		FlawlessVictories,
		CompleteMissions,
		LoseItems,
		FootballGoals,
		FootballOpponentGoals
	}

	// Same order as Serializer.Mission.RewardType, which GameManager converts from.
	public enum RewardType
	{
		Coins,
		Car,
		Level,
		Helmet,
		Keys,
		BossAchievement,
		CoinsWithAdReward,
		CoinsByRarity
	}

	public enum AdRewardType
	{
		None,
		Coins,
		DoubleMissionRewardCoins,
		SkipMission,
		SkipMissionWaitTime,
		UnlockDailyMission,
		Tickets,
		HotTickets,
		LastChanceFootball
	}

	public enum CoinSinkOrSource
	{
		None,
		InitialCoins,
		IAP,
		AdReward,
		DailyReward,
		FacebookLike,
		ReplayWatched,
		MissionReward,
		ClassicModeReward,
		KothModeReward,
		BossRaidReward,
		TimeAttackReward,
		Debug
	}

	public enum EventCurrencySinkOrSource
	{
		None,
		InitialEventCurrency,
		InitialCalendarCurrency,
		IAP,
		Ad,
		DailyReward,
		EventPlay,
		EventCalendarPlay,
		RaidBossPlay,
		TimeAttack,
		WheelsOnWednesday,
		Debug
	}

	public enum Currency
	{
		Coins,
		Keys
	}

	// GameManager.activeScene starts at Menu.
	public enum Scenes
	{
		Menu,
		Main
	}

	// The names are PlayerPrefs keys for the session match counts; NA is never sent.
	public enum MatchType
	{
		NA,
		CalendarMission,
		CampaignMission,
		Classic,
		Koth,
		RaidBoss,
		Wifi
	}

	public enum MissionType
	{
		Campaign,
		Daily,
		Calendar,
		Tutorial
	}

	public enum MissionTheme
	{
		Default,
		CalendarDefined,
		CalendarDefinedGolden
	}

	public enum MissionCompletionType
	{
		NotCompleted,
		Completed
	}

	public enum CalendarType
	{
		Daily,
		Event,
		SuperStar
	}

	public enum SuddenDeathType
	{
		Water,
		StaticWater
	}

	public enum Team
	{
		Blue,
		Red
	}

	// Cast to int as the player number (1 and 2; 0 for none).
	public enum Player
	{
		None,
		One,
		Two
	}

	public enum AchievementConditionType
	{
		GamesPlayed1PScore,
		GamesPlayed2PScore,
		FlawlessVictories,
		MissionsCompleted,
		SuperStarMissionsCompleted
	}

	public enum ErrorSeverity
	{
		Info,
		Warning,
		Error
	}

	public enum GroundType
	{
		Stone,
		Sand,
		Snow
	}

	public enum IAPTabCategory
	{
		SpecialOffer,
		Content,
		Coins,
		EventCurrency,
		ObdeLia
	}

	public enum LevelCameraPosition
	{
		Default,
		Motordrome
	}

	public enum LiveOpsEventType
	{
		TimeAttack,
		SpecialTimeAttack,
		BossRaid
	}

	// Passed as the dialog's int argument: a shown item is neither set as car nor as helmet.
	public static class SetCarOrHelmet
	{
		public const int NoAction = 0;
	}
}
