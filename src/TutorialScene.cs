/*
 * Runs the scripted first match from start to finish: three computer opponents, a loot box that
 * grants the first car, a coin chest, and then the preloaded menu scene. Start configures the
 * match and starts loading the menu in the background. Clicking the loot box runs the opening
 * animation. The prize popup's button starts StartSequence, which spawns both cars. From there
 * HandleHits drives the rounds through DelayedRestart and DelayedPlayerSpawn until _stages reaches
 * zero, and the prize chest then hands control to GoToMenu. Each milestone goes through
 * SendTutorialStepToAnalytics, and the menu scene is only switched on at the very end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialScene : BaseScene
{
    /// <summary>
    /// Both car references are replaced whenever LoadCar spawns a new car; RemoveCar does not null
    /// them, so the null checks in DelayedRestart only cover cars that were never loaded.
    /// </summary>
    private CarBehavior _opponent;
    private CarBehavior _player;
    [SerializeField]
    private GameObject _tutorialView;
    [SerializeField]
    private Arena _arena;
    [SerializeField]
    private GameObject _lootboxView;
    [SerializeField]
    private ParticleSystem _helmetStarEffect;
    [SerializeField]
    private GameObject _controls;
    [SerializeField]
    private GameObject _spotLightLeft;
    [SerializeField]
    private GameObject _spotLightRight;
    [SerializeField]
    private GameObject _darkLayer;
    [SerializeField]
    private ClassicModeUI _classicModeUI;
    [SerializeField]
    private GameObject _prizeView;
    /// <summary>
    /// Opponent car ids, picked with index 3 - _stages; with _stages starting at 3 this reads
    /// entries 0, 1 and 2 in turn, so the array needs at least three entries.
    /// </summary>
    [SerializeField]
    private int[] _p2Cars = { 2, 3, 4 };
    /// <summary>
    /// Counts the opponents still to beat. It picks the analytics step name and the score shown,
    /// and it is decremented once per opponent defeat in DelayedRestart.
    /// </summary>
    [SerializeField]
    private int _stages = 3;
    [SerializeField]
    private GameObject _coinView;
    [SerializeField]
    private GameObject _prizeMachinePopupPrefab;
    [SerializeField]
    private Animator _stadionAnimator;
    [SerializeField]
    private Animator _introSequence;
    [Header("Particles")]
    [SerializeField]
    private ParticleSystem[] highlightEffects;
    [SerializeField]
    private ParticleSystem[] buildUpEffects;
    [SerializeField]
    private ParticleSystem[] explosionEffects;
    [SerializeField]
    private GameObject boxSprite;
    [SerializeField]
    private GameObject tapToOpenText;

    [Header("Prize")]
    [SerializeField]
    private GameObject rewardChestClosed;
    [SerializeField]
    private GameObject rewardChestOpen;
    [SerializeField]
    private GameObject rewardChestOpenUp;
    [SerializeField]
    private CoinCounterAnimation coinAnimation;
    [SerializeField]
    private ParticleSystem chestClickPulse;
    [SerializeField]
    private ParticleSystem chestClickSparkles;
    [SerializeField]
    private GameObject rewardButton;

    [Header("Audience")]
    [SerializeField]
    private ParticleSystem[] cameraFlashes;

    [Header("Victory")]
    [SerializeField]
    private Animator VictoryAnimation;

    [Header("Arrows")]
    [SerializeField]
    private GameObject ArrowPlayer;
    [SerializeField]
    private GameObject ArrowEnemy;
    [SerializeField]
    private GameObject rightButtonHighlight;

    /// <summary>
    /// Set on the first loot box click so later clicks neither grant the car again nor restart the
    /// opening animation.
    /// </summary>
    private bool isOpened = false;
    /// <summary>
    /// Handle for the menu scene loaded in Start; the scene is only shown once GoToMenu sets
    /// allowSceneActivation.
    /// </summary>
    private AsyncOperation menuLoader;

    /// <summary>
    /// Guards OnClickReceivePrize so the 700 coins and the preference writes happen once.
    /// </summary>
    private bool PrizeReceived;
    protected override void Start ()
    {
        // Match settings are written before Initialize so the base setup runs in this level, mode
        // and AI configuration.
        SingletonBase<MatchSettings>.Instance.level = 2;
        SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Koth;
        SingletonBase<MatchSettings>.Instance.p2AIOn = true;
        // Hands the serialized star effect to the base class field before Initialize runs.
        helmetHitEffect = _helmetStarEffect;

        Initialize();

        //match starts in lobby state.
        RestartRound();

        // Lifts the camera to y = 300 so the match starts off the arena; SlideDown's panDown
        // trigger brings the view down when play begins.
        Vector3 tutorialPos = Camera.main.transform.position;
        tutorialPos.y = 300;
        Camera.main.transform.position = tutorialPos;

        _controls.SetActive(false);
        _spotLightLeft.gameObject.SetActive(false);
        _spotLightRight.gameObject.SetActive(false);
        _classicModeUI.gameObject.SetActive(false);

        // The menu loads during the whole tutorial; with allowSceneActivation false, Unity holds
        // the loaded scene back until the flag is set to true.
        menuLoader = SceneManager.LoadSceneAsync("menu");
        menuLoader.allowSceneActivation = false;

        SendTutorialStepToAnalytics("TutorialLoaded");
    }

    /// <summary>
    /// Resets match state for a round: car indexes, round event, slow motion, difficulty 1, muted
    /// ambient volume, the tutorial arena as Level, and default camera and sudden-death settings.
    /// </summary>
    protected override void RestartRound()
    {
        Debug.Log("Restart Round");

        SingletonBase<MatchSettings>.Instance.ResetCarIndexes();

        OnGameStateChanged(GameStateEvent.RoundStarted);
        StopSlowMotion();

        _currentGameDifficulty = 1;
        SingletonBase<AudioManager>.Instance.SetEffectFloat("ambientVol", 0);
        Level = _arena;
        SetCameraDefaultSettings();
        SetDefaultSuddenDeathSettings();

        _tutorialView.SetActive(false);
    }

    /// <summary>
    /// Called by the base match loop. When _helmet2Hit is set the opponent is removed and the next
    /// stage is scheduled; when _helmet1Hit is set the player's car is removed and respawned after
    /// a delay, so the player cannot lose the tutorial.
    /// </summary>
    protected override void HandleHits()
    {
        if (_helmet2Hit)
        {
            string stepName = string.Empty;
            // Reads _stages before DelayedRestart decrements it: 3 gives the first defeat, 2 the
            // second, 1 the third.
            if (_stages == 3)
            {
                stepName = "FirstOpponentDefeated";
            }
            else if (_stages == 2)
            {
                stepName = "SecondOpponentDefeated";
            }
            else if (_stages == 1)
            {
                stepName = "ThirdOpponentDefeated";
            }
            SendTutorialStepToAnalytics(stepName);

            _classicModeUI.gameObject.SetActive(true);
            // Shown score is 4 - _stages taken before the decrement, so the three defeats show 1,
            // 2 and 3.
            _classicModeUI.PlayerScoredTutorial(4 - _stages);
            _introSequence.gameObject.SetActive(false);
            // The coroutine runs up to its first yield at once, so _stages is already decremented
            // when this call returns.
            StartCoroutine(DelayedRestart());
            RemoveCar(_opponent.gameObject, 0f);
            PlayTutorialCheer(false);
        }
        if (_helmet1Hit)
        {
            RemoveCar(_player.gameObject, 0f);
            StartCoroutine(DelayedPlayerSpawn());
            PlayTutorialCheer(false);
            AnalyticsController.GenericAnalyticsEvent(EventName: "PlayerDiedInTutorial");
        }
    }

    public void OnClickOpenLootbox()
    {
        //don't open when already about to get opened;
        if (isOpened) { return; }
        isOpened = true;
        // The car is added to the collection at click time, before any animation plays.
        SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, 19, false, false, true, "Tutorial", string.Empty); //player phoenix car (special id)
        SendTutorialStepToAnalytics("FirstCarLootboxClicked");
        StartCoroutine(BoxOpeningSequence());
    }
    /// <summary>
    /// Timed reveal of the loot box: 2.5 s build-up, explosion, 0.2 s later the box and glow
    /// effects are hidden, 0.4 s later the prize popup opens, and a cheer follows 1 s after that.
    /// </summary>
    IEnumerator BoxOpeningSequence() {
        tapToOpenText.SetActive(false);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Legendary loot prepares to open");
        foreach (ParticleSystem effect in highlightEffects) {
            effect.Stop();
        }
        foreach (ParticleSystem effect in buildUpEffects) {
            effect.Play();
        }
        yield return new WaitForSeconds(2.5f);
        foreach (ParticleSystem effect in explosionEffects) {
            effect.Play();
        }
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Rare Lootbox Blast");
        yield return new WaitForSeconds(0.2f);
        boxSprite.SetActive(false);
        foreach (ParticleSystem effect in buildUpEffects)
        {
            effect.gameObject.SetActive(false);
        }
        foreach (ParticleSystem effect in highlightEffects)
        {
            effect.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.4f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("New Item");
        OpenPrizePopup();
        yield return new WaitForSeconds(1f);
        PlayTutorialCheer(true);
    }

    /// <summary>
    /// Builds the car popup next to the match UI and wires its dismiss button to start the first
    /// match.
    /// </summary>
    private void OpenPrizePopup() {
        CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(19);
        GameObject prizeMachinePopup = Instantiate(_prizeMachinePopupPrefab, _classicModeUI.transform.parent);
        prizeMachinePopup.SetActive(true);
        prizeMachinePopup.GetComponent<CoroutineController>().RunAnimations("appear", bypassQueue: false);
        prizeMachinePopup.GetComponent<BoughtItemDialog>().SetUp("first_car", carContentInfo, carContentInfo.Thumb, 0, true);
        // Iterating a Transform visits direct children only, so the button must sit directly under
        // the popup root with exactly this name, or the match never starts.
        foreach (Transform child in prizeMachinePopup.transform) {
            if (child.name == "InvisibleButton") {
                // StartSequence spawns the first pair of cars, and the analytics step is sent
                // together with it.
                child.gameObject.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(StartSequence());
                    SendTutorialStepToAnalytics("FirstCarPopupDismissed");
                });
            }
        }
    }

    protected override void Update ()
    {
        base.Update();
    }
    /// <summary>
    /// Sets the animator triggers and calls the callback right away, before the pan has played;
    /// callers needing the end of the pan must wait on their own.
    /// </summary>
    void SlideDown(Action doneCallback) {
        Camera.main.GetComponent<Animator>().SetTrigger("panDown");
        _stadionAnimator.SetTrigger("panDown");
        doneCallback();
    }
    /// <summary>
    /// Same immediate-callback pattern as SlideDown; it also starts the crowd loop and hides the
    /// match UI for the prize screen.
    /// </summary>
    void SlideUp(Action doneCallback) {
        PlayAudienceBasicLoop();
        Camera.main.GetComponent<Animator>().SetTrigger("panUp");
        _stadionAnimator.SetTrigger("panUp");
        _classicModeUI.gameObject.SetActive(false);
        doneCallback();
    }
    public void OnClickReceivePrize() {
        if (!PrizeReceived) {
            PrizeReceived = true;
            rewardButton.SetActive(false);
            StartCoroutine(GoToMenu());
            SendTutorialStepToAnalytics("FirstPrizeReceived");
        }
    }
    /// <summary>
    /// Grants the starting coins, stores the tutorial progress and plays the chest opening. After a
    /// 0.1 s pulse the closed chest is swapped for the open one and 700 coins are animated. Four
    /// real seconds later the preloaded menu is activated.
    /// </summary>
    IEnumerator GoToMenu() {
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(700, Utils.CoinSinkOrSource.InitialCoins);
        PlayerPrefs.SetInt("tutorialCompleted", 0);
        PlayerPrefs.SetInt("tutorialStep", 3);
        // Saves the preferences to disk before the scene switch.
        PlayerPrefs.Save();
        chestClickPulse.Play();
        chestClickSparkles.Play();
        yield return new WaitForSeconds(0.1f);
        rewardChestClosed.SetActive(false);
        rewardChestOpen.SetActive(true);
        rewardChestOpenUp.SetActive(true);
        coinAnimation.PlayCoins(700, true);
        // Real-time wait, so a changed Time.timeScale cannot stretch or stall the move to the
        // menu.
        yield return new WaitForSecondsRealtime(4f);
        menuLoader.allowSceneActivation = true;
    }
    /// <summary>
    /// Fires every camera flash and plays one random crowd clip: only goal cheers when
    /// onlyHappyCheers is true, otherwise sad and miss sounds are in the mix as well.
    /// </summary>
    private void PlayTutorialCheer(bool onlyHappyCheers = false) {
        foreach (ParticleSystem flash in cameraFlashes) {
            flash.Play();
        }
        if (onlyHappyCheers) {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Goal_01", "Crowd_Goal_02" });
        } else {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "CrowdSad", "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01" });
        }
    }
    /// <summary>
    /// Uses the AudioSource on this GameObject, which must exist, and loops the basic crowd clip at
    /// 0.8 volume.
    /// </summary>
    private void PlayAudienceBasicLoop() {
        var source = this.GetComponent<AudioSource>();
        source.clip = SingletonBase<AudioManager>.Instance.GetAudioClip("Crowd_BasicLoop");
        source.volume = 0.8F;
        source.loop = true;
        source.playOnAwake = false;
        // Takes the first mixer group matching "CarEngine"; indexing [0] throws if the mixer has
        // no such group.
        source.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        source.Play();
    }
    /// <summary>
    /// Every step goes out as one "TutorialStepCompleted" event with a single "stepName" pair.
    /// </summary>
    private void SendTutorialStepToAnalytics(string stepName) {
        List<KeyValuePair<string, object>> steps = new List<KeyValuePair<string, object>>() {
                                new KeyValuePair<string, object>("stepName", stepName)
                            };
        AnalyticsController.GenericAnalyticsEvent("TutorialStepCompleted", steps);
    }

    IEnumerator DelayedPlayerSpawn() {
        yield return new WaitForSecondsRealtime(2f);
        List<Vector3> positions = Level.GetFreeSpawnPositions();
        // The integer Random.Range excludes its upper bound, so any of the free positions can be
        // chosen; an empty list would throw here.
        _player = LoadCar(19, 1, 1, false, positions[UnityEngine.Random.Range(0, positions.Count)]); //player phoenix car (special id)
    }
    /// <summary>
    /// After the last opponent it plays the victory, clears both cars, pans up and 1.6 s later
    /// shows the prize and coin views. Otherwise it waits 2 s and spawns the next opponent; for
    /// example, after the first defeat _stages is 2, so index 1 picks car 3, at spawn index 2 or 3
    /// from Random.Range(2, 4).
    /// </summary>
    IEnumerator DelayedRestart()
    {
        _stages--;
        if (_stages <= 0)
        {
            VictoryAnimation.SetTrigger("runSequence");
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Crowd_Victory");
            yield return new WaitForSecondsRealtime(3.5f);
            if (_player != null)
            {
                RemoveCar(_player.gameObject, 0f);
            }
            if (_opponent != null)
            {
                RemoveCar(_opponent.gameObject, 0f);
            }
            _controls.SetActive(false);
            SlideUp(() => { });
            yield return new WaitForSecondsRealtime(1.6f);
            _prizeView.SetActive(true);
            _coinView.SetActive(true);
        }
        else
        {
            yield return new WaitForSecondsRealtime(2f);
            _opponent = LoadCar(_p2Cars[3 - _stages], 165, 2, true, GetSpawnPositionByIndex(UnityEngine.Random.Range(2, 4)));
        }
    }

    /// <summary>
    /// First match setup: pans down, places both cars at the fixed spawn points and plays the
    /// intro. Two explosion cues follow at 0.27 s and 1.88 s later. After a further 2 s the
    /// controls appear, and the opponent only gets its AI once the player steers.
    /// </summary>
    IEnumerator StartSequence()
    {
        float direction;
        SlideDown(() => { });

        _player = LoadCar(19, 1, 1, false, Level.SpawnPositionP1); //player phoenix car (special id)
        _opponent = LoadCar(_p2Cars[3 - _stages], 165, 2, true, Level.SpawnPositionP2);
        // With no controller the opponent stays idle during the intro and until the player's first
        // input.
        _opponent.setController(null);

        yield return new WaitForSeconds(1f);
        _introSequence.SetTrigger("runSequence");
        yield return new WaitForSeconds(0.27f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion");
        PlayTutorialCheer(true);
        yield return new WaitForSeconds(1.88f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion");
        PlayTutorialCheer(false);
        yield return new WaitForSeconds(2f);
        _controls.SetActive(true);

        rightButtonHighlight.SetActive(true);
        bool tapped = false;
        // Polls the player's input once per frame; values within ±0.1 count as no input, so a
        // slight touch does not end the wait.
        while (!tapped)
        {
            direction = _player.Input;
            if (direction > 0.1f || direction < -0.1f)
            {
                tapped = true;
            }
            yield return null;
        }

        rightButtonHighlight.SetActive(false);
        // Activates the opponent; respawned opponents in DelayedRestart are loaded with true as
        // the AI argument and are not held back like this one.
        _opponent.setController(new TutorialAIController());
    }

    /// <summary>
    /// Moves the closed chest +7.33, −7.33, −7.33, +7.33 on x over four frames, so it ends each
    /// cycle where it started; the loop never ends and only stops with the coroutine.
    /// </summary>
    IEnumerator ShakeBox()
    {
        float shakeslength = 7.33f;
        while (true)
        {
            rewardChestClosed.transform.position += new Vector3(shakeslength, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(-shakeslength, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(-shakeslength, 0, 0);
            yield return null;
            rewardChestClosed.transform.position += new Vector3(shakeslength, 0, 0);
            yield return null;
        }
    }
}
