/*
 * Shows the end-of-mission coin reward and lets the player take it or, when ads are enabled, pick
 * the ad-doubled option. Enabling reads the reward amounts from MissionManager, scales the
 * displayed numbers by the GameManager multiplier, and either centres the single option or starts
 * the sparkle effect. Either button credits coins, completes and saves the mission once, and then
 * runs a one-shot callback or loads the Menu scene. Disabling restores the layout and stops the
 * sparkles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public partial class ChooseMissionReward : MonoBehaviour
{
    public GameObject sparklePrefab;
    public RectTransform normalRewardParent;
    public GameObject doubleRewardParent;
    public RectTransform doubleRewardCoffin;
    public Text normalRewardText;
    public Text doubleRewardText;
    public Text topic;

    public System.Action NormalCallback;
    public System.Action DoubleCallback;
    
    private GameManager _gman;
    private int _normalReward;
    private int _doubleReward;
    private bool _rewardCollected = false;
    DynamicGameObjectPool sparklePool;

    #region Unity methods

    void Awake()
    {
        // Stored so that OnDisable can put back the layout that OnEnable changes when ads are off.
        _normalCoffinAnchorMin = normalRewardParent.anchorMin;
        _normalCoffinAnchorMax = normalRewardParent.anchorMax;
    }

    void OnEnable()
    {
        _gman = GameManager.Instance;

        // Without a mission, the texts are left as they were and no sparkles start.
        if (MissionManager.Instance.Mission == null)
        {
            return;
        }

        _normalReward = MissionManager.Instance.CoinRewardAmount();
        _doubleReward = MissionManager.Instance.CoinRewardAmountWithAd();

        // Only the displayed values and the credited coins are scaled. For example, a base reward
        // of 50 with multiplier 2 shows 100.
        normalRewardText.text = (_normalReward * _gman.GetRewardMultiplier()).ToString();
        doubleRewardText.text = (_doubleReward * _gman.GetRewardMultiplier()).ToString();

        if (!SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
        {
            doubleRewardParent.SetActive(false);
            // Only the x anchors move to 0.5, which centres the lone option horizontally while
            // keeping its vertical anchors.
            normalRewardParent.anchorMin = new Vector2(.5f, normalRewardParent.anchorMin.y);
            normalRewardParent.anchorMax = new Vector2(.5f, normalRewardParent.anchorMax.y);
            topic.text = SingletonBase<LocalizationManager>.Instance.GetString("your_gift");
        }
        else
        {
            topic.text = SingletonBase<LocalizationManager>.Instance.GetString("choose_reward");
            StartCoroutine(Sparkle());
        }
    }

    void OnDisable()
    {
        doubleRewardParent.SetActive(true);
        normalRewardParent.anchorMin = _normalCoffinAnchorMin;
        normalRewardParent.anchorMax = _normalCoffinAnchorMax;

        // Ends the endless Sparkle loop.
        StopAllCoroutines();
    }

    #endregion



    #region Button actions

    public void OnClickNormalReward()
    {
        // This guard blocks repeated taps, and because neither button clears the flag, only one
        // reward is ever taken.
        if (_rewardCollected)
        {
            return;
        }

        _rewardCollected = true;

        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(_normalReward * _gman.GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward, string.Empty);
        SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();
        MissionManager.Instance.GiveRewards(MissionManager.Instance.Mission, false);

        if (SingletonBase<AdsHelper>.Instance.IsAdReady())
        {
            // The counter increases only when an ad is ready at this moment.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
        }

        MissionManager.Instance.CompleteMission(true);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        AnalyticsController.PlayerChoseMissionRewardEvent(false, _normalReward * _gman.GetRewardMultiplier(),
            _doubleReward * _gman.GetRewardMultiplier());
        
        if (NormalCallback != null)
        {
            NormalCallback();
            // Both callbacks are cleared, so whichever one the caller set runs only once.
            NormalCallback = null;
            DoubleCallback = null;
        }
        else
        {
            var SceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

            if (SceneScript.TryToShowInterstitial())
            {
                // When an interstitial is shown, leaving for the menu waits for it to close.
                // GoToMenu removes itself from the event, so it runs once.
                AdsHelper.InterstitialClosed += GoToMenu;
            }
            else
            {
                GoToMenu();
            }            
        }
    }

    public void OnClickDoubleReward()
    {
        if (_rewardCollected)
        {
            return;
        }

        _rewardCollected = true;

        // This path credits the same multiplied normal amount as the other button.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(_normalReward * _gman.GetRewardMultiplier(), Utils.CoinSinkOrSource.MissionReward, string.Empty);
        SingletonBase<PlayerDataManager>.Instance.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();
        MissionManager.Instance.GiveRewards(MissionManager.Instance.Mission, false);

        MissionManager.Instance.CompleteMission(true);
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        AnalyticsController.PlayerChoseMissionRewardEvent(true, _normalReward * _gman.GetRewardMultiplier(),
            _doubleReward * _gman.GetRewardMultiplier());

        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled() && SingletonBase<AdsHelper>.Instance.IsAdReady())
        {
            // The amounts are passed without the multiplier. For example, base rewards of 50 and
            // 100 pass 50 and 100. No null check or result handling follows, so control moves on
            // right after the ad is requested.
            SingletonBase<AdsHelper>.Instance.ShowRewardedAd(AdRewardType.Coins, "DoubleMissionReward",
                _doubleReward - _normalReward, _doubleReward, null);
        }

        if (DoubleCallback != null)
        {
            DoubleCallback();
            NormalCallback = null;
            DoubleCallback = null;
        }
        else
        {
            GoToMenu();
        }
    }

    #endregion



    private void GoToMenu()
    {
        AdsHelper.InterstitialClosed -= GoToMenu;
        // The scene load comes before activeScene is set, and both happen in the same call.
        SceneManager.LoadScene("Menu");
        GameManager.Instance.activeScene = Scenes.Menu;
    }

    private IEnumerator Sparkle()
    {
      // A new pool is built each time the coroutine starts, parented to the double-reward rect.
      sparklePool = new DynamicGameObjectPool(sparklePrefab, 10, 2, doubleRewardCoffin);

      while (true)
      {
        // The integer Range excludes its upper bound, so the offset is -90..89 on x and -60..59 on
        // y from the rect's anchored position.
        Vector2 pos = doubleRewardCoffin.anchoredPosition + 
                      new Vector2(
                        UnityEngine.Random.Range(-90, 90),
                        UnityEngine.Random.Range(-60, 60)
                      );
                      
        GameObject sparkle = sparklePool.AcquireObject();
        var rectTransform = sparkle.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = pos;
        
        // Spawns one sparkle every 0.4 unscaled seconds until OnDisable stops all coroutines.
        yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(.4f));
      }
    }
}
