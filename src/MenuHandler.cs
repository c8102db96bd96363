/*
 * Runs the menu screens: one current menu is active, and a back-stack holds the menus to return
 * to. Start seeds the current menu and the stack from GameManager.initialMenuOrder, and each
 * forward or back move saves the new order back to GameManager. A move sets _transitioningTo and
 * _transitioningFrom and only ends when the screens call ToTransitionFinished and
 * FromTransitionFinished, so those callbacks must come before another move is accepted. Popups are
 * first built inactive by GetPopup, then handed to ShowPopup, which shows them at once or queues
 * them one at a time. PopupDismissed advances the queue and destroys the popup. The Android back
 * button, delivered through InputManager, closes a popup, clears the dialog queue or goes back a
 * menu, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class MenuHandler : MonoBehaviour
{
    /// <summary>
    /// Raised with the menu that has just become current, both for the first menu in Start and
    /// after every finished transition.
    /// </summary>
    public delegate void MenuLoadedEvent(Menus menu);

    [Header("Menus")]
    public GameObject mainMenuObj;
    public GameObject modeSelectionMenuObj;
    public GameObject carSelectionMenuObj;
    public GameObject casinoMenuObj;
    public GameObject statisticsMenuObj;
    public GameObject iapShopMenuObj;
    public GameObject missionMenuObj;
    public GameObject missionSelectionMenuObj;
    public GameObject settingsMenuObj;
    public GameObject modeSelection2PMenuObj;
    public GameObject superstarStadiumMenuObj;
    public GameObject calendarMenuObj;
    public GameObject inventoryObj;
    public GameObject PrizeMachineObj;
    public GameObject raidBossMenuPrefab;
    public GameObject playerLevelMenuPrefab;
    public GameObject eventCalendarObj;
    public GameObject battleModeMenu;
    public GameObject timeAttackMenuObj;

    [Header("Coin counter items")]
    public GameObject coinCounterPrefab;
    public GameObject coinCounterUpdater;
    public GameObject flyingCoinsParticlesSystem;

    [Header("Popups")]
    public GameObject saleIapPopupPrefab;
    public GameObject infoPopupPrefab;
    public GameObject freeGiftPopupPrefab;
    public GameObject noCoinsPopUpPrefab;
    public GameObject zeroWinChancePopupPrefab;
    public GameObject winPopUpPrefab;
    public GameObject dailyRewardPopUpPrefab;
    public GameObject notifyPopoupPrefab;
    public GameObject textWithCoinShowerPopuPrefab;
    public GameObject ImageWithDescriptionPopupPrefab;
    public GameObject itemUnlockedPopup;
    public GameObject skipMissionPopup;
    public GameObject iapPopupPrefab;
    public GameObject dailyChallengeRewardPopupPrefab;
    public GameObject giftPopupPrefab;
    public GameObject updateAvailablePrefab;
    public GameObject ixroMexCrossPromoPrefab;
    public GameObject rateUsPrefab;
    public GameObject unlockDailyMissionPrefab;
    public GameObject noBoltsPopupPrefab;
    public GameObject ReplaysNotAvailablePrefab;
    public GameObject PrizeMachineWinPrefab;
    public GameObject levelUpPopupPrefab;
    public GameObject levelUpInfoPopupPrefab;
    public GameObject serpentInfoPopupPrefab;
    public GameObject eventCurrencyIapPopupPrefab;
    public GameObject coinPackIapPopupPrefab;
    public GameObject quitGamePopupPrefab;
    public GameObject raidBossLootChestInfoPopupPrefab;
    public GameObject raidBossTutorialPopup1Prefab;
    public GameObject raidBossTutorialPopup2Prefab;
    public GameObject raidBossEventInfoPopupPrefab;
    public GameObject raidBossHuntOrWaitPopupPrefab;
    public GameObject dailyChallengePopupPrefab;
    public GameObject dataRequestPopup;
    public GameObject dataRequestReceivedPopup;
    public GameObject driversLisenceAchievedPopup;
    public GameObject driversLisencePopup;
    public GameObject consentPopup;
    public GameObject deviceInfoPopup;
    public GameObject unlockEventMissionPopup;
    public GameObject eventCalendarInfoPopup1;
    public GameObject eventCalendarInfoPopup2;
    public GameObject eventCalendarInfoPopup3;
    public GameObject eventCalendarInfoPopup4;
    public GameObject eventCalendarInfoPopup5;
    public GameObject eventCalendarInfoPopup6;
    public GameObject giveTicketsPopup;
    public GameObject raidBossWinPopup;
    public GameObject timeAttackTutorialPopup1Prefab;
    public GameObject timeAttackTutorialPopup2Prefab;
    public GameObject wheelsOnWednesdayInfoPopup1;
    public GameObject wheelsOnWednesdayInfoPopup2;
    public GameObject wheelsOnWednesdayInfoPopup3;
    public GameObject wheelsOnWednesdayInfoPopup4;
    public GameObject wheelsOnWednesdayInfoPopup5;
    public GameObject wheelsOnWednesdayNextWeekPrize;
    public GameObject wheelsOnWednesdayPlayNowPopup;
    public GameObject craftWithHotboltsPopup;
    public GameObject giveHotTicketsPopup;
    public GameObject buyHotTicketsPopup;
    public GameObject buyHotBoltsPopup;
    public GameObject wheelsOnWednesdayCombinedPopup;

    /// <summary>
    /// Menus to go back to, with the previous menu on top; the current menu is never on it. It
    /// starts with capacity 1 and grows as screens are pushed.
    /// </summary>
    private Stack<Menus> _menuStack;
    private Menus _currentMenu;
    /// <summary>
    /// Menus.Null in both this field and _transitioningFrom means no transition is running; any
    /// other value blocks new transitions until the matching finished-callback clears it.
    /// </summary>
    private Menus _transitioningTo;
    private Menus _transitioningFrom;
    /// <summary>
    /// The head of this list is the popup on screen while _playingPopupQueue is true; it stays at
    /// the head until PopupDismissed removes it.
    /// </summary>
    private LinkedList<PopupBase> _popupQueue;
    private bool _playingPopupQueue;
    private PopupBase _topMostPopup;
    /// <summary>
    /// Rises by one for every popup shown and falls by one for every popup dismissed, so the newest
    /// popup draws above older ones. For example, a queued popup shows at 11, a bypassing popup
    /// over it at 12, and dismissing that one returns the count to 11.
    /// </summary>
    private int _topMostPopupSortingOrder = 10;
    public MenuLoadedEvent OnMenuLoaded;
    public Menus CurrentMenu => _currentMenu;

    /// <summary>
    /// The collections are created here rather than in Start because Start's InitMenuStack pushes
    /// onto _menuStack, and ShowPopup may be called by other objects before this object's Start
    /// runs.
    /// </summary>
    private void Awake()
    {
        _menuStack = new Stack<Menus>(1);
        _popupQueue = new LinkedList<PopupBase>();
    }

    /// <summary>
    /// The first menu is only activated and told it will and did enter; Show and the transition
    /// callbacks are not used, so _transitioningTo and _transitioningFrom stay Null.
    /// </summary>
    private void Start()
    {
        InitMenuStack();
        var menu = GetMenuScreenByType(_currentMenu);
        menu.SetActive(true);
        menu.GetComponent<IMenuScreen>().WillEnterMenu();
        menu.GetComponent<IMenuScreen>().DidEnterMenu();
        if (OnMenuLoaded != null)
        {
            OnMenuLoaded(_currentMenu);
        }
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps exactly one handler while the
    /// object is active, and none while it is disabled.
    /// </summary>
    private void OnEnable()
    {
        InputManager.KeyDown += OnKeyDown;
    }

    private void OnDisable()
    {
        InputManager.KeyDown -= OnKeyDown;
    }

    /// <summary>
    /// Returns a fresh, inactive clone parented under this object; the caller configures it and
    /// then passes it to ShowPopup.
    /// </summary>
    public Popup GetPopup(Popups type)
    {
        var popup = GetPopupByType(type);
        return popup.GetComponent<Popup>();
    }

    /// <summary>
    /// Built outside GetPopupByType because the caller needs the DailyRewardPopup component rather
    /// than Popup; it is returned inactive and parented here like the others.
    /// </summary>
    public DailyRewardPopup GetDailyRewardPopup()
    {
        var popup = Instantiate(dailyRewardPopUpPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(false);
        return popup.GetComponent<DailyRewardPopup>();
    }

    /// <summary>
    /// RemoteSettings.ForceUpdate runs on every call, including calls that the guards below reject.
    /// </summary>
    public void TransitionToNextScreen(Menus toMenu)
    {
        RemoteSettings.ForceUpdate();
        // A move is refused while either half of a previous transition is unfinished, so a screen
        // whose finished-callback never comes blocks all further navigation.
        if (_transitioningTo != Menus.Null || _transitioningFrom != Menus.Null)
        {
            return;
        }
        // Moving to Null or to the menu already shown does nothing, so repeated taps on the same
        // button never push duplicates.
        if (toMenu == Menus.Null || toMenu == _transitioningTo || toMenu == _currentMenu)
        {
            return;
        }

        _transitioningTo = toMenu;
        _transitioningFrom = _currentMenu;
        var toMenuScreen = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();
        // The current menu is pushed before anything is shown so that going back later returns
        // here. _currentMenu itself only changes in ToTransitionFinished.
        _menuStack.Push(_currentMenu);
        toMenuScreen.Show();
        var fromMenuScreen = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
        fromMenuScreen.Hide();
        // DidEnterMenu is not called here; the new screen takes over from this point and is
        // expected to finish with ToTransitionFinished.
        toMenuScreen.WillEnterMenu();
        // store menu order in game manager
        var orderForSaving = new Stack<Menus>(_menuStack);
        orderForSaving = new Stack<Menus>(orderForSaving);
        orderForSaving.Push(toMenu);
        GameManager.Instance.StoreMenuStack(orderForSaving);
    }

    public void TransitionToPreviousScreen()
    {
        // Unlike a forward move, an empty stack also ends here with only a log message, so the
        // bottom menu has nowhere to go back to.
        if (_transitioningTo != Menus.Null || _transitioningFrom != Menus.Null)
        {
            return;
        }

        if (_menuStack.Count < 1)
        {
            Debug.Log("Trying to POP from an empty MenuStack!");
            return;
        }

        // store menu order in game manager
        GameManager.Instance.StoreMenuStack(_menuStack);
        // Here the old screen is hidden before the stack is popped and the new screen shown, the
        // reverse of the order used in TransitionToNextScreen.
        var fromMenuScreen = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
        fromMenuScreen.Hide();
        var toMenu = _menuStack.Pop();
        _transitioningTo = toMenu;
        _transitioningFrom = _currentMenu;
        var toMenuScreen = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();
        toMenuScreen.Show();
        toMenuScreen.WillEnterMenu();
    }

    /// <summary>
    /// Called by the incoming screen when its animation ends; only now does CurrentMenu report the
    /// new menu and OnMenuLoaded fire.
    /// </summary>
    public void ToTransitionFinished()
    {
        _currentMenu = _transitioningTo;
        _transitioningTo = Menus.Null;
        if (OnMenuLoaded != null)
        {
            OnMenuLoaded(_currentMenu);
        }
    }

    /// <summary>
    /// Called by the outgoing screen. Both this and ToTransitionFinished must run before
    /// TransitionToNextScreen or TransitionToPreviousScreen accept another move.
    /// </summary>
    public void FromTransitionFinished()
    {
        _transitioningFrom = Menus.Null;
    }

    /// <summary>
    /// With bypassQueue the popup is shown at once above everything and never enters the queue, so
    /// PopupDismissed will only destroy it. With addNextInQueue it becomes the next popup shown;
    /// otherwise it waits at the end of the queue.
    /// </summary>
    public void ShowPopup(PopupBase popup, bool bypassQueue = false, bool addNextInQueue = false)
    {
        if (bypassQueue)
        {
            _topMostPopupSortingOrder++;
            popup.SetSortingOrder(_topMostPopupSortingOrder);
            popup.gameObject.SetActive(true);
            _topMostPopup = popup;
            return;
        }

        // While the queue is playing, the head is the popup on screen, so inserting after it makes
        // the new popup the next one. When the queue is idle, AddFirst plus the start below shows
        // it immediately.
        if (addNextInQueue)
        {
            if (_playingPopupQueue)
            {
                _popupQueue.AddAfter(_popupQueue.First, popup);
            }
            else
            {
                _popupQueue.AddFirst(popup);
            }
        }
        else
        {
            _popupQueue.AddLast(popup);
        }

        // Only an idle queue is started here; a playing queue picks up new entries as each head is
        // dismissed.
        if (!_playingPopupQueue)
        {
            _playingPopupQueue = true;
            ShowNextPopupFromQueue();
        }
    }

    /// <summary>
    /// Does nothing when no coin counter updater is assigned; otherwise amount and playCoins are
    /// passed unchanged to its CoinCounterAnimation.
    /// </summary>
    public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
    {
        if (coinCounterUpdater != null)
        {
            coinCounterUpdater.GetComponent<CoinCounterAnimation>().PlayCoins(amount, playCoins);
        }
    }

    /// <summary>
    /// Shows the head without removing it; removal happens in PopupDismissed, so the head always
    /// identifies the popup currently shown from the queue. An empty queue does nothing.
    /// </summary>
    public void ShowNextPopupFromQueue()
    {
        if (_popupQueue.Count > 0)
        {
            var popup = _popupQueue.First.Value;
            _topMostPopupSortingOrder++;
            popup.SetSortingOrder(_topMostPopupSortingOrder);
            popup.gameObject.SetActive(true);
            _topMostPopup = popup;
        }
    }

    /// <summary>
    /// Popups are expected to call this when they close. The sorting order drops and _topMostPopup
    /// clears for any popup, queued or not.
    /// </summary>
    public void PopupDismissed(PopupBase popup)
    {
        _topMostPopupSortingOrder--;
        _topMostPopup = null;
        // Only the queue head advances the queue. A bypassing popup, or one not yet reached in the
        // queue, is destroyed without changing the queue.
        if (_playingPopupQueue && _popupQueue.First.Value == popup)
        {
            _popupQueue.RemoveFirst();
            if (_popupQueue.Count > 0)
            {
                ShowNextPopupFromQueue();
            }
            else
            {
                // The queue is now empty, so the next ShowPopup will start it again.
                _playingPopupQueue = false;
            }
        }
        // The popup's GameObject is destroyed after the queue bookkeeping, so a closed popup
        // instance cannot be shown again.
        Destroy(popup.gameObject);
    }

    /// <summary>
    /// Back presses are ignored while a screen is entering or before the tutorial is completed.
    /// After that, each press does one thing: hide the top popup, empty the dialog manager's queue,
    /// or ask the current screen to go back.
    /// </summary>
    private void OnAndroidBackButtonClick()
    {
        if (_transitioningTo != Menus.Null)
        {
            return;
        }
        if( !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() )
        {
            return;
        }
        if (_topMostPopup != null)
        {
            // Hide is called instead of destroying the popup directly, so the popup runs its own
            // closing path.
            _topMostPopup.Hide();
            return;
        }
        if(SingletonBase<DADialogManager>.Instance.GetQueueLenght() > 0 )
        {
            SingletonBase<DADialogManager>.Instance.EmptyQueue();
            return;
        }
        // The request goes through the current screen's own TransitionToPreviousScreen, so each
        // screen can decide how to go back.
        GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>().TransitionToPreviousScreen();
    }

    /// <summary>
    /// The last entry of initialMenuOrder becomes the current menu, and the earlier entries are
    /// pushed in order, so index 0 ends at the bottom. Example: Main, Casino, IAPShop gives current
    /// IAPShop with Casino on top of the stack.
    /// </summary>
    private void InitMenuStack()
    {
        var gm = GameManager.Instance;
        // if nothing is initially set, default to Main Menu only
        if (gm.initialMenuOrder.Count < 1)
        {
            gm.initialMenuOrder.Add(Menus.Main);
        }
        // last menu is the current menu
        // set it, then push the rest to the stack
        _currentMenu = gm.initialMenuOrder[gm.initialMenuOrder.Count - 1];
        for (var dex = 0; dex < gm.initialMenuOrder.Count - 1; dex++)
        {
            _menuStack.Push(gm.initialMenuOrder[dex]);
        }
    }

    /// <summary>
    /// Menus.Null and any other unlisted value fall through to the main menu object.
    /// </summary>
    private GameObject GetMenuScreenByType(Menus screen)
    {
        switch (screen)
        {
            case Menus.Main:
                return mainMenuObj;
            case Menus.CarSelection:
                return carSelectionMenuObj;
            case Menus.Casino:
                return casinoMenuObj;
            case Menus.ModeSelection:
                return modeSelectionMenuObj;
            case Menus.Statistics:
                return statisticsMenuObj;
            case Menus.IAPShop:
                return iapShopMenuObj;
            case Menus.MissionMenu:
                return missionMenuObj;
            case Menus.MissionSelection:
                return missionSelectionMenuObj;
            case Menus.Settings:
                return settingsMenuObj;
            case Menus.ModeSelection2P:
                return modeSelection2PMenuObj;
            case Menus.SuperstarStadium:
                return superstarStadiumMenuObj;
            case Menus.Calendar:
                return calendarMenuObj;
            case Menus.Inventory:
                return inventoryObj;
            case Menus.PrizeMachine:
                return PrizeMachineObj;
            case Menus.PlayerLevel:
                return playerLevelMenuPrefab;
            case Menus.RaidBoss:
                return raidBossMenuPrefab;
            case Menus.EventCalendar:
                return eventCalendarObj;
            case Menus.BattleModeMenu:
                return battleModeMenu;
            case Menus.TimeAttack:
                return timeAttackMenuObj;
            // WheelsOnWednesday returns the same object as TimeAttack.
            case Menus.WheelsOnWednesday:
                return timeAttackMenuObj;
            default:
                return mainMenuObj;
        }
    }

    /// <summary>
    /// Each case clones its prefab; the clone is parented under this object and left inactive so it
    /// only appears when ShowPopup activates it. Unlisted values get the generic info popup.
    /// </summary>
    private GameObject GetPopupByType(Popups popup)
    {
        GameObject newPopUp;
        switch (popup)
        {
            case Popups.SaleIap:
                newPopUp = Instantiate(saleIapPopupPrefab);
                break;
            case Popups.Info:
                newPopUp = Instantiate(infoPopupPrefab);
                break;
            case Popups.CoinReward:
                newPopUp = Instantiate(freeGiftPopupPrefab);
                break;
            case Popups.NoCoins:
                newPopUp = Instantiate(noCoinsPopUpPrefab);
                break;
            case Popups.ZeroWinChance:
                newPopUp = Instantiate(zeroWinChancePopupPrefab);
                break;
            case Popups.WinPopup:
                newPopUp = Instantiate(winPopUpPrefab);
                break;
            case Popups.NotifyPopup:
                newPopUp = Instantiate(notifyPopoupPrefab);
                break;
            case Popups.TextWithCoinShowerPopup:
                newPopUp = Instantiate(textWithCoinShowerPopuPrefab);
                break;
            case Popups.ImageWithDescriptionPopup:
                newPopUp = Instantiate(ImageWithDescriptionPopupPrefab);
                break;
            case Popups.ItemUnlockedPopup:
                newPopUp = Instantiate(itemUnlockedPopup);
                break;
            case Popups.Iap:
                newPopUp = Instantiate(iapPopupPrefab);
                break;
            case Popups.SkipMissionPopup:
                newPopUp = Instantiate(skipMissionPopup);
                break;
            case Popups.DailyChallengeReward:
                newPopUp = Instantiate(dailyChallengeRewardPopupPrefab);
                break;
            case Popups.Gift:
                newPopUp = Instantiate(giftPopupPrefab);
                break;
            case Popups.UpdateAvailable:
                newPopUp = Instantiate(updateAvailablePrefab);
                break;
            case Popups.IxroMexCrossPromo:
                newPopUp = Instantiate(ixroMexCrossPromoPrefab);
                break;
            case Popups.RateUs:
                newPopUp = Instantiate(rateUsPrefab);
                break;
            case Popups.ReplaysNotAvailable:
                newPopUp = Instantiate(ReplaysNotAvailablePrefab);
                break;
            case Popups.PrizeMachinePopUp:
                newPopUp = Instantiate(PrizeMachineWinPrefab);
                break;
            case Popups.UnlockDailyMission:
                newPopUp = Instantiate(unlockDailyMissionPrefab);
                break;
            case Popups.NoBoltsPopup:
                newPopUp = Instantiate(noBoltsPopupPrefab);
                break;
            case Popups.LevelUpPopup:
                newPopUp = Instantiate(levelUpPopupPrefab);
                break;
            case Popups.LevelUpInfoPopup:
                newPopUp = Instantiate(levelUpInfoPopupPrefab);
                break;
            case Popups.SerpentInfoPopup:
                newPopUp = Instantiate(serpentInfoPopupPrefab);
                break;
            case Popups.EventCurrencyIapPopup:
                newPopUp = Instantiate(eventCurrencyIapPopupPrefab);
                break;
            case Popups.CoinPackIapPopup:
                newPopUp = Instantiate(coinPackIapPopupPrefab);
                break;
            case Popups.QuitGamePopup:
                newPopUp = Instantiate(quitGamePopupPrefab);
                break;
            case Popups.RaidBossLootChestInfo:
                newPopUp = Instantiate(raidBossLootChestInfoPopupPrefab);
                break;
            case Popups.raidBossEventInfoPopup:
                newPopUp = Instantiate(raidBossEventInfoPopupPrefab);
                break;
            case Popups.raidBossTutorialPopup1:
                newPopUp = Instantiate(raidBossTutorialPopup1Prefab);
                break;
            case Popups.raidBossTutorialPopup2:
                newPopUp = Instantiate(raidBossTutorialPopup2Prefab);
                break;
            case Popups.raidBossHuntOrWait:
                newPopUp = Instantiate(raidBossHuntOrWaitPopupPrefab);
                break;
            case Popups.DailyChallengePopup:
                newPopUp = Instantiate(dailyChallengePopupPrefab);
                break;
            case Popups.dataRequestPopup:
                newPopUp = Instantiate(dataRequestPopup);
                break;
            case Popups.dataRequestConfirmationPopup:
                newPopUp = Instantiate(dataRequestReceivedPopup);
                break;
            case Popups.driversLisenceAchievedPopup:
                newPopUp = Instantiate(driversLisenceAchievedPopup);
                break;
            case Popups.driversLisencePopup:
                newPopUp = Instantiate(driversLisencePopup);
                break;
            case Popups.consentPopup:
                newPopUp = Instantiate(consentPopup);
                break;
            case Popups.DeviceInfoPopup:
                newPopUp = Instantiate(deviceInfoPopup);
                break;
            case Popups.unlockEventMission:
                newPopUp = Instantiate(unlockEventMissionPopup);
                break;
            case Popups.eventCalendarInfoPopup1:
                newPopUp = Instantiate(eventCalendarInfoPopup1);
                break;
            case Popups.eventCalendarInfoPopup2:
                newPopUp = Instantiate(eventCalendarInfoPopup2);
                break;
            case Popups.eventCalendarInfoPopup3:
                newPopUp = Instantiate(eventCalendarInfoPopup3);
                break;
            case Popups.eventCalendarInfoPopup4:
                newPopUp = Instantiate(eventCalendarInfoPopup4);
                break;
            case Popups.eventCalendarInfoPopup5:
                newPopUp = Instantiate(eventCalendarInfoPopup5);
                break;
            case Popups.eventCalendarInfoPopup6:
                newPopUp = Instantiate(eventCalendarInfoPopup6);
                break;
            case Popups.giveTicketsPopup:
                newPopUp = Instantiate(giveTicketsPopup);
                break;
            case Popups.raidBossWinPopup:
                newPopUp = Instantiate(raidBossWinPopup);
                break;
            case Popups.timeAttackTutorialPopup1:
                newPopUp = Instantiate(timeAttackTutorialPopup1Prefab);
                break;
            case Popups.timeAttackTutorialPopup2:
                newPopUp = Instantiate(timeAttackTutorialPopup2Prefab);
                break;
            case Popups.wheelsOnWednesdayInfo1:
                newPopUp = Instantiate(wheelsOnWednesdayInfoPopup1);
                break;
            case Popups.wheelsOnWednesdayInfo2:
                newPopUp = Instantiate(wheelsOnWednesdayInfoPopup2);
                break;
            case Popups.wheelsOnWednesdayInfo3:
                newPopUp = Instantiate(wheelsOnWednesdayInfoPopup3);
                break;
            case Popups.wheelsOnWednesdayInfo4:
                newPopUp = Instantiate(wheelsOnWednesdayInfoPopup4);
                break;
            case Popups.wheelsOnWednesdayInfo5:
                newPopUp = Instantiate(wheelsOnWednesdayInfoPopup5);
                break;
            // This case still returns a working generic info popup, but it also logs an error
            // every time it is requested.
            case Popups.wheelsOnWednesdayInfo6:
                newPopUp = Instantiate(infoPopupPrefab);
                Debug.LogError("wheelsOnWednesdayInfo6 popup is now handled by DialogManager");
                break;
            case Popups.wheelsOnWednesdayNextWeekPrize:
                newPopUp = Instantiate(wheelsOnWednesdayNextWeekPrize);
                break;
            case Popups.wheelsOnWednesdayPlayNowPopup:
                newPopUp = Instantiate(wheelsOnWednesdayPlayNowPopup);
                break;
            case Popups.craftWithHotbolts:
                newPopUp = Instantiate(craftWithHotboltsPopup);
                break;
            case Popups.giveHotTickets:
                newPopUp = Instantiate(giveHotTicketsPopup);
                break;
            case Popups.buyHotTicketsPopup:
                newPopUp = Instantiate(buyHotTicketsPopup);
                break;
            case Popups.buyHotBoltsPopup:
                newPopUp = Instantiate(buyHotBoltsPopup);
                break;
            case Popups.wheelsOnWednesdayCombined:
                newPopUp = Instantiate(wheelsOnWednesdayCombinedPopup);
                break;
            default:
                newPopUp = Instantiate(infoPopupPrefab);
                break;
        }

        newPopUp.transform.SetParent(transform);
        newPopUp.SetActive(false);
        return newPopUp;
    }

    /// <summary>
    /// Only the Android back button is handled; every other key is ignored.
    /// </summary>
    private void OnKeyDown(InputManager.Keys key)
    {
        switch (key)
        {
            case InputManager.Keys.AndroidBackButton:
                OnAndroidBackButtonClick();
                break;
        }
    }
}
