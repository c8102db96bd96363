/*
 * The mission a match plays, built from a MissionTemplate. Texts, pools and match rules are read
 * from the template; what play changes (ids given to calendar missions, pools and rewards set by
 * menus, spawn toggles, the player 2 pool index, the date) and the progress of each end
 * condition live here. Counting follows the rules of Serializer.Mission: a met victory condition
 * completes the mission once every victory condition is met and no loss condition is, a met loss
 * condition fails it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Serializer;
using Utils;

public class RuntimeMission
{
	readonly MissionTemplate _t;
	readonly EndCondition[] _endConditions;
	MissionPoolType _missionPoolType;
	bool _completed;

	public RuntimeMission(MissionTemplate template)
	{
		_t = template;
		Id = template.id;
		_endConditions = (template.endConditions ?? new EndCondition[0]).Select(c => new EndCondition(c.victoryCondition, c.type, c.amountRequired)).ToArray();
		Rewards = (template.rewards ?? new Reward[0]).Select(r => new Reward(r.type, r.value)).ToArray();
		LevelPool = template.levelPool;
		CarPoolP1 = template.carPoolP1;
		HelmetPoolP1 = template.helmetPoolP1;
		timeAttackReward = template.timeAttackReward;
		if (template.hardcoreVersion != null)
		{
			HardcoreVersion = new RuntimeMission(template.hardcoreVersion);
			HardcoreVersion.IsHardCoreVersion = true;
		}
		Reset();
	}

	public int Id { get; private set; }
	public int MissionID => Id;
	public string MissionName => _t.missionName;
	public string MissionDescrption => _t.missionDescription;
	public string[] MissionDescriptionReplaceStrings => _t.missionDescriptionReplaceStrings;
	public string HelpText => _t.helpText;
	public GameMode GameMode => _t.gameMode;
	public Rarity Rarity => _t.rarity;
	public MissionTheme MissionTheme => _t.missionTheme;
	public bool EpicBorder => _t.epicBorder;
	public CountryCodes[] Restrictions => _t.Restrictions;
	public DateTime Date { get; set; }
	public bool IsGeneratedMission { get; set; }
	public bool IsSuperstarMission { get; private set; }
	public bool IsHardCoreVersion { get; private set; }
	public RuntimeMission HardcoreVersion { get; private set; }
	public TimeAttackEvent TimeAttackType { get; set; }

	public MissionPoolType MissionPoolType
	{
		get { return _missionPoolType; }
		set
		{
			_missionPoolType = value;
			if (HardcoreVersion != null) HardcoreVersion.MissionPoolType = value;
		}
	}

	public LevelID[] LevelPool { get; set; }
	public CarID[] CarPoolP1 { get; set; }
	public CarID[] CarPoolP2 => _t.carPoolP2;
	public CarID[] AlternativeCarPoolP2 => _t.alternativeCarPoolP2;
	public HelmetID[] HelmetPoolP1 { get; set; }
	public HelmetID[] HelmetPoolP2 => _t.helmetPoolP2;
	public int P2PoolIndex { get; set; }
	public bool SummonP2CarsAndHelmetsInOrder => _t.summonP2CarsAndHelmetsInOrder;
	public bool UseMultipleCarsSelectedByPlayer => _t.useMultipleCarsSelectedByPlayer;
	public bool UseAlternativeCarPool { get; set; }
	public bool UseCustomSpawnInterval { get; set; }
	public float CustomSpawnInterval => _t.customSpawnInterval;
	public float SpawnInterval => _t.spawnInterval;
	public int SpawnEnemies => _t.spawnEnemies;

	public IEnumerable<EndCondition> EndConditions => _endConditions;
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

	public bool IsComplete => _completed;

	/// <summary>
	/// Gives a calendar mission its date-based id and marks it as a superstar mission.
	/// </summary>
	public void SetToSuperStar(int missionID)
	{
		Id = missionID;
		IsSuperstarMission = true;
	}

	public void Reset()
	{
		foreach (EndCondition cond in _endConditions)
		{
			cond.amountComplete = 0;
		}
		_completed = false;
		UseAlternativeCarPool = _t.useAlternativeCarPool;
		UseCustomSpawnInterval = _t.useCustomSpawnInterval;
	}

	public void IncreaseConditionTypeBy(EndConditionType type, int amount)
	{
		foreach (EndCondition cond in Matching(type))
		{
			cond.amountComplete += amount;
		}
		CheckConditions();
	}

	public void SetConditionTypeUpTo(EndConditionType type, int amount)
	{
		foreach (EndCondition cond in Matching(type))
		{
			cond.amountComplete = Math.Max(cond.amountComplete, amount);
		}
		CheckConditions();
	}

	public bool HasFailed()
	{
		return _endConditions.Any(c => !c.victoryCondition && c.amountComplete >= c.amountRequired);
	}

	IEnumerable<EndCondition> Matching(EndConditionType type)
	{
		return _endConditions.Where(c => c.type == type || type == EndConditionType.AllConditions
			|| (type == EndConditionType.AllWinConditions && c.victoryCondition)
			|| (type == EndConditionType.AllLossConditions && !c.victoryCondition));
	}

	void CheckConditions()
	{
		if (_completed)
		{
			return;
		}
		if (HasFailed())
		{
			AnalyticsController.GenericAnalyticsEvent("MissionFailed", new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("Mission_name", IsGeneratedMission ? "GeneratedMission_" + Date.Year + "-" + Date.Month + "-" + Date.Day : MissionName)
			}, 0, true);
			return;
		}
		_completed = _endConditions.Where(c => c.victoryCondition).All(c => c.amountComplete >= c.amountRequired);
		if (_completed)
		{
			Debug.Log("Mission completed: " + MissionName);
		}
	}
}
