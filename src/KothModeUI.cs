/*
 * Runs the score HUD and end-of-round screens, tracking player 1's score against the level's saved
 * high score. Score events update the live label. State events reset the label at round start,
 * load the high score at game start and show a verdict and replay bar at round end. At game end
 * they show the level or mission name, save a beaten high score and slide result bars in through
 * SliderPanel, in slots that depend on whether video recording is supported.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KothModeUI : MonoBehaviour
{

	public GameObject sliderPanel;
	public GameObject levelName;
	public GameObject score;
	public GameObject highScore;
	public GameObject finalScore;
	public GameObject highScoreBase;

	private LocalizationManager lman;
	private Text _levelNameLabel;
	private Text _scoreLabel;
	private Text _highScoreLabel;
	private Text _finalScoreLabel;
	private SliderPanel _sliderPanelScript;
	private BaseScene _sceneScript;
	/// <summary>
	/// Assigned only on GameStarted, so both RoundEnded and GameEnded compare against the value
	/// read at the start of the game.
	/// </summary>
	private int _currentHighScore;
	private int _currentScore;
	private GameManager _gman;

	void OnEnable()
	{
		BaseScene.PlayerScored += PlayerScored;
		BaseScene.GameStateChanged += GameStateChanged;
	}

	void OnDisable()
	{
		BaseScene.PlayerScored -= PlayerScored;
		BaseScene.GameStateChanged -= GameStateChanged;
	}

	/// <summary>
	/// Caches the Text components before Start and any event handler use them, and hides the final
	/// score until round end.
	/// </summary>
	void Awake()
	{
		_levelNameLabel = levelName.GetComponent<Text>();
		_scoreLabel = score.GetComponent<Text>();
		_highScoreLabel = highScore.GetComponent<Text>();
		_finalScoreLabel = finalScore.GetComponent<Text>();
		finalScore.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		lman = SingletonBase<LocalizationManager>.Instance;
		_gman = SingletonBase<GameManager>.Instance;
		// The lookup is by name, so Start throws if no object with that name carries a BaseScene.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		_sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();

		levelName.SetActive(false);

		// Collect-item missions show progress as "0/N" and hide the high-score block; all other
		// play shows a plain count.
		if (SingletonBase<MissionManager>.Instance.Mission == null || !SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
		{
			_scoreLabel.text = "0";
			highScoreBase.SetActive(true);
		}
		else
		{
			highScoreBase.SetActive(false);
			_scoreLabel.text = "0/" + SingletonBase<MissionManager>.Instance.Mission.ItemsToCollect;
		}
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
			case GameStateEvent.RoundStarted:
			
				// Resets the label to a plain "0" even in collect missions; the "/N" suffix
				// returns on the next score event.
				_currentScore = 0;
				score.SetActive(true);
				_scoreLabel.text = "0";
				break;

			case GameStateEvent.RoundEnded:
				// The verdict is chosen in this order: mission complete first, then a new high
				// score (only when there is no mission or the mission allows high scores), then
				// the score itself, shown in red for zero and blue otherwise.
				if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
				{
					_finalScoreLabel.text = lman.GetString("mission_complete");
					_finalScoreLabel.color = new Color32(67, 167, 248, 255);
				}
				else if (_currentScore > _currentHighScore && (SingletonBase<MissionManager>.Instance.Mission == null || SingletonBase<MissionManager>.Instance.Mission.AllowsHighscore))
				{
					_finalScoreLabel.text = lman.GetString("new_high_score");
					_finalScoreLabel.color = new Color32(67, 167, 248, 255);
				}
				else
				{
					if (_currentScore == 0)
					{
						// Missions won by time with PlayerToWinByTime equal to 1 report seconds
						// survived instead of the score.
						bool ShowSeconds = (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.WinByTime && SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);
						if (ShowSeconds)
						{
							_finalScoreLabel.text = lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString());
						}
						else
						{
							_finalScoreLabel.text = lman.GetString("your_score") + " " + _currentScore.ToString();
						}
						_finalScoreLabel.color = new Color32(255, 44, 51, 255);
					}
					else
					{
						bool ShowSeconds = (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.WinByTime && SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);
						if (ShowSeconds)
						{
							_finalScoreLabel.text = lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString());
						}
						else
						{
							_finalScoreLabel.text = lman.GetString("your_score") + " " + _currentScore.ToString();
						}
						_finalScoreLabel.color = new Color32(67, 167, 248, 255);
					}
				}

				finalScore.SetActive(true);
				print("replay unity tvos");
				// The replay bar is prepared at every round end but slides in only when the
				// recorder is supported: at position0 with the coin reward panel shown after a
				// completed mission, otherwise at position1.
				_sliderPanelScript.viewReplayBar.Init("", lman.GetString("watch_replay"), PlayReplay);
				if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
				{
					if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete()){

						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position0));
						_sceneScript.rewardedReplayWatched = false;
						_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(true);
					}else{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position1));
					}
				}
				break;

			case GameStateEvent.GameStarted:
				levelName.SetActive(false);
				_currentHighScore = _gman.GetKothHighScoreForLevel(_sceneScript.Level.id);
				_highScoreLabel.text = _currentHighScore.ToString();

				break;

			case GameStateEvent.GameEnded:
				score.SetActive(false);

				if (SingletonBase<MissionManager>.Instance.Mission != null)
				{
					_levelNameLabel.text = lman.GetString(SingletonBase<MissionManager>.Instance.Mission.MissionName);
				}
				else
				{
					_levelNameLabel.text = lman.GetString(_sceneScript.Level.nameKey);
				}

				levelName.SetActive(true);

				// A completed mission offers a reward choice instead of the score bars, with the
				// replay bar kept at position0 when recording works.
				if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
				{
					_sliderPanelScript.missionCompleteBar.Init("", lman.GetString("choose_reward"));
					if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position0));
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position4));
					}
					else
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
					}
				}
				else
				{
					if (_currentScore > _currentHighScore && (SingletonBase<MissionManager>.Instance.Mission == null || SingletonBase<MissionManager>.Instance.Mission.AllowsHighscore))
					{
						// The high score is saved only here, at game end, and only under the same
						// rule RoundEnded used to announce it.
						_gman.SetKothHighScoreForLevel(_sceneScript.Level.id, _currentScore);
						_sliderPanelScript.scoreBar.Init(_currentScore.ToString(), SingletonBase<LocalizationManager>.Instance.GetStringAndReplaceOccurences("new_high_score", "\n", " "));
					}
					else
					{
						bool ShowSeconds = (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.WinByTime && SingletonBase<MissionManager>.Instance.Mission.PlayerToWinByTime == 1);
						if (ShowSeconds)
						{
							_sliderPanelScript.scoreBar.Init(_gman.secondsSurvided.ToString(), lman.GetFormattedString("x_seconds_survived", _gman.secondsSurvided.ToString()));
						}
						else
						{
							_sliderPanelScript.scoreBar.Init(_currentScore.ToString(), lman.GetString("your_score"));
						}
					}

					// Requests a rewarded ad and loads the Menu scene straight after, in the same
					// click.
					Slider.BtnDelegate onWatchAdButtonDelegate = delegate {
						SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen", 50, 0, null);
						SceneManager.LoadScene("Menu");
					};

					_sliderPanelScript.watchAdBar.Init("", SingletonBase<LocalizationManager>.Instance.GetString("earn_coins"), onWatchAdButtonDelegate);

					// Sets the IAP target tab and adds the IAP shop to initialMenuOrder before
					// loading the menu scene.
					Slider.BtnDelegate onBuyFromStore = delegate
					{
						// Go to store
						Debug.Log("Go to store");
						_gman.CurrentIapTarget = "obdeliaTab";
						_gman.initialMenuOrder.Add(Utils.Menus.IAPShop);
						SceneManager.LoadScene("Menu");
					};
					_sliderPanelScript.buyFromStoreBar.Init("", SingletonBase<LocalizationManager>.Instance.GetString("get_obdelia_content"), onBuyFromStore);
				
					// With recording supported, the score and ad bars use slots 5 and 3 instead of
					// 4 and 2.
					if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.scoreBar, SliderPanel.Animations.slideInFromLeft, 0.9f, _sliderPanelScript.position5));
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
					}
					else
					{
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.scoreBar, SliderPanel.Animations.slideInFromLeft, 0.9f, _sliderPanelScript.position4));
						_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position2));
					}
				}
				break;
		}
	}

	/// <summary>
	/// Hides the coin reward panel once a replay starts.
	/// </summary>
	private void PlayReplay()
	{
		_sceneScript.PlayReplay();
		_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(false);
	}

	private void PlayerScored(int player, int score, bool playerWon)
	{
		// Only player 1's score is tracked; events for other players are ignored.
		if (player == 1)
		{

			if (SingletonBase<MissionManager>.Instance.Mission == null || !SingletonBase<MissionManager>.Instance.Mission.WinByCollectingItems)
			{
				_currentScore = score;
				_scoreLabel.text = _currentScore.ToString();
			}
			else
			{
				// Collect missions show progress such as "3/10" for 3 of 10 items.
				_currentScore = score;
				_scoreLabel.text = _currentScore.ToString() + "/" + SingletonBase<MissionManager>.Instance.Mission.ItemsToCollect;
			}
		}
	}
}
