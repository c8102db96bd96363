/*
 * Drives one day cell of the mission calendar. InitializeCalendarSlot looks up the day's mission
 * and picks a DailyMissionStatus from the date, completion, the player's unlocked list and whether
 * ads are enabled. Every status assignment runs RefreshStatus, which shows or hides the status
 * icon, greys the cell, blanks it or spawns a chest. Sprites come from the rarity table, and
 * RefreshSlotTheme overrides the Common sprites and the theme icon when a theme is active. A click
 * either shows the rewarded-video unlock popup for a locked day or opens the mission card and
 * records the selection; UpdateCalendarSlotInfo reopens the day once its mission ID appears in the
 * unlocked list.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SoundButton))]
public class DACalendarSlot : CalendarUIElement
{
    #region Fields

    [Header("Slot Components")]
    public Text dateLabel;
    public Image statusIcon;
    public Image missionThemeIcon;
    /// <summary>
    /// Looked up by rarity for the default and selected sprites; RefreshSlotTheme overwrites the
    /// Common entries at runtime with themed sprites, so later selection changes reuse the themed
    /// ones.
    /// </summary>
    public DACalendarSlotSprites[] slotSprites;
    public Sprite emptySlotSprite;
    public DaCalendarSlotMissionThemeSprites[] missionThemeSprites;
    public GameObject ChestSlot;
    public Utils.CalendarType _type;

    /// <summary>
    /// ChestMonth, ChestUnlockThreshold and chestMission are read only when the status becomes
    /// Chest, so SetChestSlotVariables must run before InitializeChestCalendarSlot.
    /// </summary>
    private int ChestUnlockThreshold;
    private DateTime ChestMonth;
    private RuntimeMission chestMission;
    private bool _isSelected;
    [SerializeField]
    private DaCalendarSlotComponentIcons slotComponentIcons;
    protected Rarity _missionRarity;
    protected Utils.MissionTheme _missionTheme;
    /// <summary>
    /// False marks an empty cell with no date, and RefreshSlotTheme then applies the themed
    /// empty-slot sprite.
    /// </summary>
    protected bool _hasDate = true;
    
    public DateTime myMissionDate;
    #endregion

    #region Properties

    /// <summary>
    /// Day of the month of the assigned mission, -1 until InitializeCalendarSlot runs.
    /// </summary>
    public int dayNumber = -1; 
    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        // Only the slotSprites entry whose rarity matches the mission is applied; when no entry
        // matches, only the flag changes.
        set
        {
            if (value)
            {
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == _missionRarity)
                     { 
                        ChangeSlotSprites(slotSprites[i].selectedSprite, slotSprites[i].selectedSpriteState);
                    }
                }
            }
            else
            {
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == _missionRarity)
                    {
                        // Deselecting an empty cell (status None) rebuilds its blank look rather
                        // than applying the default sprite.
                        if (DailyMissionStatus == DailyMissionStatus.None)
                        {
                            SetNoDateForCalendarSlot();
                        }
                        else
                        {
                            ChangeSlotSprites(slotSprites[i].defaultSprite, slotSprites[i].defaultSpriteState);
                        }
                    }
                }
            }
            // Assigned after the sprite swap, so RefreshSlotTheme reached through
            // SetNoDateForCalendarSlot during a deselect still reads the old true value and leaves
            // the current sprite alone.
            _isSelected = value;
        }
    }

    [SerializeField]
    private DailyMissionStatus _dailyMissionStatus;

    public DailyMissionStatus DailyMissionStatus
    {
        get
        {
            return _dailyMissionStatus;
        }
        // Every assignment, even of the same value, reruns RefreshStatus; this is how status
        // changes reach the visuals.
        protected set
        {
            _dailyMissionStatus = value;
            RefreshStatus();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Undoes what earlier statuses changed: it reactivates the label and icons, restores
    /// interactivity, the Image and full color on every active Graphic, and destroys a second child
    /// such as a chest spawned by the Chest status.
    /// </summary>
    protected void ResetSlot()
    {
        dateLabel.gameObject.SetActive(true);
        statusIcon.gameObject.SetActive(true);
        missionThemeIcon.gameObject.SetActive(true);
        GetComponent<SoundButton>().interactable = true;
        GetComponent<Button>().enabled = true;
        GetComponent<Image>().enabled = true;
        Graphic[] slotComponents = GetComponentsInChildren<Graphic>();

        for (int i = 0; i < slotComponents.Length; i++)
        {
            slotComponents[i].color = new Color(255, 255, 255, 1f);
        }

        // Destroy takes effect at the end of the frame, so the removed child still counts in
        // childCount until then, and only the child at index 1 is removed per reset.
        if (transform.childCount > 1)
        {
            Destroy(transform.GetChild(1).gameObject);
            Debug.Log("Destroyed child");
        }
        _hasDate = true;
    }

    public void InitializeEmptyCalendarSlot()
    {
        DailyMissionStatus = DailyMissionStatus.None;
    }

    public void InitializeChestCalendarSlot()
    {
        DailyMissionStatus = DailyMissionStatus.Chest;
    }

    public void SetChestSlotVariables(DateTime date, int openThreshold, RuntimeMission mission)
    {
        ChestMonth = date;
        ChestUnlockThreshold = openThreshold;
        chestMission = mission;
    }

    /// <summary>
    /// Status rules, traced: with today the 10th, a day-8 mission that is neither completed nor in
    /// unlockedDailyMissions is Locked when IsAdsEnabled returns true and Open when it returns
    /// false; day 10 is Open or Completed; day 12 is Disabled. The type parameter is not used here.
    /// </summary>
    public virtual void InitializeCalendarSlot(DateTime currentTime, DateTime missionDate, Utils.CalendarType type = Utils.CalendarType.SuperStar)
    {
        // Clears leftovers from any earlier initialization of this cell, such as grey colors or a
        // chest child, before new state is applied.
        ResetSlot();

        RuntimeMission placeHolderMission = SingletonBase<MissionManager>.Instance.GetDailyMission(missionDate);
        SoundButton soundButtton = GetComponent<SoundButton>();

        _missionRarity = placeHolderMission.Rarity;
        myMissionDate = missionDate;
        _missionTheme = placeHolderMission.MissionTheme;

        dayNumber = missionDate.Day;
        // Common missions skip this step when a theme is active; RefreshSlotTheme at the end
        // supplies their sprites.
        if(placeHolderMission.Rarity != Rarity.Common || !SingletonBase<GameManager>.Instance.ThemeManager.HasTheme)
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
        
        bool missionDateIsInThePast = HelperMethods.IsInThePast(currentTime, missionDate);
        bool missionDateIsNow = HelperMethods.IsNow(currentTime, missionDate);

        int missionID = SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(missionDate);
        bool missionIsCompleted = SingletonBase<MissionManager>.Instance.IsMissionCompleted(missionID);
        bool missionGotUnlocked = SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions.Contains(missionID);
        bool goldBarIAPEnabled = SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled();

        if (missionDateIsInThePast)
        {
            if (missionIsCompleted)
            {
                DailyMissionStatus = DailyMissionStatus.Completed;
            }
            else
            {
                // A past day that is not completed opens without the video when its ID is already
                // unlocked or when IsAdsEnabled returns false.
                if (missionGotUnlocked || !goldBarIAPEnabled)
                {
                    DailyMissionStatus = DailyMissionStatus.Open;
                }
                else
                { 
                    DailyMissionStatus = DailyMissionStatus.Locked;
                }
            }
        }
        else if (missionDateIsNow)
        {
            if (missionIsCompleted)
            {
                DailyMissionStatus = DailyMissionStatus.Completed;
            }
            else
            {
                DailyMissionStatus = DailyMissionStatus.Open;
            }
        }
        else
        {
            DailyMissionStatus = DailyMissionStatus.Disabled;
        }

        dateLabel.text = missionDate.Day.ToString();
        soundButtton.onClick.RemoveAllListeners(); // Necessary because listener added NEW LISTENER added every time InitializeCalendarSlot() called
        soundButtton.onClick.AddListener(() => OnDACalendarSlotOnClick());
        // Runs last, so themed Common sprites and the theme icon replace what the rarity and
        // status steps set.
        RefreshSlotTheme();
    }

    /// <summary>
    /// Blanks a cell that has no day: after ResetSlot and a theme refresh it hides the label and
    /// icons and disables the Button and background Image, so the cell neither shows nor reacts.
    /// _hasDate is cleared last, so the theme refresh here still takes the dated path.
    /// </summary>
    private void SetNoDateForCalendarSlot()
    {
        ResetSlot();
        RefreshSlotTheme();
        Graphic[] slotComponents = GetComponentsInChildren<Graphic>();
        for (int i = 0; i < slotComponents.Length; i++)
        {
            slotComponents[i].color = new Color(255, 255, 255, 1f);
        }

        dateLabel.gameObject.SetActive(false);
        statusIcon.gameObject.SetActive(false);
        missionThemeIcon.gameObject.SetActive(false);
        GetComponent<Button>().enabled = false;
        GetComponent<Image>().enabled = false;
        _hasDate = false;
    }

    /// <summary>
    /// Greys every active Graphic to 0.4 and makes the button non-interactable; ResetSlot restores
    /// both on the next initialization.
    /// </summary>
    private void DisableCalendarSlot()
    {
        Graphic[] imageComponents = GetComponentsInChildren<Graphic>();
        for (int i = 0; i < imageComponents.Length; i++)
        {
            imageComponents[i].color = new Color(0.4f, 0.4f, 0.4f, 1F);
        }
        GetComponent<SoundButton>().interactable = false;
    }

    /// <summary>
    /// Only reports missing inspector references; no other setup happens here.
    /// </summary>
    protected override void OnEnable()
    {
        if (dateLabel == null || statusIcon == null)
        {
            Debug.LogError("ERROR! Calendar slot's components not set! ");
            return;
        }
    }

    /// <summary>
    /// Refresh button/icon sprites if there is any theme set
    /// </summary>
    public override void RefreshSlotTheme()
    {
        // Without an active theme nothing changes, and the sprites from the inspector or the
        // rarity table stay.
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;
        if (themeManager.HasTheme)
        {
            // Themed Common sprites are also written into the Common entries of slotSprites so
            // that IsSelected restores them on deselect; the disabled state reuses the up sprite.
            if (_missionRarity == Rarity.Common)
            {
                Sprite commonDefaultSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotUp);
                SpriteState commonSpriteState = new SpriteState()
                {
                    pressedSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotDown),
                    disabledSprite = commonDefaultSprite
                };
                emptySlotSprite = themeManager.GetThemedSprite(CalendarUIElementID.CalendarSlotEmpty);
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].rarity == Rarity.Common)
                    {
                        slotSprites[i].defaultSprite = commonDefaultSprite;
                        slotSprites[i].defaultSpriteState = commonSpriteState;
                    }
                }
                // A selected cell keeps its selected sprite; only the table is updated.
                if (!_isSelected)
                {
                    ChangeSlotSprites(commonDefaultSprite, commonSpriteState);
                }
            }

            if (!_hasDate)
            {
                Image image = GetComponent<Image>();
                Sprite spriteForEmptyDateSlot = themeManager.GetThemedSprite(CalendarUIElementID.CalendarSlotEmpty);

                if (image != null && spriteForEmptyDateSlot != null)
                {
                    image.sprite = spriteForEmptyDateSlot;
                }
            }

            // CalendarDefined and CalendarDefinedGolden both use the same themed icon, and a null
            // lookup keeps the current icon.
            if (_missionTheme == Utils.MissionTheme.CalendarDefined)
            {
                Sprite commonMissionThemeIcon = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotIcon);
                if (commonMissionThemeIcon != null)
                {
                    missionThemeIcon.sprite = commonMissionThemeIcon;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else if (_missionTheme == Utils.MissionTheme.CalendarDefinedGolden)
            {
                Sprite goldenMissionThemeIcon = themeManager.GetThemedSprite(CalendarUIElementID.CalendarDefaultSlotIcon);
                if (goldenMissionThemeIcon != null)
                {
                    missionThemeIcon.sprite = goldenMissionThemeIcon;
                    missionThemeIcon.SetNativeSize();
                }
            }
            else
            {
                // The loop has no break, so with duplicate entries the last match wins; with no
                // match the icon keeps its previous sprite.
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
    /// Maps the status to visuals: Locked and Completed show the videoLock or checkMark icon at
    /// native size, Open hides the icon, and Disabled hides it and greys the cell.
    /// </summary>
    private void RefreshStatus()
    {
        switch (DailyMissionStatus)
        {
            case DailyMissionStatus.None:
                SetNoDateForCalendarSlot();
                break;
            case DailyMissionStatus.Disabled:
                statusIcon.gameObject.SetActive(false);
                DisableCalendarSlot();
                break;
            case DailyMissionStatus.Locked:
                statusIcon.gameObject.SetActive(true);
                statusIcon.sprite = slotComponentIcons.videoLock;
                statusIcon.SetNativeSize();
                GetComponent<SoundButton>().interactable = true;
                break;
            case DailyMissionStatus.Open:
                statusIcon.gameObject.SetActive(false);
                GetComponent<SoundButton>().interactable = true;
                break;
            case DailyMissionStatus.Completed:
                statusIcon.gameObject.SetActive(true);
                statusIcon.sprite = slotComponentIcons.checkMark;
                statusIcon.SetNativeSize();
                GetComponent<SoundButton>().interactable = true;
                break;
            // Blanks the cell, then spawns the chest prefab configured with the values from
            // SetChestSlotVariables; parenting with worldPositionStays false keeps the prefab's
            // local layout inside the cell.
            case DailyMissionStatus.Chest:
                SetNoDateForCalendarSlot();
                GetComponent<Image>().enabled = false;
                var chest = Instantiate(ChestSlot);
                chest.GetComponent<CalendarSlotChest>().Setup(ChestMonth, ChestUnlockThreshold, chestMission);
                chest.transform.SetParent(transform, false);
                break;
        }
    }

    /// <summary>
    /// The Image holds the normal sprite, while the SoundButton's spriteState carries the pressed
    /// and disabled sprites.
    /// </summary>
    protected void ChangeSlotSprites(Sprite defaultSprite, SpriteState spriteState)
    {
        Image image = GetComponent<Image>();
        image.sprite = defaultSprite;
        SoundButton soundButtton = GetComponent<SoundButton>();
        soundButtton.spriteState = spriteState;        
    }

    /// <summary>
    /// Unclocks mission depending on the status of the rewarded video.
    /// </summary>
    public virtual void UpdateCalendarSlotInfo()
    {
        // Does nothing until the mission ID is in unlockedDailyMissions; once it is, the status
        // becomes Open, so the click handler below takes the open branch and shows the mission
        // card.
        RuntimeMission placeholderMission = SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate);
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.unlockedDailyMissions.Contains(placeholderMission.MissionID))
        {
            DailyMissionStatus= DailyMissionStatus.Open;
            OnDACalendarSlotOnClick();
        }
    }

    /// <summary>
    /// Locked cells show the unlock popup; every other status, including Completed, opens the
    /// mission card and marks this cell as the controller's selection.
    /// </summary>
    protected virtual void OnDACalendarSlotOnClick()
    {
        if (DailyMissionStatus == DailyMissionStatus.Locked)
        {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
            Popup popup = menuHandler.GetPopup(Utils.Popups.UnlockDailyMission);
            Popup.BtnDelegate button2 = () =>
            {
                popup.Hide();
            };
            // The confirm path registers this slot and mission ID as pending with the
            // CalendarController before starting the rewarded ad; the dismiss delegate is passed
            // to Init ahead of this one.
            Popup.BtnDelegate button1 = () =>
            {
                popup.Hide();
                GetComponentInParent<CalendarController>().SetPendingDailyMission (
                    SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate).MissionID, this);
                SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.UnlockDailyMission, "UnlockDailyMission");
            };
            popup.Init(string.Empty, SingletonBase<LocalizationManager>.Instance.GetString("watch_a_video_to_unlock"), string.Empty, 
                string.Empty, string.Empty, null, Vector2.zero, button2, button1);
            menuHandler.ShowPopup(popup);
        }
        else
        {
            DailyMissionCard dailyMissionCard = GetComponentInParent<CalendarController>().dailyMissionCard;       
            dailyMissionCard.OpenDailyMissionCard(  
                SingletonBase<MissionManager>.Instance.GetDailyMission(myMissionDate));
            // Stores the date, not the mission object, as the selection on GameManager.
            SingletonBase<GameManager>.Instance.SelectedDailyMission = myMissionDate;
            GetComponentInParent<CalendarController>().SelectedDASlot = this;
        }
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Status icon sprites assigned in the inspector: checkMark for Completed and videoLock for
    /// Locked.
    /// </summary>
    [Serializable]
    private struct DaCalendarSlotComponentIcons
    {
        public Sprite checkMark;
        public Sprite videoLock;
    }

    #endregion
}
