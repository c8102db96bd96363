/*
 * Drives the in-match interface for one scene. Awake hides every panel and shows the tutorial view
 * and sliders, Start picks the mode panel and the control panel the player will use, and later
 * state events from the scene script show or hide them. Touch buttons feed two CrossPlatformInput
 * virtual axes, which are registered in OnEnable and removed in OnDisable; per-button flags let a
 * released button fall back to the other one still held. Pause, unpause, retry and back all go
 * through the scene script found by name, while _currentPanel records which panel a round start
 * should reveal. Retry also sends a GameStarted analytics event and, online, marks the local
 * player ready on the server or the client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

using UnityStandardAssets.CrossPlatformInput;

public class GameUI : MonoBehaviour
{
	public static string P1HorizontalVirtualAxisName;

	public static string P2HorizontalVirtualAxisName;

	public GameObject panel1PControls;

	public GameObject panel2PControls;

	public GameObject panelMultiplayerControlsBlue;

	public GameObject panelMultiplayerControlsRed;

	public GameObject panelTvOS;

	public GameObject panelClassicModeUI;

	public GameObject panelKothModeUI;

	public GameObject panelMissionModeUI;

	public GameObject panelDailyChallengeUI;

	public GameObject panelRaidBossUI; 

	public GameObject panelPauseMenu;

	public GameObject panelGameOverMenu;

	public GameObject panelSliders;

	public GameObject tutorialView;

	public GameObject multiplayerInfoScreen;

	public GameObject resumeButton;

	public GameObject coinCounter;

	public GameObject retryButton;

	public GameObject panelTimeAttackUI;

	public GameObject panelBattleUI;

	public StarAnimation star;

	/// <summary>
	/// Found in Start among this object's children and used to show and hide the pause text.
	/// </summary>
	private HudUI _hudUiScript;

	/// <summary>
	/// The touch control panel chosen once in Start; pause hides it, and unpause or retry shows it
	/// again.
	/// </summary>
	private GameObject _activeControlPanel;

	/// <summary>
	/// The panel a RoundStarted event turns on: normally the control panel, but the pause menu
	/// while paused.
	/// </summary>
	private GameObject _currentPanel;

	private CrossPlatformInputManager.VirtualAxis _p1HorizontalVirtualAxis;

	private CrossPlatformInputManager.VirtualAxis _p2HorizontalVirtualAxis;

	/// <summary>
	/// Held state of each steering button, so releasing one side can return the axis to the other
	/// side if that side is still pressed.
	/// </summary>
	private bool _btnP1LeftDown;

	private bool _btnP1RightDown;

	private bool _btnP2LeftDown;

	private bool _btnP2RightDown;

	/// <summary>
	/// Kept separately from panelPauseMenu.activeInHierarchy; the back button reads this flag to
	/// decide between pausing and unpausing.
	/// </summary>
	private bool _pauseMenuVisible;

	private BaseScene _sceneScript;

	/// <summary>
	/// Caches the BaseScene on the object named by Loader.SCENE_MANAGER_NAME the first time it is
	/// read, so later calls skip the scene-wide search.
	/// </summary>
	private BaseScene SceneScript
	{
		get
		{
			if (_sceneScript == null)
			{
				_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
			}
			return _sceneScript;
		}
	}

	private void OnEnable()
	{
		// New axis objects are built on each enable because OnDisable removes the previous ones
		// from the input manager.
		_p1HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P1HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p1HorizontalVirtualAxis);
		_p2HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P2HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p2HorizontalVirtualAxis);
		// These subscriptions pair with the unsubscriptions in OnDisable, so a disabled UI
		// receives no further state or key events.
		BaseScene.GameStateChanged += GameStateChanged;
		InputManager.KeyDown += OnKeyDown;

		GameManager manager = GameManager.Instance;
		manager.adWatched = false;
	}

	private void OnDisable()
	{
		BaseScene.GameStateChanged -= GameStateChanged;
		InputManager.KeyDown -= OnKeyDown;
		_p1HorizontalVirtualAxis.Remove();
		_p2HorizontalVirtualAxis.Remove();
	}

	private void Awake()
	{
		// Everything starts hidden and Start turns on only the panels for the chosen mode; the
		// tutorial view stays up until it is dismissed, which starts the game.
		HideAllPanels();
		tutorialView.SetActive(value: true);
		panelSliders.SetActive(value: true);
		// Assigned here because Unity runs Awake before OnEnable on the same object, and OnEnable
		// reads these names to create the axes.
		P1HorizontalVirtualAxisName = "HorizontalP1";
		P2HorizontalVirtualAxisName = "HorizontalP2";
	}

	private void Start()
	{
		_hudUiScript = GetComponentInChildren<HudUI>();
		GameManager instance = GameManager.Instance;

		// A running mission overrides the mode stored in match settings, so the panel switch below
		// follows the mission's mode.
		if (MissionManager.Instance.Mission != null) 
		{
			MatchSettings.Instance.gameMode = MissionManager.Instance.Mission.GameMode;
		}
		// Multiplayer reuses the classic panel; Multiplayer and Battle also hide the tutorial
		// view. Modes not listed here show no mode panel.
		switch (MatchSettings.Instance.gameMode)
		{
		case Utils.GameMode.Classic:
			panelClassicModeUI.SetActive(value: true);
			break;
		case Utils.GameMode.Koth:
			panelKothModeUI.SetActive(value: true);
			break;
		case Utils.GameMode.Multiplayer:
			tutorialView.SetActive(value: false);
			panelClassicModeUI.SetActive(value: true);
			break;
		case Utils.GameMode.RaidBoss:
			panelRaidBossUI.SetActive(value: true);
			break;
		case Utils.GameMode.TimeAttack:
			panelTimeAttackUI.SetActive(value: true);
			break;
		case Utils.GameMode.Battle:
			tutorialView.SetActive(false);
			panelBattleUI.SetActive(value: true);
			break;
		}

		// The mission panel is added alongside the mode panel, not in place of it.
		if (MissionManager.Instance.Mission != null) 
		{
			panelMissionModeUI.SetActive(value: true);
		}
		panelDailyChallengeUI.SetActive(value: true);
		// Online play uses the blue panel on the server and the red panel on a client; otherwise
		// one set appears when player two is AI and two sets when two people share the device. The
		// panel is only recorded here and is turned on by the RoundStarted event.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer)
		{
			if (NetworkServer.active)
			{
				_activeControlPanel = panelMultiplayerControlsBlue;
				_currentPanel = panelMultiplayerControlsBlue;
			}
			else
			{
				_activeControlPanel = panelMultiplayerControlsRed;
				_currentPanel = panelMultiplayerControlsRed;
			}
		}
		else if (MatchSettings.Instance.p2AIOn)
		{
			_activeControlPanel = panel1PControls;
			_currentPanel = panel1PControls;
		}
		else
		{
			_activeControlPanel = panel2PControls;
			_currentPanel = panel2PControls;
		}
	}

	private void Update()
	{
		// Submit dismisses the tutorial only while it is showing.
		if (Input.GetButtonDown("Submit") && tutorialView.activeInHierarchy)
		{
			OnTutorialButtonClick();
            Debug.Log("Pressed A");
		}

		// The Pause button toggles the pause menu but is ignored on the game-over screen and while
		// the tutorial view waits.
		if (Input.GetButtonDown("Pause") && !panelGameOverMenu.activeInHierarchy && !tutorialView.activeInHierarchy)
		{
			if (panelPauseMenu.activeInHierarchy)
			{
				OnClickUnpause();
			}
			else
			{
				OnClickPause();
			}
		}
	}

	/// <summary>
	/// If the counter is hidden, it is shown and a 3-second real-time hide is scheduled. If it is
	/// already shown, only the animation replays and no second timer starts. Example: calls at t=0
	/// and t=2 both animate, and the counter hides at t=3.
	/// </summary>
	public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
	{
	    Debug.Log("#GameUI: Play Flying coins. Amount: " + amount);
		if (!coinCounter.activeInHierarchy)
		{
			coinCounter.SetActive(value: true);
			StartCoroutine(HideCoinCounter());
			if (coinCounter.transform.Find("CoinCount") != null)
			{
				coinCounter.transform.Find("CoinCount").GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
			}
		}
		else
		{
			if (coinCounter.transform.Find("CoinCount") != null)
			{
				coinCounter.transform.Find("CoinCount").GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
			}
		}
	}

	private IEnumerator HideCoinCounter()
	{
		// Real time is used, so the delay does not depend on Time.timeScale.
		yield return new WaitForSecondsRealtime(3f);
		coinCounter.SetActive(value: false);
	}

	private void OnApplicationPause(bool pause)
	{
		// Pauses automatically when the app goes to the background, except on game over, while the
		// tutorial view is up, after the round ends, or in the scene named Tutorial.
		if (pause && !panelGameOverMenu.activeInHierarchy && !tutorialView.activeInHierarchy && !SceneScript.roundOver && !SceneManager.GetActiveScene().name.Equals("Tutorial"))
		{
			OnClickPause();
		}
	}

	public void OnClickPause()
	{
		GameManager instance = GameManager.Instance;
		// Controls are hidden so touches cannot steer while paused.
		_activeControlPanel.SetActive(value: false);
		panelPauseMenu.SetActive(value: true);
		// Pointing _currentPanel at the pause menu makes a RoundStarted event during pause reveal
		// the menu rather than the controls.
		_currentPanel = panelPauseMenu;
		SceneScript.Pause();
		_pauseMenuVisible = true;
		_hudUiScript.ShowPauseText();
		
		// The mission popup shows for missions outside raid boss and time attack; the daily
		// challenge popup shows only for matches against AI with no mission.
		if (MissionManager.Instance.Mission != null && instance.selectedGameMode != Utils.GameMode.RaidBoss && instance.selectedGameMode != Utils.GameMode.TimeAttack)
		{
			panelMissionModeUI.GetComponent<MissionModeUI>().ShowMissionPopup();
		}
		if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && instance.CurrentDailyChallenge != null && instance.selectedGameMode != Utils.GameMode.RaidBoss)
		{
			panelDailyChallengeUI.GetComponent<DailyChallengeUI>().ShowPopup();
		}
		// Retry is hidden in raid boss, and nothing in this class shows it again.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.RaidBoss)
		{
			retryButton.SetActive(value: false);
		}
	}

	public void OnClickBack()
	{
		SceneScript.Back();

		// Sound effects are unmuted on the way out only when the stored preference equals 1; a
		// missing key reads as 0 and leaves them unchanged.
		if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
		{
			AudioManager.Instance.UnMuteFX();
		}
	}

	public void OnClickUnpause()
	{
		// Undoes OnClickPause step for step, returning _currentPanel to the control panel.
		panelPauseMenu.SetActive(value: false);
		_activeControlPanel.SetActive(value: true);
		_currentPanel = _activeControlPanel;
		SceneScript.Unpause();
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText();

		GameManager instance = GameManager.Instance;
		if (MissionManager.Instance.Mission != null)
		{
			panelMissionModeUI.GetComponent<MissionModeUI>().HideMissionPopup();
		}
		// The daily challenge popup is hidden unconditionally, even when it was never shown.
		panelDailyChallengeUI.GetComponent<DailyChallengeUI>().HidePopup();
	}

	/// <summary>
	/// Advances any open dialog first, then toggles pause unless the match is online, the tutorial
	/// view is up, the round is over, or the scene is a TutorialScene.
	/// </summary>
	private void OnAndroidBackButtonClick()
	{
		if (DADialogManager.Instance != null)
		{
			DADialogManager.Instance.NextDialog();
		}

		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer)
		{
			return;
		}

		if (tutorialView.activeInHierarchy)
		{
			return;
		}

		// Together with the later roundOver check, this means back never toggles pause once a
		// round has ended, whether or not the game-over panel is up.
		if (!panelGameOverMenu.activeInHierarchy)
		{
			if (SceneScript.roundOver)
			{
				return;
			}
		}

		if (SceneScript is TutorialScene)
		{
			return;
		}

		if (SceneScript.roundOver)
		{
            return;
		}
		else if (!_pauseMenuVisible)
		{
			OnClickPause();
		}
		else if (_pauseMenuVisible)
		{
			OnClickUnpause();
		}
	}

	/// <summary>
	/// Sends a GameStarted event with cause Retry, then resets the screen. Online, it marks the
	/// local player ready and shows the waiting screen; offline, it reshows the tutorial view and
	/// controls. The scene is then retried and paused, so offline play waits for the tutorial view
	/// to be dismissed, which calls StartGame.
	/// </summary>
	public void OnClickRetry()
	{
	    Debug.Log("#GameUI: OnClickRetry");
		GameManager instance = GameManager.Instance;
		RuntimeMission currentMission = MissionManager.Instance.Mission;
		if (currentMission != null)
		{
			List<KeyValuePair<string, object>> parameters_mission = null;

			string str2 = string.Empty;

			// Time attack is checked before the mission type, so a time-attack mission is reported
			// as TimeAttack whatever its mission type. Each branch generates a fresh match id.
			if (MatchSettings.Instance.gameMode == Utils.GameMode.TimeAttack) {
				str2 = "TimeAttack";
				parameters_mission = new List<KeyValuePair<string, object>> {
					new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
					new KeyValuePair<string, object>("game_mode", str2),
					new KeyValuePair<string, object>("game_start_cause", "Retry"),
					new KeyValuePair<string, object>("vehicle_selection", (MatchSettings.Instance.P1Car == (int)CarID.None) ? "random" : Enum.GetName(typeof(CarID), MatchSettings.Instance.P1Car)),
					new KeyValuePair<string, object>("vehicle_selection_rarity", (MatchSettings.Instance.P1Car == (int)CarID.None) ? "random" : ResourceManagerMono.Instance.GetCarContentInfo(MatchSettings.Instance.P1Car).Rarity.ToString())
				};
			} else if (instance.currentMissionType == Utils.MissionType.Calendar) {
				// mission_goal_target takes the first description replace string, or "-" when
				// there are none.
				str2 = "Calendar mission";
				parameters_mission = new List<KeyValuePair<string, object>> {
					new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
					new KeyValuePair<string, object>("game_mode", str2),
					new KeyValuePair<string, object>("game_start_cause", "Retry"),
					new KeyValuePair<string, object>("last_game_mode", instance.lastGameMode.ToString()),
					new KeyValuePair<string, object>("mission_name", currentMission.MissionName),
					new KeyValuePair<string, object>("mission_goal_type", currentMission.MissionDescrption),
					new KeyValuePair<string, object>("mission_goal_target", (currentMission.MissionDescriptionReplaceStrings != null && currentMission.MissionDescriptionReplaceStrings.Length > 0) ? currentMission.MissionDescriptionReplaceStrings[0] : "-")
				};
			} else if (instance.currentMissionType == Utils.MissionType.Tutorial) {
				str2 = "Tutorial mission";
				parameters_mission = new List<KeyValuePair<string, object>> {
					new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
					new KeyValuePair<string, object>("game_mode", str2),
					new KeyValuePair<string, object>("game_start_cause", "Retry"),
					new KeyValuePair<string, object>("last_game_mode", instance.lastGameMode.ToString()),
					new KeyValuePair<string, object>("mission_name", currentMission.MissionName),
					new KeyValuePair<string, object>("mission_goal_type", currentMission.MissionDescrption),
					new KeyValuePair<string, object>("mission_goal_target", (currentMission.MissionDescriptionReplaceStrings != null && currentMission.MissionDescriptionReplaceStrings.Length > 0) ? currentMission.MissionDescriptionReplaceStrings[0] : "-")
				};
			} else if (instance.currentMissionType == Utils.MissionType.Campaign) {
				// Campaign events add the sequential mission number, the stadium pool name, and
				// hardcore or normal difficulty.
				str2 = "Campaign mission";
				parameters_mission = new List<KeyValuePair<string, object>> {
					new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
					new KeyValuePair<string, object>("game_mode", str2),
					new KeyValuePair<string, object>("game_start_cause", "Retry"),
					new KeyValuePair<string, object>("last_game_mode", instance.lastGameMode.ToString()),
					new KeyValuePair<string, object>("mission_number", MissionManager.Instance.GetSequentialMissionNumber(currentMission).ToString()),
					new KeyValuePair<string, object>("mission_name", currentMission.MissionName),
					new KeyValuePair<string, object>("stadium_name", currentMission.MissionPoolType.ToString()),
					new KeyValuePair<string, object>("stadium_difficulty", (currentMission.IsHardCoreVersion) ? "hardcore" : "normal"),
					new KeyValuePair<string, object>("mission_goal_type", currentMission.MissionDescrption),
					new KeyValuePair<string, object>("mission_goal_target", (currentMission.MissionDescriptionReplaceStrings != null && currentMission.MissionDescriptionReplaceStrings.Length > 0) ? currentMission.MissionDescriptionReplaceStrings[0] : "-")
				};
			}

			AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters_mission);
			
			// The mission popup is shown again for the retried match, except in raid boss.
			if (instance.selectedGameMode != Utils.GameMode.RaidBoss)
			{
				panelMissionModeUI.GetComponent<MissionModeUI>().ShowMissionPopUp(false);
			}
		}
		else
		{
			// str stays empty for an AI match in modes other than Classic or Koth; any match
			// without AI is reported as 2P Classic.
			string str = string.Empty;
			if (MatchSettings.Instance.p2AIOn)
			{
				if (MatchSettings.Instance.gameMode == Utils.GameMode.Classic)
				{
					str = "1P Classic";
				}
				else if (MatchSettings.Instance.gameMode == Utils.GameMode.Koth)
				{
					str = "1P KOTH";
				}
			}
			else
			{
				str = "2P Classic";
			}
			// Car, arena and helmet are recorded as "random" when the setting is None.
			List<KeyValuePair<string, object>> parameters_matchup = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
				new KeyValuePair<string, object>("game_mode", str),
				new KeyValuePair<string, object>("game_start_cause", "Retry"),
				new KeyValuePair<string, object>("last_game_mode", instance.lastGameMode.ToString()),
				new KeyValuePair<string, object>("vehicle_selection", (MatchSettings.Instance.P1Car == (int)CarID.None) ? "random" : Enum.GetName(typeof(CarID), MatchSettings.Instance.P1Car)),
				new KeyValuePair<string, object>("arena_selection", (MatchSettings.Instance.level == (int)LevelID.None) ? "random" : Enum.GetName(typeof(LevelID), MatchSettings.Instance.level)),
                new KeyValuePair<string, object>("helmet_selection", (MatchSettings.Instance.p1Helmet == (int)HelmetID.None) ? "random" : Enum.GetName(typeof(HelmetID), MatchSettings.Instance.p1Helmet))
			};
			AnalyticsController.GenericAnalyticsEvent("GameStarted", parameters_matchup);
		}

		if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && instance.CurrentDailyChallenge != null && instance.selectedGameMode != Utils.GameMode.RaidBoss)
		{
			panelDailyChallengeUI.GetComponent<DailyChallengeUI>().ShowPopup();
		}
		// The scene waits for players, and this side marks itself ready locally before telling the
		// other side: the server through an RPC to clients, a client through a command to the
		// server.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer)
		{
			if (instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
			{
				((MultiplayerFootballScene)(object)SceneScript).WaitForPlayers = true;
			}
			else
			{
				((MultiplayerScene)(object)SceneScript).WaitForPlayers = true;
			}
			instance.multiplayerSettings.player.readyToPlay = true;
			if (NetworkServer.active)
			{
				instance.multiplayerSettings.player.CallRpcSetReadyToPlay(readyToPlay: true);
			}
			else
			{
				instance.multiplayerSettings.player.CallCmdSetReadyToPlay(readyToPlay: true);
			}
			// The ready-to-replay screen replaces the game-over panel and coin counter.
			multiplayerInfoScreen.SetActive(value: true);
			multiplayerInfoScreen.GetComponent<MultiplayerInfoScreen>().ShowReadyToReplayScreen();
			panelGameOverMenu.SetActive(value: false);
			coinCounter.SetActive(false);
		}
		else
		{
			panelPauseMenu.SetActive(value: false);
			_hudUiScript.HidePauseText();
			// The tutorial view returns, so the retried match starts only after it is dismissed.
			tutorialView.SetActive(value: true);
			_activeControlPanel.SetActive(value: true);
			_currentPanel = _activeControlPanel;
		}
		// The order is Retry, then Pause, so the scene stays paused after resetting until
		// StartGame is called.
		SceneScript.Retry();
		SceneScript.Pause();
	}

	public void OnClickSetup()
	{
		OnClickBack();
	}

	/// <summary>
	/// Pressing a direction takes effect at once. Releasing it falls back to the opposite direction
	/// if that button is still held, otherwise to 0. Example: hold left (-1), press right (1),
	/// release right, and the axis returns to -1.
	/// </summary>
	public void OnBtnDownP1Left()
	{
		_btnP1LeftDown = true;
		_p1HorizontalVirtualAxis.Update(-1f);
	}

	public void OnBtnUpP1Left()
	{
		_btnP1LeftDown = false;
		if (_btnP1RightDown)
		{
			_p1HorizontalVirtualAxis.Update(1f);
			return;
		}
		_p1HorizontalVirtualAxis.Update(0f);
	}

	public void OnBtnDownP1Right()
	{
		_btnP1RightDown = true;
		_p1HorizontalVirtualAxis.Update(1f);
	}

	public void OnBtnUpP1Right()
	{
		_btnP1RightDown = false;
		if (_btnP1LeftDown)
		{
			_p1HorizontalVirtualAxis.Update(-1f);
			return;
		}
		_p1HorizontalVirtualAxis.Update(0f);
	}

	/// <summary>
	/// Player two follows the same press and release rules, applied to the player-two axis.
	/// </summary>
	public void OnBtnDownP2Left()
	{
		_btnP2LeftDown = true;
		_p2HorizontalVirtualAxis.Update(-1f);
	}

	public void OnBtnUpP2Left()
	{
		_btnP2LeftDown = false;
		if (_btnP2RightDown)
		{
			_p2HorizontalVirtualAxis.Update(1f);
			return;
		}
		_p2HorizontalVirtualAxis.Update(0f);
	}

	public void OnBtnDownP2Right()
	{
		_btnP2RightDown = true;
		_p2HorizontalVirtualAxis.Update(1f);
	}

	public void OnBtnUpP2Right()
	{
		_btnP2RightDown = false;
		if (_btnP2LeftDown)
		{
			_p2HorizontalVirtualAxis.Update(-1f);
			return;
		}
		_p2HorizontalVirtualAxis.Update(0f);
	}

	/// <summary>
	/// Dismisses the tutorial view, starts the game, and closes any mission or daily popup shown
	/// during the wait.
	/// </summary>
	public void OnTutorialButtonClick()
	{
		tutorialView.SetActive(value: false);
		SceneScript.StartGame();
		GameManager instance = GameManager.Instance;
		if (MissionManager.Instance.Mission != null)
		{
			panelMissionModeUI.GetComponent<MissionModeUI>().HideMissionPopup();
		}
		panelDailyChallengeUI.GetComponent<DailyChallengeUI>().HidePopup();
	}

	/// <summary>
	/// Zeroes both axes and clears the held flags, so a button still held when a round ends does
	/// not keep steering or skew the next release.
	/// </summary>
	private void ResetControls()
	{
		_p1HorizontalVirtualAxis.Update(0f);
		_p2HorizontalVirtualAxis.Update(0f);
		_btnP1LeftDown = false;
		_btnP1RightDown = false;
		_btnP2LeftDown = false;
		_btnP2RightDown = false;
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		// RoundStarted reveals whichever panel _currentPanel names; RoundEnded hides it and
		// releases all steering.
		case GameStateEvent.RoundStarted:
			_currentPanel.SetActive(value: true);
			break;
		case GameStateEvent.RoundEnded:
			_currentPanel.SetActive(value: false);
			ResetControls();
			break;
		case GameStateEvent.GameStarted:
		{
			// Clears end-of-match UI and, online, resets the ready flag on both sides, so the next
			// retry needs a fresh confirmation.
			panelGameOverMenu.SetActive(value: false);
			coinCounter.SetActive(value: false);
			multiplayerInfoScreen.SetActive(value: false);
			GameManager instance = GameManager.Instance;
			if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer && instance.multiplayerSettings.player != null)
			{
				if (NetworkServer.active)
				{
					instance.multiplayerSettings.player.readyToPlay = false;
					instance.multiplayerSettings.player.CallRpcSetReadyToPlay(readyToPlay: false);
				}
				else
				{
					instance.multiplayerSettings.player.readyToPlay = false;
					instance.multiplayerSettings.player.CallCmdSetReadyToPlay(readyToPlay: false);
				}
			}
			break;
		}
		case GameStateEvent.GameEnded:
			panelGameOverMenu.SetActive(value: true);
			coinCounter.SetActive(value: true);
			_currentPanel.SetActive(value: false);
			// Football game over hides the Setup button, the pause menu and both local control
			// panels, and slows the button animator to 0.3 speed. Both lookups expect a child
			// named Buttons that holds one named Setup.
			if (MatchSettings.Instance.gameMode == Utils.GameMode.Football)
			{
				Transform transform = panelGameOverMenu.transform.Find("Buttons").Find("Setup");
				transform.gameObject.SetActive(value: false);
				panelPauseMenu.SetActive(value: false);
				panel1PControls.SetActive(value: false);
				panel2PControls.SetActive(value: false);
				panelGameOverMenu.transform.Find("Buttons").GetComponent<Animator>().speed = 0.3f;
				ResetControls();
			}
			break;
		}
	}

	/// <summary>
	/// Only the back key is handled; all other keys are ignored.
	/// </summary>
	private void OnKeyDown(InputManager.Keys key)
	{
		if (key == InputManager.Keys.AndroidBackButton)
		{
			OnAndroidBackButtonClick();
		}
	}

	/// <summary>
	/// Leaves the mission, daily challenge, multiplayer, tvOS and tutorial panels untouched; Awake
	/// sets the tutorial view itself.
	/// </summary>
	private void HideAllPanels()
	{
		panel1PControls.SetActive(false);
		panel2PControls.SetActive(false);
		panelPauseMenu.SetActive(false);
		panelGameOverMenu.SetActive(false);
		panelClassicModeUI.SetActive(false);
		panelKothModeUI.SetActive(false);
		panelSliders.SetActive(false);
		panelRaidBossUI.SetActive(false);
		panelTimeAttackUI.SetActive(false);
		panelBattleUI.SetActive(false);
		coinCounter.SetActive(false);
	}
}
