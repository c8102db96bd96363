/*
 * Runs one match scene: it loads the arena, background, foreground and cars, counts down the
 * sudden death and mission timers, ends rounds, and moves on to a new round, a retry or the end of
 * the game. Unity calls Awake, then Start. Start builds the scene, loads the first round and
 * pauses, so nothing moves until StartGame unpauses it. Each frame, Update hands helmet hits to
 * subclasses, clears the hit flags, ticks the timers and steers the background screen camera.
 * EndRound reports analytics, turns on slow motion and schedules the next step by method name with
 * Invoke. Mission settings are written into MatchSettings before the level loads, because
 * LoadLevel reads them from there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System;

/// <summary>
/// Base controller that mode-specific scenes extend through the virtual hooks (HandleHits,
/// UpdatePlayerStatistics, LoadCar and others), and it keeps the round and match counters that feed
/// the analytics events.
/// </summary>
public class BaseScene : MonoBehaviour {
	/// <summary>
	/// Handlers for the static events below. The events are raised through the On* helpers, which
	/// skip the call when there are no subscribers.
	/// </summary>
	public delegate void PlayerScoredEventHandler(int player, int score, bool playerWon);
	public delegate void GameStateChangedEventHandler(GameStateEvent gameStateEvent);
	public delegate void CarAddedEventHandler(CarBehavior car);
	public delegate void CarRemovedEventHandler(CarBehavior car);
	public delegate void SuddenDeathTimerEventHandler(int secondsLeft);
	public delegate void MissionTimerEventHandler(int secondsLeft);

	/// <summary>
	/// The events are static, so a subscriber stays attached until it removes itself, whichever
	/// scene instance raises the event.
	/// </summary>
	public static event PlayerScoredEventHandler PlayerScored;
	public static event GameStateChangedEventHandler GameStateChanged;
	public static event CarAddedEventHandler CarAdded;
	public static event CarRemovedEventHandler CarRemoved;
	public static event SuddenDeathTimerEventHandler SuddenDeathTimerTick;
	public static event MissionTimerEventHandler MissionTimerTick;

	/// <summary>
	/// Every live car, added by LoadCar and removed by RemoveCar or CleanUpCars. GetCarByTeam and
	/// the camera logic scan it in order.
	/// </summary>
	public List<CarBehavior> cars {get; private set;}
	
	/// <summary>
	/// Prefab that HelmetHit clones at the hit helmet's position.
	/// </summary>
	[HideInInspector]
	public ParticleSystem helmetHitEffect;
	/// <summary>
	/// Set by EndRound and cleared by RestartRound. While it is true, the sudden death countdown
	/// and the mission timeout both stop.
	/// </summary>
	[HideInInspector]
	public bool roundOver;
	[HideInInspector]
	public Arena Level;
	
	/// <summary>
	/// True when GetLevelByID picked the arena's mirrored prefab. RestartRound then flips the
	/// collectables' x positions to match.
	/// </summary>
	public bool LevelMirrored {
		get;
		set;
	}

	/// <summary>
	/// Time.timeScale used during slow motion. Initialize turns 0 into 1, so a value left unset
	/// never makes slow motion freeze the game.
	/// </summary>
	public float slowmotionSpeed;
	/// <summary>
	/// Round-to-round delay in real seconds. EndRound multiplies it by slowmotionSpeed because
	/// Invoke counts scaled time while slow motion is on.
	/// </summary>
	public float newRoundDelay;
	
	/// <summary>
	/// Set by HelmetHit during the frame and cleared in Update right after HandleHits, so
	/// subclasses only see the hits of the current frame.
	/// </summary>
	protected bool _helmet1Hit;
	protected bool _helmet2Hit;
	protected List<GameObject> _aiHelmetsHit;
	protected GameObject _helmet1HitGameObject;
	protected GameObject _helmet2HitGameObject;
	
	protected bool _paused;
	
	/// <summary>
	/// Seconds left before sudden death, counting down. _gameTimer counts up and is compared with
	/// _missionEndTime.
	/// </summary>
	protected float _suddenDeathTimer;
	/// <summary>
	/// Counts up from 0 each round, and only advances while a mission is running. For RaidBoss
	/// missions it advances only while the mission event is running.
	/// </summary>
	protected float _gameTimer;
	
	protected ScoreCounter _scoreCounter;
	
	protected GameManager _gman;

	protected ArenaBackground _arenaBackgroundScript;
	protected List<GameObject> _arenaForeGroundObjects;

	protected GameObject _bgScreenObj;
	protected BgScreen _bgScreenScript;

	/// <summary>
	/// Filled from the global fixed step in Initialize.
	/// </summary>
	protected float _originalFixedDeltaTime;
	/// <summary>
	/// Remembered so that Unpause can bring slow motion back after a pause during the end-of-round
	/// slow motion.
	/// </summary>
	private bool _slowMotionActive = false;
	
	/// <summary>
	/// Number of rounds in a match, 5 unless a subclass sets MatchLength.
	/// </summary>
	private int _matchLength = 5;
	public int MatchLength {
		get {
			return _matchLength;
		}
		protected set {
			_matchLength = value;
		}
	}

	/// <summary>
	/// Mission "win by time" settings, copied from the mission in SetMissionBasedSettings. Seconds
	/// left are floor(_missionEndTime - _gameTimer).
	/// </summary>
	protected bool _missionTimerEnabled;
	/// <summary>
	/// AddToGameTimer extends this end time, which gives more seconds on the countdown.
	/// </summary>
	protected float _missionEndTime;
	
	protected int _itemsCollected;

	/// <summary>
	/// Gravity used for non-mission rounds. Missions set their own value.
	/// </summary>
	protected const float _defaultGravity = -150f;
	
	protected Camera _levelCamera;
	protected int _currentGameDifficulty;
	protected float _cameraHeight;
	
	/// <summary>
	/// Kills less than streakTimeLimit seconds apart add to killStreak. Kills less than
	/// massKillTimeLimit seconds apart add to massKill. The highest values go into the video
	/// recording metadata.
	/// </summary>
	private int killStreak = 0; // Resetted only at the start of a round
	private float streakTimeLimit = 3f; // Max time between two kills to count as a streak
	private float previousKill = 0f;

	/// <summary>
	/// Same scheme as the kill streak, but with a one-second window.
	/// </summary>
	private int massKill = 0;
	private float massKillTimeLimit = 1f; // Seconds between kills and between last kill and round end
	private float previousMassKill = 0f;

	// Mission changed sudden death countdown time
	// Mission changed camera angle
	private bool MissionChangedSuddenDeathTime = false;
	private bool MissionChangedCamera = false;
	
	// Keep track of game round stats for analytics
	private bool _gameOver;
	/// <summary>
	/// Per-round analytics counters are reset in RestartRound. The *Total counters and the
	/// round-length extremes are reset in ResetMatchAnalytics.
	/// </summary>
	private bool _suddenDeathActivated;
	private float _roundTime = 0f;
	private float _matchTime = 0f;
	/// <summary>
	/// Starts very high so that the first finished round always replaces it.
	/// </summary>
	private float _roundTimeShortest = 1000000f;
	private float _roundTimeLongest = 0f;
	private int _enemiesSpawned;
	private int _enemiesDied;
	private int _enemiesSpawnedTotal;
	private int _enemiesDiedTotal;
	private int _playerSpawnedAmount;
	
	/// <summary>
	/// Raised only when EndRound gets the exact result strings "win" or "lose".
	/// </summary>
	private int _roundsWon = 0;
	private int _roundsLost = 0;
	protected int _playerScore; // not good, but others were busy
	
	private FramesPerSecond _fps;

	/// <summary>
	/// The human player 1 car from the latest LoadCar. EndRound uses a local of the same name that
	/// looks the car up by team instead.
	/// </summary>
	protected CarBehavior playerCar;
	
	// Singleton Instance
	public static BaseScene instance;
	/// <summary>
	/// PlayReplay pays the replay coin reward only while this is false, and then sets it back to
	/// true.
	/// </summary>
	[HideInInspector]
	public bool rewardedReplayWatched = true;

	/// <summary>
	/// Popup shown while an interstitial is pending. It is destroyed after 4 real seconds or when
	/// the ad closes, whichever comes first.
	/// </summary>
	private GameObject _sponsorPopup;
	
	/// <summary>
	/// The lists are created here rather than in Start, so other objects' Start methods can already
	/// see an empty cars list.
	/// </summary>
	protected virtual void Awake() {
		instance = this;
		cars = new List<CarBehavior> (2);
		_aiHelmetsHit = new List<GameObject>();
		_arenaForeGroundObjects = new List<GameObject> ();
	}
	
	/// <summary>
	/// Order matters here. Initialize creates the background screen that RestartRound positions.
	/// RestartRound loads the round, and Pause then freezes it until StartGame.
	/// </summary>
	protected virtual void Start() {
		Initialize ();
		RestartRound();
		Pause ();
	}
	
	protected virtual void OnEnable() {
	}
	
	protected virtual void OnDisable() {
	}
	
	/// <summary>
	/// Caches the GameManager, the camera height and the background screen. RestartRound and
	/// LoadLevel both rely on these being set.
	/// </summary>
	protected virtual void Initialize(){
		// Let's get an obvious handle on our GameManager.
		_gman = GameManager.Instance;

		_originalFixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;

		// And let's get an handle to the main camera and level.
		_levelCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		// Height for the camera's default position: half the level height minus the camera's
		// target orthographic half-height, so the view lines up with the top of the level.
		_cameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer> ().TargetOrthoHeight ();

		// If slowmotion speed is not defined, let's it be normal speed
		if(slowmotionSpeed == 0) {
			slowmotionSpeed = 1f;
		}

		// Spawn background screen
		_bgScreenObj = (GameObject)Instantiate (Resources.Load ("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
		// The BgScreen component sits on a child named "BgScreenCamera" of the spawned prefab.
		_bgScreenScript = _bgScreenObj.transform.Find ("BgScreenCamera").GetComponent<BgScreen> ();
	}
	
	/// <summary>
	/// Runs every frame, even while paused. Hit handling and sudden death always run. The timers
	/// and the background screen only move when timeScale is not zero.
	/// </summary>
	protected virtual void Update() {
		if (_fps != null) {
			_fps.UpdateFPS();
		}

		// HandleHits must run before the flags below are cleared, because it reads what HelmetHit
		// recorded since the previous Update.
		HandleHits();

		_helmet1Hit = false;
		_helmet2Hit = false;
		_aiHelmetsHit.Clear();

		HandleSuddenDeath();
		
		// A time scale of 0 means Pause is active. The background screen gets deltaTime divided by
		// timeScale, which is real time. For example, 0.005 scaled seconds at slow motion 0.25
		// gives 0.02.
		if(Time.timeScale != 0) {
			_roundTime += Time.deltaTime;
			_matchTime += Time.deltaTime;
			
			// Update background screen
			UpdateBgScreen (Time.deltaTime / Time.timeScale);
			
			// Update game timer
			int originalGameTimerValue = 0;
			// Takes the whole seconds left before and after advancing, so the tick event fires
			// only when the number changes. For example, an end time of 60 with _gameTimer going
			// from 4.98 to 5.01 changes 55 to 54.
			if(_missionTimerEnabled) {
				originalGameTimerValue = (int)Mathf.Floor(_missionEndTime - _gameTimer);
			}

			// Without a mission, _gameTimer stays at 0.
			if(MissionManager.Instance.Mission != null) {
				if(MissionManager.Instance.Mission.GameMode != Utils.GameMode.RaidBoss || MissionManager.Instance.IsEventRunning){
					_gameTimer += Time.deltaTime;
				}
			}
			
			if(_missionTimerEnabled) {
				int newGameTimerValue = (int)Mathf.Floor(_missionEndTime - _gameTimer);
				// The mission timer ran out. PlayerToWinByTime picks who wins: 1 counts a won
				// round for the player, 2 counts a lost round. Any other value ends nothing.
				if(newGameTimerValue != originalGameTimerValue) {
					OnMissionTimerTick(newGameTimerValue);
					// The roundOver check keeps a later tick from ending the same round twice.
					if(newGameTimerValue <= 0 && !roundOver) {
						if(MissionManager.Instance.Mission.PlayerToWinByTime == 1) {
							IncreaseMissionEndCondition(Utils.EndConditionType.WinRounds, 1);
							OnPlayerScored(1, 0, true);
							EndRound (true, "win");
						}
						else if(MissionManager.Instance.Mission.PlayerToWinByTime == 2) {
							IncreaseMissionEndCondition(Utils.EndConditionType.LoseRounds, 1);
							OnPlayerScored(2, 0, true);
							EndRound (true, "lose");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts down the sudden death timer and asks the level which sudden death effects to trigger.
	/// It returns null when sudden death is off for the mode or mission, and also after the round
	/// is over. It returns an empty list when no level is loaded.
	/// </summary>
	protected virtual List<Utils.SuddenDeathType> HandleSuddenDeath() {
		if(MatchSettings.Instance.gameMode == Utils.GameMode.Football) {
			return null;
		}
		
		if(MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer && GameManager.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football) {
			return null;
		}

		// Only missions can switch sudden death off. Without a mission it always runs, except in
		// the football modes above.
		if(MissionManager.Instance.Mission != null) {
			if(!MissionManager.Instance.Mission.SuddenDeathEnabled) {
				return null;
			}
		}

		List<Utils.SuddenDeathType> sds = null;

		if(!roundOver) {
			// The tick fires when the floored value changes. For example, 3.01 becoming 2.99 sends
			// 2. The timer keeps going below zero, sending -1, -2 and so on until the round ends.
			int originalTimerValue = (int)Mathf.Floor(_suddenDeathTimer);
			_suddenDeathTimer -= Time.deltaTime;
			int newTimerValue = (int)Mathf.Floor(_suddenDeathTimer);
			if(newTimerValue != originalTimerValue && SuddenDeathTimerTick != null) {
				SuddenDeathTimerTick(newTimerValue);
			}
			
			// No level is loaded, so there is nothing to activate and the caller gets an empty
			// list.
			if(Level == null) {
				sds = new List<Utils.SuddenDeathType>();
			}
			else {
				sds = Level.TryActivateSuddenDeath(_suddenDeathTimer);
			}

			// Only recorded for the RoundEnded analytics. The level decides what sudden death
			// actually does.
			if(_suddenDeathTimer <= 0) {
				_suddenDeathActivated = true;
			}
		}

		return sds;
	}
	
	/// <summary>
	/// Called for each helmet hit. It records the hit for this frame's HandleHits, counts AI
	/// deaths, and updates the streak and mass kill counters.
	/// </summary>
	public virtual void HelmetHit(int player, bool ai, GameObject helmet){
		// Always instantiate an original particle, otherwise the prefab with be destroyed if the game ends
		Instantiate(helmetHitEffect, helmet.transform.position, Quaternion.identity);
		// Any player number other than 1 and 2 sets no flag. Below, any number other than 1 is
		// stored in the second slot.
		if(player == 1) {
			_helmet1Hit = true;
		}
		else if(player == 2) {
			_helmet2Hit = true;
		}
		// An AI helmet hit counts as an enemy death in both the round and match counters.
		if(ai == true) {
			_aiHelmetsHit.Add(helmet);
			_enemiesDied++;
			_enemiesDiedTotal++;
		}
		if(player == 1) {
			_helmet1HitGameObject = helmet;
		}
		else {
			_helmet2HitGameObject = helmet;
		}
		
		// Update kill streak (4+ kills with not much time between them!)
		if(Time.time < previousKill + streakTimeLimit || killStreak == 0) {
			// A kill within streakTimeLimit of the previous one, or the first kill of the round,
			// extends the streak. For example, kills at 10.0, 12.5 and 15.0 give 1, 2 and 3. The
			// next kill at 19.0 is 4 seconds later, so the streak starts again at 1.
			previousKill = Time.time;
			killStreak ++;
			if(ResourceManagerMono.Instance.IsVideoRecordingEnabled() && GameManager.Instance.VideoRecordingManager.metadata.killStreak < killStreak) {
				GameManager.Instance.VideoRecordingManager.metadata.killStreak = killStreak;
			}
		}
		else {
			// The window ran out, so this kill starts a new streak.
			killStreak = 1;
			previousKill = Time.time;
		}
		
		// Mass kill.
		if(Time.time < previousMassKill + massKillTimeLimit || massKill == 0) {
			// The same window test as the kill streak, but a kill must follow within 1 second.
			// Kills at 5.0, 5.6 and 6.2 give a mass kill of 3.
			previousMassKill = Time.time;
			massKill ++;
			if(ResourceManagerMono.Instance.IsVideoRecordingEnabled() && GameManager.Instance.VideoRecordingManager.metadata.massKill < massKill ) {
				GameManager.Instance.VideoRecordingManager.metadata.massKill = massKill;
			}
		}
		else {
			massKill = 1;
			previousMassKill = Time.time;
		}
	}
	
	/// <summary>
	/// Counts every collected item. Only a mission with WinByCollectingItems turns the count into
	/// score or a win.
	/// </summary>
	public virtual void ItemCollected(GameObject item) {
		_itemsCollected ++;
		// Reaching ItemsToCollect wins the round. Below that, the running count is only reported
		// as the player's score.
		if(MissionManager.Instance.Mission != null) {
			if(MissionManager.Instance.Mission.WinByCollectingItems) {
				if(MissionManager.Instance.Mission.ItemsToCollect <= _itemsCollected) {
					IncreaseMissionEndCondition(Utils.EndConditionType.WinRounds, 1);
					OnPlayerScored(1, _itemsCollected, true);
					EndRound (true, "win");
				}
				else {
					OnPlayerScored(1, _itemsCollected, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends a replay analytics event, may grant the replay reward, and then plays the last
	/// recording.
	/// </summary>
	public void PlayReplay() {
		List<KeyValuePair<string, object>> extra = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("replay_type", "own")
		};
		AnalyticsController.GenericAnalyticsEvent ("replay_watched", extra);
		// Pays 10 coins, saves, and shows the coin animation, then sets the flag again so the next
		// replay pays nothing.
		if(rewardedReplayWatched == false){
			PlayerDataManager.Instance.PlayerData.AddCoins(10,Utils.CoinSinkOrSource.ReplayWatched,string.Empty);
			PlayerDataManager.Instance.SaveGame();
			GameManager.Instance.PlayFlyingCoins(10,true);
			rewardedReplayWatched = true;
		}
		// During a match, PauseGame is passed to the player as the callback. After game over no
		// callback is needed.
		if(_gameOver == false) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.PlayLastRecording(PauseGame);
		} else {
			GameManager.Instance.VideoRecordingManager.videoRecorder.PlayLastRecording(null);
		}
	}
	
	/// <summary>
	/// Pauses by pressing the game UI's pause handler on the "Canvas" object, so the UI and the
	/// game state change together.
	/// </summary>
	private void PauseGame(){
		GameObject gameUiCanvas = GameObject.Find ("Canvas");
		gameUiCanvas.GetComponent<GameUI>().OnClickPause();
	}
	
	/// <summary>
	/// Starts play after the paused setup that Start leaves behind: resets match analytics, raises
	/// GameStarted, counts the car's use, unpauses and starts recording.
	/// </summary>
	public void StartGame(){
		Debug.Log ("Game started");
		
		// Initialize frame per second counter
		_fps = new FramesPerSecond();
		
		// The fps counter is created just above, so this reset runs on a fresh counter.
		ResetMatchAnalytics();
		
		OnGameStateChanged(GameStateEvent.GameStarted);
		
		//increment play times to car
		if(MatchSettings.Instance.P1Car != (int)CarID.None){
			// The chosen car's play count is only kept when a specific car was picked and
			// statistics exist.
			Serializer.Statistics stats = PlayerDataManager.Instance.PlayerData.statistics;
			if(stats != null){
				stats.IncreasePlayTimesToCar(MatchSettings.Instance.P1Car);
				PlayerDataManager.Instance.SaveGame();
			}
		}

		// Unpause puts timeScale back to 1, or to the slow motion speed, which starts physics and
		// the timers in Update.
		Unpause();
		
		// Recording is skipped in demo mode and multiplayer. RestartRound applies the same rule.
		if (MatchSettings.Instance.demoMode == false && ResourceManagerMono.Instance.IsVideoRecordingEnabled() == true && MatchSettings.Instance.gameMode != Utils.GameMode.Multiplayer) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.StartRecording ();
		}
	}
	
	
	
	/// <summary>
	/// Clears the match-level counters. EndRound calls it after sending GameEnded, and StartGame
	/// calls it at the start of a match.
	/// </summary>
	private void ResetMatchAnalytics() {
		_roundsWon = 0;
		_roundsLost = 0;
		_playerScore = 0;
		_enemiesDiedTotal = 0;
		_enemiesSpawnedTotal = 1; // We have already spawned one enemy, but we want 1 to be the starting value anyway
		_matchTime = 0;
		// Brought back to the high starting value, so the next round is always shorter than it.
		_roundTimeShortest = 1000000;
		_roundTimeLongest = 0;
		// Reset fps counter
		if (_fps != null) _fps.ResetFPSCounter ();
	}
	
	/// <summary>
	/// A time scale of 0 stops physics, Invoke delays, WaitForSeconds coroutines and the timer
	/// block in Update. WaitForSecondsRealtime keeps running.
	/// </summary>
	public void Pause(){
		_paused = true;
		// Recording is only paused outside demo mode when recording is enabled. Unpause applies
		// the same rule.
		Time.timeScale = 0f;
		if (MatchSettings.Instance.demoMode == false && ResourceManagerMono.Instance.IsVideoRecordingEnabled() == true) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.PauseRecording();
		}
		// The FX channel is only muted when the SoundFXEnabled setting is 1, so Unpause will not
		// unmute sound the player turned off.
		if (PlayerPrefs.GetInt ("SoundFXEnabled") == 1) {
			AudioManager.Instance.MuteFX ();
		}
	}
	
	/// <summary>
	/// Restores the time scale that applied before the pause: slow motion if a round had ended,
	/// otherwise normal speed.
	/// </summary>
	public void Unpause(){
		_paused = false;
		
		if(_slowMotionActive) {
			StartSlowMotion();
		}
		else {
			StopSlowMotion();
		}
		
		// Resumes the recording that Pause paused, under the same conditions.
		if (MatchSettings.Instance.demoMode == false && ResourceManagerMono.Instance.IsVideoRecordingEnabled() == true) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.ResumeRecording();
		}
		
		if (PlayerPrefs.GetInt ("SoundFXEnabled") == 1) {
			AudioManager.Instance.UnMuteFX ();
		}
	}
	
	/// <summary>
	/// Replays the match. EndRound calls it by name through Invoke when a mission has failed, so
	/// renaming it breaks that path.
	/// </summary>
	public virtual void Retry() {
		// In RaidBoss, player 1's cars are reset to the player's boss cars before the round
		// reloads.
		if(PlayerDataManager.Instance.GetBossCars().Length > 0 && MatchSettings.Instance.gameMode == Utils.GameMode.RaidBoss){
			MatchSettings.Instance.SetP1Cars(PlayerDataManager.Instance.GetBossCars());
		}
		
		// The interstitial counter only goes up for King of the Hill games outside missions, and
		// only when an ad is ready.
		if (AdsHelper.Instance.IsAdReady()) {
			if (MatchSettings.Instance.gameMode == Utils.GameMode.Koth && MissionManager.Instance.Mission == null) {
				PlayerDataManager.Instance.PlayerData.interstitialCounter++;
				PlayerDataManager.Instance.SaveGame ();
			}
		}
		//increment play times to car
		if(MatchSettings.Instance.P1Car != (int)CarID.None){
			Serializer.Statistics stats = PlayerDataManager.Instance.PlayerData.statistics;
			if(stats != null){
				stats.IncreasePlayTimesToCar(MatchSettings.Instance.P1Car);
				PlayerDataManager.Instance.SaveGame();
			}
		}

		// The recording of the previous attempt is stopped before RestartRound may start a new
		// one.
		if (ResourceManagerMono.Instance.IsVideoRecordingEnabled () == true) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.StopRecording ();
		}
		// The ad runs over the new round. TryToShowInterstitial waits in real time, so it works
		// whatever the time scale is.
		TryToShowInterstitial ();
		OnGameStateChanged (GameStateEvent.GameStarted);
		// RestartRound calls StopSlowMotion, so normal speed applies again. Unpause then turns it
		// into a running game if it was paused.
		RestartRound ();
		// Only unpauses when needed, so recording and FX are not resumed a second time.
		if (_paused) Unpause ();
	}
	
	/// <summary>
	/// Leaves for the menu. It stops recording and slow motion first, then waits for an
	/// interstitial to close if one is shown.
	/// </summary>
	public virtual void Back() {
		if(ResourceManagerMono.Instance.IsVideoRecordingEnabled() == true) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.StopRecording();
		}
		// Slow motion changes global Time values, which would otherwise carry over into the menu
		// scene.
		StopSlowMotion();

		if(TutorialSteps.CurrentStep is PlayClassicMatch) {
			PlayerPrefs.SetInt("tutorialPhase", 2); // HACK: Load level up for continuing from tutorial ending
		}

		// Uses the same interstitial counter rule as Retry.
		if (AdsHelper.Instance.IsAdReady()) {
			if (MatchSettings.Instance.gameMode == Utils.GameMode.Koth && MissionManager.Instance.Mission == null) {
				PlayerDataManager.Instance.PlayerData.interstitialCounter++;
				PlayerDataManager.Instance.SaveGame ();
			}
		}

		// When an ad will show, the menu loads from its close event, and LoadMenuScene
		// unsubscribes itself. Otherwise the menu loads at once.
		if (TryToShowInterstitial ()) {
			AdsHelper.InterstitialClosed += LoadMenuScene;
		} else {
			LoadMenuScene ();
		}
	}

	/// <summary>
	/// Opens the menu with the prize machine stacked above the main menu. The order list must be
	/// set before the menu scene loads and reads it.
	/// </summary>
	public void OnClickWinPrizesSlider() {
		// HACK: Do this before loading menu scene!
		GameManager.Instance.initialMenuOrder.Clear ();
		GameManager.Instance.initialMenuOrder.Add (Utils.Menus.Main);
		GameManager.Instance.initialMenuOrder.Add (Utils.Menus.PrizeMachine);

		// Normal time must be restored before the scene change, because timeScale and
		// fixedDeltaTime are global.
		StopSlowMotion ();
		if (TryToShowInterstitial ()) {
			AdsHelper.InterstitialClosed += LoadMenuScene;
		} else {
			LoadMenuScene ();
		}
	}

	/// <summary>
	/// Opens the menu straight on the inventory above the main menu, with no interstitial attempt.
	/// </summary>
	public void OnClickGoCollection() {
		GameManager.Instance.initialMenuOrder.Clear ();
		GameManager.Instance.initialMenuOrder.Add (Utils.Menus.Main);
		GameManager.Instance.initialMenuOrder.Add (Utils.Menus.Inventory);

		// Slow motion is stopped for the same reason as on the other exits.
		StopSlowMotion ();
		LoadMenuScene ();
	}

	/// <summary>
	/// Returns true when an interstitial has been scheduled, so callers know to wait for
	/// AdsHelper.InterstitialClosed.
	/// </summary>
	public bool TryToShowInterstitial() {
		// Special time attack events and multiplayer never show interstitials.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.TimeAttack) {
			if (TimeAttackMenu.TimeAttackType == Utils.TimeAttackEvent.Special) {
				return false;
			}
		}

		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer) {
			return false;
		}

		// Shows the sponsor popup at once and the ad 3.5 real seconds later. The popup closes
		// after 4 real seconds or when the ad closes.
		if (AdsHelper.Instance.IsTimeToShowInterstitial ()) {
			AdsHelper.InterstitialClosed += CloseSponsorPopup;
			ShowSponsorPopup ();
			StartCoroutine (ShowInterstitial ());
			return true;
		}

		return false;
	}

	/// <summary>
	/// Can run twice, from the close event and from the timer. Destroying a destroyed object and
	/// removing a handler that was already removed are both harmless.
	/// </summary>
	private void CloseSponsorPopup () {
		Destroy (_sponsorPopup);
		AdsHelper.InterstitialClosed -= CloseSponsorPopup;
	}
	
	/// <summary>
	/// Records the active scene after asking to load the menu. It also removes itself from the
	/// close event, in case it was subscribed there.
	/// </summary>
	private void LoadMenuScene() {
		SceneManager.LoadScene ("Menu");
		GameManager.Instance.activeScene = Utils.Scenes.Menu;
		// The removal stops a later interstitial in the menu from loading the menu again.
		AdsHelper.InterstitialClosed -= LoadMenuScene;
	}

	/// <summary>
	/// Uses real time so that pause or slow motion cannot keep the popup up.
	/// </summary>
	private IEnumerator CloseSponsorPopupWithDelay () {
		// Four seconds here against the 3.5 seconds in ShowInterstitial: the popup outlasts the
		// start of the ad by half a second.
		yield return new WaitForSecondsRealtime(4f);
		if (_sponsorPopup != null) {
			CloseSponsorPopup ();;
		}
	}

	/// <summary>
	/// Real-time wait, because the game may be paused or in slow motion when this is scheduled.
	/// </summary>
	private IEnumerator ShowInterstitial () {
		// Shows a coin-reward interstitial placed as "EndScreen", using the global coin reward
		// amount.
		yield return new WaitForSecondsRealtime (3.5f);
		AdsHelper.Instance.ShowInterstitial (Utils.AdRewardType.Coins, "EndScreen", Utils.GlobalConstants.INTERSTITIAL_COIN_REWARD);
	}
		
	/// <summary>
	/// The popup is created under the UI "Canvas", and its auto-close timer starts straight away.
	/// </summary>
	private void ShowSponsorPopup () {
		Transform canvasT = GameObject.Find ("Canvas").transform;
		// Parenting it to the canvas at creation makes it render as UI.
		_sponsorPopup = (GameObject)Instantiate (Resources.Load ("Menus/InterstitialPopup"), Vector3.zero, Quaternion.identity, canvasT);
		StartCoroutine (CloseSponsorPopupWithDelay ());
	}

	// Event launchers
	protected void OnPlayerScored(int player, int score, bool playerWon){
		// _playerScore only follows player 1 and only updates when someone listens to
		// PlayerScored. EndRound reads it for King of the Hill and GameEnded analytics.
		if(PlayerScored != null){
			PlayerScored(player, score, playerWon);
			if (player == 1) {
				_playerScore = score;
			}
		}
	}
	
	/// <summary>
	/// Raises the game state event only when it has subscribers. The same pattern is used for the
	/// car and timer events below.
	/// </summary>
	protected void OnGameStateChanged(GameStateEvent gameStateEvent){
		if(GameStateChanged != null){
			GameStateChanged(gameStateEvent);
		}
	}
	
	/// <summary>
	/// Raised by LoadCar after the car is in the cars list, so handlers already see it there.
	/// </summary>
	protected void OnCarAdded(CarBehavior car) {
		if(CarAdded != null) {
			CarAdded(car);
		}
	}
	
	protected void OnCarRemoved(CarBehavior car) {
		if(CarRemoved != null) {
			CarRemoved(car);
		}
	}
	
	protected void OnSuddenDeathTimerTick(int secondsLeft) {
		if(SuddenDeathTimerTick != null) {
			SuddenDeathTimerTick(secondsLeft);
		}
	}
	
	protected void OnMissionTimerTick(int secondsLeft) {
		if(MissionTimerTick != null) {
			MissionTimerTick(secondsLeft);
		}
	}
	
	/// <summary>
	/// Resolves levelId, which may be the random id, to a prefab and spawns it at the origin. It
	/// returns the resolved id, not the argument.
	/// </summary>
	protected virtual int LoadLevel(int levelId) {
		// Find level prefab
		Arena levelObject = GetLevelByID(levelId);
		
		// Logs whether the lookup failed. A null prefab would stop at the next line.
		Debug.LogWarning ("LoadLevel: GetLevelByID " + levelId + ", result was null " + (levelObject == null));
		
		// levelName is only built here.
		string levelName = "Level" + levelObject.id;
		
		// Spawn level
		Level = Instantiate(levelObject, new Vector3(0, 0), Quaternion.identity) as Arena;

		// Find Score counter
		_scoreCounter = FindObjectOfType<ScoreCounter> ();
		
		// The spawned clone keeps the prefab's id, so either one can be used to report the
		// resolved level.
		return levelObject.id;
	}
	
	// Checks active scene
	protected Arena GetLevelByID(int levelId) {
		// Returns an arena prefab, not an instance. It also sets LevelMirrored and records the
		// active level id in GameManager.
		Arena level = null;
		// A 50% draw that is only honoured when the arena has a mirrored prefab.
		bool getMirrored = Random.value < 0.5f;
		
		// RANDOM LEVEL
		if (levelId == (int)LevelID.None) {
			// Do NOT return LevelID.None! 
			int[] randomPool = GetAvailableLevels();
			// Picks uniformly from the open levels allowed in this mode. The pool must not be
			// empty, or the index is out of range.
			levelId = randomPool[Random.Range(0,randomPool.Length)];
			Debug.Log ("Random level: " + levelId);
		}

		// The content info is looked up by the resolved id.
		ArenaContentInfoScriptable arenaCIS = ResourceManagerMono.Instance.GetArenaContentInfo(levelId);
		
		// Without a mirrored prefab, the draw falls back to the normal prefab and LevelMirrored
		// stays false.
		if(getMirrored) {
			if(arenaCIS.MirroredPrefab != null) {
				level = arenaCIS.MirroredPrefab.GetComponent<Arena>();
				LevelMirrored = true;
			}
			else{
				level = arenaCIS.Prefab.GetComponent<Arena>();
				LevelMirrored = false;
			}
		}
		else
		{
			level = arenaCIS.Prefab.GetComponent<Arena>();
			LevelMirrored = false;
		}
		
		// The active level id is stored, so the RoundStarted analytics and later rounds can find
		// the level that was picked.
		_gman.SetActiveLevel (levelId);
		
		return level;
	}
	
	/// <summary>
	/// Collects the ids of the player's open levels that have content info. In King of the Hill,
	/// only levels marked AllowedInKoth are kept.
	/// </summary>
	protected virtual int[] GetAvailableLevels() {
		List<int> availableLevels = new List<int>();
		bool isKoth = MatchSettings.Instance.gameMode == Utils.GameMode.Koth;

		// The open id set is copied into an array before the loop. The order comes from the set's
		// CopyTo.
		int[] openLevels = new int[PlayerDataManager.Instance.PlayerData.openLevelIds.Count];
		PlayerDataManager.Instance.PlayerData.openLevelIds.CopyTo(openLevels);

		foreach(int openLevel in openLevels) {
			ArenaContentInfoScriptable arenaCIS = ResourceManagerMono.Instance.GetArenaContentInfo(openLevel);
			if(arenaCIS == null) {
				continue;
			}
			// Levels not allowed in King of the Hill are only filtered out in that mode. Every
			// other mode keeps them.
			if(isKoth && !arenaCIS.AllowedInKoth) {
				continue;
			}
			availableLevels.Add(arenaCIS.ID);
		}
		
		return availableLevels.ToArray();
	}
	
	/// <summary>
	/// Picks the background for the arena's theme, which a mission can override, and returns a new
	/// instance of it.
	/// </summary>
	protected virtual ArenaBackground LoadLevelBackground(Arena arena) {
		GameObject bg = null;
		string bgId = "ArenaBackground";

		// The arena's own theme is the default. A mission with UseCustomLevelTheme replaces it
		// below.
		Utils.LevelTheme theme = arena.theme;
		ArenaBackgroundID arenaBackgroundId = ArenaBackgroundID.Default;

		// If Mission has a defined background theme, use that instead of Arena theme
		if(MissionManager.Instance.Mission != null) {
			// The mission theme replaces the arena theme fully, so a Winter mission on a Default
			// arena gets the Winter background.
			if(MissionManager.Instance.Mission.UseCustomLevelTheme) {
				theme = MissionManager.Instance.Mission.CustomLevelTheme;
			}
		}

		// Each theme maps to exactly one background id. Unlisted themes fall back to the default
		// background.
		switch(theme) {
			case Utils.LevelTheme.Default:
				bgId = "ArenaBackground";
				arenaBackgroundId = ArenaBackgroundID.Default;
				break;
			case Utils.LevelTheme.Halloween:
				bgId = "ArenaBackgroundHalloween";
				arenaBackgroundId = ArenaBackgroundID.Halloween;
				break;
			case Utils.LevelTheme.Winter:
				bgId = "ArenaBackgroundWinter";
				arenaBackgroundId = ArenaBackgroundID.Winter;
				break;
			case Utils.LevelTheme.Motordrome:
				bgId = "ArenaBackgroundMotordrome";
				arenaBackgroundId = ArenaBackgroundID.Motordrome;
				break;
			case Utils.LevelTheme.Dinosaurs:
				bgId = "ArenaBackgroundDinosaurs";
				arenaBackgroundId = ArenaBackgroundID.Dinosaur;
				break;
			case Utils.LevelTheme.Robots:
				bgId = "ArenaBackgroundRobots";
				arenaBackgroundId = ArenaBackgroundID.Robots;
				break;
			case Utils.LevelTheme.Football:
				bgId = "ArenaBackgroundFootball";
				arenaBackgroundId = ArenaBackgroundID.Football;
				break;
			case Utils.LevelTheme.China:
				bgId = "ArenaBackgroundChina";
				arenaBackgroundId = ArenaBackgroundID.China;
				break;
			case Utils.LevelTheme.ChinaNight:
				bgId = "ArenaBackgroundChinaNight";
				arenaBackgroundId = ArenaBackgroundID.ChinaNight;
				break;
			case Utils.LevelTheme.Summer2017:
				bgId = "ArenaBackgroundSummer2017";
				arenaBackgroundId = ArenaBackgroundID.Summer_2017;
				break;
			case Utils.LevelTheme.ObdeLia:
				bgId = "ArenaBackgroundObdeLia";
				arenaBackgroundId = ArenaBackgroundID.ObdeLia;
				break;
			default:
				bgId = "ArenaBackground";
				arenaBackgroundId = ArenaBackgroundID.Default;
				break;
		}
		
		// The instance is placed at the origin. LoadLevel then reads its screen position for the
		// background screen.
		return Instantiate (ResourceManagerMono.Instance.GetArenaBackground(arenaBackgroundId).GetComponent<ArenaBackground>(), Vector3.zero, Quaternion.identity);
	}
	
	/// <summary>
	/// This is called on RestartRound to LoadLevel
	/// </summary>
	/// <param name="arenaForegroundID">Arena foreground I.</param>
	protected void LoadLevelForeground(ArenaForeGroundID arenaForegroundID) {
		
		// Some levels does not have any foreground background
		if (arenaForegroundID == ArenaForeGroundID.None) {
			return;
		}

		// The instance is kept in _arenaForeGroundObjects so that CleanUpScene can destroy it
		// before the next round.
		GameObject fore = ResourceManagerMono.Instance.GetArenaForeground (arenaForegroundID);
		
		// One foreground is added per LoadLevel call, and CleanUpScene clears them.
		_arenaForeGroundObjects.Add (Instantiate (fore, Vector3.zero, Quaternion.identity) as GameObject);
	}
	
	/// <summary>
	/// Counts spawns for analytics, then delegates to the multiplayer-aware overload with no
	/// multiplayer object.
	/// </summary>
	protected virtual CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition) {
		// Keep track of spawned cars
		if(player == 2 && ai == true) {
			// Only AI player 2 cars count as enemies. Human player 2 or AI player 1 cars are not
			// counted.
			_enemiesSpawned++;
			_enemiesSpawnedTotal++;
		}
		else if(player == 1 && ai == false) {
			// Human player 1 spawns are counted for the "spawned" field of the RoundEnded event.
			_playerSpawnedAmount++;
		}
		
		// The counting happens only in this overload. Calling the six-argument overload directly
		// skips it.
		return LoadCar(carID, helmetID, player, ai, spawnPosition, null);
	}

	/// <summary>
	/// Creates and sets up a car, may pick a random car and helmet, applies mission invisibility,
	/// registers the car and records the final ids in GameManager.
	/// </summary>
	protected virtual CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition, Multiplayer multiplayer) {
		CarContentInfoScriptable carCIS = null;
		
		// If car is random, get random car from players unlocked cars
		if (carID == (int)CarID.None) {
			// A random car comes from the player's open cars, with unavailable entries skipped by
			// GetRandomCarFromPool.
			Utils.SerializableSet<int> openCars = PlayerDataManager.Instance.PlayerData.openCarIds;
			int[] openCarsArray = new int[openCars.Count];
			openCars.CopyTo(openCarsArray);
			CarContentInfoScriptable[] openCarsCIS = ResourceManagerMono.Instance.GetCarContentInfos(openCarsArray);

			// carID is replaced with the picked id, so the ids saved at the end show the real car.
			carCIS = GetRandomCarFromPool(openCarsCIS, player);
			carID = carCIS.ID;
		}
		else {
			carCIS = ResourceManagerMono.Instance.GetCarContentInfo(carID);
		}
		
		// Same as cars
		if(helmetID == (int)HelmetID.None){
			// The random helmet comes from the open helmets with no availability filter. The set
			// must not be empty.
			Utils.SerializableSet<int> openHelmets = PlayerDataManager.Instance.PlayerData.openHelmetIds;
			int[] openHelmetsArray = new int[openHelmets.Count];
			openHelmets.CopyTo(openHelmetsArray);
			
			helmetID = openHelmetsArray[Random.Range(0,openHelmetsArray.Length)];
		}

		// Spawn the car
		GameObject carObj;
		
		// Player 2 always gets the car's red prefab. Every other player number gets the normal
		// prefab.
		if (player == 2) {
			carObj = Instantiate (carCIS.RedPrefab, spawnPosition, Quaternion.identity) as GameObject;
		}
		else {
			carObj = Instantiate (carCIS.Prefab, spawnPosition, Quaternion.identity) as GameObject;
		}
		
		CarBehavior car = carObj.GetComponent<CarBehavior>();
		
		// InitCar gets the resolved player, helmet, AI flag and multiplayer object before the car
		// is registered or announced.
		car.InitCar (player, helmetID, ai, multiplayer);

		// Only a human player 1 car becomes playerCar. AI player 1 cars leave it unchanged.
		if(player == 1 && !ai) {
			playerCar = car;
		}

		// Mission setting for invisible cars player 1/2
		// for this to work, this must happen when the car is being created
		if(MissionManager.Instance.Mission != null){
			// Each direct child except "Helmet" gets its own fade, so only the helmet stays fully
			// visible. The fade values make the child visible for 1 second, fade it to alpha 0.05,
			// and hold it hidden for 999 seconds.
			if(MissionManager.Instance.Mission.UseInvisibleCarForP1 && player == 1 || MissionManager.Instance.Mission.UseInvisibleCarForP2 && player == 2){
				foreach(Transform t in car.transform){
					if(t.name != "Helmet"){
						AdvancedAlphaFade aaf = t.gameObject.AddComponent<AdvancedAlphaFade>();
						aaf.waitAsVisible = 1f;
						aaf.fadeOutTime = 1f;
						aaf.waitAsHidden = 999f;
						aaf.fadeInTime = 1.5f;
						aaf.maxAlpha = 1f;
						aaf.minAlpha = 0.05f;
						aaf.startVisible = true;

					}
				}
			}
		}
		
		// The car is in the list before CarAdded fires, so handlers can see it in cars.
		cars.Add(car);
		// Car add event
		OnCarAdded(car);
		
		// Save used cars and helmets (non-ai) so that if player wants to play again, we can spawn the same cars again
		if(player == 1) {
			// Saving the resolved ids lets a replay spawn the same cars and helmets. The
			// RoundStarted analytics also read them back.
			_gman.SetActiveP1Car (carID);
			_gman.SetActiveP1Helmet(helmetID);
		}
		else if(player == 2) {
			_gman.SetActiveP2Car (carID);
			_gman.SetActiveP2Helmet(helmetID);
		}
		
		return car;
	}
	
	/// <summary>
	/// Draws from the pool again until it hits a car that is not NotAvailableAtAll. The pool must
	/// hold at least one such car, or the loop never ends.
	/// </summary>
	protected CarContentInfoScriptable GetRandomCarFromPool(CarContentInfoScriptable[] pool, int player = 1) {
		// Choose random car (from list of unlocked cars)
		int rand_car = Random.Range(0,pool.Length);
		CarContentInfoScriptable cis = pool[rand_car] as CarContentInfoScriptable;
		// A rejection loop: every draw is independent, so the same unavailable entry can come up
		// several times.
		while (cis.GameAvailibility == Utils.UnlockedBy.NotAvailableAtAll) {
			rand_car = Random.Range(0,pool.Length);
			cis = pool[rand_car] as CarContentInfoScriptable;
		}

		return cis;
	}
	
	/// <summary>
	/// Fades the car out over 2 seconds, takes it out of cars at once, and destroys it 2.5 seconds
	/// later, after the fade has finished.
	/// </summary>
	protected virtual void RemoveCar(GameObject car, float delay) {
		CarBehavior carBehavior = car.GetComponent<CarBehavior>();
		// The fade runs on the object that is destroyed half a second after the fade ends.
		carBehavior.FadeOut(2f,0.5f);
		// Remove car from list
		cars.Remove(carBehavior);
		// The car is already gone from cars when CarRemoved fires.
		OnCarRemoved(carBehavior);
		// Make car temp child of level so that UprightZoneBehavior can calculate timer with right level available
		car.transform.parent = Level.transform;
		// Parented to the level, the car is also removed if CleanUpScene destroys the level before
		// the 2.5 seconds pass.
		Destroy(car,2.5f);
	}
	
	/// <summary>
	/// Closes the current round: camera, slow motion, analytics, and then the next step (new round,
	/// retry or end of game). Calling it twice would send the analytics twice, so callers check
	/// roundOver first.
	/// </summary>
	protected void EndRound(bool gameOver, string matchResult = "undefined", List<KeyValuePair<string, object>> gameOverExtraAnalyticsParameters = null) {
		Debug.Log("EndRound()");
		// Setting roundOver at once stops the sudden death and mission timers in the frames that
		// follow.
		roundOver = true;
		_gameOver = gameOver;
		
		// HACK: This is just a hack! Camera should follow P1 helmets even when dying to a surprise attack from behind!
		CarBehavior playerCar = GetCarByTeam(1);
		// Without a player 1 car, the background screen shows the whole scene.
		if(playerCar != null) {
			_bgScreenScript.FollowTransform(playerCar.Helmet.transform);	
		}
		else {
			_bgScreenScript.ViewWholeScene();
		}
		
		// In King of the Hill, survival time goes to the achievement as whole seconds. For
		// example, 47.8 gives 47.
		if(MatchSettings.Instance.gameMode == Utils.GameMode.Koth) {
			_gman.AchievementManager.SetAchievementValue (AchievementManager.AchievementType.SurviveTime, (int)_gameTimer);
		}

		OnGameStateChanged(GameStateEvent.RoundEnded);
		// Slow motion stays on until RestartRound, Retry or an exit stops it, so the delays below
		// run in scaled time.
		StartSlowMotion();
		
		List<KeyValuePair<string, object>> extra;

		// Per-round event. All values are sent as strings.
		extra = new List<KeyValuePair<string, object>> () {
			new KeyValuePair<string, object> ("game_id", GameManager.Instance.MatchId),
			new KeyValuePair<string, object> ("result", matchResult),
			new KeyValuePair<string, object> ("sudden_death_triggered", _suddenDeathActivated.ToString()),
			new KeyValuePair<string, object> ("round_duration", _roundTime.ToString()),
			new KeyValuePair<string, object> ("enemies_spawned", _enemiesSpawned.ToString()),
			new KeyValuePair<string, object> ("enemies_died", _enemiesDied.ToString()),
			new KeyValuePair<string, object> ("spawned", _playerSpawnedAmount.ToString())
		};
		AnalyticsController.GenericAnalyticsEvent ("RoundEnded", extra);

		// Longest and shortest round times cover the match since the last ResetMatchAnalytics.
		if(_roundTime > _roundTimeLongest) {
			_roundTimeLongest = _roundTime;
		}
		if(_roundTime < _roundTimeShortest) {
			_roundTimeShortest = _roundTime;
		}
		
		// Only the exact strings "win" and "lose" move these counters. Any other result string
		// leaves both unchanged.
		if(matchResult.Equals("win")) {
			_roundsWon++;
		}
		else if(matchResult.Equals("lose")) {
			_roundsLost++;
		}
		
		// Send match analytics event (if mission game mode, game over is defined from outside this class, so we need to check if game is also over here too)
		if(gameOver || (MatchSettings.Instance.gameMode == Utils.GameMode.Koth && _playerScore == 0) || MatchSettings.Instance.gameMode == Utils.GameMode.RaidBoss) {
			
			// The fps fields are sent empty when there is no counter, as before StartGame.
			string averageFps = string.Empty;
			string minFps = string.Empty;
			
			if(_fps != null) {
				averageFps = _fps.GetAverageFPS().ToString ();
				minFps = _fps.GetMinFPS().ToString();
			}
			
			extra = new List<KeyValuePair<string, object>>()
			{
				new KeyValuePair<string, object>("game_id", GameManager.Instance.MatchId),
				new KeyValuePair<string, object>("rounds_won", _roundsWon.ToString()),
				new KeyValuePair<string, object>("rounds_lost", _roundsLost.ToString()),
				new KeyValuePair<string, object>("result", matchResult),
				new KeyValuePair<string, object>("score", _playerScore.ToString()),
				new KeyValuePair<string, object>("enemies_spawned", _enemiesSpawnedTotal.ToString()),
				new KeyValuePair<string, object>("enemies_defeated", _enemiesDiedTotal.ToString()),
				new KeyValuePair<string, object>("average_fps", averageFps),
				new KeyValuePair<string, object>("min_fps", minFps), // Higher value means better FPS
				new KeyValuePair<string, object>("duration", _matchTime.ToString()),
				new KeyValuePair<string, object>("duration_lowest", _roundTimeShortest.ToString()),
				new KeyValuePair<string, object>("duration_highest", _roundTimeLongest.ToString())
			};

			// The base list has 12 entries. When it and the extra parameters together would go
			// over the Firebase parameter limit, the extras go out as a separate "GameEnded2"
			// event. That event carries the same game_id, so both events can be joined.
			if(gameOverExtraAnalyticsParameters != null && extra.Count + gameOverExtraAnalyticsParameters.Count > Utils.GlobalConstants.FIREBASE_PARAMETERS_MAX_AMOUNT) {
				List<KeyValuePair<string, object>> extraOverflow = new List<KeyValuePair<string, object>>()
				{
					new KeyValuePair<string, object>("game_id", GameManager.Instance.MatchId)
				};
				extraOverflow.AddRange(gameOverExtraAnalyticsParameters);
				AnalyticsController.GenericAnalyticsEvent ("GameEnded2", extraOverflow);
			}
			else if (gameOverExtraAnalyticsParameters != null) {
				extra.AddRange(gameOverExtraAnalyticsParameters);
			}

			// GameEnded is sent every time this branch runs. The extras are either inside it or
			// already sent in GameEnded2.
			AnalyticsController.GenericAnalyticsEvent ("GameEnded", extra);
			
			// Resets the counters just reported, so the next GameEnded covers only the rounds
			// after this one.
			ResetMatchAnalytics();
		}
		
		// Game over with a failed mission, outside RaidBoss, retries. Any other game over ends the
		// game.
		if(gameOver) {
			// For missions, end game only when mission is a success, otherwise try again
			if(MissionManager.Instance.Mission != null && MissionManager.Instance.HasFailed() && MatchSettings.Instance.gameMode != Utils.GameMode.RaidBoss) {
				// Invoke counts scaled time, and slow motion is on, so newRoundDelay times
				// slowmotionSpeed takes newRoundDelay real seconds. For example, 3 times 0.25 is
				// 0.75 scaled seconds, which takes 3 real seconds.
				Invoke ("Retry", newRoundDelay*slowmotionSpeed);
			}
			else {
				EndGame();
			}
		}
		else {
			// RaidBoss ends the game even when gameOver is false. A failed mission retries, and
			// every other case plays the next round.
			if(MatchSettings.Instance.gameMode == Utils.GameMode.RaidBoss) {
				EndGame();
			}
			// For missions, only restart round when mission is a failure
			else if(MissionManager.Instance.Mission != null && MissionManager.Instance.HasFailed()) {
				Invoke ("Retry", newRoundDelay*slowmotionSpeed);
			}
			else {
				// Called by name, so RestartRound must keep its name and signature for this to
				// work.
				Invoke ("RestartRound", newRoundDelay*slowmotionSpeed);
			}
		}

		// The game time goes into the video metadata in milliseconds before recording stops.
		if(ResourceManagerMono.Instance.IsVideoRecordingEnabled()) {
			// Store metadata values that game does not store
			_gman.VideoRecordingManager.metadata.gameTime = (int)(_gameTimer * 1000); // Convert from seconds to milliseconds
			
			// Recording stops a quarter of the way through the new-round delay.
			StartCoroutine(StopRecordingWithDelay());
		}
		
		AudioManager.Instance.PlayRandomFXOneShot(new string[]{"hitsound1","hitsound2","hitsound3","hitsound4"},2f,1f);
		AudioManager.Instance.PlayRandomFXOneShot(new string[]{"CrowdSad","Crowd_Goal_01","Crowd_Goal_02","Crowd_Miss_01"});
	}
	
	/// <summary>
	/// WaitForSeconds also counts scaled time. With a delay of 3 and slow motion of 0.25, it waits
	/// 0.1875 scaled seconds, which is 0.75 real seconds.
	/// </summary>
	private IEnumerator StopRecordingWithDelay() {
		yield return new WaitForSeconds(newRoundDelay*slowmotionSpeed / 4f);
		_gman.VideoRecordingManager.videoRecorder.StopRecording();
	}

	/// <summary>
	/// Only resets the MissionManager when a mission is active.
	/// </summary>
	protected void ResetMission() {
		if(MissionManager.Instance.Mission == null) {
			return;
		}
		
		MissionManager.Instance.Reset();
	}
	
	/// <summary>
	/// Clears everything from the previous round and builds a new one, either with default settings
	/// or with the active mission's settings.
	/// </summary>
	protected virtual void RestartRound() {
		Debug.Log("Restart Round");
		// Per-round analytics counters. The match totals carry on until ResetMatchAnalytics.
		_roundTime = 0;
		_enemiesSpawned = 0;
		_enemiesDied = 0;
		_playerSpawnedAmount = 0;
		
		// The old cars, level, background and foregrounds are destroyed before new ones are
		// spawned.
		CleanUpScene();
		
		roundOver = false;
		_gameOver = false;
		// UpdateBgScreen tries recording playback once on the next frame the game is not paused.
		_viewRecording = true;
		_gameTimer = 0;
		// Reset Streak
		killStreak = 0;
		// The streak and mass-kill counters start at 0, so the first kill of the round always
		// starts a new streak.
		massKill = 0;
		
		_suddenDeathActivated = false;
		MissionChangedSuddenDeathTime = false;
		
		
		// Reset Car Indexes (Now used only by Kings of the Hill)
		MatchSettings.Instance.ResetCarIndexes();
		
		// Round started event
		OnGameStateChanged(GameStateEvent.RoundStarted);
		
		// Normal time is restored. When Start called this, the Pause that follows sets the time
		// scale to 0 again.
		StopSlowMotion();
		
		// Get current game settings
		_currentGameDifficulty = PlayerDataManager.Instance.PlayerData.gameDifficulty;
		
		// Starts a new recording under the same demo mode and multiplayer rules as StartGame.
		if (MatchSettings.Instance.demoMode == false && ResourceManagerMono.Instance.IsVideoRecordingEnabled() == true && MatchSettings.Instance.gameMode != Utils.GameMode.Multiplayer) {
			GameManager.Instance.VideoRecordingManager.videoRecorder.StartRecording ();
		}
		
		// Mute Ambience
		AudioManager.Instance.SetEffectFloat ("ambientVol", 0f);
		
		// Without a mission, the level is loaded first and the camera, sudden death timer and
		// default gravity are applied to it.
		if(MissionManager.Instance.Mission == null) {
			// Set the basic game settings
			LoadLevel();
			// Camera and sudden death settings read fields on Level, so they must come after
			// LoadLevel.
			SetCameraDefaultSettings();
			SetDefaultSuddenDeathSettings();
			// The mission branch sets gravity in SetMissionBasedSettings instead.
			Physics2D.gravity = new Vector2(0f, _defaultGravity);
		}
		else {
			Debug.Log ("THIS IS A MiSSioN");
			// Set mission based game settings
			SetMissionBasedSettings();
			
			// SetMissionBasedSettings has just chosen MatchSettings.level, which LoadLevel reads.
			LoadLevel();
			
			// Place collectable boxes in the scene
			GameObject[] collectables = null;
			// Collectables are spawned from a layout prefab. Each child of the layout marks one
			// spawn position.
			RuntimeMission mission = MissionManager.Instance.Mission;
			// Null layout entries are only logged. The layout that is loaded is always the first
			// entry.
			if(mission.CollectableLayouts != null && mission.CollectableLayouts.Length > 0 ) {
				for(int i = 0; i < mission.CollectableLayouts.Length; i++) {
					if(mission.CollectableLayouts[i] == null) {
						Debug.Log("Null element " + i);
					}
				}
				int collectableId = Mathf.Min(0, mission.CollectableLayouts.Length - 1);
				// The layout is only a set of positions. It is destroyed once a collectable has
				// been spawned on each child.
				GameObject spawnedBoxes = (GameObject)Instantiate(Resources.Load ("SceneObjects/ObjectLayouts/" + mission.CollectableLayouts[collectableId]), Vector3.zero, Quaternion.identity);
				UnityEngine.Object collectableObject = Resources.Load("Level Items/" + mission.CollectableObject);
				collectables = new GameObject[spawnedBoxes.transform.childCount];
				int collectableIndex = 0;
				// One collectable per layout child. The array has childCount slots, so every slot
				// is filled.
				foreach(Transform collectableBox in spawnedBoxes.transform) {
					GameObject collectable = (GameObject)Instantiate(collectableObject, collectableBox.position, Quaternion.identity);
					collectables[collectableIndex] = collectable;
					collectableIndex ++;
				}
				// Destroy takes effect at the end of the frame, after the loop has read all child
				// positions.
				Destroy(spawnedBoxes);
				
				// With in-order spawning, a CollectableHandler on this object takes over the
				// spawned collectables.
				if(mission.CollectablesSpawnInOrder) {
					gameObject.AddComponent<CollectableHandler>().collectables = collectables;
				}
			}
			
			// Override default sudden death time
			if(mission.OverrideSuddenDeathTime) {
				// The mission's time replaces the default, and the flag stops
				// SetDefaultSuddenDeathSettings from overwriting it.
				_suddenDeathTimer = mission.SuddenDeathTime;
				MissionChangedSuddenDeathTime = true;
				Debug.Log ("Overriding SD timer !!!!!");
			}
			else {
				SetDefaultSuddenDeathSettings();
				Debug.Log ("SD TIMER: " + _suddenDeathTimer);
			}
			
			// Sudden Deathilla normaalisti koko 180 sek paitsi jos mission level säätää sitä
			if(SuddenDeathTimerTick != null) {
				// When anyone listens, the display is set to the sudden death time just applied and
				// the flag is raised. The later SetDefaultSuddenDeathSettings call then leaves
				// _suddenDeathTimer as it is.
				SuddenDeathTimerTick((int)_suddenDeathTimer);
				MissionChangedSuddenDeathTime = true;
			}
			
			// Highest priority!
			if(collectables != null) {
				// Entries can be null when a spawned collectable was destroyed before this point.
				// Those are skipped.
				foreach(GameObject item in collectables){
					if(item == null){
						continue;
					}
					item.transform.parent = Level.gameObject.transform;
					// The layout positions match the unmirrored arena, so x is negated to follow
					// the mirrored prefab. For example, x = 120 becomes -120.
					if (LevelMirrored) {
						item.transform.position = new Vector3(-item.transform.position.x, item.transform.position.y, item.transform.position.z);
					}
				}
			}
			
			// Set camera and sudden death settings after settings in level are already used
			SetCameraDefaultSettings();
			// Does nothing once MissionChangedSuddenDeathTime is set. Otherwise it applies the
			// debug, level or GameManager time, in that order.
			SetDefaultSuddenDeathSettings();
			// Mission camera changes are applied after the default position, so they are not
			// overwritten.
			MissionBasedCameraSettings();
			
			// A mission's custom item spawner replaces the level's own one. The replacement is
			// parented to the level so it is destroyed with it.
			if(Level.ItemSpawnerHolder != null && MissionManager.Instance.Mission.CustomItemSpawnerLayout != null) {
				Level.ItemSpawnerHolder.SetActive(false); // HACK: Disable item spawner
				GameObject spawnedCustomSpawner = (GameObject)Instantiate(Resources.Load ("SceneObjects/ObjectLayouts/" + MissionManager.Instance.Mission.CustomItemSpawnerLayout.name), Vector3.zero, Quaternion.identity);
				spawnedCustomSpawner.transform.SetParent(Level.transform);
			}
		}
		
		// The RoundStarted analytics are sent slightly later by a coroutine.
		StartCoroutine (SendRestartRoundAnalytics ());
	}
	
	/// <summary>
	/// Sends RoundStarted with the ids stored by LoadCar and GetLevelByID. It runs after a short
	/// scaled-time wait.
	/// </summary>
	private IEnumerator SendRestartRoundAnalytics () {
		// A scaled wait: when Start pauses right after RestartRound, this only finishes once the
		// game is unpaused.
		yield return new WaitForSeconds(0.3f); // crash debugging!
		// Demo mode sends no round analytics.
		if (MatchSettings.Instance.demoMode == false) {
			//get active car2 id name only if there is a car2
			string activeCar2AsString = string.Empty; //empty = no car2
			// The enemy car name is empty when there is no player 2 car, or when the first one is
			// the random id.
			if (MatchSettings.Instance.GetP2Cars().Count > 0 && MatchSettings.Instance.GetP2Cars()[0] != (int)CarID.None) {
				activeCar2AsString = Enum.GetName (typeof(CarID), GameManager.Instance.GetActiveP2CarId ());
			}

			// Enum.GetName returns null for an id that is not defined in the enum, so a field can
			// be null.
			List<KeyValuePair<string, object>> extra = new List<KeyValuePair<string, object>> () {
				new KeyValuePair<string, object> ("game_id", GameManager.Instance.MatchId),
				new KeyValuePair<string, object> ("enemy_vehicle_name", activeCar2AsString),
				new KeyValuePair<string, object> ("player_vehicle_name", Enum.GetName (typeof(CarID), GameManager.Instance.GetActiveP1CarId ())),
				new KeyValuePair<string, object> ("map_name", Enum.GetName (typeof(LevelID), GameManager.Instance.GetActiveLevelId ())),
				new KeyValuePair<string, object> ("player_helmet_name", Enum.GetName (typeof(HelmetID), GameManager.Instance.GetActiveP1HelmetId ())),
				new KeyValuePair<string, object> ("enemy_helmet_name", Enum.GetName (typeof(HelmetID), GameManager.Instance.GetActiveP2HelmetId ()))
			};
			AnalyticsController.GenericAnalyticsEvent ("RoundStarted", extra);
		}
	}
	
	// Load the actual level
	protected virtual void LoadLevel() {
		// Need to update this because MatchSettings may have changed, because level can change from run to run in single player
		LoadLevel(MatchSettings.Instance.level);
		
		// Load bg for level
		_arenaBackgroundScript = LoadLevelBackground(Level);
		
		// Position bg screen
		_bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition ();
		
		// Spawn left-right walls with spikes
		GameObject lSpikeWall = Instantiate (ResourceManagerMono.Instance.GetArenaElementInfo(ArenaElementID.LeftSpikeWall).Prefab, new Vector3(-275,0f), Quaternion.identity) as GameObject;
		// Spike walls are spawned at x = -275 and x = 275 and parented to the level, so
		// CleanUpScene removes them along with the level. LoadLevel needs the background screen
		// from Initialize, and it reads MatchSettings.level, which missions set first.
		lSpikeWall.transform.parent = Level.gameObject.transform;
		GameObject rSpikeWall = Instantiate (ResourceManagerMono.Instance.GetArenaElementInfo(ArenaElementID.RightSpikeWall).Prefab, new Vector3(275,0f), Quaternion.identity) as GameObject;
		rSpikeWall.transform.parent = Level.gameObject.transform;
		
		// Load level foreground
		if(MissionManager.Instance.Mission != null) {
			// A mission's ForegroundId always takes priority, even if it is None. A level's own
			// foreground is only used without a mission.
			LoadLevelForeground(MissionManager.Instance.Mission.ForegroundId);
		}
		else {
			// Level-specific foreground setting
			if(Level.useForeground) {
				// Only levels with useForeground load their override foreground.
				LoadLevelForeground(Level.OverrideForeground);
			}
		}
	}
	
	// Get random spawn position from level
	protected Vector3 GetFreeSpawnPoint() {
		
		// Returns a random spawn position from the level that has no car, helmet or floating
		// vehicle nearby. It returns the origin when there is no level or no free position.
		List<Vector3> freeSpawnPoints = new List<Vector3>();
		
		// The origin is returned for both "no level" and "no free point", so callers cannot tell
		// them apart.
		if (Level == null) {
			return Vector3.zero;
		}
		
		// Layer bits are OR-ed together, so a single overlap test checks all three layers.
		int cars1 = 1 << LayerMask.NameToLayer ("Cars");
		int helmet2 = 1 << LayerMask.NameToLayer ("Helmets");
		int floatingVehicle3 = 1 << LayerMask.NameToLayer ("FloatingVehicle");
		
		int allOfTheAforementioned = cars1 | helmet2 | floatingVehicle3;
		
		foreach(Vector3 spawnPosition in Level.GetFreeSpawnPositions()) {
			// A position is free when nothing on those layers lies within 50 units of it.
			Collider2D[] cols = Physics2D.OverlapCircleAll(spawnPosition, 50f, allOfTheAforementioned);
			if(cols.Length == 0) {
				freeSpawnPoints.Add(spawnPosition);
			}
		}
		
		// All positions are taken, so the origin is returned.
		if(freeSpawnPoints.Count == 0) {
			return Vector3.zero;
		}
		
		// Uniform pick among the free positions.
		int randomIndex = Random.Range (0, freeSpawnPoints.Count);
		
		return freeSpawnPoints[randomIndex];
	}
	
	/// <summary>
	/// Passes the index straight to the level. Level must be loaded.
	/// </summary>
	protected Vector3 GetSpawnPositionByIndex(int index) {
		return Level.GetSpawnPositionByIndex (index);
	}
	
	/// <summary>
	/// Before level specific camera settings, we set the camera to these defaults.
	/// </summary>
	protected void SetCameraDefaultSettings() {
		// Unparent camera so that it's moving separate from any level elements
		_levelCamera.transform.parent = null;
		
		//set camera position relation to level based on level specific setting
		if(Level.cameraPosition == Utils.LevelCameraPosition.Default) {
			// Default camera at x 0 and the precomputed height, with z -10 to keep it in front of
			// the 2D scene. The camera is unparented first, so the position is a world position.
			_levelCamera.transform.position = new Vector3(0f, _cameraHeight, -10);
		}
		else if(Level.cameraPosition == Utils.LevelCameraPosition.Motordrome) {
			// Motordrome levels put the camera a third of that height below the middle. Other
			// camera position values keep the previous position but still reset the rotation.
			_levelCamera.transform.position = new Vector3(0f, -_cameraHeight*0.33f, -10);
		}
		
		// Undoes any mission upside-down rotation from a previous round.
		_levelCamera.transform.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Picks the sudden death time: debug override first, only in debug builds, then the level's
	/// override, then the GameManager default. A mission-set time blocks all three.
	/// </summary>
	protected void SetDefaultSuddenDeathSettings() {
		// Missions raise MissionChangedSuddenDeathTime, and RestartRound clears it each round.
		if(MissionChangedSuddenDeathTime == false){
			// The debug override needs both the GameManager flag and a debug build. Release builds
			// skip it.
			if(_gman.overrideSuddenDeathTimeInDebug && Debug.isDebugBuild) {
				_suddenDeathTimer = _gman.suddenDeathTime;
				Debug.Log ("Sudden death: DEBUG");
			}
			else if(Level.overrideSuddenDeathTime) {
				_suddenDeathTimer = Level.suddenDeathTime;
				Debug.Log ("Sudden death: LEVEL");
			}
			else {
				_suddenDeathTimer = _gman.suddenDeathTime;
				Debug.Log ("Sudden death: GAMEMANAGER");
			}
		} else {
			Debug.Log ("Sudden death: MiSSioN");
		}
	}
	
	// Mission is defined before Match is started, so we can use the settings to configure stuff in advance
	private void SetMissionBasedSettings() {
		// Writes the mission's choices into MatchSettings and the scene fields before LoadLevel
		// and LoadCar read them.
		RuntimeMission mission = MissionManager.Instance.Mission;
		
		MatchSettings matchSettings = MatchSettings.Instance;
		
		// The mission decides the game mode for this round, which changes the ad, sudden death and
		// analytics rules elsewhere.
		matchSettings.gameMode 	= mission.GameMode;
		// A King of the Hill mission also resets the MissionManager's state at every round start.
		if(mission.GameMode == Utils.GameMode.Koth) {
			// Reset KOTH
			MissionManager.Instance.Reset();
		}
		_itemsCollected			= 0;
		// Reset to 0 each round, so missions that spawn in order always take the first player 2
		// car and helmet here.
		mission.P2PoolIndex     = 0;
		
		int poolIndex = 0;
		// An empty level pool leaves the random level id, so GetLevelByID draws from the open
		// levels.
		if(mission.LevelPool == null || mission.LevelPool.Length == 0) {
			matchSettings.level = (int)LevelID.None;
		}
		else {
			poolIndex = Random.Range(0, mission.LevelPool.Length);
			matchSettings.level		= (int)mission.LevelPool[poolIndex];
		}
		
		// Array is never empty for player 1
		if (mission.UseMultipleCarsSelectedByPlayer == true) {
		}
		else if(mission.CarPoolP1 == null || mission.CarPoolP1.Length == 0) {
			// Without a pool, player 1 gets a single entry of the default int value. With
			// UseMultipleCarsSelectedByPlayer, the player's existing selection is kept.
			matchSettings.SetP1Cars(new int[1]);
		}
		else {
			// One car is picked at random from the mission's pool.
			matchSettings.SetP1Cars(new int[]{(int)mission.CarPoolP1[Random.Range(0, mission.CarPoolP1.Length)]});
		}
		
		// Player 2 follows the same rule, plus an option to pick in order using P2PoolIndex.
		if(mission.CarPoolP2 == null || mission.CarPoolP2.Length == 0) {
			matchSettings.SetP2Cars(new int[1]);
		}
		else {
			// In-order spawning reads the entry at P2PoolIndex. RestartRound just set it to 0, so
			// this is the first entry.
			if (mission.SummonP2CarsAndHelmetsInOrder
			    && mission.CarPoolP2 != null 
			    && mission.CarPoolP2.Length>0) {
				matchSettings.SetP2Cars(new int[] { (int)mission.CarPoolP2[mission.P2PoolIndex] });
			}
			else { //default random car
				matchSettings.SetP2Cars(new int[]{(int)mission.CarPoolP2[Random.Range(0, mission.CarPoolP2.Length)]});
			}
		}
		
		// Without a helmet pool, the helmet id is the random id, and LoadCar then picks from the
		// open helmets.
		if(mission.HelmetPoolP1 != null && mission.HelmetPoolP1.Length > 0) {
			matchSettings.p1Helmet = (int)mission.HelmetPoolP1[Random.Range(0, mission.HelmetPoolP1.Length)];
		}
		else {
			matchSettings.p1Helmet = (int)HelmetID.None;
		}
		
		// The player 2 helmet follows the car rule: in order by P2PoolIndex, or random.
		if(mission.HelmetPoolP2 != null && mission.HelmetPoolP2.Length > 0) {
			if (mission.SummonP2CarsAndHelmetsInOrder) {
				matchSettings.p2Helmet = (int)mission.HelmetPoolP2[mission.P2PoolIndex];
			}
			else {
				matchSettings.p2Helmet = (int)mission.HelmetPoolP2[Random.Range(0, mission.HelmetPoolP2.Length)];
			}
		}
		else {
			matchSettings.p2Helmet = (int)HelmetID.None;
		}
	
		// The mission timer is set up before LoadLevel. Update counts down from _missionEndTime.
		_missionTimerEnabled 	= mission.WinByTime;
		_missionEndTime 		= mission.WinTime;
		// Shows the full mission time at once, before the first Update tick.
		if(_missionTimerEnabled && MissionTimerTick != null) {
			MissionTimerTick((int)_missionEndTime);
		}
		// Mission gravity replaces the default for this round.
		Physics2D.gravity = new Vector2(0f, mission.Gravity);
		// Spawns a separate instance of the light effect at the origin. It is not parented to the
		// level.
		if(mission.HeadLightsOn) {
			Instantiate (Resources.Load ("Effects/BeamOfLight"), Vector3.zero, Quaternion.identity); // Instantiation is needed to override the prefab values
		}
	}
	
	/// <summary>
	/// Applies mission camera changes after the default camera settings. It needs Level to be
	/// loaded.
	/// </summary>
	private void MissionBasedCameraSettings() {
		RuntimeMission mission = MissionManager.Instance.Mission;
		// Looks for a direct child of the level named "DromeParts". If none is found, the camera
		// ends up unparented.
		if(mission.AnchorCameraToRotatingLevel) {
			Transform rotatingLevelPartTransform = null;
			foreach(Transform child in Level.transform) {
				if(child.name == "DromeParts") {
					rotatingLevelPartTransform = child;
					break;
				}
			}
			// As a child of the rotating part, the camera turns with it and sits at its center, at
			// z -10.
			_levelCamera.transform.parent = rotatingLevelPartTransform;
			_levelCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
		}
		
		// Adds 180 degrees to the z rotation, on top of any rotation from the parenting above.
		if(mission.UpsideDownCamera) {
			Vector3 camRot = _levelCamera.transform.rotation.eulerAngles;
			camRot.z += 180;
			_levelCamera.transform.eulerAngles = camRot;
		}
	}
	
	/// <summary>
	/// Raises GameEnded before the statistics hook, so listeners see the end of the game before any
	/// statistics update.
	/// </summary>
	protected virtual void EndGame() {
		OnGameStateChanged(GameStateEvent.GameEnded);
		// Subclasses record their statistics here. The base version does nothing.
		UpdatePlayerStatistics ();
		Debug.Log("Game ended!");
	}
	
	// Cleanup the level before we start a new round
	protected void CleanUpScene() {
		// Cars go first. Their objects are destroyed directly, whether or not they are children of
		// the level.
		CleanUpCars();
		
		// Destroying the level also removes everything parented to it: spike walls, collectables,
		// custom spawners and cars removed with RemoveCar.
		if(Level != null) {
			Destroy (Level.gameObject);
			Level = null;
		}
		
		if(_arenaBackgroundScript != null) {
			Destroy (_arenaBackgroundScript.gameObject);
			_arenaBackgroundScript = null;
		}
		
		// Destroys the spawned foregrounds and clears their slots. Slots already set to null are
		// skipped.
		for(int i=0 ; i< _arenaForeGroundObjects.Count ; i++ ) {
			if(_arenaForeGroundObjects[i]!=null){
				Destroy(_arenaForeGroundObjects[i]);
			}
			_arenaForeGroundObjects[i] = null;
		}
	}
	
	// This is defined at BaseScene since there can be more than just 2 cars spawned and somewhere -- 2 needs to be replaced with cars.count or something like that
	protected virtual void CleanUpCars() {
		// Destroys every registered car and empties the list. Cars fading out through RemoveCar
		// are no longer in it.
		foreach(CarBehavior car in cars) {
			Destroy(car.gameObject);
		}
		cars.Clear ();
	}

	/// <summary>
	/// Camera state for the background screen. Set to true by RestartRound, and read once by
	/// UpdateBgScreen.
	/// </summary>
	private bool _viewRecording;
	/// <summary>
	/// Cycles 0, 1, 2 (0, 1 in football). UpdateBgScreen maps each value to a view.
	/// </summary>
	private int _cameraTarget;
	private GameObject _cameraTarget1;
	private GameObject _cameraTarget2;
	/// <summary>
	/// Counts down in real seconds. At zero the view changes and the count restarts at 3.
	/// </summary>
	private float _timeUntilCameraTargetChange;
	private bool _hasPriorityTarget;

	/// <summary>
	/// Steers the background screen with real-time dt. It plays the new recording if one is
	/// available, follows any helmet high in the air, and otherwise changes view every 3 seconds.
	/// </summary>
	private void UpdateBgScreen(float dt) {
		// If we can view recording, do it
		if(_viewRecording == true) {
			// Runs once per round. While the recording plays, the countdown is set to its length,
			// so the view does not change during playback.
			if(_bgScreenScript.CanShowRecording()) {
				_bgScreenScript.StartPlayback();
				_timeUntilCameraTargetChange = _bgScreenScript.GetRecordingDuration();
				Debug.Log("Playing recorded footage for " + _timeUntilCameraTargetChange + " Seconds");
			}
			_viewRecording = false;
		}

		// With no cars there is nothing to follow, so the view is left as it is.
		if(cars.Count == 0) {
			return;
		}
		
		// Finds the highest helmet. Because the search starts at y 0, only helmets above 0 can be
		// picked, and firstObject is set whenever highest.y is above 0.
		CarBehavior firstObject = null;
		Vector3 highest = Vector3.zero;
		foreach(CarBehavior car in cars){
			if(car.Helmet != null){
				if(car.Helmet.position.y > highest.y){
					highest = car.Helmet.position;
					firstObject = car;
				}
			}
		}
		
		// Check if there is a helmet above half of the level height
		if(highest.y > Utils.GlobalConstants.LevelHeightInPixels/2f) {
			// A helmet above half the level height takes the camera. The countdown is held at 1
			// every frame, so the view only changes one second after the helmet comes back down.
			_hasPriorityTarget = true;
			_timeUntilCameraTargetChange = 1;
			_bgScreenScript.FollowTransform(firstObject.Helmet.transform);
		}
		
		// Change camera target every 3 seconds
		_timeUntilCameraTargetChange -= dt;
		// The countdown has run out. It restarts at 3 and moves to the next view.
		if(_timeUntilCameraTargetChange <= 0) {
			_timeUntilCameraTargetChange = 3;
			_cameraTarget ++;
			
			// Football only has two views: the whole scene and the ball. The score counter is
			// looked up again if needed, because it holds the ball.
			if(MatchSettings.Instance.gameMode == Utils.GameMode.Football) {
				// Find score counter
				if(_scoreCounter == null) {
					_scoreCounter = FindObjectOfType<ScoreCounter>();
				}
				
				// Change camera target for football specific scene
				if(_cameraTarget > 1) {
					// Wraps 2 back to 0, which gives whole scene, ball, whole scene, and so on.
					_cameraTarget = 0;
				}
				if(_cameraTarget == 0) {
					_bgScreenScript.ViewWholeScene();
				}
				else if(_cameraTarget == 1 && _scoreCounter != null) {
					GameObject ball = _scoreCounter.ball;
					if(ball != null) {
						_bgScreenScript.FollowTransform(ball.transform);
					}
				}
			}
			else {
				// Change camera target
				if(_cameraTarget > 2) {
					// Wraps 3 back to 0, which gives whole scene, team 1 helmet, team 2 helmet,
					// and so on. A missing team car leaves the previous view in place.
					_cameraTarget = 0;
				}
				if(_cameraTarget == 0) {
					_bgScreenScript.ViewWholeScene();
				}
				else if(_cameraTarget == 1) {
					CarBehavior car = GetCarByTeam (1);
					if(car != null) {
						_bgScreenScript.FollowTransform(car.Helmet.transform);
					}
				}
				else if(_cameraTarget == 2) {
					CarBehavior car = GetCarByTeam (2);
					if(car != null) {
						_bgScreenScript.FollowTransform(car.Helmet.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first car in cars whose player number matches, or null. With several cars on a
	/// team, the earliest registered one wins.
	/// </summary>
	private CarBehavior GetCarByTeam (int team) {
		foreach (CarBehavior car in cars) {
			if (car.GetPlayer () == team) {
				return car;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Slows the game to slowmotionSpeed and scales the physics step by the same factor. For
	/// example, at 0.25 the step is a quarter of the global constant, so physics still runs the
	/// same number of steps per real second.
	/// </summary>
	protected void StartSlowMotion() {
		_slowMotionActive = true;
		Time.timeScale = slowmotionSpeed;
		// The constant divided by (1 / speed) is the same as the constant times speed.
		Time.fixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime / ( 1f / slowmotionSpeed );
	}
	
	/// <summary>
	/// Restores full speed and the global physics step, and clears the flag so Unpause does not
	/// bring slow motion back.
	/// </summary>
	protected void StopSlowMotion() {
		_slowMotionActive = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;
	}

	/// <summary>
	/// Subclass hook, called every frame before this frame's helmet hit flags and the _aiHelmetsHit
	/// list are cleared.
	/// </summary>
	protected virtual void HandleHits() {
		// Hook
	}
	
	/// <summary>
	/// Subclass hook, called by EndGame.
	/// </summary>
	protected virtual void UpdatePlayerStatistics() {
		// Hook
	}

	/// <summary>
	/// Adds amount to the end condition in the active mission and in the current daily challenge.
	/// Either one, both, or neither may be active.
	/// </summary>
	public void IncreaseMissionEndCondition(Utils.EndConditionType type,int amount){
		GameManager gman = GameManager.Instance;
		
		// Mission progress uses the Utils condition type directly.
		if(MissionManager.Instance.Mission != null) {
			MissionManager.Instance.IncreaseConditionTypeBy(type, amount);
		}
		
		// Daily challenges use the Serializer condition enum, so the type is mapped first.
		if(gman.CurrentDailyChallenge != null) {
			gman.CurrentDailyChallenge.IncreaseConditionTypeBy(ToChallengeConditionType(type), amount);
		}
	}
	
	/// <summary>
	/// Like IncreaseMissionEndCondition, but it raises the count to at least amount instead of
	/// adding to it.
	/// </summary>
	public void SetMissionEndConditionUpTo(Utils.EndConditionType type,int amount){
		GameManager gman = GameManager.Instance;
		
		if(MissionManager.Instance.Mission != null) {
			MissionManager.Instance.SetConditionTypeUpTo(type, amount);
		}
		
		if(gman.CurrentDailyChallenge != null) {
			gman.CurrentDailyChallenge.SetConditionTypeUpTo(ToChallengeConditionType(type), amount);
		}
	}

	// Maps a mission end condition to the daily challenge end condition, unknown types count as won games
	private Serializer.Mission.EndConditionType ToChallengeConditionType(Utils.EndConditionType type) {
		// Each Utils value maps to the Serializer value of the same name.
		switch(type) {
			case global::Utils.EndConditionType.AllWinConditions:
				return Serializer.Mission.EndConditionType.AllWinConditions;
			case global::Utils.EndConditionType.AllLossConditions:
				return Serializer.Mission.EndConditionType.AllLossConditions;
			case global::Utils.EndConditionType.AllConditions:
				return Serializer.Mission.EndConditionType.AllConditions;
			case global::Utils.EndConditionType.WinRounds:
				return Serializer.Mission.EndConditionType.WinRounds;
			case global::Utils.EndConditionType.LoseRounds:
				return Serializer.Mission.EndConditionType.LoseRounds;
			case global::Utils.EndConditionType.WinGames:
				return Serializer.Mission.EndConditionType.WinGames;
			case global::Utils.EndConditionType.LoseGames:
				return Serializer.Mission.EndConditionType.LoseGames;
			case global::Utils.EndConditionType.CollectItems:
				return Serializer.Mission.EndConditionType.CollectItems;
			case global::Utils.EndConditionType.KothScore:
				return Serializer.Mission.EndConditionType.KothScore;
			case global::Utils.EndConditionType.KillBoss:
				return Serializer.Mission.EndConditionType.KillBoss;
			case global::Utils.EndConditionType.KillSpecificEnemy:
				return Serializer.Mission.EndConditionType.KillSpecificEnemy;
			case global::Utils.EndConditionType.SmashHelmets:
				return Serializer.Mission.EndConditionType.SmashHelmets;
			case global::Utils.EndConditionType.HeadShots:
				return Serializer.Mission.EndConditionType.HeadShots;
			case global::Utils.EndConditionType.WaterKills:
				return Serializer.Mission.EndConditionType.WaterKills;
			case global::Utils.EndConditionType.SawbladeKills:
				return Serializer.Mission.EndConditionType.SawbladeKills;
			case global::Utils.EndConditionType.FlawlessVictories:
				return Serializer.Mission.EndConditionType.FlawlessVictories;
			case global::Utils.EndConditionType.CompleteMissions:
				return Serializer.Mission.EndConditionType.CompleteMissions;
			case global::Utils.EndConditionType.LoseItems:
				return Serializer.Mission.EndConditionType.LoseItems;
			case global::Utils.EndConditionType.FootballGoals:
				return Serializer.Mission.EndConditionType.FootballGoals;
			case global::Utils.EndConditionType.FootballOpponentGoals:
				return Serializer.Mission.EndConditionType.FootballOpponentGoals;
			default:
				return Serializer.Mission.EndConditionType.WinGames;
		}
	}
	
	/// <summary>
	/// Adds seconds to the mission end time. With an end time of 60 and a game timer of 50, 10
	/// seconds are left. Adding 5 makes it 15, and the next Update tick sends the new value.
	/// </summary>
	public void AddToGameTimer(int add){
		_missionEndTime += add;
	}
}
