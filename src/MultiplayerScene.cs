/*
 * Runs a networked two-player classic match on top of ClassicScene. The server waits for every
 * player to initialize and builds the round: the level and both cars, each car steered by its
 * player's Multiplayer object and made a network object. It sends every client the level, car and
 * helmet ids, waits until all clients report readyForCars, spawns the cars and counts down 3, 2, 1,
 * go through CountdownTick before the game starts. Clients build the round when that RPC reaches them,
 * make the server's cars as they are spawned, count down the same way, and score the helmet hits the
 * server sends. On the multiplayer entry, before any network runs, the scene starts the matchmaking
 * with the game UI's info screen. A retry holds off until every player reports readyToPlay when
 * WaitForPlayers is set.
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
		else if (!NetworkClient.active)
		{
			GameObject infoScreen = FindObjectOfType<GameUI>().multiplayerInfoScreen;
			infoScreen.SetActive(true);
			GameManager.Instance.GetComponent<NetworkConnector>().FindGame(infoScreen);
		}
	}

	/// <summary>
	/// Nothing is scored until the round's two cars are there: while waiting for the opponent, or on a
	/// client before the server's cars are spawned.
	/// </summary>
	protected override void HandleHits()
	{
		if (cars.Count < 2)
		{
			return;
		}
		base.HandleHits();
	}

	/// <summary>
	/// Only the server detects a hit; it sends it on to the clients.
	/// </summary>
	public override void HelmetHit(int player, bool ai, GameObject helmet)
	{
		if (NetworkServer.active)
		{
			GameManager.Instance.multiplayerSettings.player.CallRpcHelmetHit(player);
		}
		base.HelmetHit(player, ai, helmet);
	}

	public void ClientHelmetHit(int player)
	{
		CarBehavior car = cars.FirstOrDefault(x => x.GetPlayer() == player);
		if (car != null)
		{
			base.HelmetHit(player, false, car.Helmet.gameObject);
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

	/// <summary>
	/// A client's round: the level now, each car when the server spawns it under its player's asset id.
	/// </summary>
	public void ClientLoadNewLevel()
	{
		RestartRoundWithoutSpawning();
		for (int player = 1; player <= 2; player++)
		{
			int carPlayer = player;
			ClientScene.RegisterSpawnHandler(NetworkHash128.Parse("Car" + player), (position, assetId) => ClientSpawnCar(carPlayer, position), car => Destroy(car));
		}
	}

	private GameObject ClientSpawnCar(int player, Vector3 position)
	{
		CarBehavior car = player == 1 ? LoadCar(MatchSettings.Instance.P1Car, MatchSettings.Instance.p1Helmet, 1, false, position) : LoadCar(MatchSettings.Instance.P2Car, MatchSettings.Instance.p2Helmet, 2, false, position);
		if (cars.Count == 2)
		{
			StartCoroutine(Countdown());
		}
		return car.gameObject;
	}

	protected override void RestartRound()
	{
		// A client's rounds are built by the server's RPC (ClientLoadNewLevel), not by its own round end.
		if (!NetworkServer.active)
		{
			return;
		}

		_carsSpawned = false;
		base.RestartRound();
		StartCoroutine(SpawnCars());
	}

	/// <summary>
	/// Cars of the server's round are driven by the Multiplayer object of their player number and
	/// registered under an asset id made from that number; a client's copies carry the same network parts.
	/// </summary>
	protected override CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition)
	{
		if (NetworkServer.active ? player > MyNetworkManager.Players.Count : !NetworkClient.active)
		{
			return base.LoadCar(carID, helmetID, player, ai, spawnPosition);
		}

		CarBehavior car = NetworkServer.active ? LoadCar(carID, helmetID, player, false, spawnPosition, MyNetworkManager.Players[player - 1]) : base.LoadCar(carID, helmetID, player, false, spawnPosition);
		GameObject carObject = car.gameObject;
		carObject.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
		carObject.AddComponent<AdvancedSyncTransform>().playerNumber = player;
		ClientScene.RegisterPrefab(carObject, NetworkHash128.Parse("Car" + player));
		if (_carsSpawned && NetworkServer.active)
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
		yield return StartCoroutine(Countdown());
	}

	private IEnumerator Countdown()
	{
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
