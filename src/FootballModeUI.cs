/*
 * Runs the in-match and end-of-match overlay for kickball matches. It listens to the scene's
 * static PlayerScored and GameStateChanged events, shows localized score or win text in each
 * side's color, lights the matching score star and fades a spinner over it. On a connected client
 * that is not hosting, Awake swaps every blue/red pair of stars, texts, colors and spinners once,
 * and the star-index math in PlayerScored is written against that swap. When the game ends, it
 * starts the star animation and queues slide-in bars on the slider panel, choosing bars and slots
 * from mission state, ads and video-recording support. Singleton and slider-panel references are
 * only fetched in Start, after the event subscriptions made in OnEnable.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class FootballModeUI : MonoBehaviour
{
    public GameObject sliderPanel;

    public GameObject[] p1BlancStars;                    // Normal star object for kickball mode
    public GameObject[] p1ScoreStars;                    // Star object when the player scores & blances
    public GameObject[] p2BlancStars;                    // Normal star object for kickball mode
    public GameObject[] p2ScoreStars;                    // Star object when the player scores & blances

    public GameObject scoreText;
    public GameObject winText;
    public GameObject redSpinner;
    public GameObject blueSpinner;

    public Image prizesImage;
    public SoundButton prizesSoundButton;
    public Sprite daSportsLogo;

    Animator _myAnimator;
    /// <summary>
    /// Assigned in Start and used by both event handlers to initialise bars and queue slide
    /// actions.
    /// </summary>
    private SliderPanel _sliderPanelScript;
    private LocalizationManager _lman;
    private BaseScene _sceneScript;
    private GameManager _gman;

    /// <summary>
    /// Shared with Update: ShowSpinnerAtPosition sets both fields, and Update lowers this spinner's
    /// alpha each frame while the flag is true.
    /// </summary>
    private GameObject _activeSpinner;
    private bool _fadeOutSpinner = false;

    // Multiplayer dependent variables
    private string blueWinsText;
    private string blueScoresText;
    private string redWinsText;
    private string redScoresText;

    private Color p1Color;
    private Color p2Color;

    /// <summary>
    /// The events are static, so the matching removal in OnDisable keeps a disabled or destroyed
    /// instance from still receiving score and state changes.
    /// </summary>
    private void OnEnable()
    {
        BaseScene.PlayerScored += new BaseScene.PlayerScoredEventHandler(PlayerScored);
        BaseScene.GameStateChanged += new BaseScene.GameStateChangedEventHandler(GameStateChanged);
    }

    private void OnDisable()
    {
        BaseScene.PlayerScored -= PlayerScored;
        BaseScene.GameStateChanged -= GameStateChanged;
    }

    void Awake()
    {
        // These are localization keys, not display text; PlayerScored resolves them through
        // LocalizationManager. They are set here, before the swap below can exchange them.
        blueWinsText  = "blue_wins";
        blueScoresText = "blue_scores";
        redWinsText = "red_wins";
        redScoresText = "red_scores";

        p1Color = new Color32(67, 167, 248, 255);       // Blue Color
        p2Color = new Color32(255, 44, 51, 255);        // Red Color
 
        // True only for a pure client (connected but not hosting); a host and offline play keep
        // the inspector order. The swap runs once per Awake, so from here on the p1 fields hold
        // what the inspector assigned to p2, and the reverse.
        if (!NetworkServer.active && NetworkClient.active)
        {
            // Swap sprites for color reset.
            var p1BlancStarsTemp = p1BlancStars;
            var p1ScoreStarsTemp = p1ScoreStars;
            p1BlancStars = p2BlancStars;
            p1ScoreStars = p2ScoreStars;
            p2BlancStars = p1BlancStarsTemp;
            p2ScoreStars = p1ScoreStarsTemp;

            // Swap Texts
            string tmp = blueWinsText;
            blueWinsText = redWinsText;
            redWinsText = tmp;

            tmp = blueScoresText;
            blueScoresText = redScoresText;
            redScoresText = tmp;

            // Swap colors
            Color tmpc = p1Color;
            p1Color = p2Color;
            p2Color = tmpc;

            // Swap spinners
            var tmpspinner = blueSpinner;
            blueSpinner = redSpinner;
            redSpinner = tmpspinner;
        }

        // The Animator must sit on this object; its MoveStars bool is set on GameEnded and cleared
        // on GameStarted.
        _myAnimator = GetComponent<Animator>();
        scoreText.SetActive(false);
        winText.SetActive(false);

        // Only the score stars are hidden; the blanc stars keep whatever state they have.
        ResetScores();

        // Stores the gray star groups' anchored positions so GameStarted can put them back after
        // the MoveStars animation has moved them. If either object is missing or inactive, Find
        // returns null and GetComponent throws.
        blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
        redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
    }

    private void Start()
    {
        _lman = SingletonBase<LocalizationManager>.Instance;
        _gman = SingletonBase<GameManager>.Instance;
        _sliderPanelScript = sliderPanel.GetComponent<SliderPanel>();
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    }

    /// <summary>
    /// Only RoundStarted, GameStarted and GameEnded change the UI; other event values fall through
    /// the switch with no effect.
    /// </summary>
    private void GameStateChanged(GameStateEvent gameStateEvent)
    {
        switch (gameStateEvent)
        {
            case GameStateEvent.RoundStarted:
                // Hides both spinners and cuts short any fade in progress. _fadeOutSpinner is left
                // as it is, so Update keeps lowering the hidden spinner's alpha until it reaches
                // zero.
                redSpinner.SetActive(false);
                blueSpinner.SetActive(false);
                break;
            case GameStateEvent.RoundEnded:
                // We don't hanlde these events here
                break;
            case GameStateEvent.GameStarted:
                // A new game clears the stars, stops the MoveStars animation and restores the
                // anchors stored in Awake, so the star rows start from their first layout.
                ResetScores();
                _myAnimator.SetBool("MoveStars", false);
                
                GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
                GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
                break;
            case GameStateEvent.GameEnded:
                _myAnimator.SetBool("MoveStars", true);

                // Starting slot for the prizes bar. The branches below move it to position4 or
                // position5 so the prizes bar lands after the bars shown before it.
                Vector3 menuButtonPos = _sliderPanelScript.position3;

                // Set up replay button
                {
                    // The replay bar is always initialised, but only some branches below slide it
                    // in.
                    _sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), _sceneScript.PlayReplay);
                }

                // In multiplayer, no bar is queued here beyond the replay initialisation above.
                if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer)
                {
                }
                else if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
                {
                    // Mission-complete path: the bar gets no click delegate here. It slides in at
                    // position4 next to a replay bar at position0 when recording is supported,
                    // otherwise alone at position3.
                    _sliderPanelScript.missionCompleteBar.Init(string.Empty, _lman.GetString("choose_reward"));

                    if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
                    {
                        _sliderPanelScript.RunSlideAction(
                        new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position0));

                        _sliderPanelScript.RunSlideAction(
                        new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position4));
                    }
                    else
                    {
                        _sliderPanelScript.RunSlideAction(
                        new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
                    }
                }
                else
                {
                    // Set up watch ad button
                    {
                        // The ad bar is only initialised when ads are enabled. Its click requests
                        // a rewarded ad for 50 coins under the "Endscreen" placement.
                        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
                        {
                            Slider.BtnDelegate clickAction = delegate ()
                            {
                                Debug.Log("WATCH AD!");
                                SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Endscreen", 50);
                            };

                            _sliderPanelScript.watchAdBar.Init(string.Empty, _lman.GetString("earn_coins"), clickAction);
                        }
                    }

                    // Three layouts. With recording: replay at position1 after 1.5 s and the ad
                    // bar at position3 after 1.7 s, prizes at position5. With neither ads nor
                    // recording: both bars hidden, prizes at position3. Otherwise: the ad bar
                    // alone at position2, prizes at position4.
                    if (_gman.VideoRecordingManager.videoRecorder.IsSupported())
                    {
                        _sliderPanelScript.RunSlideAction(
                            new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 1.5f, _sliderPanelScript.position1));

                        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
                            _sliderPanelScript.RunSlideAction(
                                new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 1.7f, _sliderPanelScript.position3));

                        menuButtonPos = _sliderPanelScript.position5;
                    }
                    else if (!SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && !SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
                    {
                        _sliderPanelScript.watchAdBar.gameObject.SetActive(false);
                        _sliderPanelScript.viewReplayBar.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
                            _sliderPanelScript.RunSlideAction(
                                new SliderPanel.SlideAction(_sliderPanelScript.watchAdBar, SliderPanel.Animations.slideInFromRight, 1.7f, _sliderPanelScript.position2));

                        menuButtonPos = _sliderPanelScript.position4;
                    }

                    // When the campaign key is active, the prizes bar is repurposed. Its click
                    // opens one of two external links chosen by p2AIOn, its image becomes the logo
                    // sprite shown at native size scaled to 0.15, and its button switches to a
                    // color-tint transition.
                    if (_gman.ShouldShowCampaign("SportsEndscreen"))
                    {
                        Slider.BtnDelegate directToDaSports = delegate ()
                        {
                            Debug.Log("Directing to da sports page...");
                            // Different function calls depending on opponent type
                            if (SingletonBase<MatchSettings>.Instance.p2AIOn)
                                Application.OpenURL("https://app.appsflyer.com/com.example.sportsgame?pid=DA_cross&c=kickoff_scr1P");
                            else
                                Application.OpenURL("https://app.appsflyer.com/com.example.sportsgame?pid=DA_cross&c=kickoff_scr2P");
                        };

                        _sliderPanelScript.winPrizesBar.Init(string.Empty, _lman.GetString("get_driveahead_sports"), directToDaSports);
                        prizesImage.sprite = daSportsLogo;
                        prizesImage.SetNativeSize();
                        prizesImage.rectTransform.localScale = new Vector3(0.15f, 0.15f, 1);
                        prizesSoundButton.transition = Selectable.Transition.ColorTint;

                        // Both prizes variants slide in after 1.9 s, later than the other bars, at
                        // the slot chosen above.
                        _sliderPanelScript.RunSlideAction(
                            new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 1.9f, menuButtonPos));
                    }
                    else
                    {
                        _sliderPanelScript.winPrizesBar.Init(string.Empty, _lman.GetString("win_prizes"), _sceneScript.OnClickWinPrizesSlider);

                        _sliderPanelScript.RunSlideAction(
                            new SliderPanel.SlideAction(_sliderPanelScript.winPrizesBar, SliderPanel.Animations.slideInFromLeft, 1.9f, menuButtonPos));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows the score or win text and activates the corresponding score star
    /// </summary>
    private void PlayerScored(int player, int score, bool playerWon)
    {
        // Scores are 1-based and star indices 0-based: score 1 lights star 0. A score of 0, or one
        // past the array length, still shows the text but skips the star.
        int actualScore = score - 1; // KickBall Stars start from index 0
        Text text = scoreText.GetComponent<Text>();
        Text winText = this.winText.GetComponent<Text>();

        // Player 1 shows win text or score text, never both; winText is not hidden by the timer
        // below, so it stays up.
        if (player == 1)
        {
            if (playerWon)
            {
                winText.text = _lman.GetString(blueWinsText);
                winText.color = p1Color;
                this.winText.SetActive(true);
            }
            else
            {
                text.text = _lman.GetString(blueScoresText);
                text.color = p1Color;
                scoreText.SetActive(true);
            }

            // Activate corresponding score star for player 1 - blue
            if (actualScore >= 0 && actualScore < p1ScoreStars.Length)
            {
                int index;
                // Host and offline fill player 1's stars from index 0 upward; a pure client
                // mirrors them. With 5 blanc stars, score 2 gives actualScore 1 and index 5 - 1 -
                // 1 = 3.
                if (NetworkServer.active || !NetworkClient.active)                                    
                    index = actualScore;                                
                else                                                                                  
                    index = (p1BlancStars.Length - 1) - actualScore;                                 

                p1ScoreStars[index].SetActive(true);
                p1ScoreStars[index].GetComponent<Animator>().SetTrigger("Run");
            }
        }
        else if (player == 2)
        {
            var gmanTime = SingletonBase<GameManager>.Instance;
            // A failed mission overrides the normal text: "whoops" is shown in the score text even
            // when playerWon is true.
            if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.HasFailed())
            {
                text.text = _lman.GetString("whoops");
                text.color = p2Color;
                scoreText.SetActive(true);
            }
            else if (playerWon)
            {
                winText.text = _lman.GetString(redWinsText);
                winText.color = p2Color;
                this.winText.SetActive(true);
            }
            else
            {
                text.text = _lman.GetString(redScoresText);
                text.color = p2Color;
                scoreText.SetActive(true);

            }

            // Activate corresponding score star for player 2 - red
            if (actualScore >= 0 && actualScore < p2ScoreStars.Length)
            {
                int index;
                // The reverse of player 1: host and offline fill player 2's stars from the last
                // index down, while a pure client fills them from 0 upward.
                if (NetworkServer.active || !NetworkClient.active)                                
                    index = p2BlancStars.Length - 1 - actualScore;                               
                else                                                                             
                    index = actualScore;                                                            

                p2ScoreStars[index].SetActive(true);
                p2ScoreStars[index].GetComponent<Animator>().SetTrigger("Run");
            }
        }

        // Only scoreText is hidden after 2 s. Each goal schedules its own call, and each call
        // simply deactivates it again.
        Invoke("HideScoreText", 2f);

        // Only a non-winning goal shows a spinner. Outside Multiplayer and Football modes, it also
        // slides the replay bar in at position1 after 0.5 s.
        if (!playerWon)
        {
            if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer && SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Football)
            {
                _sliderPanelScript.viewReplayBar.Init(string.Empty, _lman.GetString("watch_replay"), _sceneScript.PlayReplay);
                _sliderPanelScript.RunSlideAction(
                    new SliderPanel.SlideAction(_sliderPanelScript.viewReplayBar, SliderPanel.Animations.slideInFromLeft, 0.5f, _sliderPanelScript.position1));
            }

            if (player == 1)
            {
                // Recomputes the same star index as the block above, so the spinner sits on the
                // star just lit.
                int index;
                if (NetworkServer.active || !NetworkClient.active)
                    index = actualScore;
                else
                    index = (p1BlancStars.Length - 1) - actualScore;

                ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[index].transform.position);
            }
            else if (player == 2)
            {
                int index;
                if (NetworkServer.active || !NetworkClient.active)
                    index = p2BlancStars.Length - 1 - actualScore;
                else
                    index = actualScore;

                ShowSpinnerAtPosition(redSpinner, p2ScoreStars[index].transform.position);
            }
        }
    }

    /// <summary>
    /// Shows the spinner at given position and shows the fade out alpha effect where Update() is called
    /// </summary>
    private void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
    {
        // Alpha is reset to 1 so the fade restarts. A second call replaces _activeSpinner, leaving
        // the earlier spinner visible at whatever alpha it had reached.
        spinner.transform.position = position;
        spinner.SetActive(true);

        _activeSpinner = spinner;
        var image = _activeSpinner.GetComponent<Image>();
        image.color = new Color(1, 1, 1, 1f);

        _fadeOutSpinner = true;
    }

    private void HideScoreText()
    {
        scoreText.SetActive(false);
    }

    /// <summary>
    /// The fade is per frame, not per second: 0.005 alpha per frame takes 200 frames from 1 to 0,
    /// about 3.3 s at 60 fps.
    /// </summary>
    private void Update()
    {
        if (_fadeOutSpinner)
        {
            Image image = _activeSpinner.GetComponent<Image>();
            if (image != null)
            {
                image.color = new Color(1, 1, 1, image.color.a - 0.005f);
                if (image.color.a <= 0)
                {
                    _activeSpinner.SetActive(false);
                    _fadeOutSpinner = false;
                }
            }
        }

    }

    /// <summary>
    /// Called from Awake and on GameStarted; it only deactivates the objects and leaves their
    /// animators untouched.
    /// </summary>
    private void ResetScores()
    {
        foreach (GameObject star in p1ScoreStars)
        {
            star.SetActive(false);
        }

        foreach (GameObject star in p2ScoreStars)
        {
            star.SetActive(false);
        }
    }
}
