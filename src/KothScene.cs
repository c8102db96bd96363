/*
 * Runs the single-player king-of-the-hill mode. Player 1 faces AI cars that Update spawns on a
 * timer (3 s by default, or mission intervals) at free spawn points. HandleHits scores each
 * smashed AI helmet and updates statistics, difficulty, mission conditions and the sudden-death
 * timer. It ends the round when player 1's helmet is hit or a mission target is met, unless the
 * multi-car setting respawns player 1 with temporary immunity. RestartRound resets score, spawn
 * count and timer, and EndGame pays coins that grow with the score.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class KothScene : BaseScene
{
    private int score;

    /// <summary>
    /// Used when only player 1 is left, so the next enemy arrives after 1 s instead of the full
    /// interval.
    /// </summary>
    private float noOpponentsLeftSpawnDelay = 1;
    /// <summary>
    /// RestartRound may overwrite this with the mission's SpawnInterval.
    /// </summary>
    private float _defaultSpawnTimer = 3f;
    private float _defaultSuddenDeathTimer = 5f;

    private float spawnTimer;
    /// <summary>
    /// Compared against the mission's SpawnEnemies cap in SpawnEnemy, and incremented for every AI
    /// car loaded.
    /// </summary>
    float _enemiesSpawned = 0;
    Coroutine spawnRoutine;

    protected override void Update()
    {
        base.Update();

        if (!roundOver)
        {
            spawnTimer -= Time.deltaTime;

            // A custom interval shorter than the remaining time cuts the wait at once. For
            // example, 3 s left with a 1 s custom interval becomes 1 s.
            if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval && spawnTimer > SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval)
            {
                spawnTimer = SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval;
            }

            // The timer is reset before SpawnEnemy runs, because SpawnEnemy may set it to 1 s
            // again when no spawn point is free.
            if (spawnTimer <= 0)
            {

                if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval)
                {
                    spawnTimer = SingletonBase<MissionManager>.Instance.Mission.CustomSpawnInterval;
                }
                else
                {
                    spawnTimer = _defaultSpawnTimer;
                }

                SpawnEnemy();
            }

            if (SingletonBase<MissionManager>.Instance.Mission != null)
            {
                // Completion is checked every frame while the round runs, and meeting it is
                // reported as a finishing score for player 1 and a win.
                if (SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
                {
                    OnPlayerScored(1, 0, true);
                    EndRound(true, "win");
                }
            }
        }
    }

    protected override void RestartRound()
    {
        base.RestartRound();

        score = 0;
        _enemiesSpawned = 0;

        int car1Id = SingletonBase<MatchSettings>.Instance.P1Car;
        int helmet1Id = SingletonBase<MatchSettings>.Instance.p1Helmet;
        bool ai1On = SingletonBase<MatchSettings>.Instance.p1AIOn;
        LoadCar(car1Id, helmet1Id, 1, ai1On, Level.SpawnPositionP1);

        // Without a mission, one AI always starts at the P2 spawn. With a mission, that opening AI
        // appears only if the mission has a spawn interval above 0.05 or a non-empty P2 car pool.
        if (SingletonBase<MissionManager>.Instance.Mission == null)
        {
            LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, Level.SpawnPositionP2);
            _enemiesSpawned++;
        }


        if (SingletonBase<MissionManager>.Instance.Mission != null)
        {
            if (SingletonBase<MissionManager>.Instance.Mission.SpawnInterval > 0.05f || SingletonBase<MissionManager>.Instance.Mission.CarPoolP2.Length > 0)
            {
                LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, Level.SpawnPositionP2);
                _enemiesSpawned++;
            }
        }

        // Counts the human (non-AI) players for the recording metadata.
        int p = 0;

        if (!SingletonBase<MatchSettings>.Instance.p1AIOn)
            p++;

        if (!SingletonBase<MatchSettings>.Instance.p2AIOn)
            p++;

        if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
        {
            _gman.VideoRecordingManager.ResetMetaData();
            _gman.VideoRecordingManager.metadata.car1Id = cars[0].id;
            _gman.VideoRecordingManager.metadata.levelId = Level.id;
            _gman.VideoRecordingManager.metadata.gameMode = global::Utils.GameMode.Koth;
            _gman.VideoRecordingManager.metadata.humanPlayers = p;
            _gman.VideoRecordingManager.metadata.helmet1Id = cars[0].GetHelmetId();
        }

        SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics.IncreasePlayTimesToCar(cars[0].id);

        // A mission SpawnInterval above 0.01 replaces both the current timer and the default used
        // for later spawns.
        if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.SpawnInterval > 0.01f)
        {
            spawnTimer = _defaultSpawnTimer = SingletonBase<MissionManager>.Instance.Mission.SpawnInterval;
        }
        else
        {
            spawnTimer = _defaultSpawnTimer;
        }

        // Cancels a pending player 1 respawn from a previous round.
        if (spawnRoutine != null)
            StopCoroutine(spawnRoutine);
    }

    protected override void HandleHits()
    {
        if (_aiHelmetsHit.Count > 0)
        {
            Serializer.Statistics stats = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;

            foreach (var hmt in _aiHelmetsHit)
            {
                // The helmet's parent is taken to be the car object. It is removed after 1 s, so
                // the smash stays visible briefly.
                var ai = hmt.transform.parent.gameObject;
                RemoveCar(ai, 1f);

                // Missions won by collecting items do not score kills.
                if(SingletonBase<MissionManager>.Instance.Mission==null || !SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
                {
                    score++;
                    OnPlayerScored(1, score, false);
                }

                stats.HelmetSmashed++;
                Debug.Log("stats added: 1 helmet smashed");

                if (hmt.GetComponent<HelmetBehavior>().helmetID == 25)
                {
                    stats.UnicornsKilled++;
                    Debug.Log("stats added: unicorn killed");
                }

                // The in-match difficulty rises by one per kill while the round is running, capped
                // at 10.
                if (!roundOver)
                {
                    if (_currentGameDifficulty < 10)
                    {
                        _currentGameDifficulty++;
                        Debug.Log("Current game difficulty set to " + _currentGameDifficulty);
                    }
                }

                SetMissionEndConditionUpTo(global::Utils.EndConditionType.KothScore, score);

                // For example, with ScoreToEndGame 5, the fifth smashed helmet wins the round. The
                // loop still processes any other helmets hit in the same frame.
                if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.ScoreToEndGame > 0)
                {
                    if (score >= SingletonBase<MissionManager>.Instance.Mission.ScoreToEndGame)
                    {
                        OnPlayerScored(2, 0, true);
                        EndRound(true, "win");
                    }
                }

                if (SingletonBase<MissionManager>.Instance.Mission != null)
                {
                    // A kill of the mission's target helmet id or target car id counts toward
                    // KillSpecificEnemy and wins the round.
                    if (SingletonBase<MissionManager>.Instance.Mission.SpecificHelmetToKill > 0 || SingletonBase<MissionManager>.Instance.Mission.SpecificCarToKill > 0)
                    {
                        HelmetBehavior helmet = hmt.GetComponent<HelmetBehavior>();
                        CarBehavior car = ai.GetComponent<CarBehavior>();

                        if (!roundOver && helmet.helmetID == SingletonBase<MissionManager>.Instance.Mission.SpecificHelmetToKill)
                        {
                            SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(global::Utils.EndConditionType.KillSpecificEnemy, 1);
                            OnPlayerScored(2, 0, true);
                            EndRound(true, "win");
                        }

                        if (!roundOver && car.id == SingletonBase<MissionManager>.Instance.Mission.SpecificCarToKill)
                        {
                            SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(global::Utils.EndConditionType.KillSpecificEnemy, 1);
                            OnPlayerScored(2, 0, true);
                            EndRound(true, "win");
                        }
                    }
                }
            }

            // Statistics are saved once after all helmets hit this frame have been processed.
            SingletonBase<PlayerDataManager>.Instance.SaveGame();

            // Only player 1's car remains, so the next spawn is pulled forward.
            if (cars.Count == 1)
            {
                spawnTimer = noOpponentsLeftSpawnDelay;
            }

            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01", "Crowd_Miss_02", "CrowdSad" }, 0.3f);

            if(SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
                _gman.VideoRecordingManager.metadata.kothScore = score;
        }

        // Any kill pushes back sudden death. Without a mission, the timer resets to 5 s. In a
        // mission, it resets only if the mission allows it, to the mission's reset time.
        if (_aiHelmetsHit.Count > 0)
        {
            if (SingletonBase<MissionManager>.Instance.Mission == null)
            {
                Level.RetractSuddenDeath();
                _suddenDeathTimer = _defaultSuddenDeathTimer;
            }
            else if (SingletonBase<MissionManager>.Instance.Mission.SuddenDeathResets)
            {
                Level.RetractSuddenDeath();
                _suddenDeathTimer = SingletonBase<MissionManager>.Instance.Mission.SuddenDeathResetTime;
            }
        }

        // With multiple cars enabled, losing a helmet switches player 1 to the next car once
        // AdvanceP1Car returns true. Clearing _helmet1Hit here skips the round-ending block below.
        if (SingletonBase<MatchSettings>.Instance.useMultipleCars && _helmet1Hit && SingletonBase<MatchSettings>.Instance.AdvanceP1Car())
        {
            GameObject carGO = _helmet1HitGameObject.transform.parent.gameObject;
            RemoveCar(carGO, 0.2f);

            spawnRoutine = StartCoroutine(SpawnCarAfterDelay());
            _helmet1Hit = false;
        }

        if (_helmet1Hit)
        {
            OnPlayerScored(2, 0, true);
            Level.StopSuddenDeath();

            // A round with no kills is a loss and updates statistics here. With at least one kill,
            // the round ends with a true flag but a "lose" result.
            if (score == 0)
            {
                UpdatePlayerStatistics();
                EndRound(false, "lose");

                if (SingletonBase<MissionManager>.Instance.Mission != null)
                {
                    string missionName = string.Empty;

                    if (SingletonBase<MissionManager>.Instance.Mission.IsGeneratedMission)
                    {
                        // Generated missions are named from their year, month and day joined by
                        // dashes, without zero padding.
                        missionName = "GeneratedMission_" + SingletonBase<MissionManager>.Instance.Mission.Date.Year + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Month + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Day;
                    }
                    else
                    {
                        missionName = SingletonBase<MissionManager>.Instance.Mission.MissionName;
                    }

                    List<KeyValuePair<string, object>> ls = new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Mission_name", missionName) };
                    AnalyticsController.GenericAnalyticsEvent("MissionFailed", ls);
                }
            }
            else
            {
                EndRound(true, "lose");

                if (SingletonBase<MissionManager>.Instance.Mission != null)
                {
                    string missionName = string.Empty;

                    if (SingletonBase<MissionManager>.Instance.Mission.IsGeneratedMission)
                    {
                        missionName = "GeneratedMission_" + SingletonBase<MissionManager>.Instance.Mission.Date.Year + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Month + "-" + SingletonBase<MissionManager>.Instance.Mission.Date.Day;
                    }
                    else
                    {
                        missionName = SingletonBase<MissionManager>.Instance.Mission.MissionName;
                    }

                    List<KeyValuePair<string, object>> ls = new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Mission_name", missionName) };
                    AnalyticsController.GenericAnalyticsEvent("MissionFailed", ls);
                }
            }

            if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
                _gman.VideoRecordingManager.metadata.winner = 2;

            // The saved difficulty, between 1 and 10, drops after a round with no kills, rises
            // after two or more kills, and stays the same after exactly one.
            if (score < 1)
            {
                if (SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty > 1)
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty--;
            }
            else if (score >= 2)
            {
                if (SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty < 10)
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty++;
            }

            Debug.Log("Game difficulty set to " + SingletonBase<PlayerDataManager>.Instance.PlayerData.gameDifficulty);

            Serializer.Statistics stats = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
            // Player 1's own smashed helmet also counts toward HelmetSmashed.
            stats.HelmetSmashed++;
            Debug.Log("stats added: 1 helmet smashed");

            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }
    }

    /// <summary>
    /// Returns car id 0 when there is no mission or the P2 car pool is empty.
    /// </summary>
    int GetEnemyCar()
    {
        var mission = SingletonBase<MissionManager>.Instance.Mission;

        if (mission != null)
        {
            if (mission.CarPoolP2 == null || mission.CarPoolP2.Length == 0)
            {
                return 0;
            }
            else
            {
                // In-order mode uses P2PoolIndex, clamped to the last entry. For example, a pool
                // of 3 with index 5 gives entry 2. GetEnemyHelmet advances the index, and since
                // call arguments are evaluated left to right, the car and helmet of one spawn
                // share the same index.
                if (mission.SummonP2CarsAndHelmetsInOrder && mission.CarPoolP2 != null && mission.CarPoolP2.Length > 0)
                {
                    return (int)mission.CarPoolP2[Mathf.Min(mission.CarPoolP2.Length - 1, mission.P2PoolIndex)];
                }
                else
                {
                    // The alternative car pool is used only in random mode and when it is
                    // non-empty. Otherwise a random entry of CarPoolP2 is used.
                    if (mission.UseAlternativeCarPool && mission.AlternativeCarPoolP2 != null && mission.AlternativeCarPoolP2.Length > 0)
                    {
                        return (int)mission.AlternativeCarPoolP2[UnityEngine.Random.Range(0, mission.AlternativeCarPoolP2.Length)];
                    }
                    else
                    {
                        return (int)mission.CarPoolP2[UnityEngine.Random.Range(0, mission.CarPoolP2.Length)];
                    }
                }
            }
        }

        return 0;
    }

    int GetEnemyHelmet()
    {
        var mission = SingletonBase<MissionManager>.Instance.Mission;

        if (mission != null)
        {
            if (mission.HelmetPoolP2 != null && mission.HelmetPoolP2.Length > 0)
            {
                if (mission.SummonP2CarsAndHelmetsInOrder)
                {
                    // The post-increment returns the current entry and advances the shared index.
                    // In in-order mode, the index moves only when the helmet pool is non-empty.
                    return (int)mission.HelmetPoolP2[Mathf.Min(mission.HelmetPoolP2.Length - 1, mission.P2PoolIndex++)];
                }
                else
                {
                    return (int)mission.HelmetPoolP2[UnityEngine.Random.Range(0, mission.HelmetPoolP2.Length)];
                }
            }
            else
            {
                return 0;
            }
        }

        return 0;
    }

    void SpawnEnemy()
    {
        var mission = SingletonBase<MissionManager>.Instance.Mission;

        if (mission != null)
        {
            // A negative SpawnEnemies means no cap. Once the cap is reached, spawning continues
            // only for missions that use the alternative car pool.
            if (mission.SpawnEnemies >= 0)
            {
                if (_enemiesSpawned >= mission.SpawnEnemies)
                {
                    if (!mission.UseAlternativeCarPool)
                    {
                        return;
                    }
                }
            }
        }

        var spawnPoints = new List<Vector3>();

        var layerMask = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle"));

        float avoidStartX = 0;

        if (Level.onlySpawnAwayFromPlayer)
        {
            foreach (var car in cars)
            {
                if (car.GetPlayer() == 1)
                {
                    // Player 1's helmet x decides the half to avoid. If no player 1 car is found,
                    // avoidStartX stays 0 and only points with negative x are used.
                    avoidStartX = car.Helmet.position.x;
                }
            }
        }       

        List<Vector3> freeSpawnPositions;

        if(Level.useMinionSpawnPoints)
        {
            freeSpawnPositions = Level.GetFreeMinionSpawnPositions();
        }
        else
        {
            freeSpawnPositions = Level.GetFreeSpawnPositions();
        }

        foreach (var pos in freeSpawnPositions)
        {
            if (Level.onlySpawnAwayFromPlayer)
            {
                float rad = 40;

                if (Physics2D.OverlapCircleAll(pos, rad, layerMask).Length == 0)
                {
                    // Enemies spawn only on the side of x = 0 opposite player 1, and only where
                    // nothing lies within 40 units.
                    if (avoidStartX < 0)
                    {
                        if (pos.x > 0)
                        {
                            spawnPoints.Add(pos);
                        }
                    }
                    else
                    {
                        if (pos.x < 0)
                        {
                            spawnPoints.Add(pos);
                        }
                    }
                }
            }
            else if (Level.allowSpawningAbovePlayer)
            {
                float rad = 50;

                if (Physics2D.OverlapCircleAll(pos, rad, layerMask).Length == 0)
                {
                    spawnPoints.Add(pos);
                }
            }
            else
            {
                // Checks a 60-wide box from 30 above the point to 1500 below it, so nothing may
                // sit under the spawn point.
                if (Physics2D.OverlapAreaAll(new Vector2(pos.x - 30, pos.y + 30), new Vector2(pos.x + 30, pos.y - 1500), layerMask).Length == 0)
                {
                    spawnPoints.Add(pos);
                }
            }
        }

        // With no usable point, another attempt is made in 1 s. If player 1 is alone, sudden death
        // is reset and retracted so the player is not stuck without opponents.
        if (spawnPoints.Count == 0)
        {
            spawnTimer = 1;

            if (cars.Count <= 1)
            {
                _suddenDeathTimer = mission != null ? mission.SuddenDeathResetTime : _defaultSuddenDeathTimer;
                OnSuddenDeathTimerTick((int)Mathf.Floor(_suddenDeathTimer));
                Level.RetractSuddenDeath(true);
            }

            return;
        }
        else
        {
            // Counted before LoadCar, and only when a spawn point was found.
            _enemiesSpawned++;
        }

        int rand = UnityEngine.Random.Range(0, spawnPoints.Count);

        LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, spawnPoints[rand]);
    }

    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        Serializer.Statistics stats = SingletonBase<PlayerDataManager>.Instance.PlayerData.statistics;
        stats.GamesPlayed1PKot++;

        // Running average over all games. For example, an average of 2 over 2 games followed by a
        // score of 5 gives (2 × 2 + 5) / 3 = 3.
        stats.KotAverageScore = ((stats.GamesPlayed1PKot - 1) * stats.KotAverageScore + score) / stats.GamesPlayed1PKot;

        if (SingletonBase<MissionManager>.Instance.Mission == null)
        {
            // High scores per level are kept only outside missions.
            if (_gman.GetKothHighScoreForLevel(Level.id) < score)
            {
                _gman.SetKothHighScoreForLevel(Level.id, score);
            }
        }

        _gman.HandleRateUsPopupWinstreak(score >= 3);

        Debug.Log("updated stats for king of the hill");
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    protected override void EndGame()
    {
        base.EndGame();

        // One base coin plus one per threshold reached. For example, a score of 7 reaches 1, 3 and
        // 5, giving 4 coins before the multiplier. A score of 0 gives 1.
        int reward = 1;

        int[] thresholds = { 1, 3, 5, 10, 15, 20 };

        foreach (int t in thresholds)
        {
            if (score >= t)
            {
                reward++;
            }
        }

        reward *= _gman.GetRewardMultiplier();

        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(reward, global::Utils.CoinSinkOrSource.KothModeReward);
        string plus = string.Empty;

        if (SingletonBase<MissionManager>.Instance.Mission == null)
        {
            plus = "KothReward";
        }
        else
        {
            plus = "MissionReward";
        }

        _gman.PlayFlyingCoins(reward);

        SingletonBase<PlayerDataManager>.Instance.SaveGame();
    }

    IEnumerator SpawnCarAfterDelay()
    {
        yield return new WaitForSeconds(0.3f);

        // Vector3.zero from GetFreeSpawnPoint is treated as no free point, so the respawn waits
        // 0.3 s and then polls every second.
        while (GetFreeSpawnPoint() == Vector3.zero)
        {
            yield return new WaitForSeconds(1);
        }

        var effect = (GameObject)Instantiate(Resources.Load("Level Items/CarSpawnEffect_Blue"));
        var point = GetFreeSpawnPoint();
        effect.transform.position = point;
        var car = LoadCar(SingletonBase<MatchSettings>.Instance.P1Car, SingletonBase<MatchSettings>.Instance.p1Helmet, 1, SingletonBase<MatchSettings>.Instance.p1AIOn, point);
        var helmet = car.Helmet.GetComponent<HelmetBehavior>();
        // Player 1's new car is immune for p1CarSpawnImmunityTime seconds after spawning.
        helmet.SetImmunity(true, true);
        yield return new WaitForSeconds(SingletonBase<MatchSettings>.Instance.p1CarSpawnImmunityTime);
        helmet.SetImmunity(false, true);
    }
}
