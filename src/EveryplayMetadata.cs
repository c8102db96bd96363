/*
 * Holds public fields that describe one match: cars, helmets, level, mission or daily challenge,
 * game mode, scores and per-match counters. It has no methods, so whoever builds it sets every
 * value and readers take them straight from the fields.
 */
using UnityEngine;

public class EveryplayMetadata {

	/// <summary>
	/// Id, star and score fields start at -1, while counters and flags start at 0 or false. A
	/// reader can compare against -1 to tell one of these fields left at its default from one set
	/// to zero.
	/// </summary>
	public int car1Id = -1;
	public int car2Id = -1;
	
	public int levelId = -1;
	
	public string missionNameKey = null;
	public int missionId = -1;
	
	public string dailyChallengeNameKey = null;
	
	public bool missionCompleted = false;

	public int blueStars = -1;
	public int redStars = -1;

	public int kothScore = -1;

	public int minesExploded = -1;
	public int minesOnField = -1;

	public bool cowMeteors = false;

	public int helmet1Id = -1;
	public int helmet2Id = -1;

	public int footballScore1 = -1;
	public int footballScore2 = -1;

	public int humanPlayers = 0;

	public Utils.GameMode gameMode = Utils.GameMode.Classic;

	public bool headlightsOn = false;

	public int missionPool = -1;

	public int winner = 0;
	public string deathBy = null;

	public bool outsideScreen = false;
	public int suddenDeathActivations = 0;
	public int wheelsLost = 0;
	public int asteroidsFallen = 0;
	public bool gotToParadiseIsland = false;
	public bool helmetInsideCar = false;

    public int gameTime = 0;
	public int intKothScore = 0;
	public int intGameTime = 0;

	public int headShots = 0;
	public int killStreak = 0;

	public bool isManiaMission = false;
	public int massKill = 0;
	public float spawnInterval = 0.0f;

	public bool detachedBoost = false;

}
