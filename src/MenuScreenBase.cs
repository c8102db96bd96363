/*
 * Base behaviour for menu screens: it shows and hides a screen through its Animator, forwards
 * screen changes to the MenuHandler found up the hierarchy, and turns pending rewards into popups
 * once an in-transition finishes. The MenuHandler calls back InTransitionFinished and
 * OutTransitionFinished, which run the DidEnterMenu and DidExitMenu hooks that subclasses
 * override; the screen is deactivated only at the end of the out-transition. DidEnterMenu queues
 * item-reward dialogs for newly unlocked items, shows a popup for each pending achievement,
 * challenge or gift, then may show a one-time rating request. TryToShowCoinPackPopup is a separate
 * entry point that offers a coin pack to low-coin players on a fixed session schedule.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Utils;
using Serializer;
using Random = UnityEngine.Random;
using UnityEngine.Assertions;
using static StaticDataObjects;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Requires a CanvasGroup and an Animator because Awake fetches both with no null checks, and every
/// Show and Hide drives the Animator.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    #region Inspector properties
    /// <summary>
    /// Button that gets UI focus on the first Update after each enable, so keyboard or controller
    /// navigation starts there.
    /// </summary>
    public GameObject firstSelectedButton;
    #endregion

    #region Private properties

    MenuHandler _menuHandlerScript;

    protected RectTransform _rectTransform;
    protected Animator _animator;
    protected CanvasGroup _canvasGroup;

    #endregion

    protected GameManager _gman;
    /// <summary>
    /// Set in OnEnable and cleared by Update right after OnFirstFrame runs, so the first-frame work
    /// happens exactly once per enable.
    /// </summary>
    bool _firstFrame = false;
    private string _advertisedCoinPackSku = string.Empty;

    #region Events delegates and additional classes

    public delegate void EnteredMenuEventHandler();
    /// <summary>
    /// Static, so subscribers hear every screen's entry; it is raised at the start of DidEnterMenu,
    /// before any popups are queued.
    /// </summary>
    public static event EnteredMenuEventHandler EnteredMenu;

    #endregion

    #region Properties

    public MenuHandler MenuHandlerScript
    {
        get
        {
            // The lazy lookup finds the handler even when this property is used before Start runs;
            // while no parent has one, every access repeats the search.
            if (_menuHandlerScript == null)
            {
                _menuHandlerScript = GetComponentInParent<MenuHandler>();
            }

            return _menuHandlerScript;
        }
        private set { _menuHandlerScript = value; }
    }

    #endregion

    #region MonoBehaviour functions

    protected virtual void Awake()
    {
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();

        _gman = GameManager.Instance;

        // Subscribed in Awake and removed in OnDestroy rather than on enable and disable, so the
        // screen keeps hearing scene changes while inactive. The removal matters because the event
        // is static and would otherwise keep calling a destroyed screen.
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    protected virtual void Start()
    {
        // Every menu screen's Start forces demo mode on; PlaySelectedMission in MissionMenu turns
        // it off just before the game scene is loaded.
        MatchSettings.Instance.demoMode = true;

        // Goes through the private setter, replacing any lazily cached handler with a fresh
        // lookup.
        MenuHandlerScript = GetComponentInParent<MenuHandler>();
        if (MenuHandlerScript == null)
        {
            Debug.LogError("MenuHandler was not found. There has to be a MenuHandler component in the Canvas");
        }
    }

    protected virtual void OnEnable()
    {
        _firstFrame = true;
    }

    protected virtual void OnDisable()
    {
        // Drops any coin-pack purchase listener added by the buy button, so a purchase that
        // completes while the screen is disabled does not trigger the prize-machine transition.
        AnalyticsController.IapBought -= HandleCoinPackIapBought;
    }

    protected virtual void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    protected virtual void Update()
    {
        // OnFirstFrame runs on the first Update after enabling rather than inside OnEnable;
        // subclasses that override Update must call the base to keep this.
        if (_firstFrame)
        {
            OnFirstFrame();
            _firstFrame = false;
        }
    }

    protected virtual void OnAppleTVBackButtonClick()
    {
        TransitionToPreviousScreen();
    }

    protected virtual void OnFirstFrame()
    {
        // When no first button is assigned, passing null clears the current selection.
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

    #endregion

    #region Methods

    public virtual void Show()
    {
        // The object is activated before the trigger is set, because an Animator on an inactive
        // object does not run its controller and the Show animation would not play.
        gameObject.SetActive(true);
        _animator.SetTrigger("Show");
    }

    public virtual void Hide()
    {
        // Hiding only starts the animation; the object stays active until OutTransitionFinished
        // deactivates it.
        _animator.SetTrigger("Hide");
    }

    public virtual void TransitionToNextScreen(Menus toMenu)
    {
        MenuHandlerScript.TransitionToNextScreen(toMenu);
    }

    public virtual void TransitionToPreviousScreen()
    {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    protected virtual void InTransitionFinished()
    {
        // The handler is notified first, then the screen's own entry hook runs.
        MenuHandlerScript.ToTransitionFinished();
        DidEnterMenu();
    }

    public virtual void OutTransitionFinished()
    {
        MenuHandlerScript.FromTransitionFinished();
        DidExitMenu();
        // Deactivation comes last, so the handler notification and any DidExitMenu override run
        // while the object is still active. Deactivating also fires OnDisable, which removes the
        // coin-pack listener.
        gameObject.SetActive(false);
    }

    public virtual void WillEnterMenu()
    {
    }

    /// <summary>
    /// Entry hook that runs after the in-transition. It raises EnteredMenu, queues unlock rewards
    /// for cars, helmets and levels in that order, shows the pending reward popups, then may ask
    /// for a rating. Overrides must call the base to keep this.
    /// </summary>
    public virtual void DidEnterMenu()
    {
        if (EnteredMenu != null)
            EnteredMenu();

        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(ItemType.Car));
        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(ItemType.Helmet));
        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(ItemType.Level));

        // Dispatches on runtime type, checked in the order AchievementItem, DailyChallenge,
        // BoltGift, GiftItem. An item matching none of these is skipped but still removed by the
        // Clear below.
        foreach (var item in PlayerDataManager.Instance.PlayerData.pendingAchievementPopups)
        {
            if (item is AchievementItem)
            {
                var achievementItem = (AchievementItem)item;
                var achievementCondition = AchievementsStaticData.GetAchievementConditionForItem(achievementItem.type, achievementItem.id);
                var achievementDescription = string.Empty;
                // A missing achievement condition leaves the description empty instead of failing.
                if (achievementCondition != null)
                {
                    achievementDescription = achievementCondition.GetLocalizedDescription();
                }

                ShowRewardPopup(achievementItem.type, achievementItem.id, achievementDescription);
            }
            else if (item is DailyChallenge)
            {
                var achievement = (DailyChallenge)item;
                ShowDailyChallengeRewardPopup(achievement);
            }
            else if (item is BoltGift)
            {
                var boltGift = (BoltGift)item;

                var winPopup = MenuHandlerScript.GetPopup(Popups.WinPopup);
                var sprite = AssetManager.Instance.GetSprite("prize_6_bolts");
                winPopup.Init(LocalizationManager.Instance.GetString("you_got"), boltGift.description, string.Empty, string.Empty, string.Empty,
                    sprite, new Vector2(2f, 2f), null, null, 3f);
                MenuHandlerScript.ShowPopup(winPopup);
            }
            else if (item is GiftItem)
            {
                var gift = (GiftItem)item;
                ShowGiftPopup(gift);
            }
        }

        // Cleared after the loop and not inside it, because changing the collection during the
        // foreach would break the enumeration. Clearing means each pending popup appears only
        // once.
        PlayerDataManager.Instance.PlayerData.pendingAchievementPopups.Clear();

        // The session flag is cleared and the shown state is saved immediately, so the request
        // counts as shown even if the app closes before the player answers.
        if (_gman.showRateUsPopup)
        {
            var popup = MenuHandlerScript.GetPopup(Popups.RateUs);
            // The accept button opens the game's store page and closes the popup; the decline
            // button only closes it.
            Popup.BtnDelegate firstButtonAction = () =>
                                                      {
                                                          Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en");
                                                          popup.Hide();
                                                      };
            Popup.BtnDelegate secondButtonDelegate = () =>
                                                         {
                                                             popup.Hide();
                                                         };


            var txt1 = LocalizationManager.Instance.GetString("rate_the_game");
            var btn1 = LocalizationManager.Instance.GetString("sure");
            var btn2 = LocalizationManager.Instance.GetString("no_thanks");

            popup.Init(string.Empty, txt1, btn1, btn2, string.Empty, null, new Vector2(), firstButtonAction, secondButtonAction: secondButtonDelegate);
            MenuHandlerScript.ShowPopup(popup);

            _gman.showRateUsPopup = false;
            PlayerDataManager.Instance.PlayerData.rateUsPopupShown = true;
            PlayerDataManager.Instance.SaveGame();
        }

        // Every menu entry turns random mirror matches off.
        _gman.randomMirrorMatchesOn = false;
    }

    public virtual void DidExitMenu()
    {
    }

    protected virtual void OnActiveSceneChanged(Scene from, Scene to)
    {
        if (to.name.Equals("Menu"))
        {
        }
    }

    /// <summary>
    /// Offers the warm-up coin pack only when the player cannot afford the prize machine, the IAP
    /// manager is initialized and the session count matches the schedule; otherwise it returns
    /// without showing anything.
    /// </summary>
    public void TryToShowCoinPackPopup()
    {
        if (PlayerDataManager.Instance == null)
            return;

        //Show prize machine ad only if player is poor
        if (PlayerDataManager.Instance.PlayerData.coins >= GlobalConstants.PRIZE_MACHINE_COST)
        {
            return;
        }

        if(!GameManager.Instance.IAPManager.IsInitialized())
        {
            return;
        }

        var playerData = PlayerDataManager.Instance.PlayerData;

        // The sequence is created on demand when the player data has none; it is held on
        // PlayerData.
        if(playerData.coinpackPopupSequence == null)
        {
            playerData.coinpackPopupSequence = new PopupShowSequence();
        }

        var sessionCount = PlayerDataManager.Instance.PlayerData.statistics.GetSessionCount();
        // Sessions on which the offer may appear. NeedsToBeShownThisSession receives both the
        // current session count and this schedule and makes the decision.
        int[] sessionCountToShow = {2, 3, 5, 8};
        if(playerData.coinpackPopupSequence.NeedsToBeShownThisSession(sessionCount, sessionCountToShow))
        {
            var warmUpPackSKU = "sku_warm_up_pack";
            _advertisedCoinPackSku = warmUpPackSKU;
            var iconSprite = AssetManager.Instance.GetSprite("prize_1");
            var price = GameManager.Instance.IAPManager.GetPriceAndCurrency(warmUpPackSKU);
            var popup = MenuHandlerScript.GetPopup(Popups.CoinPackIapPopup);
            // The buy button subscribes the purchase listener only at this point, just before
            // BuyItem, so the listener exists only after the player chose to buy from this popup.
            Popup.BtnDelegate firstButtonAction = () =>
                                                      {
                                                          //IAP ANALYTICS
                                                          AnalyticsController.IapBought -= HandleCoinPackIapBought;
                                                          AnalyticsController.IapBought += HandleCoinPackIapBought;
                                                          IAPManager.PurchaseEventActive = true;

                                                          GameManager.Instance.IAPManager.BuyItem(warmUpPackSKU);
                                                          popup.Hide();
                                                      };
            Popup.BtnDelegate secondButtonDelegate = () =>
                                                         {
                                                             popup.Hide();
                                                         };

            // The coin amount, as a number string, fills the first text slot. The localized price
            // goes in the third slot, which in the rate-us popup carries the first button's label.
            var zosSign = GameManager.Instance.IAPManager.GetIAPContentInfo(warmUpPackSKU).CoinAmount.ToString();
            var headerCopy = LocalizationManager.Instance.GetString("warm_up_pack");

            popup.Init(zosSign, headerCopy, price, string.Empty, string.Empty, iconSprite, new Vector2(), firstButtonAction, secondButtonAction:secondButtonDelegate);
            // Logged when the offer is shown; the matching conversion event is logged in
            // HandleCoinPackIapBought.
            AnalyticsController.GenericAnalyticsEvent("PopupCoinPackShown");
            MenuHandlerScript.ShowPopup(popup);
        }
    }

    #endregion

    /// <summary>
    /// Removes itself before doing anything else, so each buy-button press leads to at most one
    /// handling even if more purchases follow. On an SKU match it logs the conversion and moves to
    /// the prize machine screen.
    /// </summary>
    private void HandleCoinPackIapBought(string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleCoinPackIapBought;

        if(sku.Equals(_advertisedCoinPackSku))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupCoinPackConverted");
            MenuHandlerScript.TransitionToNextScreen(Menus.PrizeMachine);
        }
    }
    /// <summary>
    /// Each unlocked condition becomes one queued reward dialog, with the line breaks in its
    /// description replaced by spaces.
    /// </summary>
    private void ShowRewardPopupsFromUnlockConditions(List<AchievementCondition> unlockedConditions)
    {
        if (unlockedConditions.Count > 0)
        {
            foreach (var achievementCondition in unlockedConditions)
            {
                var desc = achievementCondition.GetLocalizedDescription();
                desc = desc.Replace("\n", " ");
                ShowRewardPopup(achievementCondition.itemTypeToBeUnlocked, achievementCondition.itemToBeUnlockedID, desc);
            }
        }
    }

    private void ShowRewardPopup(ItemType itemType, int id, string description)
    {
        // Reward dialogs are queued on the dialog manager instead of being shown directly, so
        // several unlocks found on one menu entry each get their own dialog, with the item's
        // thumbnail as the image.
        var ivr = (ItemRewardDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.ItemReward);

        var content = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);

        var sprite = content.Thumb;

        ivr.SetUp("you_got", content, sprite, description);

        DADialogManager.Instance.QueueDialogue(ivr);
    }

    /// <summary>
    /// Holds the challenge for the second button's closure, which reads it and then sets it to
    /// null; a later challenge popup overwrites it.
    /// </summary>
    private DailyChallenge _currentChallenge;

    private void ShowDailyChallengeRewardPopup(DailyChallenge challenge)
    {
        _currentChallenge = challenge;
        var popup = MenuHandlerScript.GetPopup(Popups.DailyChallengeReward);

        var loc = LocalizationManager.Instance;

        var gman = GameManager.Instance;


        // Collect button: grants the challenge rewards and plays flying coins for the base amount
        // × the reward multiplier (for example 50 × 2 = 100). When an ad is ready, it also
        // increments and saves the interstitial counter.
        Popup.BtnDelegate firstButtonAction = () =>
                                                  {
                                                      //Give out missions rewards
                                                      gman.GiveRewards(challenge.rewards, true);


                                                      // FLYING COINS
                                                      var multiplier = challenge.CoinRewardAmount()*gman.GetRewardMultiplier();
                                                      gman.PlayFlyingCoins(multiplier);

                                                      if (AdsHelper.Instance.IsAdReady() == true)
                                                      {
                                                          PlayerDataManager.Instance.PlayerData.interstitialCounter++;
                                                          PlayerDataManager.Instance.SaveGame();
                                                      }

                                                      popup.Hide();
                                                  };

        // Double button: adds base × multiplier coins and saves. If ads are enabled and one is
        // ready, it then shows a rewarded ad, passing the base amount and twice that amount.
        // Otherwise it plays flying coins for the amount already credited.
        Popup.BtnDelegate secondButtonAction = () =>
                                                   {
                                                       PlayerDataManager.Instance.PlayerData.AddCoins(challenge.CoinRewardAmount()*gman.GetRewardMultiplier(), CoinSinkOrSource.MissionReward);
                                                       PlayerDataManager.Instance.SaveGame();

                                                       Debug.Log("Daily Challenge btn2 onclick");

                                                       if (ResourceManagerMono.Instance.IsAdsEnabled() && AdsHelper.Instance.IsAdReady())
                                                       {
                                                           AdsHelper.Instance.ShowRewardedAd(AdRewardType.Coins, "DoubleDailyChallengeReward",
                                                                                             _currentChallenge.CoinRewardAmount(), _currentChallenge.CoinRewardAmount()*2, null);
                                                           _currentChallenge = null;
                                                       }
                                                       else
                                                       {
                                                           GameManager.Instance.PlayFlyingCoins(_currentChallenge.CoinRewardAmount()*_gman.GetRewardMultiplier());
                                                           _currentChallenge = null;
                                                       }

                                                       popup.Hide();
                                                   };

        // Uses the formatted lookup only when replace strings exist; otherwise it uses the plain
        // localized description.
        var descString = challenge.descriptionReplaceStrings != null
                             ? loc.GetFormattedString(challenge.descriptionKey, Array.ConvertAll(challenge.descriptionReplaceStrings, loc.GetString))
                             : loc.GetString(challenge.descriptionKey);

        // The two labels show the single and the doubled reward; for example, base 50 with
        // multiplier 2 gives "100" and "200".
        var coinRewardAmount = (challenge.CoinRewardAmount()*gman.GetRewardMultiplier()).ToString();

        var doubleRewardAmount = (challenge.CoinRewardAmount()*gman.GetRewardMultiplier()*2).ToString();

        popup.Init(loc.GetString("daily_challenge_complete"), descString, coinRewardAmount, doubleRewardAmount, string.Empty, null, new Vector2(),
                   firstButtonAction, secondButtonAction);
        MenuHandlerScript.ShowPopup(popup);
    }

    /// <summary>
    /// Builds the gift popup from the gift's item type. Cars use the car's name key plus a suffix
    /// for the sprite, and levels use "level" plus the level ID; for any other type the sprite and
    /// name stay null.
    /// </summary>
    private void ShowGiftPopup(GiftItem item)
    {
        var popup = MenuHandlerScript.GetPopup(Popups.Gift);

        Sprite spriteItem = null;
        string itemName = null;

        if (item.type == Mission.RewardType.Car)
        {
            var car = GameManager.Instance.GetCar(item.value);
            var carName = car.nameKey;
            spriteItem = AssetManager.Instance.GetSprite(carName + "_blue_built");
            itemName = LocalizationManager.Instance.GetString(car.localizationKey);
        }
        else if (item.type == Mission.RewardType.Level)
        {
            var level = GameManager.Instance.GetLevel(item.value);
            spriteItem = AssetManager.Instance.GetSprite("level" + level.ID);
            itemName = LocalizationManager.Instance.GetString(level.NameKey);
        }
        else if (item.type == Mission.RewardType.Helmet)
        {
            Debug.LogError("Helmet gift not implemented in MenuScreenBase.cs");
        }

        Popup.BtnDelegate firstButtonAction = () =>
                                                  {
                                                      popup.Hide();
                                                  };

        // The gift's topic and description are localization keys. The item name fills the third
        // slot, and the popup's only action closes it.
        popup.Init(LocalizationManager.Instance.GetString(item.topic), LocalizationManager.Instance.GetString(item.description), itemName, string.Empty, string.Empty,
                   spriteItem, new Vector2(), firstButtonAction);
        MenuHandlerScript.ShowPopup(popup);
    }
}
