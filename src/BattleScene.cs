/*
 * Runs a battle match in which each player has a series of cars, and a helmet hit costs the hit
 * player their current car. While a hit player has a next car, HandleHits removes the hit car and
 * starts a coroutine that spawns the replacement at a free spawn point. A hit on a player with no
 * next car ends the match. On a win or loss, battle badges move by one before the round ends.
 * After every hit, the sudden death state is reset and both hit flags are cleared.
 */
using System.Collections;
using UnityEngine;
using Utils;

public class BattleScene : BaseScene
{
	private Coroutine p1SpawnCoroutine;
	private Coroutine p2SpawnCoroutine;

	protected override void RestartRound()
	{
		base.RestartRound();

		int p1Car = MatchSettings.Instance.P1Car;
		int p2Car = MatchSettings.Instance.P2Car;
		int p1Helmet = MatchSettings.Instance.p1Helmet;
		int p2Helmet = MatchSettings.Instance.p2Helmet;

		var isP1Ai = MatchSettings.Instance.p1AIOn;
		var isP2Ai = MatchSettings.Instance.p2AIOn;

		LoadCar(p1Car, p1Helmet, 1, isP1Ai, Level.SpawnPositionP1);
		// The advance comes after LoadCar has read P1Car, so the car loaded here is the current
		// selection. The respawn coroutines later read whatever selection the advance leaves.
		MatchSettings.Instance.AdvanceP1Car();

		LoadCar(p2Car, p2Helmet, 2, isP2Ai, Level.SpawnPositionP2);
		MatchSettings.Instance.AdvanceP2Car();
	}

	protected override void HandleHits()
	{
		if (!_helmet1Hit && !_helmet2Hit)
		{
			return;
		}

		var player1HasNextCar = MatchSettings.Instance.HasNextP1Car();
		var player2HasNextCar = MatchSettings.Instance.HasNextP2Car();

		var shouldEndGame = false;
		// Since && binds tighter than ||, one player being hit with no next car is enough to end
		// the game, whatever happened to the other player.
		if (!player1HasNextCar && _helmet1Hit || !player2HasNextCar && _helmet2Hit)
		{
			shouldEndGame = true;
		}

		// The result is read before the branches below clear the hit flags, so a tie still reports
		// "tie".
		var matchResult = GetMatchResultString();

		if (_helmet1Hit && player1HasNextCar)
		{
			_helmet1Hit = false;

			var deadCar = GetHitCarObject((int) Player.One);

			// The car is removed after 0.2 seconds, and the spawn coroutine keeps waiting until a
			// spawn point is free.
			RemoveCar(deadCar, .2f);

			p1SpawnCoroutine = StartCoroutine(SpawnP1CarAfterDelay());
		}

		if (_helmet2Hit && player2HasNextCar)
		{
			_helmet2Hit = false;

			var deadCar = GetHitCarObject((int) Player.Two);

			RemoveCar(deadCar, .2f);

			p2SpawnCoroutine = StartCoroutine(SpawnP2CarAfterDelay());
		}

		if (shouldEndGame)
		{
			// A tie is neither "win" nor "lose", so it ends the game without changing badges.
			if (matchResult.Equals("win"))
			{
				PlayerDataManager.Instance.AddBattleBadges(1);
			}
			else if (matchResult.Equals("lose"))
			{
				PlayerDataManager.Instance.AddBattleBadges(-1);
			}
			EndRound(shouldEndGame, matchResult);
		}

		//despawn all active suddenDeath items
		Level.RetractSuddenDeath(true);
		SetDefaultSuddenDeathSettings();

		//reset for next game
		_helmet1Hit = false;
		_helmet2Hit = false;
	}

	protected override void UpdatePlayerStatistics()
	{
		base.UpdatePlayerStatistics();
	}

	protected override void EndGame()
	{
		base.EndGame();
	}

	/// <summary>
	/// Returns the parent of the hit helmet. For player two, when _helmet2HitGameObject is null, it
	/// falls back to the first entry of _aiHelmetsHit.
	/// </summary>
	private GameObject GetHitCarObject(int player)
	{
		if (player == (int) Player.One)
		{
			return _helmet1HitGameObject.transform.parent.gameObject;
		}
		return _helmet2HitGameObject != null ? _helmet2HitGameObject.transform.parent.gameObject : _aiHelmetsHit[0].transform.parent.gameObject;
	}

	private string GetMatchResultString()
	{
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
		return matchResult;
	}

	IEnumerator SpawnP1CarAfterDelay()
	{
		// Vector3.zero is treated as "no free point", so this polls every 0.3 seconds. When a
		// point frees up, it asks for it again to place the car.
		while (GetFreeSpawnPoint() == Vector3.zero)
		{
			yield return new WaitForSeconds(0.3f);
		}


		LoadCar(MatchSettings.Instance.P1Car, MatchSettings.Instance.p1Helmet, 1, MatchSettings.Instance.p1AIOn, GetFreeSpawnPoint());
		MatchSettings.Instance.AdvanceP1Car();
	}

	IEnumerator SpawnP2CarAfterDelay()
	{
		while (GetFreeSpawnPoint() == Vector3.zero)
		{
			yield return new WaitForSeconds(0.3f);
		}


		LoadCar(MatchSettings.Instance.P2Car, MatchSettings.Instance.p2Helmet, 2, MatchSettings.Instance.p2AIOn, GetFreeSpawnPoint());
		MatchSettings.Instance.AdvanceP2Car();
	}
}
