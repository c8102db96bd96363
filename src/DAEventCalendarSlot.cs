/*
 * Event-calendar cell that reuses the daily slot's visuals but unlocks days by spending event
 * tickets instead of watching a video. InitializeCalendarSlot prices the day with CalculatePrize,
 * hides cells whose mission is generated, and lets CheckLockStatus pick Completed, Open or Locked
 * from completion and the unlockedEventMissions list, with the ticket widgets shown only while
 * Locked. Clicking a locked day either confirms the unlock and spends the price through the
 * CalendarController or, when the balance is short, offers the event currency pack and tracks its
 * purchase with a one-shot analytics handler. Mission lookups use the stored _type so they match
 * the calendar the cell was built for.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DAEventCalendarSlot : DACalendarSlot
{ 
    #region Fields

    [SerializeField]
    private Text ticketPriceText;

    [SerializeField]
    private Image ticketImage;

    [SerializeField]
    private Image ticketBase;

    /// <summary>
    /// Replaced by CalculatePrize on every initialization and compared against eventCurrency on
    /// click.
    /// </summary>
    private int ticketPrice = 2;

    #endregion

    #region Methods

    /// <summary>
    /// The price depends on the day relative to now, taken from remote settings: past days cost the
    /// past-day price, today costs the present-day price, and future days add the increase per day
    /// ahead, e.g. present 3, increase 1, two days ahead gives 3 + 1 * 2 = 5. If no helper matches,
    /// the present-day price is used.
    /// </summary>
    private int CalculatePrize(DateTime currentTime, DateTime missionDate)
    {
        if (HelperMethods.IsInThePast(currentTime, missionDate))
        {
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePastDay;
        }
        else if (HelperMethods.IsNow(currentTime, missionDate))
        {
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay;
        }
        else if (HelperMethods.IsInTheFuture(currentTime, missionDate))
        {
            int numberOfFutureDays = HelperMethods.DaysInTheFuture(currentTime, missionDate);
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay + SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizeFutureIncrease * numberOfFutureDays;
        }
        else
        {
            return SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay;
        }
    }

    public override void InitializeCalendarSlot(DateTime currentTime, DateTime missionDate, Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        ResetSlot();

        // Priced before the generated-mission check, so even a hidden cell has its price text set.
        ticketPrice = CalculatePrize(currentTime, missionDate);

        if (ticketPriceText != null)
        {
            ticketPriceText.text = $"{ticketPrice}";
        }

        SoundButton soundButtton = GetComponent<SoundButton>();
        RuntimeMission placeHolderMission = SingletonBase<MissionManager>.Instance.GetDailyMission(missionDate, type);
        // Generated missions get no visible cell; returning here skips the status, date label and
        // click listener setup.
        if (placeHolderMission.IsGeneratedMission)
        {
            HideSlot();
            return;
        }

        _missionRarity = placeHolderMission.Rarity;
        myMissionDate = missionDate;
        _missionTheme = placeHolderMission.MissionTheme;

        dayNumber = missionDate.Day;
        // Kept for UpdateCalendarSlotInfo and the click handler, which look the mission up again
        // with the same type.
        _type = type;

        if (placeHolderMission.Rarity != Rarity.Common || !SingletonBase<GameManager>.Instance.ThemeManager.HasTheme)
        {
            for (int i = 0; i < slotSprites.Length; i++)
            {
                DACalendarSlotSprites sprites = slotSprites[i];
                if (sprites.rarity == _missionRarity)
                {
                    ChangeSlotSprites(sprites.defaultSprite, sprites.defaultSpriteState);
                    break;
                }
            }
        }

        // Unlike the base class there is no Disabled state, so future days can be locked and
        // bought too.
        CheckLockStatus(currentTime, missionDate);
        dateLabel.text = missionDate.Day.ToString();        
        soundButtton.onClick.RemoveAllListeners(); // Necessary because listener added NEW LISTENER added every time InitializeCalendarSlot() called
        soundButtton.onClick.AddListener(() => OnDACalendarSlotOnClick());
        RefreshSlotTheme();
    }

    /// <summary>
    /// Clears the background to transparent and deactivates every child; ResetSlot on a later
    /// initialization recolors the slot's own Image, since GetComponentsInChildren includes it, and
    /// reactivates the label and icons.
    /// </summary>
    private void HideSlot()
    {
        GetComponent<Image>().color = Color.clear;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refresh button/icon sprites if there is any theme set
    /// </summary>
    public override void RefreshSlotTheme()
    {
        // Same steps as the base version but with the event calendar's themed element IDs; the
        // Common entries of slotSprites are overwritten in the same way.
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;
        if (themeManager.HasTheme)
        {
            if (_missionRarity == Rarity.Common)
            {
                Sprite commonDefaultSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotUp);
                SpriteState commonSpriteState = new SpriteState()
                {
                    pressedSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotDown),
                    disabledSprite = commonDefaultSprite
                };
                emptySlotSprite = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarSlotEmpty);
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == Rarity.Common)
                    {
                        slotSprites[i].defaultSprite = commonDefaultSprite;
                        slotSprites[i].defaultSpriteState = commonSpriteState;
                    }
                }
                if (!IsSelected)
                {
                    ChangeSlotSprites(commonDefaultSprite, commonSpriteState);
                }
            }

            if (!_hasDate)
            {
                Image image = GetComponent<Image>();
                Sprite spriteForEmptyDateSlot = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarSlotEmpty);

                if (image != null && spriteForEmptyDateSlot != null)
                {
                    image.sprite = spriteForEmptyDateSlot;
                }
            }

            if (_missionTheme == Utils.MissionTheme.CalendarDefined)
            {
                Sprite commonMissionThemeIcon = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotIcon);
                if (commonMissionThemeIcon != null)
                {
                    missionThemeIcon.sprite = commonMissionThemeIcon;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else if (_missionTheme == Utils.MissionTheme.CalendarDefinedGolden)
            {
                Sprite goldenMissionThemeIcon = themeManager.GetThemedSprite(CalendarUIElementID.EventCalendarDefaultSlotIcon);
                if (goldenMissionThemeIcon != null)
                {
                    missionThemeIcon.sprite = goldenMissionThemeIcon;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else
            {
                for (int i = 0; i < missionThemeSprites.Length; i++)
                {
                    if (_missionTheme == missionThemeSprites[i].missionTheme)
                    {
                        missionThemeIcon.sprite = missionThemeSprites[i].missionThemeIcon;
                        missionThemeIcon.SetNativeSize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ticket widgets are hidden first so that only the Locked branch shows them; completion takes
    /// precedence over being unlocked, and a null unlockedEventMissions list counts as not
    /// unlocked.
    /// </summary>
    private void CheckLockStatus(DateTime currentTime, DateTime missionDate)
    {
        ticketPriceText.gameObject.SetActive(false);
        ticketImage.gameObject.SetActive(false);
        ticketBase.gameObject.SetActive(false);

        // The ID is always taken from the Event calendar, independent of _type.
        int missionID = SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(missionDate, Utils.CalendarType.Event);
        bool missionIsCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(missionID);
        bool missionGotUnlocked = false;

        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedEventMissions != null)
        {
            missionGotUnlocked = SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedEventMissions.Contains(missionID);
        }

        if (missionIsCompleted)
        {
            DailyMissionStatus = DailyMissionStatus.Completed;
        }
        else if (missionGotUnlocked)
        {
            DailyMissionStatus = DailyMissionStatus.Open;
        }
        else
        {
            ticketPriceText.gameObject.SetActive(true);
            ticketImage.gameObject.SetActive(true);
            ticketBase.gameObject.SetActive(true);
            DailyMissionStatus = DailyMissionStatus.Locked;
        }
    }

    /// <summary>
    /// Unclocks mission depending on the status of the rewarded video.
    /// </summary>
    public override void UpdateCalendarSlotInfo()
    {
        // When the mission's ID is in unlockedEventMissions, the ticket widgets are hidden, the
        // status becomes Open and the card opens through the click handler's open branch;
        // otherwise nothing changes.
        RuntimeMission placeholderMission = SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate, _type);
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedEventMissions.Contains(placeholderMission.MissionID))
        {
            ticketPriceText.gameObject.SetActive(false);
            ticketImage.gameObject.SetActive(false);
            ticketBase.gameObject.SetActive(false);

            DailyMissionStatus = DailyMissionStatus.Open;
            OnDACalendarSlotOnClick();
        }
    }

    protected override void OnDACalendarSlotOnClick()
    {
        if (DailyMissionStatus == DailyMissionStatus.Locked)
        {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();

            // A balance equal to the price is enough; for example, with 5 tickets and a price of 5
            // the unlock proceeds and leaves 0.
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency >= ticketPrice)
            {
                Popup popup = menuHandler.GetPopup(Utils.Popups.unlockEventMission);
                Popup.BtnDelegate button2 = () =>
                {
                    popup.Hide();
                };
                // Unlocking happens at once: the mission is set pending and resolved right away,
                // and only then is the price deducted by adding its negative, tagged as the
                // EventCalendarPlay sink.
                Popup.BtnDelegate button1 = () =>
                {
                    popup.Hide();
                    CalendarController calendar = GetComponentInParent<CalendarController>();

                    calendar.SetPendingDailyMission(SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate, _type).MissionID, this);
                    calendar.ResolvePendingDailyMission();
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(-ticketPrice, Utils.EventCurrencySinkOrSource.EventCalendarPlay, "");
                };
                // The dismiss delegate is passed ahead of the confirm delegate, the reverse of the
                // IAP popup below.
                popup.Init(string.Empty, string.Empty, "open", $"{ticketPrice}", string.Empty, null, Vector2.zero, button2, button1);

                menuHandler.ShowPopup(popup);
            }
            else
            {
                Popup popup = menuHandler.GetPopup(Utils.Popups.EventCurrencyIapPopup);
                string eventCurrencyPackSKU = "sku_event_currency_pack";
                // The analytics handler is subscribed before BuyItem so that a purchase raised
                // through IapBought is caught; the handler removes itself on its first call.
                Popup.BtnDelegate button1 = () =>
                {
                    AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
                    AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
                    IAPManager.PurchaseEventActive = true;
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(eventCurrencyPackSKU);
                    popup.Hide();
                };

                Popup.BtnDelegate button2 = () =>
                {
                    popup.Hide();
                };
                // The first text shows the pack's EventCurrencyAmount and the third shows its
                // store price.
                popup.Init($"{ SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(eventCurrencyPackSKU).EventCurrencyAmount }",
                            SingletonBase<LocalizationManager>.Instance.GetString("get_more_tickets"),
                            $"{SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(eventCurrencyPackSKU)}",
                            string.Empty, string.Empty, null, Vector2.zero, button1, button2);
                // Logged each time a locked day is tapped without enough tickets.
                AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown");
                menuHandler.ShowPopup(popup);
            }
        }
        else
        {
            // Open and Completed days open the event mission card and store the date in
            // SelectedEventMission rather than SelectedDailyMission.
            DailyMissionCard dailyMissionCard = GetComponentInParent<CalendarController>().dailyMissionCard;
            dailyMissionCard.OpenDailyMissionCard(SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate, _type));
            SingletonBase<GameManager>.Instance.SelectedEventMission = myMissionDate;
            GetComponentInParent<CalendarController>().SelectedDASlot = this;
        }
    }

    private void OnDestroy()
    {
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
    }

    /// <summary>
    /// Unsubscribes first, so it reacts to a single IapBought event per subscription; only a
    /// purchase of the event currency pack logs the conversion event.
    /// </summary>
    private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
    {
        AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
        string eventCurrencyPackSKU = "sku_event_currency_pack";
        if (sku.Equals(eventCurrencyPackSKU))
        {
            AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted");
        }
    }

    #endregion
}
