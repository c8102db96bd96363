/*
 * Scores a classic match as first to winLimit rounds. Each hit first updates statistics. With
 * multiple cars, a hit player whose car can advance gets a respawn instead of a point. Otherwise
 * the opponent scores, AI difficulty shifts, mission counters and video metadata are updated, and
 * the round ends. When the match ends, EndGame awards coins by outcome, and UpdatePlayerStatistics
 * records game totals and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class ClassicScene : BaseScene
{
	public int winLimit = 5;
	private int p1Score;
	private int p2Score;

	private Coroutine p1SpawnCoroutine;
	private Coroutine p2SpawnCoroutine;

	public override void Retry()
	{
		base.Retry();

		p1Score = 0;
		p2Score = 0;

		ResetMission();
	}

	protected override void RestartRound()
	{
		base.RestartRound();

		int p1Car = MatchSettings.Instance.P1Car;
		int p2Car = MatchSettings.Instance.P2Car;
		int p1Helmet = MatchSettings.Instance.p1Helmet;
		int p2Helmet = MatchSettings.Instance.p2Helmet;

		var isP1Ai = MatchSettings.Instance.p1AIOn;
		var isP2Ai = MatchSettings.Instance.p2AIOn;

		// Pending respawns from the previous round are stopped so they cannot add a car after this
		// round's cars are loaded.
		if (p1SpawnCoroutine != null)
		{
			StopCoroutine(p1SpawnCoroutine);
		}

		if (p2SpawnCoroutine != null)
		{
			StopCoroutine(p2SpawnCoroutine);
		}

		//mirror match for dev
		if (Debug.isDebugBuild && _gman.randomMirrorMatchesOn && !isP2Ai && !isP1Ai)
		{
			// Random.Range over ints returns 0 to 99, so values 51 to 99 swap the spawn sides, a
			// 49 in 100 chance. This applies only when player two is human and the level allows
			// it.
			if (Level != null && !MatchSettings.Instance.p2AIOn && Level.randomizeSpawnPositionsInMultiplayer && Random.Range(0, 100) > 50)
			{
				var carObject = LoadCar(0, p1Helmet, 1, isP1Ai, Level.SpawnPositionP2);
				// Player two loads player one's car id, so both sides drive the same car.
				LoadCar(carObject.id, p2Helmet, 2, isP2Ai, Level.SpawnPositionP1);
			}
			else
			{
				var carObject = LoadCar(0, p1Helmet, 1, isP1Ai, Level.SpawnPositionP1);
				LoadCar(carObject.id, p2Helmet, 2, isP2Ai, Level.SpawnPositionP2);
			}
		}
		else
		{
			Debug.Log("laoded level: " + Level.nameKey);
			if (Level != null && !MatchSettings.Instance.p2AIOn && Level.randomizeSpawnPositionsInMultiplayer && Random.Range(0, 100) > 50)
			{
				LoadCar(p1Car, p1Helmet, 1, isP1Ai, Level.SpawnPositionP2);
				LoadCar(p2Car, p2Helmet, 2, isP2Ai, Level.SpawnPositionP1);
			}
			else
			{
				LoadCar(p1Car, p1Helmet, 1, isP1Ai, Level.SpawnPositionP1);
				LoadCar(p2Car, p2Helmet, 2, isP2Ai, Level.SpawnPositionP2);
			}
		}
		// Counts human players as 0, 1 or 2 from the AI flags.
		int players = MatchSettings.Instance.p1AIOn ? 0 : 1;
		if (!MatchSettings.Instance.p2AIOn)
		{
			players++;
		}

		if (ResourceManagerMono.Instance.IsVideoRecordingEnabled())
		{
			_gman.VideoRecordingManager.ResetMetaData();
			_gman.VideoRecordingManager.metadata.car1Id = cars[0].id;
			_gman.VideoRecordingManager.metadata.car2Id = cars[1].id;
			_gman.VideoRecordingManager.metadata.levelId = Level.id;
			_gman.VideoRecordingManager.metadata.gameMode = Utils.GameMode.Classic;
			_gman.VideoRecordingManager.metadata.humanPlayers = players;
			_gman.VideoRecordingManager.metadata.helmet1Id = cars[0].GetHelmetId();
			_gman.VideoRecordingManager.metadata.helmet2Id = cars[1].GetHelmetId();
		}
	}

	/// <summary>
	/// Runs only the base reset. It loads no cars and leaves any pending spawn coroutines running.
	/// </summary>
	protected void RestartRoundWithoutSpawning()
	{
		base.RestartRound();
	}

	protected override void HandleHits()
	{
		// Statistics are taken before the car swaps below, because those clear the hit flags.
		UpdateStatistics();

		if (MatchSettings.Instance.useMultipleCars)
		{
			// When AdvanceP1Car returns true, the hit is absorbed by a respawn and its flag is
			// cleared, so no point is scored. When it returns false, the flag stays set and
			// scoring goes ahead.
			if (_helmet1Hit && MatchSettings.Instance.AdvanceP1Car())
			{
				var deadCar = _helmet1HitGameObject.transform.parent.gameObject;

				RemoveCar(deadCar, .2f);

				p1SpawnCoroutine = StartCoroutine(SpawnP1CarAfterDelay());
				_helmet1Hit = false;
			}

			if (_helmet2Hit && MatchSettings.Instance.AdvanceP2Car())
			{
				var deadCar = _helmet2HitGameObject.transform.parent.gameObject;

				RemoveCar(deadCar, .2f);

				p2SpawnCoroutine = StartCoroutine(SpawnP2CarAfterDelay());

				_helmet2Hit = false;
			}
		}

		if (!_helmet1Hit && !_helmet2Hit)
		{
			return;
		}

		bool shouldEndGame = false;
		if (_helmet1Hit && _helmet2Hit)
		{
			// A double hit scores nobody and never ends the game.
			OnPlayerScored((int) Utils.Player.None, p2Score, shouldEndGame);
		}
		else if (_helmet1Hit)
		{
			p2Score++;
			shouldEndGame = p2Score == winLimit;
			// Difficulty drops by one when the AI scores, stopping at 1, and rises by one when
			// player one scores, stopping at 10.
			if (MatchSettings.Instance.p2AIOn && PlayerDataManager.Instance.PlayerData.gameDifficulty > 1)
			{
				PlayerDataManager.Instance.PlayerData.gameDifficulty--;
				Debug.Log("Game difficulty set to " + PlayerDataManager.Instance.PlayerData.gameDifficulty);
			}

			IncreaseMissionEndCondition(Utils.EndConditionType.LoseRounds, 1);
			if (shouldEndGame)
			{
				IncreaseMissionEndCondition(Utils.EndConditionType.LoseGames, 1);

				if (MissionManager.Instance.Mission != null)
				{
					string missionName = string.Empty;
					if (MissionManager.Instance.Mission.IsGeneratedMission)
					{
						// The date parts are joined without zero padding, so month 3 appears as
						// "3".
						missionName = "GeneratedMission_" + MissionManager.Instance.Mission.Date.Year + "-" + MissionManager.Instance.Mission.Date.Month + "-" + MissionManager.Instance.Mission.Date.Day;
					}
					else
					{
						missionName = MissionManager.Instance.Mission.MissionName;
					}
					var additionalParameters = new List<KeyValuePair<string, object>>()
					{
						new KeyValuePair<string, object>("Mission_name", missionName)
					};
					AnalyticsController.GenericAnalyticsEvent("MissionFailed", additionalParameters, 0, true);
				}
			}

			OnPlayerScored((int) Utils.Player.Two, p2Score, shouldEndGame);
		}
		else if (_helmet2Hit)
		{
			p1Score++;
			shouldEndGame = p1Score == winLimit;
			if (MatchSettings.Instance.p2AIOn && PlayerDataManager.Instance.PlayerData.gameDifficulty < 10)
			{
				PlayerDataManager.Instance.PlayerData.gameDifficulty++;
				Debug.Log("Game difficulty set to " + PlayerDataManager.Instance.PlayerData.gameDifficulty);
			}
			IncreaseMissionEndCondition(Utils.EndConditionType.WinRounds, 1);
			if (shouldEndGame)
			{
				IncreaseMissionEndCondition(Utils.EndConditionType.WinGames, 1);
				//change track to main menu after classic match
				if (TutorialSteps.CurrentStep is PlayClassicMatch)
				{
					_gman.initialMenuOrder.Clear();
					_gman.initialMenuOrder.Add(Utils.Menus.Main);
					TutorialSteps.CurrentStep.NextPhase();
				}
			}

			OnPlayerScored((int) Utils.Player.One, p1Score, shouldEndGame);
		}

		string gameMode = MatchSettings.Instance.p2AIOn ? "1p" : "2p";
		string crashHitter = _helmet1Hit ? "p2" : "p1"; // if p1 got hit then p2 was the hitter and vice versa
		if (_helmet1Hit && _helmet2Hit)
		{
			crashHitter = "tie";
			if (ResourceManagerMono.Instance.IsVideoRecordingEnabled())
			{
				_gman.VideoRecordingManager.metadata.winner = 0;
			}
		}
		else if (ResourceManagerMono.Instance.IsVideoRecordingEnabled())
		{
			// Winner is 2 when player one's helmet was hit and 1 otherwise. The tie case above
			// sets 0.
			_gman.VideoRecordingManager.metadata.winner = _helmet1Hit ? 2 : 1;
		}

		if (ResourceManagerMono.Instance.IsVideoRecordingEnabled())
		{
			_gman.VideoRecordingManager.metadata.blueStars = p1Score;
			_gman.VideoRecordingManager.metadata.redStars = p2Score;
		}

		// The result is seen from player one's side: their own hit is "lose".
		var matchResult = "undefined";
		if (_helmet1Hit && _helmet2Hit)
		{
			matchResult = "tie";
		}
		else if (_helmet1Hit)
		{
			matchResult = "lose";
		}
		else if (_helmet2Hit)
		{
			matchResult = "win";
		}

		EndRound(shouldEndGame, matchResult);
		Level.StopSuddenDeath();
	}

	/// <summary>
	/// Play time is recorded only for the first car. A double hit counts two smashed helmets. A
	/// kill is credited to the nemesis only when player one was hit by an AI.
	/// </summary>
	private void UpdateStatistics()
	{
		var stats = PlayerDataManager.Instance.PlayerData.statistics;

		stats.IncreasePlayTimesToCar(cars[0].id);

		var car2Id = cars[1].id;

		if (_helmet1Hit && _helmet2Hit)
		{
			stats.HelmetSmashed += 2;
			if (car2Id == 25)
			{
				stats.UnicornsKilled += 1;
			}
		}
		else if (_helmet1Hit)
		{
			stats.HelmetSmashed++;

			if (MatchSettings.Instance.p2AIOn)
			{
				stats.AddKillToNemesis(cars[1].id);
			}
		}
		else if (_helmet2Hit)
		{
			stats.HelmetSmashed++;

			if (car2Id == 25)
			{
				stats.UnicornsKilled += 1;
			}
		}
	}

	protected override void UpdatePlayerStatistics()
	{
		base.UpdatePlayerStatistics();

		if (PlayerDataManager.Instance.PlayerData.statistics != null)
		{
			var stats = PlayerDataManager.Instance.PlayerData.statistics;

			// Games against the AI count as 1P, and are won when p1Score is higher. A win with
			// p2Score of 0 also counts as flawless. Games with two humans count only as played.
			if (!MatchSettings.Instance.p1AIOn && MatchSettings.Instance.p2AIOn)
			{
				stats.GamesPlayed1PScore++;

				if (p1Score > p2Score)
				{
					stats.GamesWon1PScore++;

					if (p2Score == 0)
					{
						Debug.Log("flawless victory");
						stats.FlawlessVictories++;
					}
				}
			}
			else if (!MatchSettings.Instance.p1AIOn && !MatchSettings.Instance.p2AIOn)
			{
				stats.GamesPlayed2PScore++;
			}
		}

		// Any game where player one outscores player two counts toward the win streak, including
		// two-human games.
		_gman.HandleRateUsPopupWinstreak((p1Score > p2Score));

		PlayerDataManager.Instance.SaveGame();
	}

	/// <summary>
	/// Coin tiers are tested in order. For example, against the AI with p2Score 5 and p1Score 3,
	/// the reward is max(6, 2) = 6 times the multiplier. With p1Score 0 it is max(0, 2) = 2 times
	/// the multiplier.
	/// </summary>
	protected override void EndGame()
	{
		int coins = 0;
		PlayerDataManager.Instance.wonClassic = false;

		//absolute win agianst AI, 25 coins regardless of the final score
		if (MatchSettings.Instance.p2AIOn && p1Score >= winLimit)
		{
			coins += 25 * _gman.GetRewardMultiplier();
			PlayerDataManager.Instance.wonClassic = true;
			Debug.Log("player won: " + PlayerDataManager.Instance.wonClassic);
		}
		else if (MatchSettings.Instance.p2AIOn && p2Score >= winLimit)
		{
			coins += Mathf.Max(p1Score * 2, 2) * _gman.GetRewardMultiplier();
		}
		else if (!MatchSettings.Instance.p2AIOn)
		{
			coins += 5 * _gman.GetRewardMultiplier();
		}

		print("coins rewarded " + coins);
		PlayerDataManager.Instance.lastClassicReward = coins;
		PlayerDataManager.Instance.PlayerData.AddCoins(coins, Utils.CoinSinkOrSource.ClassicModeReward);
		_gman.PlayFlyingCoins(coins);

		PlayerDataManager.Instance.SaveGame();

		base.EndGame();
	}

	IEnumerator SpawnP1CarAfterDelay()
	{
		// Unlike the battle mode respawn, this does not advance the car, because HandleHits
		// already advanced it through the call that decided on the respawn.
		while (GetFreeSpawnPoint() == Vector3.zero)
		{
			yield return new WaitForSeconds(0.3f);
		}


		LoadCar(MatchSettings.Instance.P1Car, MatchSettings.Instance.p1Helmet, 1, MatchSettings.Instance.p1AIOn, GetFreeSpawnPoint());
	}

	IEnumerator SpawnP2CarAfterDelay()
	{
		while (GetFreeSpawnPoint() == Vector3.zero)
		{
			yield return new WaitForSeconds(0.3f);
		}


		LoadCar(MatchSettings.Instance.P2Car, MatchSettings.Instance.p2Helmet, 2, MatchSettings.Instance.p2AIOn, GetFreeSpawnPoint());
	}
}
