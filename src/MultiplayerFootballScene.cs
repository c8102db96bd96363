/*
 * Runs a networked two-player football match on top of the single-device football scene. The
 * server waits for every player to initialize, loads the level, spawns the synced ball and builds
 * both cars. It then sends each client the car and helmet ids, waits until all clients report
 * readyForCars, spawns the cars and unpauses. Clients destroy their local ball and see the goal
 * sprites and background mirrored. Goals are counted on the server and forwarded to clients by
 * RPC, while cars that fall out are destroyed and respawned once their spawn area is clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MultiplayerFootballScene : FootballScene
{
    /// <summary>
    /// When true, the next Retry holds off until every player reports readyToPlay, and the flag is
    /// cleared after that wait.
    /// </summary>
    public bool WaitForPlayers { get; set; }

    protected override void Awake()
    {
        GameManager.Instance.multiplayerSettings.multiplayerMode = GameManager.MultiplayerMode.Football;
        base.Awake();
    }

    protected override void Start()
    {
        Initialize();

        // Only the server starts rounds from here; on clients RestartRound runs only through
        // ClientLoadNewLevel.
        if (NetworkServer.active)
        {
            StartCoroutine(WaitForClientsAndRestartRound());
        }
    }

    private IEnumerator WaitForClientsAndRestartRound()
    {
        // Pause runs before SpawnCars can unpause, because that coroutine yields at least one
        // frame first, so play stays frozen until the cars are spawned.
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        RestartRound();
        Pause();
    }

    public override void Retry()
    {
        // Ball-explosion and ball-hiding coroutines left from the last goal are stopped so they
        // cannot act on the new round.
        if (_explodeWithDelayRoutine != null)
        {
            StopCoroutine(_explodeWithDelayRoutine);
        }

        if (_hideBallWithDelayRoutine != null)
        {
            StopCoroutine(_hideBallWithDelayRoutine);
        }

        StartCoroutine(WaitForPlayersAndRetry());
    }

    private IEnumerator WaitForPlayersAndRetry()
    {
        if (WaitForPlayers)
        {
            bool clientsReadyToPlay = false;
            // The check runs once per frame and ends only when no player has readyToPlay false; an
            // empty player list passes at once.
            while (!clientsReadyToPlay)
            {
                yield return null;
                clientsReadyToPlay = !MyNetworkManager.Players.Where(x => !x.readyToPlay).Any();
            }
            WaitForPlayers = false;
        }
        base.Retry();
    }

    public void ClientLoadNewLevel()
    {
        RestartRound();
    }

    private CarBehavior initializeCar(int carID, int helmetID, int playerNumber, Vector3 spawnPosition)
    {
        // The player number is 1-based and indexes MyNetworkManager.Players, so it must lie within
        // that list.
        var car = LoadCar(carID, helmetID, playerNumber, false, spawnPosition, MyNetworkManager.Players[playerNumber - 1]);

        var carObject = car.gameObject;

        var networkId = carObject.AddComponent<NetworkIdentity>();
        networkId.localPlayerAuthority = true;
        var syncTransform = carObject.AddComponent<AdvancedSyncTransform>();
        
        // The asset id is parsed from "Car" plus the player number, so each slot always gets the
        // same id on server and clients.
        ClientScene.RegisterPrefab(carObject, NetworkHash128.Parse("Car" + playerNumber));
        syncTransform.playerNumber = playerNumber;

        return car;
    }

    public override void CarOutOfBounds(Transform car)
    {
        if (NetworkServer.active)
        {
            // TryToSpawn reads the car's player number before its first yield, which is before
            // RemoveCar destroys the object.
            StartCoroutine(TryToSpawn(car));
            RemoveCar(car.gameObject, 0);
        }
    }

    protected override void RemoveCar(GameObject car, float delay)
    {
        CarBehavior carBehavior = car.GetComponent<CarBehavior>();
        cars.Remove(carBehavior);
        OnCarRemoved(carBehavior);
        // The car leaves the tracked list and OnCarRemoved fires before the network destroy
        // removes it everywhere.
        NetworkServer.Destroy(car);
    }

    protected override int LoadLevel(int levelId)
    {
        base.LoadLevel(levelId);
        
        // The base level is loaded first, so this pass can walk its objects.
        foreach (Transform t in Level.GetComponentsInChildren<Transform>())
        {
            NetworkTag tag = t.GetComponent<NetworkTag>();

            if (tag != null && tag.Tag == "Football")
            {
                // The server turns the Football-tagged object into a networked object; clients
                // destroy their local copy and receive the server's instance when it is spawned.
                if (NetworkServer.active)
                {
                    AdvancedSyncTransform ast = t.gameObject.AddComponent<AdvancedSyncTransform>();
                    // The ball's starting z rotation is passed to the sync component.
                    ast.NetworkoriginalRotation = t.transform.rotation.eulerAngles.z;
                    t.gameObject.AddComponent<NetworkIdentity>();
                    
                    string tagName = tag.Tag;
                    // The tag text serves as the asset id that clients match the spawned ball
                    // against.
                    ClientScene.RegisterPrefab(t.gameObject, NetworkHash128.Parse(tagName));
                    NetworkServer.Spawn(t.gameObject);
                }
                else
                {
                    Destroy(t.gameObject);
                }
            }
            
            if (!NetworkServer.active)
            {
                SpriteRenderer goalRenderer = t.GetComponent<SpriteRenderer>();

                if (goalRenderer != null)
                {
                    string spriteName = string.Empty;
                    Sprite s = null;
                    
                    // For example, a sprite named goal_blue looks up goal_red; if the asset
                    // manager returns null, the sprite and flip stay unchanged.
                    if (goalRenderer.sprite.name.Contains("blue"))
                    {
                        spriteName = goalRenderer.sprite.name.Replace("blue", "red");
                        s = AssetManager.Instance.GetSprite(spriteName);
                    }
                    else if (goalRenderer.sprite.name.Contains("red"))
                    {
                        spriteName = goalRenderer.sprite.name.Replace("red", "blue");
                        s = AssetManager.Instance.GetSprite(spriteName);
                    }

                    if (s != null)
                    {
                        goalRenderer.sprite = s;
                        goalRenderer.flipX = !goalRenderer.flipX;
                    }
                }
            }
        }

        return levelId;
    }

    protected override void RestartRound()
    {
        // When ads are enabled, an ad is attempted at the start of every round; this class's
        // ShowInterstitial shows a rewarded ad.
        if (ResourceManagerMono.Instance.IsAdsEnabled())
        {
            ShowInterstitial();
        }

        RestartRoundWithoutSpawning();
        HandleFootballSoundReset();

        // Only the server spawns cars; clients prepare through the RPC sent from SpawnCars.
        if (NetworkServer.active)
        {
            StartCoroutine(SpawnCars());
        }
    }

    protected override void HandleHits()
    {
        // At most one pending goal is handled per call, player 1 first. For example, with
        // MatchLength 3, the third goal calls EndGame before OnPlayerScored reports a finished
        // game. The flag is then cleared so the goal counts once.
        if (_p1Goal)
        {
            bool isGameFinished = false;
            if (GameManager.Instance.footballScore1 >= MatchLength)
            {
                isGameFinished = true;
                EndGame();
            }
            OnPlayerScored(1, GameManager.Instance.footballScore1, isGameFinished);
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool isGameFinished = false;
            if (GameManager.Instance.footballScore2 >= MatchLength)
            {
                isGameFinished = true;
                EndGame();
            }
            OnPlayerScored(2, GameManager.Instance.footballScore2, isGameFinished);
            _p2Goal = false;
        }
    }

    protected override ArenaBackground LoadLevelBackground(Arena arena)
    {
        var background = base.LoadLevelBackground(arena);

        if (!NetworkServer.active)
        {
            // Clients mirror the background to match their flipped goals.
            background = MultiplayerUtilities.FlipBackground(background);
        }

        return background;
    }

    public override void GoalScored(int player)
    {
        // A pure client replays the score, goal flag, counter, delayed explosion and sound
        // locally. The server, including a host where both are active, sends the goal by RPC and
        // then runs the base handling.
        if (!NetworkServer.active && NetworkClient.active)
        {
            if (player == 1) { GameManager.Instance.footballScore1++; }
            else if (player == 2) { GameManager.Instance.footballScore2++; }

            if (player == 1) { _p1Goal = true; }
            else if (player == 2) { _p2Goal = true; }
            
            _scoreCounter.ScoreForPlayer(player);

            // The handle is kept so Retry can cancel the explosion if a new round starts within
            // the 0.3 second delay.
            _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
            PlayGoalSoundEffects();
        }
        else
        {
            GameManager.Instance.multiplayerSettings.player.CallRpcFootballGoalScored(player);
            base.GoalScored(player);
        }
    }

    private IEnumerator SpawnCars()
    {
        bool finished = false;
        List<Multiplayer> players = MyNetworkManager.Players;

        var cars = new List<CarBehavior>();
        var helmets = new List<int>();

        for (int i = 0; i < players.Count; i++)
        {
            Multiplayer player = players[i];
            int playerNumber = i + 1;
            int carID = 118;
            // Integer Random.Range excludes the upper bound, so helmet ids run from 940 to 965.
            int helmetID = UnityEngine.Random.Range(940, 966);
            Vector3 spawnPosition;

            if (playerNumber == 1)
            {
                spawnPosition = Level.SpawnPositionP1;
            }
            else
            {
                spawnPosition = Level.SpawnPositionP2;
            }

            CarBehavior car = initializeCar(carID, helmetID, playerNumber, spawnPosition);

            cars.Add(car);
            helmets.Add(helmetID);
        }

        // Every client gets the level id plus entries 0 and 1 of the car and helmet lists, so this
        // step needs two players.
        MyNetworkManager.ClientPlayers.ForEach(x => { x.CallRpcPrepareClientForRound(Level.id, false, cars[0].id, cars[1].id, helmets[0], helmets[1], false); });

        while (!finished)
        {
            yield return null;
            // The check repeats each frame until no client player still has readyForCars false.
            finished = !MyNetworkManager.ClientPlayers.Where(x => !x.readyForCars).Any();
        }

        // The flags are reset for all players so the next round waits again.
        MyNetworkManager.Players.ForEach(x => { x.readyForCars = false; });

        // Cars are spawned only after every client is prepared, and then play resumes.
        cars.ForEach(x => { NetworkServer.Spawn(x.gameObject); });

        Unpause();
    }

    private IEnumerator TryToSpawn(Transform car)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Cars") |
                        1 << LayerMask.NameToLayer("Helmets") |
                        1 << LayerMask.NameToLayer("FloatingVehicle") |
                        1 << LayerMask.NameToLayer("Football");

        // A respawn uses the car and helmet ids stored in MatchSettings for the car's player slot.
        int p1Car = MatchSettings.Instance.P1Car;
        int p2Car = MatchSettings.Instance.P2Car;

        int p1Helmet = MatchSettings.Instance.p1Helmet;
        int p2Helmet =  MatchSettings.Instance.p2Helmet;

        int player = car.GetComponent<CarBehavior>().GetPlayer();
        Vector2 spawnPosition;

        if (player == 1)
        {
            spawnPosition = Level.SpawnPositionP1;
        }
        else
        {
            spawnPosition = Level.SpawnPositionP2;
        }

        // The loop waits in unscaled 0.3 second steps, so slow motion does not stretch it, until
        // no car, helmet, floating vehicle or ball lies within radius 30 of the spawn point.
        while (Physics2D.OverlapCircleAll(spawnPosition, 30, layerMask).Length != 0)
        {
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }

        CarBehavior returnedCar;
        
        if (player == 1)
        {
            returnedCar = initializeCar(p1Car, p1Helmet, 1, spawnPosition);
        }
        else
        {
            returnedCar = initializeCar(p2Car, p2Helmet, 2, spawnPosition);
        }

        // A respawned car is spawned straight away, without the client preparation step used at
        // round start.
        NetworkServer.Spawn(returnedCar.gameObject);
    }

    protected override void ShowInterstitial()
    {
	    // The ad type and placement text are fixed for this mode.
	    AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.None, "wifi soccer");
    }
}
