/*
 * Runs a networked two-player classic match on top of ClassicScene. The server waits for every
 * player to initialize and builds the round: the level and both cars, each car steered by its
 * player's Multiplayer object and made a network object. It sends every client the level, car and
 * helmet ids, waits until all clients report readyForCars, spawns the cars and counts down 3, 2, 1,
 * go through CountdownTick before the game starts. Clients build the round when that RPC reaches them.
 * A retry holds off until every player reports readyToPlay when WaitForPlayers is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MultiplayerScene : ClassicScene
{
	/// <summary>
	/// Raised once a second during the start countdown with the seconds left: 3, 2, 1, 0 (go) and
	/// -1 when it is over.
	/// </summary>
	public static event Action<int> CountdownTick;

	public int countdownSeconds = 3;

	/// <summary>
	/// When true, the next Retry holds off until every player reports readyToPlay, and the flag is
	/// cleared after that wait.
	/// </summary>
	public bool WaitForPlayers { get; set; }

	/// <summary>
	/// Set once the round's cars are spawned; a car loaded after that (a respawn) is spawned at once.
	/// </summary>
	private bool _carsSpawned;

	protected override void Start()
	{
		Initialize();

		// Only the server starts rounds from here; clients build theirs through ClientLoadNewLevel.
		if (NetworkServer.active)
		{
			StartCoroutine(WaitForClientsAndRestartRound());
		}
	}

	private IEnumerator WaitForClientsAndRestartRound()
	{
		yield return MyNetworkManager.WaitForPlayersToInitialize();
		RestartRound();
		Pause();
	}

	public override void Retry()
	{
		StartCoroutine(WaitForPlayersAndRetry());
	}

	private IEnumerator WaitForPlayersAndRetry()
	{
		if (WaitForPlayers)
		{
			while (MyNetworkManager.Players.Where(x => !x.readyToPlay).Any())
			{
				yield return null;
			}
			WaitForPlayers = false;
		}
		base.Retry();
	}

	public void ClientLoadNewLevel()
	{
		RestartRound();
	}

	protected override void RestartRound()
	{
		// Clients receive the server's cars when they are spawned.
		if (!NetworkServer.active)
		{
			RestartRoundWithoutSpawning();
			return;
		}

		_carsSpawned = false;
		base.RestartRound();
		StartCoroutine(SpawnCars());
	}

	/// <summary>
	/// Cars of the server's round are driven by the Multiplayer object of their player number and
	/// registered under an asset id made from that number.
	/// </summary>
	protected override CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition)
	{
		if (!NetworkServer.active || player > MyNetworkManager.Players.Count)
		{
			return base.LoadCar(carID, helmetID, player, ai, spawnPosition);
		}

		CarBehavior car = LoadCar(carID, helmetID, player, false, spawnPosition, MyNetworkManager.Players[player - 1]);
		GameObject carObject = car.gameObject;
		carObject.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
		carObject.AddComponent<AdvancedSyncTransform>().playerNumber = player;
		ClientScene.RegisterPrefab(carObject, NetworkHash128.Parse("Car" + player));
		if (_carsSpawned)
		{
			NetworkServer.Spawn(carObject);
		}
		return car;
	}

	private IEnumerator SpawnCars()
	{
		MyNetworkManager.ClientPlayers.ForEach(x => { x.CallRpcPrepareClientForRound(Level.id, false, cars[0].id, cars[1].id, cars[0].GetHelmetId(), cars[1].GetHelmetId(), MatchSettings.Instance.useMultipleCars); });

		while (MyNetworkManager.ClientPlayers.Where(x => !x.readyForCars).Any())
		{
			yield return null;
		}
		MyNetworkManager.Players.ForEach(x => { x.readyForCars = false; });

		cars.ForEach(x => { NetworkServer.Spawn(x.gameObject); });
		_carsSpawned = true;

		// The countdown runs in real time, since the round is paused until it ends.
		for (int secondsLeft = countdownSeconds; secondsLeft >= -1; secondsLeft--)
		{
			if (CountdownTick != null)
			{
				CountdownTick(secondsLeft);
			}
			if (secondsLeft == 0)
			{
				StartGame();
			}
			if (secondsLeft >= 0)
			{
				yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(1f));
			}
		}
	}
}
