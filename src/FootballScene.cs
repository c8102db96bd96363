/*
 * Runs a football match on top of ClassicScene. GoalScored only raises a per-player flag, and the
 * next HandleHits call turns that flag into a score report, checking the GameManager football
 * scores against MatchLength to decide whether the match is over. A goal also explodes and hides
 * the ball after a short delay, plays whistle and crowd sounds, and starts slow motion, which
 * HideBallWithDelay later stops. A car that leaves the field is destroyed and respawned by a
 * coroutine that waits for a clear spot. Each round restart resets music and the crowd loop and
 * may show an ad, and EndGame shows an ad after every second match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class FootballScene : ClassicScene
{
    protected AudioSource _crowdLoop;
    protected AdsHelper _ssHelper;
    /// <summary>
    /// Static, so the count carries across scene instances. It starts at 1, so EndGame sees 1, 2,
    /// 1, 2… and shows the interstitial on every second match.
    /// </summary>
    protected static int adCounter = 1;

    /// <summary>
    /// Set by GoalScored and cleared by HandleHits once the goal has been reported.
    /// </summary>
    protected bool _p1Goal;
    protected bool _p2Goal;
    /// <summary>
    /// Seconds since the last goal. GoalScored sets it to -10, so crowd singing starts only after
    /// 25 s without a goal.
    /// </summary>
    float gameTime;
    bool crowdSinging;
    float crowdSingTime;

    protected AdsHelper SSHelper
    {
        get
        {
            if (_ssHelper == null)
            {
                // Looked up once by tag on first access and cached after that.
                _ssHelper = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<AdsHelper>();
            }

            return _ssHelper;
        }

        set
        {
            _ssHelper = value;
        }
    }

    protected Coroutine _explodeWithDelayRoutine;
    protected Coroutine _hideBallWithDelayRoutine;

    protected override void OnEnable()
    {
        SingletonBase<MatchSettings>.Instance.demoMode = false;
        // Set before base.OnEnable so the base setup already sees a three-goal match.
        MatchLength = 3;

        base.OnEnable();

        SingletonBase<GameManager>.Instance.footballScore1 = 0;
        SingletonBase<GameManager>.Instance.footballScore2 = 0;
    }

    protected override void Update()
    {
        base.Update();

        gameTime += Time.deltaTime;
        // Singing lasts 18 s. Because gameTime keeps growing past 15, it turns back on the very
        // next frame unless a goal has pushed gameTime below 15.
        if (gameTime > 15 && !crowdSinging)
            crowdSinging = true;

        if (crowdSinging)
        {
            crowdSingTime += Time.deltaTime;

            if (crowdSingTime > 18)
            {
                crowdSinging = false;
                crowdSingTime = 0;
            }
        }
    }

    public override void Retry()
    {
        base.Retry();

        // Each handle holds only the most recently started routine, so only that one is stopped
        // here.
        if (_explodeWithDelayRoutine != null)
        {
            StopCoroutine(_explodeWithDelayRoutine);
        }

        if (_hideBallWithDelayRoutine != null)
        {
            StopCoroutine(_hideBallWithDelayRoutine);
        }

        if(_tryToSpawn != null)
        {
            StopCoroutine(_tryToSpawn);
        }
    }

    protected Coroutine _tryToSpawn;

    public virtual void CarOutOfBounds(Transform car)
    {
        // The coroutine runs up to its first yield straight away, so it reads the car's player id
        // before RemoveCar destroys the car.
        _tryToSpawn = StartCoroutine(TryToSpawn(car));
        RemoveCar(car.gameObject, 0);
    }

    IEnumerator TryToSpawn(Transform car)
    {
        // Any car, helmet, floating vehicle or football within 30 units blocks a spawn spot.
        var physicsMask = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle")) | (1 << LayerMask.NameToLayer("Football"));

        // Car settings are read once, so the respawn uses the match settings as they were when the
        // car left the field.
        int car1Id = SingletonBase<MatchSettings>.Instance.P1Car;
        int car2Id = SingletonBase<MatchSettings>.Instance.P2Car;
        int helmet1Id = SingletonBase<MatchSettings>.Instance.p1Helmet;
        int helmet2Id = SingletonBase<MatchSettings>.Instance.p2Helmet;
        bool ai1On = SingletonBase<MatchSettings>.Instance.p1AIOn;
        bool ai2On = SingletonBase<MatchSettings>.Instance.p2AIOn;
        int playerId = car.GetComponent<CarBehavior>().GetPlayer();
        Vector3 spawnPos;
        if (playerId == 1)
        {
            spawnPos = Level.SpawnPositionP1;
        }
        else
        {
            spawnPos = Level.SpawnPositionP2;
        }

        while (true)
        {
            // The player's own spawn point is preferred. Free spawn positions are tried only when
            // it is blocked, and the loop retries every 0.3 s until some spot is clear.
            if (Physics2D.OverlapCircleAll(spawnPos, 30, physicsMask).Length == 0)
            {
                if (playerId == 1)
                {
                    LoadCar(car1Id, helmet1Id, 1, ai1On, spawnPos);
                }
                else
                {
                    LoadCar(car2Id, helmet2Id, 2, ai2On, spawnPos);
                }

                yield break;
            }
            else
            {
                var freeSpawnPositions = Level.GetFreeSpawnPositions();
                foreach (var pos in freeSpawnPositions)
                {
                    if (Physics2D.OverlapCircleAll(pos, 30, physicsMask).Length == 0)
                    {
                        if (playerId == 1)
                        {
                            LoadCar(car1Id, helmet1Id, 1, ai1On, pos);
                        }
                        else
                        {
                            LoadCar(car2Id, helmet2Id, 2, ai2On, pos);
                        }

                        yield break;
                    }
                }
            }

            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    /// <summary>
    /// Takes the car out of the tracked list and raises OnCarRemoved before the object is
    /// destroyed, so listeners still see a live car.
    /// </summary>
    protected override void RemoveCar(GameObject car, float delay)
    {
        CarBehavior carBehavior = car.GetComponent<CarBehavior>();
        cars.Remove(carBehavior);
        OnCarRemoved(carBehavior);
        Destroy(car);
    }

    protected override void RestartRound()
    {
        base.RestartRound();

        StopSlowMotion();

        // An ad is shown on every round restart when ads are enabled, in addition to the
        // interstitial from EndGame.
        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
            SingletonBase<AdsHelper>.Instance.ShowRewardedAd(global::Utils.AdRewardType.None, "Football");

        HandleFootballSoundReset();
    }

    protected void HandleFootballSoundReset()
    {
        string missionMusic = "rage";

        if (missionMusic == null)
        {
            missionMusic = SingletonBase<AudioManager>.Instance.basicMusicFile;
        }

        SingletonBase<AudioManager>.Instance.ChangeMusic(missionMusic);

        // Reuses the AudioSource on this object or adds one. Routing it to the mixer's first
        // "CarEngine" group puts the crowd loop under that group's volume.
        _crowdLoop = GetComponent<AudioSource>();

        if (_crowdLoop == null)
        {
            gameObject.AddComponent<AudioSource>();
            _crowdLoop = GetComponent<AudioSource>();
        }

        _crowdLoop.clip = SingletonBase<AudioManager>.Instance.GetAudioClip("Crowd_BasicLoop");
        _crowdLoop.volume = 0.8f;
        _crowdLoop.loop = true;
        _crowdLoop.playOnAwake = false;
        _crowdLoop.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _crowdLoop.Play();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _crowdLoop.Stop();
    }

    /// <summary>
    /// Only one goal is handled per call. Player 1's flag is checked first, and a pending player 2
    /// goal waits for the next call.
    /// </summary>
    protected override void HandleHits()
    {
        if (_p1Goal)
        {
            var gman = SingletonBase<GameManager>.Instance;
            bool finish = false;

            if (gman.footballScore1 >= MatchLength)
            {
                finish = true;
                IncreaseMissionEndCondition(global::Utils.EndConditionType.WinGames, 1);
                EndGame();
            }

            OnPlayerScored(1, gman.footballScore1, finish);

            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            var gman = SingletonBase<GameManager>.Instance;
            bool finish = false;

            // Every player 2 goal counts as a lost round for missions. A mission that has any
            // LoseRounds end condition ends the game at once.
            IncreaseMissionEndCondition(global::Utils.EndConditionType.LoseRounds, 1);

            if (SingletonBase<MissionManager>.Instance.Mission != null)
            {
                foreach (var condition in SingletonBase<MissionManager>.Instance.Mission.EndConditions)
                {
                    if (condition.type == global::Serializer.Mission.EndConditionType.LoseRounds)
                    {
                        EndGame();
                    }
                }
            }

            if (gman.footballScore2 >= MatchLength)
            {
                finish = true;
                IncreaseMissionEndCondition(global::Utils.EndConditionType.LoseGames, 1);
                EndGame();
            }

            OnPlayerScored(2, gman.footballScore2, finish);

            _p2Goal = false;
        }
    }

    protected override void EndGame()
    {
        base.EndGame();

        StartSlowMotion();

        if (adCounter >= 2)
        {
            adCounter = 0;
            Invoke("ShowInterstitial", 2);
        }

        if(SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
            _gman.VideoRecordingManager.metadata.gameTime = (int)(_gameTimer * 1000);

        adCounter++;
    }

    protected virtual void ShowInterstitial()
    {
        if (SingletonBase<MissionManager>.Instance.Mission == null)
            SSHelper.ShowRewardedAd(global::Utils.AdRewardType.None, "football");
    }

    public virtual void GoalScored(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }

        gameTime = -10;
        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.3f));
        PlayGoalSoundEffects();
        StartSlowMotion();
    }

    /// <summary>
    /// Left empty, so football matches skip the base statistics update.
    /// </summary>
    protected override void UpdatePlayerStatistics()
    {

    }

    protected void PlayGoalSoundEffects()
    {
        // If either score has already reached MatchLength, the end-of-match whistle and victory
        // crowd play instead of the normal goal sounds.
        if (SingletonBase<GameManager>.Instance.footballScore1 < MatchLength && SingletonBase<GameManager>.Instance.footballScore2< MatchLength)
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle1");
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02" });
        }
        else
        {
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Whistle_End");
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Victory");
        }
    }

    protected IEnumerator ExplodeBallWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        var _ballCollider = _scoreCounter.ball.GetComponent<BallExplosion>();
        if (_ballCollider != null)
        {
            _ballCollider.Explode();
        }
    }

    protected IEnumerator HideBallWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Parks the ball at the hidden position when one is set, then ends the slow motion that
        // GoalScored started.
        _scoreCounter.ball.SetActive(false);

        if (_scoreCounter.ballHiddenPosition != null)
        {
            _scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
        }

        StopSlowMotion();
    }

    public void BallOutOfBounds()
    {
        // Delegated to the score counter, which owns the ball.
        _scoreCounter.RespawnBall();
    }
}
