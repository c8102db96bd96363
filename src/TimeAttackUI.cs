/*
 * Drives the time-attack race HUD and its round-end screen. During a round, callers push score,
 * fuel and phase values in, and the HUD animates the counter, slides the fuel bar and toggles
 * streak and low-fuel effects. When BaseScene reports RoundEnded, GameOverActions adds the run to
 * the stored total, grants every reward tier newly crossed and saves. It then starts
 * GameOverAnimations, which ends in FinishAnimations, the single place that settles the final
 * screen and queues reward popups. Retries spend event currency or hot tickets according to the
 * static TimeAttackMenu.TimeAttackType. When the balance is short, they open a purchase offer
 * whose IAP analytics handler unsubscribes itself after the first purchase event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;
using System.Linq;

public class TimeAttackUI : MonoBehaviour
{
    [Header("Fuel")]
    [SerializeField] private float fuelBarLength = 465;

    [Header("Score")]
    [SerializeField] private Text scoreCounter;
    [SerializeField] private GameObject counterGameObject;
    [SerializeField] private AnimationCurve scoreCurve;
    [SerializeField] private float animationTime;

    [Header("Streak effects")]
    [SerializeField] private GameObject streakFlames;
    [SerializeField] private GameObject atmosphereEffect;
    [SerializeField] private GameObject streakBorderParticlesPrefab;
    [SerializeField] private RectTransform fuelBarTransform;
    [SerializeField] private ParticleSystem lowFuelWarningEffect;
    [SerializeField] private GameObject fuelBarGameObject;

    [Header("Gameover panel")]
    [SerializeField] private GameObject gameOverContainer;
    [SerializeField] private GameObject gameOverFirstScreen;
    [SerializeField] private GameObject gameOverFinalScreen;
    [SerializeField] private Text bigYourScoreCounter;
    [SerializeField] private Text smallYourScoreCounter;
    [SerializeField] private Text smallHighScoreCounter;
    [SerializeField] private Text totalScoreCounter;
    [SerializeField] private Text nextRewardCounter;
    [SerializeField] private GameObject nextRewardContainer;
    [SerializeField] private GameObject replayButton;
    [SerializeField] private ProgressBarBehaviour ProgressBarBehaviour;
    [SerializeField] private Animator gameOverScreenAnimator;
    [SerializeField] private Text playButtonTicketCounter;
    [SerializeField] private GameObject invisibleAnimationSkipButton;
    [SerializeField] private GameObject keepPlayingBubble;
    [SerializeField] private Text ticketCountText;
    [SerializeField] private Text hotTicketCountText;
    [SerializeField] private DelayElement backButton;
    [SerializeField] private Animator highScoreTextAnimator;

    [Header("Gameover score animation")]
    [SerializeField] private AnimationCurve endScoreCurve;
    [SerializeField] private AnimationCurve endMarkerCurve;
    [SerializeField] private float endScoreAnimationSpeed;

    [Header("Gameover reward popupimages")]
    [SerializeField] private Sprite RewardCoinsSprite;
    [SerializeField] private Sprite RewardBoltsSprite;
    [SerializeField] private Sprite RewardTicketsSprite;
    [SerializeField] private Sprite RewardHotBoltsSprite;
    [SerializeField] private Sprite RewardHotTicketsSprite;

    [Header("Ticket offer")]
    [SerializeField] private GameObject ticketPopup;
    [SerializeField] private Text ticketAmountText;
    [SerializeField] private Text prizeText;

    [Header("Hot Ticket offer")] 
    [SerializeField] private GameObject hotTicketPopup;
    [SerializeField] private Text hotTicketAmountText;
    [SerializeField] private Text hotTicketPrizeText;

    /// <summary>
    /// Event kind read from the static TimeAttackMenu.TimeAttackType on each enable, and used as
    /// the key for every stored score, record and reward step.
    /// </summary>
    private Utils.TimeAttackEvent type;
    private GameObject streakParticleEffect;
    /// <summary>
    /// The latest score pushed by updateScore. GameOverActions treats it as the final run score.
    /// </summary>
    private float currentScore = 0;
    /// <summary>
    /// The previous target of the score animation, so the next animation starts from it.
    /// </summary>
    private float oldScore = 0;
    private Coroutine smoothScoreCoroutine;
    private bool newHighScoreWasAchieved;
    /// <summary>
    /// Last phase reported through UpdatePhase. It is stored with the player data at round end.
    /// </summary>
    private int currentPhase = 0;
    private List<GameObject> goalMarkers = new List<GameObject>();
    private float progressBarMaxValue;
    /// <summary>
    /// Running event total across runs. It is loaded from stored info in OnEnable, and
    /// GameOverActions adds each run to it.
    /// </summary>
    private float totalScore;
    private bool progressBarFilled;
    /// <summary>
    /// Rewards granted at the last round end, in ascending requiredScore order. FinishAnimations
    /// turns them into popups, and resetScore empties the list.
    /// </summary>
    private List<TimeAttackReward> rewardsClaimedThisRun = new List<TimeAttackReward>();
    private Coroutine gameOverAnimationsCoroutine;
    /// <summary>
    /// Set only by DisableFuelBar in debug builds. It stops OnEnable and RestartMatch from showing
    /// the fuel bar again.
    /// </summary>
    private bool _fuelBarDisabled;

    void OnEnable()
    {
        // Every subscription here is paired with the unsubscription in OnDisable, so a disabled
        // HUD never reacts to round ends.
        BaseScene.GameStateChanged += GameStateChanged;

        replayButton.SetActive(false);
        gameOverContainer.SetActive(false);
        if (!_fuelBarDisabled)
            {
                fuelBarGameObject.SetActive(true);
            }
        counterGameObject.SetActive(true);
        keepPlayingBubble.SetActive(false);

        // A fresh particle object is created on every enable and placed at the origin. It starts
        // stopped so the streak border only plays when SetStreakEffects(true) is called.
        streakParticleEffect = Instantiate(streakBorderParticlesPrefab, Vector3.zero, Quaternion.identity);
        setStreakParticleEffect(false);

        type = TimeAttackMenu.TimeAttackType;
        
        // Seeds the running total with the stored event score, so rewards and the total counter
        // continue from earlier runs.
        totalScore = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(type).score;
        string productID = "sku_event_currency_pack";
        // The play cost comes from remote settings and is shown on the retry button, which charges
        // the same value in OnClickRetry.
        playButtonTicketCounter.text = SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(type).TimeAttackPlayCost + "";
        prizeText.text = SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(productID);
        ticketAmountText.text = SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(productID).EventCurrencyAmount+"";
        productID = "sku_medium_hot_tickets_sale_pack";
        hotTicketPrizeText.text = SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(productID);
        hotTicketAmountText.text = SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(productID).HotTicketAmount+"";
        UpdateNextRewardText((int) totalScore);
    }

    /// <summary>
    /// Finds the smallest requiredScore strictly above total. With tiers 100, 250 and 500 and a
    /// total of 260, it shows 500. When every tier is already passed, it hides the container
    /// instead.
    /// </summary>
    private void UpdateNextRewardText(int total)
    {
        int nextReward = int.MaxValue;
        foreach (var reward in SingletonBase<MissionManager>.Instance.Mission.timeAttackReward)
        {
            if (reward.requiredScore > total && reward.requiredScore< nextReward)
            {
                nextReward = reward.requiredScore;
            }
        }
        if (nextReward != int.MaxValue)
        {
            nextRewardCounter.text = nextReward + "";
        }
        else
        {
            nextRewardContainer.SetActive(false);
        }
    }

    void OnDisable()
    {
        BaseScene.GameStateChanged -= GameStateChanged;
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        if (streakParticleEffect != null)
        {
            Destroy(streakParticleEffect);
        }
    }

    /// <summary>
    /// Stops any running counter animation first, so a late frame cannot write an old value over
    /// the zeros.
    /// </summary>
    public void resetScore()
    {
        if (smoothScoreCoroutine != null)
        {
            StopCoroutine(smoothScoreCoroutine);
        }
        scoreCounter.text = "0";
        oldScore = 0;
        currentScore = 0;
        bigYourScoreCounter.text = "0";
        smallYourScoreCounter.text = "0";
        rewardsClaimedThisRun.Clear();
    }

    public void UpdatePhase(int value)
    {
        currentPhase = value;
    }

    /// <summary>
    /// Restarts the counter animation from the previous target to the new value. oldScore then
    /// becomes the start point for the next call.
    /// </summary>
    public void updateScore(int value = 0)
    {
        currentScore = value;

        if (smoothScoreCoroutine != null)
        {
            StopCoroutine(smoothScoreCoroutine);
        }
        smoothScoreCoroutine = StartCoroutine(smoothScoreUpdate(oldScore, currentScore));
        oldScore = currentScore;
    }


    /// <summary>
    /// t moves from 0 to 1 over animationTime seconds of scaled time. scoreCurve shapes the fill.
    /// The last write after the loop sets the exact target, because t usually passes 1 by a
    /// fraction.
    /// </summary>
    IEnumerator smoothScoreUpdate(float start, float target)
    {
        float t = 0;
        float diff = target - start;
        while (t < 1)
        {
            t += Time.deltaTime / animationTime;
            // The "0" pattern prints whole numbers with no separators or decimals.
            scoreCounter.text = (start + diff * scoreCurve.Evaluate(t)).ToString("0");
            yield return null;
        }
        scoreCounter.text = target.ToString("0");
    }

    /// <summary>
    /// Maps the remaining fuel to a slide offset. For value 30, maxValue 60 and length 465, X is
    /// 232.5 and the bar moves to -232.5, so half the bar is hidden.
    /// </summary>
    public void updateTime(float value, float maxValue)
    {
        float X = (value / maxValue) * fuelBarLength;
        float Xtransformation = -fuelBarLength + X;

        fuelBarTransform.anchoredPosition = new Vector2(Xtransformation, 0);
    }

    public void SetStreakEffects(bool value)
    {
        streakFlames.SetActive(value);
        atmosphereEffect.SetActive(value);
        setStreakParticleEffect(value);
    }

    /// <summary>
    /// Plays or stops every direct child of the instantiated prefab. This assumes each child
    /// carries a ParticleSystem.
    /// </summary>
    private void setStreakParticleEffect(bool value)
    {
        foreach (Transform particleEffect in streakParticleEffect.transform)
        {
            if (value)
            {
                particleEffect.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                particleEffect.GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    public void setLowfuel(bool value)
    {
        if (value)
        {
            lowFuelWarningEffect.Play();
        }
        else
        {
            lowFuelWarningEffect.Stop();
        }
    }

    /// <summary>
    /// Only RoundEnded triggers work here. The other states are listed and ignored.
    /// </summary>
    void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
			case GameStateEvent.RoundStarted:
				break;
			case GameStateEvent.RoundEnded:
				GameOverActions();
				break;
			case GameStateEvent.GameStarted:
				break;
			case GameStateEvent.GameEnded:
				break;
		}
	}

    /// <summary>
    /// The whole round-end flow: bank the score, check the record, grant the crossed tiers, save,
    /// then animate.
    /// </summary>
    void GameOverActions()
    {
        // The accumulated total decides which tiers are crossed, so rewards can unlock over
        // several shorter runs.
        totalScore += currentScore;
        SingletonBase<PlayerDataManager>.Instance.AddTimeAttackScore((int)currentScore, type);
        // The high-score check runs before UpdateTimeAttackRecord. This way the run is compared
        // with the earlier best rather than with itself.
        newHighScoreWasAchieved = SingletonBase<PlayerDataManager>.Instance.IsBetterThanRecord((int)currentScore, type);
        SingletonBase<PlayerDataManager>.Instance.UpdateTimeAttackRecord((int)currentScore, type);
        SingletonBase<PlayerDataManager>.Instance.SetCurrentTimeAttackPhase(currentPhase, type);
        var rewardsClaimed = new  List<TimeAttackReward>();

        foreach (var reward in SingletonBase<MissionManager>.Instance.Mission.timeAttackReward)
        {
            // The 0.1 tolerance protects the float comparison. Steps already claimed in stored
            // data are skipped, so each tier pays out only once per event type.
            if(reward.requiredScore <= totalScore+0.1f 
               && !SingletonBase<PlayerDataManager>.Instance.TimeAttackRewardStepReachedBefore(reward.requiredScore, type))
            {
                GiveReward(reward.rewardType, reward.value);
                // Marking the step right after granting keeps a later round end from granting it
                // again, even if the UI never finishes.
                SingletonBase<PlayerDataManager>.Instance.ClaimTimeAttackRewardStep(reward.requiredScore, type);
                rewardsClaimed.Add(reward);
            }
        }
        
        // Sorting by requiredScore makes the popups appear from the lowest tier to the highest.
        rewardsClaimedThisRun = rewardsClaimed.OrderBy(o => o.requiredScore).ToList();

        // Saves before any animation starts, so the grants and the record persist even if the
        // screen is skipped or closed.
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        // The second argument is the total before this run. With 900 banked and a 300 run, the bar
        // animates from 900 up to 1200.
        gameOverAnimationsCoroutine = StartCoroutine(GameOverAnimations(currentScore, totalScore - currentScore));
        // The replay button only appears when the recorder reports support, matching the guard in
        // PlayLastRecording.
        if (SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder.IsSupported())
        {
            replayButton.SetActive(true);
        }
    }

    /// <summary>
    /// The parameter type hides the field of the same name. For Arena, Car and Helmet, value is the
    /// item id added to the collection. Any other reward type grants nothing.
    /// </summary>
    void GiveReward(Utils.TimeAttackRewardType type, int value)
    {
        switch (type)
        {
            case Utils.TimeAttackRewardType.Coins:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(value, Utils.CoinSinkOrSource.TimeAttackReward);
                break;
            case Utils.TimeAttackRewardType.Tickets:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(value, Utils.EventCurrencySinkOrSource.TimeAttack);
                break;
            case Utils.TimeAttackRewardType.Bolts:
                SingletonBase<PlayerDataManager>.Instance.AddBolts(value, "TimeAttackReward");
                break;
            case Utils.TimeAttackRewardType.HotTickets:
                SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(value, Utils.EventCurrencySinkOrSource.TimeAttack);
                break;
            case Utils.TimeAttackRewardType.HotBolts:
                SingletonBase<PlayerDataManager>.Instance.AddHotBolts(value, "TimeAttackReward");
                break;
            case Utils.TimeAttackRewardType.Arena:
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, value ,true, true, false, "TimeAttackReward");
                break;
            case Utils.TimeAttackRewardType.Car:
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, value, true, true, false, "TimeAttackReward");
                break;
            case Utils.TimeAttackRewardType.Helmet:
                SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, value, true, true, false, "TimeAttackReward");
                break;
        }
    }

    /// <summary>
    /// Public end state of the game-over sequence. It is reached when GameOverAnimations completes,
    /// or called early to skip it, in which case the running coroutine is stopped first. All
    /// counters, the bar and the texts jump to their final values.
    /// </summary>
    public void FinishAnimations()
    {
        if (gameOverAnimationsCoroutine != null) StopCoroutine(gameOverAnimationsCoroutine);
        
        gameOverScreenAnimator.StopPlayback();
        highScoreTextAnimator.gameObject.SetActive(false);
        gameOverFirstScreen.SetActive(false);
        gameOverFinalScreen.SetActive(true);
        ProgressBarBehaviour.SetParticleEffects(false);
        invisibleAnimationSkipButton.SetActive(false);
        // Cleared here as well, so a skipped sequence does not leave the high-score flag set for
        // the next round.
        newHighScoreWasAchieved = false;
        
        backButton.StartCounter();

        ProgressBarBehaviour.SetProgressBarLocation(totalScore);
        totalScoreCounter.text = totalScore.ToString("0");
        UpdateNextRewardText((int) totalScore);
        bigYourScoreCounter.text = smallYourScoreCounter.text = ((int)currentScore) + "";
        smallHighScoreCounter.text = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(type).bestScore + "";

        // Popups and the crafting guide appear only when this round crossed at least one tier. The
        // guide is queued once, after which its identifier is stored in seenGuideItems.
        if (rewardsClaimedThisRun.Count > 0)
        {
            ShowRewardPopups(rewardsClaimedThisRun);

            string guideIdentifier = "HowToCraftObdeliaGuide";
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideIdentifier))
            {
                DADialog guide = SingletonBase<DADialogManager>.Instance.CreateDialogFromResource("Dialogs/ObdeLiaWednesdayWheelsEventInfoPopup06_HowToCraft");
                SingletonBase<DADialogManager>.Instance.QueueDialogue(guide);
                
                SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideIdentifier);
            }
        }
        
        RectTransform totalScoreTransform = totalScoreCounter.GetComponent<RectTransform>();
        // Restores the counter scale that the pulsing loop in GameOverAnimations changes.
        totalScoreTransform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        
        // The identifier includes the eventID, so the keep-playing bubble is shown once per event,
        // not once per player.
        string tutorialBubbleIdentifier =
            "TimeAttackKeepPlayingTutorialBubble" +
            SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(type).eventID;

        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(tutorialBubbleIdentifier))
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(tutorialBubbleIdentifier);
            SetKeepPlayingBubble(true);
        }
        else
        {
            SetKeepPlayingBubble(false);   
        }
    }

    public void SetKeepPlayingBubble(bool value)
    {
        keepPlayingBubble.SetActive(value);
    }

    /// <summary>
    /// Creates and queues one BoughtItemDialog per reward, in list order. Currency rewards show the
    /// amount with a fixed sprite. Item rewards look up their content info by the reward value.
    /// </summary>
    void ShowRewardPopups(List<TimeAttackReward> rewards)
    {
        foreach (TimeAttackReward reward in rewards)
        {
            BoughtItemDialog dialog = (BoughtItemDialog)
                SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
            switch (reward.rewardType)
            {
                case Utils.TimeAttackRewardType.Coins:
                    string coinMessage = SingletonBase<LocalizationManager>.Instance.GetString("coins");
                    dialog.SetUp(coinMessage, reward.value.ToString(), coinMessage,
                        RewardCoinsSprite);
                    break;
                case Utils.TimeAttackRewardType.Tickets:
                    string ticketMessage = SingletonBase<LocalizationManager>.Instance.GetString("tickets");
                    dialog.SetUp(ticketMessage, reward.value.ToString(), ticketMessage,
                        RewardTicketsSprite);
                    break;
                case Utils.TimeAttackRewardType.Bolts:
                    string boltMessage = SingletonBase<LocalizationManager>.Instance.GetString("bolts");
                    dialog.SetUp(boltMessage, reward.value.ToString(), boltMessage,
                        RewardBoltsSprite);
                    break;
                case Utils.TimeAttackRewardType.HotTickets:
                    string hotTicketMessage = SingletonBase<LocalizationManager>.Instance.GetString("hot_tickets");
                    dialog.SetUp(hotTicketMessage, reward.value.ToString(), hotTicketMessage,
                    RewardHotTicketsSprite);
                    break;
                case Utils.TimeAttackRewardType.HotBolts:
                    string hotBoltMessage = SingletonBase<LocalizationManager>.Instance.GetString("hot_bolts");
                    dialog.SetUp(hotBoltMessage, reward.value.ToString(), hotBoltMessage,
                        RewardHotBoltsSprite);
                    break;
                case Utils.TimeAttackRewardType.Arena:
                    string arenaTitle = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "arena");
                    ContentInfoScriptable arenaInfo =
                        SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(reward.value);

                    // A locked arena shows as new with no bolts. One already owned shows the
                    // duplicate bolt amount for its rarity.
                    if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(arenaInfo.ID))
                    {
                        dialog.SetUp(arenaTitle, arenaInfo, arenaInfo.Thumb, 0, true, false);
                    }
                    else
                    {
                        dialog.SetUp(arenaTitle, arenaInfo, arenaInfo.Thumb, GetRarityBoltReward(arenaInfo.Rarity), true, false);
                    }

                    break;
                case Utils.TimeAttackRewardType.Car:
                    string carTitle = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "vehicle");
                    ContentInfoScriptable carInfo =
                        SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(reward.value);

                    if(!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(carInfo.ID))
                    {
                        dialog.SetUp(carTitle, carInfo, carInfo.Thumb, 0, true, false);
                    }
                    else
                    {
                        // Only duplicate cars pass the ObdeLia theme flag to the dialog. Arenas
                        // and helmets always pass false.
                        bool isHotwheelCar = carInfo.Theme == Utils.LevelTheme.ObdeLia;
                        dialog.SetUp(carTitle, carInfo, carInfo.Thumb, GetRarityBoltReward(carInfo.Rarity), true,
                        isHotwheelCar);
                    }
                    break;
                case Utils.TimeAttackRewardType.Helmet:
                    string helmetTitle = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "helmet");
                    ContentInfoScriptable helmetInfo =
                        SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(reward.value);

                    if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(helmetInfo.ID))
                    {
                        dialog.SetUp(helmetTitle, helmetInfo, helmetInfo.Thumb, 0, true, false);
                    }
                    else
                    {
                        dialog.SetUp(helmetTitle, helmetInfo, helmetInfo.Thumb, GetRarityBoltReward(helmetInfo.Rarity), true, false);
                    }
                    break; 
            }
            SingletonBase<DADialogManager>.Instance.QueueDialogue(dialog);
        }
    }

    /// <summary>
    /// Bolt amount shown for a duplicate item by rarity. Rarities other than Common, Rare and
    /// Legendary give 0.
    /// </summary>
    private int GetRarityBoltReward(Rarity rarity)
    {
        if(rarity == Rarity.Common)
            return Utils.GlobalConstants.DUPLICATE_COMMON_RARITY_DUST;
        
        if (rarity == Rarity.Rare)
            return Utils.GlobalConstants.DUPLICATE_RARE_RARITY_DUST;

        if (rarity == Rarity.Legendary)
            return Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST;
        
        return 0;
    }

    public void FillProgressBar(RuntimeMission mission)
    {
        ProgressBarBehaviour.SetGoalMarkers(mission);
    }

    public void PlayLastRecording()
    {
        // Each link of the chain is checked before use, so a missing manager or recorder simply
        // does nothing.
        if (SingletonBase<GameManager>.Instance.VideoRecordingManager != null
            && SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder != null
            && SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder.IsSupported()
        ) {
            SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder.PlayLastRecording(null);
        }
    }
    #region Event Score and Hot Ticket Score

    /// <summary>
    /// The cost is always the remote play cost for the current type. AFeud spends event currency,
    /// and every other type spends hot tickets. With a cost of 1 and a balance of 0, the matching
    /// offer opens and nothing is charged.
    /// </summary>
    public void OnClickRetry()
    {
        if (TimeAttackMenu.TimeAttackType == Utils.TimeAttackEvent.AFeud)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency <
                SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(type).TimeAttackPlayCost)
            {
                OpenTicketOffer(); 
            }
            else
            {
                {
                    // The charge is made by adding a negative amount, and it happens before the
                    // restart, so the balance already reflects the play.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(
                        -SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(type).TimeAttackPlayCost,
                        Utils.EventCurrencySinkOrSource.TimeAttack);
                    RestartMatch();
                }            
            }
        }
        else
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets() <
                SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(type).TimeAttackPlayCost)
            {
                OpenHotTicketOffer(); 
            }
            else
            {
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(
                        -SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(type).TimeAttackPlayCost,
                        Utils.EventCurrencySinkOrSource.TimeAttack);
                    RestartMatch();
                }            
            }
        }
    }
    
    /// <summary>
    /// Resets the HUD to its in-round layout and closes both offers, then hands the restart to the
    /// parent GameUI.
    /// </summary>
    void RestartMatch() {
        if (!_fuelBarDisabled)
        {
            fuelBarGameObject.SetActive(true);
        }
        gameOverContainer.SetActive(false);
        ticketPopup.SetActive(false);
        hotTicketPopup.SetActive(false);
        counterGameObject.SetActive(true);
        SetProgressBarMarkersVisible(false);
        GetComponentInParent<GameUI>().OnClickRetry();
    }

    private void SetProgressBarMarkersVisible(bool value)
    {
        foreach (var marker in goalMarkers)
        {
            marker.SetActive(value);
        } 
    }

    public void OnClickBack()
    {
        transform.GetComponentInParent<GameUI>().OnClickBack();
    }

    public void OpenTicketOffer()
    {
        AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown");
        ticketPopup.SetActive(true);
    }

    public void OpenHotTicketOffer()
    {
        AnalyticsController.GenericAnalyticsEvent("PopupHotTicketShown");
        hotTicketPopup.SetActive(true); 
        
    }

    public void CloseTicketOffer()
    {
        ticketPopup.SetActive(false);
    }

    public void CloseHotTicketOffer()
    {
        hotTicketPopup.SetActive(false);
    }
    
    /// <summary>
    /// Sets the static IAPManager.PurchaseEventActive flag before buying. The analytics handler is
    /// attached after BuyItem and removes itself on the next IapBought event.
    /// </summary>
    public void PurchaseTicketIAP()
    {
        string productID = "sku_event_currency_pack";
        IAPManager.PurchaseEventActive = true;
        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(productID);
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
	    CloseTicketOffer();
    }

    void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
    {
        // Unsubscribes on the first purchase event of any sku. Conversion is logged only when that
        // purchase is the event-currency pack.
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        string productID = "sku_event_currency_pack";
        if (sku.Equals(productID))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted");
        }
    }

    public void PurchaseHotTicketIAP()
    {
        string productID = "sku_medium_hot_tickets_sale_pack";
        IAPManager.PurchaseEventActive = true;
        SingletonBase<GameManager>.Instance.IAPManager.BuyItem(productID);
        AnalyticsController.IapBought -= HandleHotTicketIapAnalytics;
        AnalyticsController.IapBought += HandleHotTicketIapAnalytics;
	    CloseHotTicketOffer();
    }
    
    void HandleHotTicketIapAnalytics(string sku, string name, int amount)
    {
        // Same one-shot pattern as the event-currency handler, here for the hot-ticket pack.
        AnalyticsController.IapBought -= HandleHotTicketIapAnalytics;
        string productID = "sku_medium_hot_tickets_sale_pack";
        if (sku.Equals(productID))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupHotTicketConverted");
        }
    }

    #endregion

    public void DisableFuelBar()
    {
        // Has an effect only in debug builds. In release builds, the fuel bar stays under normal
        // control.
        if (Debug.isDebugBuild)
        {
            fuelBarGameObject.SetActive(false);
            _fuelBarDisabled = true;
        }
    }

    /// <summary>
    /// Runs on unscaled time throughout, using WaitForSecondsRealtime and unscaledDeltaTime. This
    /// keeps the sequence moving even if gameplay time is paused. amount is this run's score and
    /// start is the previous total.
    /// </summary>
    IEnumerator GameOverAnimations(float amount, float start)
    {
        yield return new WaitForSecondsRealtime(1.5f);
        gameOverContainer.SetActive(true);
        // The fuel bar is hidden here whatever _fuelBarDisabled says. The flag only decides
        // whether it is shown again.
        fuelBarGameObject.SetActive(false);
        counterGameObject.SetActive(false);
        invisibleAnimationSkipButton.SetActive(true);
        gameOverFirstScreen.SetActive(true);
        gameOverFinalScreen.SetActive(false);
        smallYourScoreCounter.text = bigYourScoreCounter.text = ((int) amount) + "";
        smallHighScoreCounter.text = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(type).bestScore + "";
        gameOverScreenAnimator.Play("yourScoreScreen");
        if (newHighScoreWasAchieved)
        {
            highScoreTextAnimator.gameObject.SetActive(true);
            newHighScoreWasAchieved = false;
        }
        // Waits for the length of the animator state on layer 0 before switching to the final
        // screen.
        yield return new WaitForSecondsRealtime(gameOverScreenAnimator.GetCurrentAnimatorStateInfo(0).length);
        gameOverFirstScreen.SetActive(false);
        gameOverFinalScreen.SetActive(true);
        gameOverScreenAnimator.Play("gameOver");

        yield return new WaitForSecondsRealtime(0.2f);

        float t = 0;
        // A zero-score run finishes the fill almost at once, in 0.01 s. Any other run fills over
        // 0.8 s.
        float tMax = (int) amount == 0 ? 0.01f : .8f;
        SetProgressBarMarkersVisible(true);
        ProgressBarBehaviour.SetProgressBarLocation(start);
        ProgressBarBehaviour.SetParticleEffects(true);
        RectTransform totalScoreTransform = totalScoreCounter.GetComponent<RectTransform>();
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / tMax;
            // The number follows scoreCurve while the bar marker follows endMarkerCurve, so the
            // two can ease differently toward start + amount.
            float currentTotalScore = start + amount * scoreCurve.Evaluate(t);
            totalScoreCounter.text = currentTotalScore.ToString("0");
            
            // Pulses the counter between 0.23 and 0.29. At t = 0.5, PingPong(2.5, 0.06) gives
            // 0.02, for a scale of 0.25.
            float boxScaling = 0.23f + Mathf.PingPong(t * 5, 0.06f);
            totalScoreTransform.localScale = new Vector3(boxScaling, boxScaling, 1);
            
            ProgressBarBehaviour.SetProgressBarLocation(start + amount * endMarkerCurve.Evaluate(t));
            // Called every frame with the displayed total, so the bar can react as the fill passes
            // each tier.
            ProgressBarBehaviour.CheckClaimedRewards((int) currentTotalScore);
            yield return null;
        }
        // The sequence ends through the same path as a skip, so both leave identical final state.
        FinishAnimations();
    }
}

/// <summary>
/// Serializable per-event progress record. An id of -1 and DateTime.MinValue mark values that have
/// not been set yet.
/// </summary>
[System.Serializable]
public class TimeAttackInfo
{
    public bool EventIsActive;
    public bool FutureEventsSet;
    public int score;
    public int bestScore;
    public int currentPhase;
    public bool freeTicketsClaimed;
    public int eventID = -1;
    public System.DateTime startTime = System.DateTime.MinValue;
    public System.DateTime endTime = System.DateTime.MinValue;
    public int missionID = -1;
    public System.DateTime AdAvailable = System.DateTime.MinValue;
    /// <summary>
    /// The requiredScore values of tiers already paid out, checked so each tier is granted at most
    /// once.
    /// </summary>
    public List<int> rewardStepsReached = new List<int>();
    public int freeTicketsClaimedFromID = -1;

    /// <summary>
    /// Clears score, best, phase, free-ticket claim and reward steps. The event and mission ids,
    /// the start, end and ad times, and freeTicketsClaimedFromID are kept.
    /// </summary>
    public void ResetScore()
    {
        score = 0;
        bestScore = 0;
        currentPhase = 0;
        freeTicketsClaimed = false;
        rewardStepsReached.Clear();
    }
}
