/*
 * Timed offer that multiplies the last classic reward through a rewarded ad. Show computes the
 * prize and starts a countdown read from remote settings. Update counts down in unscaled time and,
 * at zero, exits the same way as the close button. Every exit runs the stored close action and
 * deactivates the object, and the two non-ad exits bump the interstitial counter when an ad is
 * ready.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverOffer : MonoBehaviour
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _durationLabel;

    [SerializeField]
    private Text _prizeLabel;

    private float _timer;
    private Action _closeAction;
    private int coinPrize;

    void Update()
    {
        // Unscaled time keeps the countdown running while timeScale is 0. The label truncates, so
        // 4.7 s shows "4".
        if (_timer > 0f)
        {
            _timer -= Time.unscaledDeltaTime;
            DateTime dateTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            _durationLabel.text = ((int)_timer).ToString();
        }
        else
        {
            // Reached as soon as the timer is zero or below, including on the first frame if the
            // remote view time is not positive.
            if (SingletonBase<AdsHelper>.Instance.IsAdReady())
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
                SingletonBase<PlayerDataManager>.Instance.SaveGame();
            }

            InvokeCloseAction();
            gameObject.SetActive(false);
        }
    }

    public void Show(Action closeAction)
    {
        // First classic win of the day triples the reward and marks the date, so a later Show the
        // same day doubles it. Example: lastClassicReward 40 gives 120, then 80.
        int adFactor = 2;

        if (SingletonBase<PlayerDataManager>.Instance.CanBeFirstClassicWinOfDay())
        {
            SingletonBase<PlayerDataManager>.Instance.SetFirstClassicWinDate();
            adFactor = 3;
        }

        coinPrize = SingletonBase<PlayerDataManager>.Instance.lastClassicReward * adFactor;

        _title.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_times_reward", adFactor.ToString());

        // Timer and close action are set before SetActive so the first Update sees the new
        // countdown.
        _closeAction = closeAction;
        _timer = SingletonBase<RemoteSettingsManager>.Instance.GameOverOfferViewTime;
        _prizeLabel.text = coinPrize.ToString();
        gameObject.SetActive(true);
        GetComponentInChildren<SmoothPositionAnimation>().Play();
    }

    public void OnClickClose()
    {
        if (SingletonBase<AdsHelper>.Instance.IsAdReady())
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.interstitialCounter++;
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
        }

        InvokeCloseAction();
        gameObject.SetActive(false);
    }

    public void OnClickCollectPrize()
    {
        // The close action runs right after the ad is requested; the ad itself is handled by
        // AdsHelper with coinPrize as the amount.
        ShowAd();
        InvokeCloseAction();
        gameObject.SetActive(false);
    }

    private void ShowAd()
    {
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "GameOverOffer", coinPrize);
    }

    private void InvokeCloseAction()
    {
        // A null close action is allowed and simply skipped.
        if (_closeAction != null)
        {
            _closeAction();
        }
    }
}
