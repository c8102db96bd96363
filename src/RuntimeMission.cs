/*
 * The mission a match plays, built from a MissionTemplate. Texts, pools and match rules are read
 * from the template. Its progress is a Serializer.Mission: the end conditions, the counting, the
 * coin rewards and the state play changes (ids given to calendar missions, the date, spawn
 * toggles, the player 2 pool index) live there, so a mission in play follows the same rules as
 * the saved missions. Pools and rewards that menus replace are kept here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Serializer;
using Utils;

/// <summary>
/// Wraps a MissionTemplate, read through _t for every fixed setting, and a freshly built
/// Serializer.Mission, _progress, that holds everything play changes. The constructor copies the
/// template's id, name, rarity and end conditions into _progress, rebuilds the rewards and copies
/// the pool references into settable properties. When the template has a hardcore version, that
/// version is built the same way as a nested RuntimeMission. Setting MissionPoolType passes the
/// value down to that nested mission. CoinRewardAmount pushes the current Rewards into _progress
/// before asking it for coins.
/// </summary>
public class RuntimeMission
{
	/// <summary>
	/// Only read, never written, so changes made during play never reach the template.
	/// </summary>
	readonly MissionTemplate _t;
	readonly Mission _progress;

	public RuntimeMission(MissionTemplate template)
	{
		_t = template;
		// The progress object is built once per instance; counting, completion, the date and the
		// ids all live here.
		_progress = Mission.MissionWithAction(m =>
		{
			m.id = template.id;
			m.missionName = template.missionName;
			m.rarity = template.rarity;
			// Each condition is rebuilt from its victoryCondition, type and amountRequired, so
			// counting never touches the template's condition objects. A null list becomes an
			// empty array, so EndConditions is never null after construction.
			m.endConditions = (template.endConditions ?? new Mission.EndCondition[0]).Select(c => new Mission.EndCondition(c.victoryCondition, c.type, c.amountRequired)).ToArray();
		});
		// The rewards are rebuilt as new objects, so editing them leaves the template's rewards as
		// they were. A null list becomes an empty array, which CoinRewardAmount later enumerates
		// without a null check.
		Rewards = (template.rewards ?? new Reward[0]).Select(r => new Reward(r.type, r.value)).ToArray();
		// The pools keep references to the template's arrays. Assigning a new array affects only
		// this mission, while writing into an element of the shared array would reach the template
		// too.
		LevelPool = template.levelPool;
		CarPoolP1 = template.carPoolP1;
		CarPoolP2 = template.carPoolP2;
		HelmetPoolP1 = template.helmetPoolP1;
		HelmetPoolP2 = template.helmetPoolP2;
		timeAttackReward = template.timeAttackReward;
		if (template.hardcoreVersion != null)
		{
			// The recursion ends at a template whose hardcoreVersion is null.
			HardcoreVersion = new RuntimeMission(template.hardcoreVersion);
			// The flag is set on the nested mission's progress only, so IsHardCoreVersion stays
			// false on the outer mission.
			HardcoreVersion._progress.isHardcoreVersion = true;
		}
	}

	/// <summary>
	/// Id and MissionID read the same field, so SetToSuperStar changes both.
	/// </summary>
	public int Id => _progress.id;
	public int MissionID => _progress.id;
	public string MissionName => _t.missionName;
	public string MissionDescrption => _t.missionDescription;
	public string[] MissionDescriptionReplaceStrings => _t.missionDescriptionReplaceStrings;
	public string HelpText => _t.helpText;
	public GameMode GameMode => _t.gameMode;
	public Rarity Rarity => _t.rarity;
	public MissionTheme MissionTheme => _t.missionTheme;
	public bool EpicBorder => _t.epicBorder;
	public CountryCodes[] Restrictions => _t.Restrictions;
	public System.DateTime Date { get { return _progress.date; } set { _progress.date = value; } }
	public bool IsGeneratedMission { get { return _progress.isRandomMission; } set { _progress.isRandomMission = value; } }
	public bool IsSuperstarMission { get; private set; }
	public bool IsHardCoreVersion => _progress.isHardcoreVersion;
	public RuntimeMission HardcoreVersion { get; private set; }
	public TimeAttackEvent TimeAttackType { get; set; }

	public MissionPoolType MissionPoolType
	{
		get { return _progress.poolId; }
		set
		{
			_progress.poolId = value;
			// Keeps the hardcore version in the same pool; because the nested setter repeats this
			// step, every level of the chain gets the value.
			if (HardcoreVersion != null) HardcoreVersion.MissionPoolType = value;
		}
	}

	public LevelID[] LevelPool { get; set; }
	public CarID[] CarPoolP1 { get; set; }
	public CarID[] CarPoolP2 { get; set; }
	public CarID[] AlternativeCarPoolP2 => _t.alternativeCarPoolP2;
	public HelmetID[] HelmetPoolP1 { get; set; }
	public HelmetID[] HelmetPoolP2 { get; set; }
	public int P2PoolIndex { get { return _progress.p2PoolIndex; } set { _progress.p2PoolIndex = value; } }
	public bool SummonP2CarsAndHelmetsInOrder => _t.summonP2CarsAndHelmetsInOrder;
	public bool UseMultipleCarsSelectedByPlayer => _t.useMultipleCarsSelectedByPlayer;
	public bool UseAlternativeCarPool { get { return _progress.useAlternativeCarPool; } set { _progress.useAlternativeCarPool = value; } }
	public bool UseCustomSpawnInterval { get { return _progress.useCustomSpawnInterval; } set { _progress.useCustomSpawnInterval = value; } }
	public float CustomSpawnInterval => _t.customSpawnInterval;
	public float SpawnInterval => _t.spawnInterval;
	public int SpawnEnemies => _t.spawnEnemies;

	public IEnumerable<Mission.EndCondition> EndConditions => _progress.endConditions;
	public Reward[] Rewards { get; set; }
	public TimeAttackReward[] timeAttackReward { get; set; }

	public bool AllowsHighscore => _t.allowsHighscore;
	public bool WinByTime => _t.winByTime;
	public float WinTime => _t.winTime;
	public int PlayerToWinByTime => _t.playerToWinByTime;
	public bool ShowTimer => _t.showTimer;
	public bool WinByCollectingItems => _t.winByCollectingItems;
	public int ItemsToCollect => _t.itemsToCollect;
	public string[] CollectableLayouts => _t.collectableLayouts;
	public string CollectableObject => _t.collectableObject;
	public bool CollectablesSpawnInOrder => _t.collectablesSpawnInOrder;
	public GameObject CustomItemSpawnerLayout => _t.customItemSpawnerLayout;
	public int ScoreToEndGame => _t.scoreToEndGame;
	public int SpecificCarToKill => _t.specificCarToKill;
	public int SpecificHelmetToKill => _t.specificHelmetToKill;
	public bool UseInvisibleHelmetForP1 => _t.useInvisibleHelmetForP1;
	public bool UseInvisibleHelmetForP2 => _t.useInvisibleHelmetForP2;
	public bool UseInvisibleCarForP1 => _t.useInvisibleCarForP1;
	public bool UseInvisibleCarForP2 => _t.useInvisibleCarForP2;
	public bool UseImmuneHelmetP1 => _t.useImmuneHelmetP1;
	public bool UseImmuneHelmetP2 => _t.useImmuneHelmetP2;
	public bool SuddenDeathEnabled => _t.suddenDeathEnabled;
	public bool OverrideSuddenDeathTime => _t.overrideSuddenDeathTime;
	public float SuddenDeathTime => _t.suddenDeathTime;
	public bool SuddenDeathResets => _t.suddenDeathResets;
	public float SuddenDeathResetTime => _t.suddenDeathResetTime;
	public float Gravity => _t.gravity;
	public bool HeadLightsOn => _t.headLightsOn;
	public bool UpsideDownCamera => _t.upsideDownCamera;
	public bool AnchorCameraToRotatingLevel => _t.anchorCameraToRotatingLevel;
	public bool UseCustomLevelTheme => _t.useCustomLevelTheme;
	public LevelTheme CustomLevelTheme => _t.customLevelTheme;
	public ArenaForeGroundID ForegroundId => _t.foregroundId;
	public int MissionVersion => _t.missionVersion;

	public TimeAttackPhase[] timeAttackPhase => _t.timeAttackPhase;
	public int timeAttackLoopBack => _t.timeAttackLoopBack;
	public bool timeAttackContinueFromLastReachedPhase => _t.timeAttackContinueFromLastReachedPhase;
	public float TimeAttackStartEnergy => _t.timeAttackStartEnergy;
	public float TimeAttackMaxEnergy => _t.timeAttackMaxEnergy;
	public float TimeAttackLowEnergyThreshold => _t.timeAttackLowEnergyThreshold;
	public float TimeAttackEnergyFromPickup => _t.timeAttackEnergyFromPickup;
	public float TimeAttackOverchargeThreshold => _t.timeAttackOverchargeThreshold;
	public float TimeAttackOverchargeAreaMultiplier => _t.timeAttackOverchargeAreaMultiplier;
	public float TimeAttackStreakDuration => _t.timeAttackStreakDuration;
	public float TimeAttackMultiplierDecreasePerStreak => _t.timeAttackMultiplierDecreasePerStreak;

	public bool IsComplete => _progress.completed;

	/// <summary>
	/// Gives a calendar mission its date-based id and marks it as a superstar mission.
	/// </summary>
	public void SetToSuperStar(int missionID)
	{
		// Only this mission's id changes; HardcoreVersion keeps the id it took from its template.
		_progress.id = missionID;
		IsSuperstarMission = true;
	}

	/// <summary>
	/// Clears the counts (and the spawn toggles); a new play also clears the completion.
	/// </summary>
	public void Reset(bool newPlay = false)
	{
		_progress.Reset();
		// With newPlay false, completed stays whatever _progress.Reset left. With newPlay true, it
		// becomes false: true & !true gives false.
		_progress.completed &= !newPlay;
	}

	public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount)
	{
		_progress.IncreaseConditionTypeBy(type, amount);
	}

	public void SetConditionTypeUpTo(Mission.EndConditionType type, int amount)
	{
		_progress.SetConditionTypeUpTo(type, amount);
	}

	public bool HasFailed()
	{
		return _progress.HasFailed();
	}

	public int CoinRewardAmount(bool withAd)
	{
		// The copy runs on every call, so an array a menu assigned to Rewards is what gets
		// counted. Each type is cast by its numeric value, so a Reward type of value 2 becomes the
		// Mission.RewardType of value 2.
		_progress.rewards = Rewards.Select(r => new Mission.Reward((Mission.RewardType)r.type, r.value)).ToArray();
		// Mission works out both amounts; withAd only picks which one is returned.
		return withAd ? _progress.CoinRewardAmountWithAd() : _progress.CoinRewardAmount();
	}
}
