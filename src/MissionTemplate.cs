/*
 * A ScriptableObject asset describing one authored mission: its ids and texts, the game mode and
 * arena, the car and helmet pools of both players, the end conditions and rewards, the match
 * rules (timers, sudden death, spawning, gravity, camera) and the time attack settings. An
 * optional hardcore template is the harder twin of the mission. RuntimeMission copies a template
 * for play; the asset itself is never changed at runtime.
 */
using UnityEngine;
using Utils;

[CreateAssetMenu(fileName = "Mission", menuName = "Mission")]
public class MissionTemplate : ScriptableObject
{
	public int id;
	public string missionName;
	public string missionDescription;
	public string[] missionDescriptionReplaceStrings;
	public string helpText = string.Empty;
	public GameMode gameMode;
	public Rarity rarity = Rarity.Common;
	public MissionTheme missionTheme;
	public bool epicBorder;
	[SerializeField] CountryCodes[] _restrictions;

	public LevelID[] levelPool;
	public CarID[] carPoolP1;
	public CarID[] carPoolP2;
	public CarID[] alternativeCarPoolP2;
	public HelmetID[] helmetPoolP1;
	public HelmetID[] helmetPoolP2;
	public bool summonP2CarsAndHelmetsInOrder;
	public bool useMultipleCarsSelectedByPlayer;

	public Serializer.Mission.EndCondition[] endConditions;
	public Reward[] rewards;
	public MissionTemplate hardcoreVersion;

	public bool allowsHighscore;
	public bool winByTime;
	public float winTime;
	public int playerToWinByTime;
	public bool showTimer;
	public bool winByCollectingItems;
	public int itemsToCollect;
	public string[] collectableLayouts;
	public string collectableObject;
	public bool collectablesSpawnInOrder;
	public GameObject customItemSpawnerLayout;
	public float spawnInterval;
	public float customSpawnInterval;
	public int spawnEnemies = -1;
	public int scoreToEndGame;
	public int specificCarToKill;
	public int specificHelmetToKill;
	public bool useInvisibleHelmetForP1, useInvisibleHelmetForP2, useInvisibleCarForP1, useInvisibleCarForP2;
	public bool useImmuneHelmetP1, useImmuneHelmetP2;
	public bool suddenDeathEnabled = true;
	public bool overrideSuddenDeathTime;
	public float suddenDeathTime;
	public bool suddenDeathResets;
	public float suddenDeathResetTime;
	public float gravity = -9.81f;
	public bool headLightsOn;
	public bool upsideDownCamera;
	public bool anchorCameraToRotatingLevel;
	public bool useCustomLevelTheme;
	public LevelTheme customLevelTheme;
	public ArenaForeGroundID foregroundId;
	public int missionVersion;

	public TimeAttackPhase[] timeAttackPhase;
	public TimeAttackReward[] timeAttackReward;
	public int timeAttackLoopBack;
	public bool timeAttackContinueFromLastReachedPhase;
	public float timeAttackStartEnergy, timeAttackMaxEnergy, timeAttackLowEnergyThreshold, timeAttackEnergyFromPickup;
	public float timeAttackOverchargeThreshold, timeAttackOverchargeAreaMultiplier, timeAttackStreakDuration, timeAttackMultiplierDecreasePerStreak;

	public CountryCodes[] Restrictions { get { return _restrictions; } }
}
