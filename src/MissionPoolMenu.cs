/*
 * Lets the player browse stadium groups on a ring view, spend keys to unlock the selected group
 * and enter it, which swaps the menu background level and the music. Every step shares one
 * BackgroundScene that is found lazily and cached. ChangeBGLevel remembers the last level it
 * applied, so asking for the same level again does nothing. Going back restores the scene's own
 * level and mode before its cars are reloaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPoolMenu : MenuScreenBase
{
    public MissionPoolRingView ringView;
    public Text titleText;

    public Text keyText;

    public Button playButton;
    public GameObject playButtonMiddle;

    public Button unlockButton;
    public GameObject unlockButtonMiddle;

    public GameObject lockedInfo;
    public Text unlockPriceLabel;
    public Text unlockButtonPriceLabel;

    /// <summary>
    /// -1 matches no level, so the first ChangeBGLevel call always applies.
    /// </summary>
    private int _currentBGLevel = -1;
    private BackgroundScene _bgScene;

    public void EnterSelectedMissionPool()
    {
        SingletonBase<GameManager>.Instance.CurrentMissionPool = ringView.CurrentPool;

        BackgroundScene bs = BgScene();
        // A menuBackgroundLevelID of 0 means the pool has no background of its own, so the scene's
        // default bgLevelID is used; the background always switches to King of the Hill mode here.
        int level = ringView.CurrentPool.menuBackgroundLevelID != 0 ? ringView.CurrentPool.menuBackgroundLevelID : bs.bgLevelID;
        ChangeBGLevel(level, Utils.GameMode.Koth);

        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.MissionSelection);

        string musicPath = SingletonBase<GameManager>.Instance.CurrentMissionPool.musicFile;
        // Only null falls back to the general menu music; any other value from the pool is passed
        // on as it is.
        if (musicPath == null)
        {
            musicPath = SingletonBase<AudioManager>.Instance.basicMusicFile;
        }
        SingletonBase<AudioManager>.Instance.ChangeMusic(musicPath);
    }

    public void IAPOnClick()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    public void UnlockSelectedMissionPool()
    {
        
        // The check is strict, so a price equal to the key count is allowed: 5 keys and a price of
        // 5 leave 0. Returning here changes nothing.
        if (ringView.CurrentPool.unlockPrice > SingletonBase<PlayerDataManager>.Instance.PlayerData.keys)
        {
            Debug.Log("Not enough keys to unlock");
            return;
        }
        
        // Keys are taken, the lock flag is set and the game is saved before the achievement and
        // view refresh run, so the unlock is already stored when those later steps run.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddKeys(-ringView.CurrentPool.unlockPrice);
        ringView.CurrentPool.lockOpened = true;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.AchievementManager.CompleteAchievementType(AchievementManager.AchievementType.UnlockStadium, (int)ringView.CurrentPool.id);
        // Only the item at the current index is redrawn, followed by the buttons for the current
        // pool.
        MissionPoolItem mpitem = ringView.ObjectAtIndex(ringView.CurrentItem, false).GetComponent<MissionPoolItem>();
        mpitem.Refresh();
        ringView.RefreshButtons(ringView.CurrentPool);
    }


    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
        BgScene().MoveCamera(true);
        titleText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();

    }

    public override void DidEnterMenu()
    {        
        base.DidEnterMenu();       
        keyText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys.ToString();
    }

    public override void Hide()
    {
        base.Hide();
        BgScene().MoveCamera(false);
    }

    public override void TransitionToPreviousScreen()
    {
        base.TransitionToPreviousScreen();
        // Restores the scene's own level and mode. Because ChangeBGLevel skips an unchanged level,
        // Retry only runs when a pool had switched it, while LoadBGCars runs every time.
        ChangeBGLevel(BgScene().bgLevelID, BgScene().gameMode);
        BgScene().LoadBGCars();
    }

    // Private
    private void ChangeBGLevel(int level, Utils.GameMode gameMode)
    {
        // Skipping here keeps the scene from reloading when the same level is asked for twice.
        if (level == _currentBGLevel)
        {
            return;
        }
        // Match settings are written in demo mode before Retry and LoadRandomCars run on the
        // scene.
        SingletonBase<MatchSettings>.Instance.level = level;
        SingletonBase<MatchSettings>.Instance.demoMode = true;
        SingletonBase<MatchSettings>.Instance.gameMode = gameMode;

        _currentBGLevel = level;
        BgScene().Retry();
        BgScene().LoadRandomCars();
    }

    private BackgroundScene BgScene()
    {
        // Caches the first BackgroundScene found. Unity's null check also treats a destroyed
        // object as null, so a replaced scene is looked up again.
        if (_bgScene != null)
        {
            return _bgScene;
        }
        _bgScene = FindObjectOfType<BackgroundScene>();
        return _bgScene;
    }
}
