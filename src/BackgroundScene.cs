/*
 * Runs an endless demo match behind the menus. Start picks the arena and the car and helmet pools
 * from today's remote weekday entry, then lets the current mission pool's stadium replace only the
 * arena. ResetBackgroundBattle then sets demo match settings, caches the camera, creates the
 * screen object, restarts the round and places one car per side. Each frame, Update removes cars
 * whose AI helmets were hit, spawns a car on a timer for whichever side has fewer, and eases the
 * camera toward the height MoveCamera last asked for. _level, sceneHelmets and sceneCars are the
 * shared state every loader reads, so they must be set before any car loads.
 */
using System;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using Random = UnityEngine.Random;
using Utils;

public class BackgroundScene : BaseScene
{
    /// <summary>
    /// Copied into the base helmetHitEffect during setup, so helmet hits in this scene play this
    /// effect.
    /// </summary>
    public ParticleSystem menuHelmetHitEffect;
    
    /// <summary>
    /// Pools from which each car and helmet is drawn at random; both must be non-empty before any
    /// car loads, since Random.Range(0, 0) returns 0 and indexing an empty array throws.
    /// </summary>
    public HelmetID[] sceneHelmets;
    public CarID[] sceneCars;

    /// <summary>
    /// Seconds taken by the linear camera glide that MoveCamera starts.
    /// </summary>
    public float cameraMoveTime = 0.3f;
    /// <summary>
    /// Update moves the camera from _cameraStartPosition to _cameraTargetPosition while
    /// _cameraTimer is below cameraMoveTime. The start stays 0 until MoveCamera records one, and
    /// the timer begins at 0, so right after setup the camera glides from y 0 to the resting
    /// height.
    /// </summary>
    private float _cameraTargetPosition = 0f;
    private float _cameraStartPosition = 0f;
    private float _originalCameraHeight = 0f;
    private float _cameraTimer = 0f;
    
    public GameMode gameMode = GameMode.Koth; //keep it as KOTH so there are no automatic round endings

    /// <summary>
    /// Countdown to the next spawn check; the first extra car comes 3 s after load, and SpawnCar
    /// can shorten it to retry sooner.
    /// </summary>
    private float _spawnTimer = 3f;
    private float _spawnInterval = 3f; //The time between spawning bot vehicles during a match
    private float _noOpponentsLeftSpawnDelay = 1f;

    /// <summary>
    /// Arena id passed to LoadLevel; 7 stays in use when no weekday entry, stadium or theme
    /// replaces it.
    /// </summary>
    private int _level = 7;
    
    public int bgLevelID
    {
        get { return _level; }
        set { _level = value; }
    }
    // Use this for initialization
    protected override void Start ()
    {	
        _gman = GameManager.Instance;

        MissionManager.Instance.SetNoMission();

        // Remote settings may still be loading at startup, so a single retry is scheduled one
        // second later by method name.
        if (RemoteSettingsManager.Instance.RemoteSettingsLoaded)
        {
            CheckRemoteThemes();
        }
        else
        {
            Invoke("RecheckRemoteThemes", 1f);
        }
        
        // Runs after the weekday check, so a mission pool stadium wins over the weekday arena but
        // keeps the weekday car and helmet pools.
        GetMissionStadiumBackgroundLevel();
        
        ResetBackgroundBattle();
    }

    private void RecheckRemoteThemes()
    {
        // Rebuilds the battle only if a weekday entry matched; otherwise the battle built in Start
        // keeps running.
        if (RemoteSettingsManager.Instance.RemoteSettingsLoaded && CheckRemoteThemes())
        {
            GetMissionStadiumBackgroundLevel();
            ResetBackgroundBattle();
        }
    }
    
    /// <summary>
    /// Copies the active theme's arena and pools over the current ones when a theme exists;
    /// otherwise leaves them unchanged.
    /// </summary>
    private void CheckSceneFromThemeManager()
    {
        DAThemeTemplate theme = _gman.ThemeManager.Theme;

        if (_gman.ThemeManager.HasTheme)
        {
            this._level = (int)theme.bgArena;
            this.sceneHelmets =theme.bgHelmets;
            this.sceneCars = theme.bgCars;
        } 
    }

    
    private void GetMissionStadiumBackgroundLevel()
    {
        // Pool ids not listed, or no pool at all, leave _level unchanged.
        if (_gman.CurrentMissionPool != null)
        {
            switch (_gman.CurrentMissionPool.id)
            {
                case MissionPoolType.ClassicStadium:
                    _level = 1;
                    break;
                case MissionPoolType.DinosaursStadium:
                    _level = 77;
                    break;
                case MissionPoolType.AliensStadium:
                    _level = 41;
                    break;
                case MissionPoolType.HalloweenStadium:
                    _level = 54;
                    break;
                case MissionPoolType.ChristmasStadium:
                    _level = 61;
                    break;
                case MissionPoolType.MotordromeStadium:
                    _level = 52;
                    break;
                case MissionPoolType.RobotsStadium:
                    _level = 99;
                    break;
                case MissionPoolType.SummerStadium:
                    _level = 137;
                    break;
            }
        }
    }
    
