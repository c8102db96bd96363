/*
 * Drives the in-match overlay for two players. It listens to the scene's static score and
 * game-state events, fills star slots, shows score, tie and win messages, and puts a spinner on
 * the newest star. On a pure network client, Awake swaps every player-one field with its
 * player-two counterpart before anything reads them, and the star-index formulas mirror again.
 * When the game ends it picks one of three paths: a delayed soccer offer, a delayed game-over
 * offer that hands off to ShowSliders, or ShowSliders at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class ClassicModeUI : MonoBehaviour
{
	public GameObject sliderPanel; //contains the sliders on the bottom of the screen
	public GameObject[] p1BlancStars; //lets us populate the blank stars
	public GameObject[] p1ScoreStars; //after populating blue stars, the score stars come next.
	public GameObject[] p2BlancStars; //lets us populate the blank stars
	public GameObject[] p2ScoreStars; //after populating red stars, the score stars come next.
	public GameObject scoreText;
	public GameObject winText;
	public GameObject redSpinner;
    /// <summary>
    /// Shown after the game ends when the ad-offer conditions hold; its close callback calls
    /// ShowSliders.
    /// </summary>
    public GameOverOffer _gameOverOffer;
    /// <summary>
    /// Shown only after a soccer-preview match, and hidden again when the next round starts.
    /// </summary>
    public TrySoccerOverOffer _trySoccerOverOffer;
    public GameObject blueSpinner;

	[SerializeField] private StarAnimation _star;
	[SerializeField] private WinFlash _flash;
	[SerializeField] private ScoreParticleSplash _scoreParticleSplash;

	private Animator _myAnimator;
	private SliderPanel _sliderPanelScript;
	private LocalizationManager _lman;
	private BaseScene _sceneScript;
    private GameManager _gman;
    /// <summary>
    /// Localization keys passed to GetString for the win and score messages. They are swapped
    /// between players on a client in Awake, so they are only valid after Awake.
    /// </summary>
    private string blueWinsText = "blue_wins";
    private string blueScoresText = string.Empty;
    private string redWinsText = "red_wins";
    private string redScoresText = string.Empty;
    /// <summary>
    /// Message colours per player, swapped together with the texts on a client.
    /// </summary>
    private Color p1Color = new Color32(67, 167, 248, 255);
    private Color p2Color = new Color32(255, 44, 51, 255);


	private void OnEnable()
	{
		// These are static events, so the handlers must be detached in OnDisable. Otherwise the
		// static delegates keep calling this component after it is disabled or destroyed.
		BaseScene.PlayerScored += PlayerScored;
		BaseScene.GameStateChanged += GameStateChanged;
	}

	private void OnDisable()
	{
		BaseScene.PlayerScored -= PlayerScored;
		BaseScene.GameStateChanged -= GameStateChanged;
	}

	void Awake()
	{

		// True only on a client that is not also the server. The swap happens here, before
		// ResetScores and before any event arrives. The rest of the class can then use the event's
		// player numbers unchanged while drawing on the opposite side.
		if(!NetworkServer.active && NetworkClient.active) {
			GameObject[] tmp = p1BlancStars;
			p1BlancStars = p2BlancStars;
			p2BlancStars = tmp;
			tmp = p1ScoreStars;
			p1ScoreStars = p2ScoreStars;
			p2ScoreStars = tmp;
			string tmp2 = blueWinsText;
			blueWinsText = redWinsText;
			redWinsText = tmp2;
			tmp2 = blueScoresText;
			blueScoresText = redScoresText;
			redScoresText = tmp2;
			Color tmp3 = p1Color;
			p1Color = p2Color;
			p2Color = tmp3;


			GameObject tmp4 = blueSpinner;
			blueSpinner = redSpinner;
			redSpinner = tmp4;
		}
		// The messages are cleared and the stars reset after the swap, so both sides start blank.
		_myAnimator = GetComponent<Animator>();
		scoreText.SetActive(false);
		winText.SetActive(false);
		ResetScores();
		// The grey-star groups' anchored positions are kept so GameStarted can restore them after
		// the MoveStars animation. Both objects must exist under these names; otherwise Find
		// returns null and GetComponent throws.
		blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
        redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;

	
	}

	void Start()
	{
        _gman = GameManager.Instance;
        _lman = LocalizationManager.Instance;
		// ShowSliders and PlayerScored use _sliderPanelScript without a check, so the panel must
		// carry a SliderPanel.
		if(sliderPanel != null) {
			if(sliderPanel.GetComponent<SliderPanel>() != null)
				_sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();
		}
		// The scene manager, found by its name constant, supplies PlayReplay, the prize-slider
		// click handler and the rewarded-replay flag.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

    private void GameStateChanged(GameStateEvent gameStateEvent)
    {

        switch (gameStateEvent)
        {
            // A new round hides both spinners left from the last score and closes any soccer
            // offer.
            case GameStateEvent.RoundStarted:
                redSpinner.SetActive(false);
                blueSpinner.SetActive(false);
                if (_trySoccerOverOffer != null)
                {
                    _trySoccerOverOffer.Hide();
                }
                break;
            case GameStateEvent.RoundEnded:
                break;
            // A new game clears the stars, turns MoveStars off and puts the grey stars back at the
            // anchors captured in Awake.
            case GameStateEvent.GameStarted:
                ResetScores();
                _myAnimator.SetBool("MoveStars", false);
                GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
                GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
                break;
            case GameStateEvent.GameEnded:
                // This branch is checked first and the flag is cleared at once, so one preview
                // match gives one soccer offer. This branch never calls ShowSliders.
                if (MatchSettings.Instance.soccerPreview)
                {
                    MatchSettings.Instance.soccerPreview = false;
                    StartCoroutine(ShowSoccerOffer());
                }
                else if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && GameManager.Instance.TimeManager.HasInternetConnectivity() && AdsHelper.Instance.IsAdReady() && PlayerDataManager.Instance.wonClassic)
                {
                    // The ad offer needs all of these: no mission, an AI opponent, internet, a
                    // ready ad and a classic win. The sliders follow when the offer closes.
                    StartCoroutine(ShowOffer());
                }
                else
                {
                    ShowSliders();
                }

                break;
        }

    }

    private IEnumerator ShowOffer()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the two seconds pass even while the
        // game is paused or slowed.
        yield return new WaitForSecondsRealtime(2);
        _gameOverOffer.Show(() =>
        {
            ShowSliders();
        });
    }

    private IEnumerator ShowSoccerOffer()
    {
        yield return new WaitForSecondsRealtime(2);
        if (_trySoccerOverOffer != null)
        {
            _trySoccerOverOffer.Show();
        }
    }

    static bool _playWoWShown = false;

  

    private void ShowPlayWow()
    {
        // The dialog is set up before it is queued, so the manager receives it ready to show.
        PlayWoWDialog playWoWDialog = (PlayWoWDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.PlayWoWDialog);
        playWoWDialog.Setup();
        DADialogManager.Instance.QueueDialogue(playWoWDialog);
    }

    private void ShowSliders()
	{
		// Setting MoveStars starts the animation that shifts the star groups; GameStarted reverses
		// it.
		_myAnimator.SetBool("MoveStars", true);
        // This is the target slot for the win-prizes bar. It defaults to position3, becomes
        // position5 when the replay bar takes position1, and becomes position4 in the remaining
        // ads/recording case.
        Vector3 position5 = _sliderPanelScript.position3;

        if (GameManager.Instance.VideoRecordingManager.videoRecorder.IsSupported())
		{
			Slider.BtnDelegate playReplayBtnDelegate = new Slider.BtnDelegate(PlayReplay);
			_sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), playReplayBtnDelegate);
		}

		// Multiplayer only gets the replay bar initialised above; no bar slides in.
		if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer)
		{
			//we don't want any of the other sliders
		}
		else if (MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete())
		{

			_sliderPanelScript.missionCompleteBar.Init(string.Empty, _lman.GetString("choose_reward"), null);
			// With recording supported, the replay bar enters at position0 and the mission bar at
			// position4, the coin panel is shown and the watched flag is reset. Otherwise the
			// mission bar alone takes position3.
			if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
			{
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, .5f, _sliderPanelScript.position0));
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, .7f, _sliderPanelScript.position4));
				_sceneScript.rewardedReplayWatched = false;
				_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(true);
			}
			else
			{
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, .7f, _sliderPanelScript.position3));
			}
		}
		else
		{
			if (ResourceManagerMono.Instance.IsAdsEnabled() && PlayerDataManager.Instance.IsTutorialCompleted())
			{
				// Plays a rewarded coin ad and then leaves for the Menu scene.
				Slider.BtnDelegate watchAdBtnDelegate = new Slider.BtnDelegate(delegate
				{
					AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen");
					SceneManager.LoadScene("Menu");
				});
				_sliderPanelScript.watchAdBar.Init(string.Empty, _lman.GetString("earn_coins"), watchAdBtnDelegate);
			}

			Slider.BtnDelegate buyFromStoreBtnDelegate = new Slider.BtnDelegate(delegate
			{
				// The shop tab and the IAPShop menu are set before Menu loads, so the menu scene
				// opens on the shop.
				_gman.CurrentIapTarget = "obdeliaTab";
				_gman.initialMenuOrder.Add(Utils.Menus.IAPShop);
				SceneManager.LoadScene("Menu");
			});
			_sliderPanelScript.buyFromStoreBar.Init(string.Empty, SingletonBase<LocalizationManager>.Instance.GetString("get_obdelia_content"), buyFromStoreBtnDelegate);
			// The replay bar slides in only when recording is supported and ads are on. With
			// neither ads nor recording enabled, the ad and replay bars are hidden.
			if (_gman.VideoRecordingManager.videoRecorder.IsSupported() && ResourceManagerMono.Instance.IsAdsEnabled())
			{
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, .9f, _sliderPanelScript.position1));
				position5 = _sliderPanelScript.position5;
			}
			else if (!ResourceManagerMono.Instance.IsAdsEnabled() && !ResourceManagerMono.Instance.IsVideoRecordingEnabled())
			{
				_sliderPanelScript.watchAdBar.gameObject.SetActive(false);
				_sliderPanelScript.viewReplayBar.gameObject.SetActive(false);
			}
			else
			{
                position5 = _sliderPanelScript.position4;
				if (PlayerDataManager.Instance.IsTutorialCompleted())
					_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, .5f, position5));
			}

			Slider.BtnDelegate winPrizesBtnDelegate = _sceneScript.OnClickWinPrizesSlider;
			_sliderPanelScript.winPrizesBar.Init(string.Empty, _lman.GetString("win_prizes"), winPrizesBtnDelegate);

			// GetInt returns 1 when the key is absent, so the prize bar slides in unless the pref
			// holds another value.
			if (PlayerPrefs.GetInt("tutorialCompleted", 1) == 1)
				_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, .5f, position5));
		}

	}

	public void PlayerScored(int player, int score, bool playerWon)
	{
		//player = 0 means tie
		//player = 1 means blue player
		//player = 2 means the red player
		int index = score - 1;
		Text scoreTxt = scoreText.GetComponent<Text>();
		Text winTxt = winText.GetComponent<Text>();

		if(player > 0) {
			_star.AnimateStar(player);
			_flash.AnimateFlash();
			_scoreParticleSplash.PlayParticleSplash(player);
		}

		// A mission-completing win takes priority over the other branches. It shows the mission
		// message in the blue colour and fills p1ScoreStars[index] directly, without the mirrored
		// index.
		if (playerWon && MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete())
		{
			scoreTxt.text = _lman.GetString("mission_complete");
			scoreTxt.color = new Color32(67, 167, 248, 255);
			scoreText.SetActive(true);
			if (index >= 0 && index < p1ScoreStars.Length)
			{
				p1ScoreStars[index].SetActive(true);
				p1ScoreStars[index].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		else if (player == 0)
		{
			scoreTxt.text = _lman.GetString("tie");
			scoreTxt.color = new Color32(115, 223, 74, 255);
			scoreText.SetActive(true);

		}
		else if (player == 1)
		{

			if (playerWon)
			{
				winTxt.text = _lman.GetString(blueWinsText);
				winTxt.color = p1Color;
				winText.SetActive(true);
			}
			else
			{
                scoreTxt.text = _lman.GetString(blueScoresText);
                scoreTxt.color = p1Color;
				scoreText.SetActive(true);
			}
			if (index >= 0 && index < p1ScoreStars.Length)
			{
				// The sides fill from opposite ends, and each peer is mirrored. With five stars
				// and index 1, player 1 fills slot 1 on the host and slot 3 on a client, and
				// player 2 fills slot 3 on the host and slot 1 on a client.
				int i = !NetworkServer.active && NetworkClient.active ? p1BlancStars.Length - 1 - index : index;
				p1ScoreStars[i].SetActive(true);
				p1BlancStars[i].SetActive(false);
				p1ScoreStars[i].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		else if (player == 2)
		{
            var gman = GameManager.Instance;
            // For player 2, a failed mission outranks both the win and the score message.
            if (MissionManager.Instance.Mission != null && MissionManager.Instance.HasFailed())
            {
                scoreTxt.text = _lman.GetString("whoops");
                scoreTxt.color = new Color32(255, 44, 51, 255);
                scoreText.SetActive(true);
            }
            else if (playerWon)
			{
				winTxt.text = _lman.GetString(redWinsText);
				winTxt.color = p2Color;
				winText.SetActive(true);
			} else {
                scoreTxt.text = _lman.GetString(redScoresText);
                scoreTxt.color = p2Color;
                scoreText.SetActive(true);
            }
			if (index >= 0 && index < p2ScoreStars.Length)
			{
				int i = !NetworkServer.active && NetworkClient.active ? index : p2BlancStars.Length - 1 - index;
				p2ScoreStars[i].SetActive(true);
				p2BlancStars[i].SetActive(false);
				p2ScoreStars[i].GetComponent<Animator>().SetTrigger("Run");
			}
		}

		// After a score that does not win, outside multiplayer, the replay bar slides to position1
		// when recording is supported. The scorer's spinner then lands on the star just filled,
		// using the same index formula; a tie places no spinner.
		if(!playerWon) {
			if(MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer) {
			} else {
				if(GameManager.Instance.VideoRecordingManager.videoRecorder.IsSupported()) {
					Slider.BtnDelegate playReplayBtnDelegate = new Slider.BtnDelegate(_sceneScript.PlayReplay);
					_sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), playReplayBtnDelegate);
					_sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, .5f, _sliderPanelScript.position1));
				}
			}

			if (player == 1)
			{
				int i = !NetworkServer.active && NetworkClient.active ? p1BlancStars.Length - 1 - index : index;
				ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[i].transform.position);
			}
			else if (player == 2)
			{
				int i = !NetworkServer.active && NetworkClient.active ? index : p2BlancStars.Length - 1 - index;
				ShowSpinnerAtPosition(redSpinner, p2ScoreStars[i].transform.position);
			}
		}
	
	}

	/// <summary>
	/// Tutorial scores always fill player one's side with the mirrored index from PlayerScored,
	/// then put the blue spinner on that star.
	/// </summary>
	public void PlayerScoredTutorial(int score){

		int index = score - 1;
		Text scoreTxt = scoreText.GetComponent<Text>();
		Text winTxt = winText.GetComponent<Text>();
		int i = !NetworkServer.active && NetworkClient.active ? p1BlancStars.Length - 1 - index : index;
		
		if (index >= 0 && index < p1ScoreStars.Length)
		{
			p1ScoreStars[i].SetActive(true);
			p1BlancStars[i].SetActive(false);
			p1ScoreStars[i].GetComponent<Animator>().SetTrigger("Run");
		}
		
		ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[i].transform.position);
	}
	

	private void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
	{
        // The position is set before activation, so the spinner appears in place on its first
        // active frame.
        spinner.transform.position = position;
		spinner.SetActive(true);
	}

	private void PlayReplay()
	{
		_sceneScript.PlayReplay();
		// Hides the coin panel that the mission-complete sliders turned on, once the replay
		// starts.
		_sliderPanelScript.viewReplayBar.GetComponent<ReplayReward>().coinRewardPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs in Awake and at every GameStarted; all four arrays and their entries must be non-null.
	/// </summary>
	private void ResetScores()
	{
		//set all of the score stars to not be enabled and make the blank stars visible.
		foreach (GameObject star in p1ScoreStars)
		{
			star.SetActive(false);
		}
		foreach (GameObject star in p2ScoreStars)
		{
			star.SetActive(false);
		}
		foreach (GameObject star in p1BlancStars)
		{
			star.SetActive(true);
		}
		foreach (GameObject star in p2BlancStars)
		{
			star.SetActive(true);
		}

	}
}
