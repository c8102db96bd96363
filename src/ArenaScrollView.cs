/*
 * Fills the carousel with a random-arena entry at index 0 followed by the arenas the player may
 * see, and writes the centred choice into the match settings. CreateList filters and sorts the
 * arena descriptions, sets itemCount and selects index 0, which reaches ItemSelected through the
 * base class's selection event. Items are built lazily by ObjectAtIndex and cached by index, with
 * index i > 0 showing list entry i - 1. In KOTH mode each item shows the stored high score for its
 * arena.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll view with the Arenas and the Random Arena.
/// </summary>
public class ArenaScrollView : ScrollViewBehavior
{
    #region incode settings
    //Control whether we want to show the levels that are locked by achievements
    private const bool HIDE_ACHIEVEMENT_LEVELS = false;
    #endregion
    #region Public Controls
    public GameObject scrollViewItemPrefab;
    public GameObject highlightImageObj;
    #endregion

    /// <summary>
    /// Visible arenas in display order; list index i maps to item index i + 1.
    /// </summary>
    private List<ContentInfoScriptable> _arenas = new List<ContentInfoScriptable>();
    /// <summary>
    /// Built items keyed by item index; entries stay until CreateList or Refresh clears the cache.
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

    private bool _unlockedItemSelected = true;
    public bool UnlockedItemSelected 
    {
        get
        {
            return _unlockedItemSelected;
        }
        private set
        {
            _unlockedItemSelected = value;
        }
    }
    private Utils.GameMode _selectedGameMode;


    /// <summary>
    /// Create the list of all the arenas.
    /// </summary>
    public override void CreateList()
    {
        GameManager gameManager = GameManager.Instance;

        _arenas.Clear();
        _itemCache.Clear();
        _selectedGameMode = MatchSettings.Instance.gameMode;

        // Only arenas unlocked by slot machine, purchase or achievement are fetched. Three filters
        // then drop locked arenas of one theme, arenas not available for display, and arenas not
        // allowed in KOTH when that is the mode.
        foreach (ArenaContentInfoScriptable info in ResourceManagerMono.Instance.GetArenaContentInfos(new Utils.UnlockedBy[]{ Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement})) {

            //Do not include locked ObdeLia levels
            if (info.Theme == Utils.LevelTheme.ObdeLia && !PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(info.ID)) {
                continue;
            }

            //Don't add ones that aren't available for display. (Usually for build ins)
            if(info.GameAvailibility == Utils.UnlockedBy.NONE)
            {
                continue;
            }

            //Don't allow it if it's not KOTH available and we're in KOTH
            if(_selectedGameMode == Utils.GameMode.Koth && !info.AllowedInKoth) {
                continue;
            }

            _arenas.Add(info);
        }

        // Order: opened arenas first, then by theme enum value, then by ID; for example, an opened
        // arena with ID 9 comes before a locked one with ID 2.
        _arenas.Sort(delegate (ContentInfoScriptable x, ContentInfoScriptable y)
        {
            //Openned on left
            bool openedX = PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(x.ID);
            bool openedY = PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(y.ID);
            if (openedX && !openedY) return -1;
            else if (!openedX && openedY) return 1;
            //Sort normal
            else
            {
                //Group by Theme
                int themeComparison = ((int)x.Theme) - ((int)y.Theme);
                if (themeComparison != 0) {
                    return themeComparison;
                }

                return x.ID.CompareTo(y.ID);
            }
        });

        //+1 because of random arena
        itemCount = _arenas.Count + 1;

        // Index 0 is the random entry, so itemCount is one more than the arena count, and the
        // bounds are recomputed for it.
        ItemCountChanged();
        
        OnItemSelected -= ItemSelected;
        OnItemSelected += ItemSelected;
        // Setting CurrentItem jumps to the random entry; when that changes the reported index,
        // ItemSelected stores level 0.
        CurrentItem = 0;
    }
    
    protected override void ItemCountChanged()
    {
        // Only a non-repeating list gets bounds here, with a 60-unit spring and a length of
        // count of listed opened arenas × spacing. With n of them the top bound is slot n, which is
        // the last opened arena, since opened arenas sort right after the random entry.
        if(repeating == false)
        {
            _springLength = 60f;
            _fullScrollingLength = _arenas.FindAll(a => PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(a.ID)).Count * distanceBetweenItems;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject gameObject;

        try
        {
            // A missing key is caught and treated as not cached.
            gameObject = _itemCache[index];

            //Change the Item that was locked but now should be unlocked IF we should actually show the achievement levels
            CarSelectionScrollViewItem viewItem = gameObject.GetComponent<CarSelectionScrollViewItem>();
            // A cached item built as locked is shown as unlocked once its arena appears among the
            // opened level ids: info button off, name on, image tint reset to white.
            if (viewItem.isLocked && (PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(viewItem.objectId) == true)) {
                viewItem.infobuttonObj.SetActive(false);
                viewItem.nameObj.SetActive(true);
                viewItem.imageObj.GetComponent<Image>().color = Color.white;
            }

        }
        catch(KeyNotFoundException)
        {
            gameObject = null;
        }

        if(gameObject == null && loadIfNotInCache)
        {
            // Index 0 builds the random entry from no arena, and other indices use the arena one
            // place earlier in the list; the new item is cached.
            gameObject = CreateArenaScrollViewItem(index == 0 ? null : _arenas[index - 1]);
            _itemCache[index] = gameObject;
        }

        return gameObject;
    }

    public override void ObjectHidden(GameObject item) { }

    private GameObject CreateArenaScrollViewItem(ContentInfoScriptable arena)
    {
        List<Sprite> gameObjectSprites = new List<Sprite>();
        bool hasInfoButton = false;
        string name;

        if (arena == null)
        {
            // The random entry collects the thumbnails of arena ids 1 to 5, and having more than
            // one sprite is passed on as a flag when the item is built.
            for (int i = 1; i <= 5; i++) //enough pics for water level
            {
                ArenaContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(i);
                gameObjectSprites.Add(contentInfo.Thumb);
            }
            name = LocalizationManager.Instance.GetString("random");
        }
        else
        {
            gameObjectSprites.Add(arena.Thumb);
            name = LocalizationManager.Instance.GetString(arena.NameKey);

            bool isLocked = !PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(arena.ID);
            if (isLocked &&
                arena.GameAvailibility == Utils.UnlockedBy.Achievement) {
                hasInfoButton = true;
            }
            //Slot Machine and IAP should never have info buttons.
        }

        // The random entry uses object id 0, which ItemSelected later reads as unlocked and stores
        // as level 0.
        return CreateScrollViewItem(name, gameObjectSprites.ToArray(), hasInfoButton, arena == null ? 0 : arena.ID);
    }

    private GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId)
    {
        GameObject newListItem = Instantiate<GameObject>(scrollViewItemPrefab);

        CarSelectionScrollViewItem viewItemScript = newListItem.GetComponent<CarSelectionScrollViewItem>();

        // The fifth argument is true for the random entry and for arenas not yet opened.
        viewItemScript.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId == 0 || PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(objectId) == false, Utils.ItemType.Level, true);
        viewItemScript.objectId = objectId;

        //Show score for KOTH mode
        if (viewItemScript.trophyImage != null && viewItemScript.trophyLabel != null) {
            //only show for KOTH mode and for Levels with high scores
            if (_selectedGameMode == Utils.GameMode.Koth && PlayerDataManager.Instance.PlayerData.kothHighScores.ContainsKey(objectId)) {
                // The score is shown only in KOTH mode for arenas with a stored high score;
                // otherwise both trophy objects are hidden.
                viewItemScript.trophyImage.SetActive(true);
                viewItemScript.trophyLabel.SetActive(true);

                int score = PlayerDataManager.Instance.PlayerData.kothHighScores[objectId];
                viewItemScript.trophyLabel.GetComponent<Text>().text = score.ToString();

            } else {
                viewItemScript.trophyImage.SetActive(false);
                viewItemScript.trophyLabel.SetActive(false);
            }
        }
        Debug.Log("SHOWING CAR NAME " + name);
        //Container was never set, so just leave it where it was instantiated
        return newListItem;
    }


    public void SetKothModeLevels(bool kothModeLevels)
    {

    }

    /// <summary>
    /// Runs on every change of the centred index: stores the arena id as the match level (0 for
    /// random) and records whether it may be played.
    /// </summary>
    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem viewItem = item.GetComponent<CarSelectionScrollViewItem>();

        MatchSettings.Instance.level = viewItem.objectId;

        //Item is unlocked only when it is random or the level has been unlocked by achievement or purchased.
        UnlockedItemSelected = viewItem.objectId == 0 || PlayerDataManager.Instance.PlayerData.openLevelIds.Contains(viewItem.objectId);
    }

    /// <summary>
    /// Needs to Refresh the ScrollView if not used as singleton,
    /// Since that dumb behaviour will keep the gameobjects active.
    /// </summary>
    public new void Refresh()
    {
        // Because this hides the base version, only calls through an ArenaScrollView reference
        // rebuild the list when the game mode has changed since the last build; the view always
        // returns to the random entry.
        base.Refresh();
        //Game mode has changed, so we need to reload 
        if(MatchSettings.Instance.gameMode != _selectedGameMode)
        {
            _itemCache.Clear();
            CreateList();
        }
        CurrentItem = 0;
    }

    /// <summary>
    /// Private helpers that show, reset or hide the highlight object; each does nothing when none
    /// is assigned.
    /// </summary>
    private void Highlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(true);
        }
    }

    private void ResetAnimation()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
        }
    }

    private void UnHighlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(false);
        }
    }

    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

}