    private void ResetBackgroundBattle()
    {
        MatchSettings.Instance.gameMode = gameMode;
        MatchSettings.Instance.demoMode = true;
        
        _originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        // Resting camera y: half the level height minus TargetOrthoHeight. MoveCamera(false)
        // returns here.
        _originalCameraHeight = GlobalConstants.LevelHeightInPixels / 2f -
                                _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;

        if (_bgScreenObj != null)
        {
            Destroy(_bgScreenObj);
        }
        _bgScreenObj = Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity) as GameObject;
        _bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();

        // The round restarts before the first cars load, so they join the fresh round and can read
        // Level's spawn positions.
        RestartRound();

        // Separate draws for each side, so the two starting cars and helmets can differ; the int
        // overload of Random.Range excludes the upper bound.
        int index = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int carIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        int index2 = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int carIndex2 = UnityEngine.Random.Range(0, sceneCars.Length);
        
        LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 1, true, Level.SpawnPositionP1);
        LoadCar((int)sceneCars[carIndex2], (int)sceneHelmets[index2], 2, true, Level.SpawnPositionP2);
    
    }

    private bool CheckRemoteThemes()
    {
        // Today's weekday name in lower case, for example "monday". The first entry whose
        // EnabledOnWeekDays contains it wins.
        string isToday = SingletonBase<GameManager>.Instance.today.DayOfWeek.ToString().ToLower();
                    
        foreach (RemoteSettingsManager.BackgroundSceneRemote data in SingletonBase<RemoteSettingsManager>.Instance.BackgroundScenesByWeekdays)
        {
            if (data.EnabledOnWeekDays.Contains(isToday))
            {
                _level = (int) data.Level;
                sceneHelmets = data.Helmets.ToArray();
                sceneCars = data.Cars.ToArray();
                
                return true;
            }
        }

        return false;
    }

    public void MoveCamera(bool up)
    {
        // Up targets twice the sum of half the level height and TargetOrthoHeight; down returns to
        // the resting height.
        if (up)
            _cameraTargetPosition =(GlobalConstants.LevelHeightInPixels / 2f + _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2f;
        else
            _cameraTargetPosition = _originalCameraHeight;

        // Starting from the camera's current y lets a new request interrupt a glide in progress
        // without a jump.
        _cameraStartPosition = _levelCamera.transform.position.y;
        _cameraTimer = 0;
    }

    protected override void LoadLevel()
    {   
        LoadLevel(_level);
        _arenaBackgroundScript = LoadLevelBackground(Level);
        _bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition();
        
        // Spike walls at x -275 and 275 are parented to the level object so they belong to the
        // loaded arena.
        GameObject leftSpikeWalls = SpawnViaResourceManager(ArenaElementID.LeftSpikeWall, new Vector3(-275, 0, 0));
        GameObject rightSpikeWalls = SpawnViaResourceManager(ArenaElementID.RightSpikeWall, new Vector3(275, 0, 0));
        
        leftSpikeWalls.transform.parent = Level.gameObject.transform;
        rightSpikeWalls.transform.parent = Level.gameObject.transform;
        
        // A mission's foreground takes priority; the level's own override is used only when there
        // is no mission and the level asks for one.
        if (MissionManager.Instance.Mission != null)
        {
            LoadLevelForeground(MissionManager.Instance.Mission.ForegroundId);
        }
        else if (Level.useForeground)
        {
            LoadLevelForeground(Level.OverrideForeground);
        }
    }

    protected override void Update()
    {
        // Hits gathered since the last frame are handled first, then all hit flags are cleared so
        // each hit removes its car only once.
        HandleHits();

        _helmet1Hit = false;
        _helmet2Hit = false;
        _aiHelmetsHit.Clear();

        // In Football the countdown is frozen, so no extra cars spawn.
        if (MatchSettings.Instance.gameMode != GameMode.Football)
        {
            _spawnTimer -= Time.deltaTime;
        }
        
        if(_spawnTimer <= 0)
        {
            // Reset before SpawnCar, which may overwrite it with a shorter retry delay.
            _spawnTimer = _spawnInterval;

            // The side with fewer cars gets the new one, and ties go to player 1. For example, 3
            // cars for player 1 and 2 for player 2 spawns a player 2 car, while 2 and 2 spawns a
            // player 1 car.
            int player1Count = 0;
            int player2Count = 0;
            
            foreach (CarBehavior c in cars)
            {
                if (c.GetPlayer() == 2)
                {
                    player2Count++;
                }
                else if (c.GetPlayer() == 1)
                {
                    player1Count++;
                }                
            }

            if (player1Count > player2Count)
            {
                SpawnCar(2);
            }
            else
            {
                SpawnCar(1);
            }
        }

        if (_cameraTimer < cameraMoveTime)
        {
            _cameraTimer += Time.deltaTime;

            // The final step snaps exactly to the target, so rounding never leaves the camera
            // short.
            if (_cameraTimer >= cameraMoveTime)
            {
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, _cameraTargetPosition, _levelCamera.transform.position.z);
                _cameraHeight = _cameraTargetPosition;
            }
            else
            {
                // Linear interpolation: with start 0, target 300, cameraMoveTime 0.3 and timer
                // 0.1, the camera sits at 100. _cameraHeight mirrors the y each frame.
                float newHeight = _cameraStartPosition + (_cameraTimer / cameraMoveTime) * (_cameraTargetPosition - _cameraStartPosition);
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, newHeight, _levelCamera.transform.position.z);
                _cameraHeight = newHeight;
            }
        }
    }

    protected override void HandleHits()
    {
        if (_aiHelmetsHit.Count > 0)
        {
            foreach (GameObject helmetObj in _aiHelmetsHit)
            {
                // The helmet's parent is taken as the car object and removed with player argument
                // 1.
                GameObject carObject = helmetObj.transform.parent.gameObject;
                RemoveCar(carObject, 1);
            }
        }
    }

    public override void Retry()
    {
        RestartRound();
    }

    public void LoadBGCars()
    {
        int index = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int carIndex = UnityEngine.Random.Range(0, sceneCars.Length);

        LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 1, true, Level.SpawnPositionP1);
        // Both sides use the same draw, so the two starting cars match.
        LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 2, true, Level.SpawnPositionP2);
    }

    public void LoadRandomCars()
    {
        // Both sides load car id 0 with helmet id 0.
        LoadCar(0, 0, 1, true, Level.SpawnPositionP1);
        LoadCar(0, 0, 2, true, Level.SpawnPositionP2);
    }
    
    public void PlayBGScene(int arenaID, GameMode gameMode, HelmetID[] helmets, CarID[] cars, bool ignoreTheme = false)
    {
        _gman = GameManager.Instance;

        DAThemeTemplate theme = _gman.ThemeManager.Theme;

        // The active theme overrides the passed arena and pools unless ignoreTheme is true.
        if (_gman.ThemeManager.HasTheme && !ignoreTheme)
        {
            this._level = (int)theme.bgArena;
            this.sceneHelmets =theme.bgHelmets;
            this.sceneCars = theme.bgCars;
        }
        else
        {
            this._level = arenaID;
            this.sceneHelmets = helmets;
            this.sceneCars =cars;
        }

        // The gameMode parameter shadows the field, so match settings take the argument while the
        // field keeps its value.
        MatchSettings.Instance.gameMode = gameMode;
        MatchSettings.Instance.demoMode = true;

        MissionManager.Instance.SetNoMission();
        
        _originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        _originalCameraHeight = GlobalConstants.LevelHeightInPixels / 2f -
                                _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;

        _bgScreenObj = Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity) as GameObject;
        _bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();

        RestartRound();

        int index = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int carIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        
        LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 1, true, Level.SpawnPositionP1);
        // Unlike ResetBackgroundBattle, both sides share one draw here.
        LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 2, true, Level.SpawnPositionP2); 
    }

    private void SpawnCar(int player)
    {
        List<Vector3> possibleSpawnPositions = new List<Vector3>();

        // Without a loaded level, retries in 0.5 s instead of waiting the full interval.
        if (Level == null)
        {
            _spawnTimer = 0.5f;
            return;
        }

        // Free spawn points with any collider on the layer mask within radius 50 are skipped, so a
        // car is never placed overlapping one.
        int layer = 512;
        foreach (Vector3 sp in Level.GetFreeSpawnPositions())
        {
            // check for walls within clearence and return if it hits: pos, clearence, layerMask
            if (Physics2D.OverlapCircleAll(sp, 50, layer).Length == 0)
                possibleSpawnPositions.Add(sp);
        }
        
        // If no spawn point is clear, retries in 1 s.
        if (possibleSpawnPositions.Count == 0)
        {
            _spawnTimer = 1;
            return;
        }

        int sPositionIndex = UnityEngine.Random.Range(0, possibleSpawnPositions.Count);

        // Player values other than 1 or 2 spawn nothing, but the chosen position index is still
        // drawn.
        if (player == 1)
        {
            int index = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int carIndex = UnityEngine.Random.Range(0, sceneCars.Length);
            LoadCar((int)sceneCars[carIndex], (int)sceneHelmets[index], 1, true, possibleSpawnPositions[sPositionIndex]);
        }
        else if (player == 2)
        {
            int index2 = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int carIndex2 = UnityEngine.Random.Range(0, sceneCars.Length);
            LoadCar((int)sceneCars[carIndex2], (int)sceneHelmets[index2], 2, true, possibleSpawnPositions[sPositionIndex]);
        }
    }

    /// <summary>
    /// Spawns the arena element that ResourceManagerMono serves under the id at the position.
    /// </summary>
    private GameObject SpawnViaResourceManager(ArenaElementID id, Vector3 position)
    {
        return Instantiate(ResourceManagerMono.Instance.GetArenaElementInfo(id).Prefab, position, Quaternion.identity) as GameObject;
    }
}
