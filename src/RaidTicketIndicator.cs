/*
 * Keeps the raid ticket count and the ticket ad button in sync. Refresh runs whenever the static
 * TicketsChanged event fires while the indicator is enabled. It chooses one of three states: no
 * connection or no ready ad, where the button is off and a recheck runs after two seconds;
 * cooldown still running, where the button is off and UpdateTimer counts down; or ready, where the
 * button is on and shows the reward. OnClickWatchAd pushes the cooldown forward before it shows
 * the ad.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;

public class RaidTicketIndicator : MonoBehaviour
{
    [SerializeField]
    private Text _ticketCountText;
    [SerializeField]
    private Text _adText;
    [SerializeField]
    private Button _adButton;
    [SerializeField]
    private Text _adTimerText;

    /// <summary>
    /// The subscription is paired with the removal in OnDisable. Without it, the static event would
    /// keep calling Refresh on a disabled indicator.
    /// </summary>
    private void OnEnable()
    {
        PlayerDataManager.TicketsChanged += OnTicketsChanged;
    }

    private void OnDisable()
    {
        PlayerDataManager.TicketsChanged -= OnTicketsChanged;
    }

    private void OnTicketsChanged(int amount)
    {
        Debug.Log("Ticket amount changed");
        Refresh();
    }

    public void Refresh()
    {
        _ticketCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency.ToString();

        int reward = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossAdTicketReward;
        // The ad counts as available only when both internet and a ready ad are present.
        bool connection = SingletonBase<GameManager>.Instance.HasInternetConnection() && SingletonBase<AdsHelper>.Instance.IsAdReady();
        if (!connection)
        {
            _adTimerText.text = reward.ToString();
            _adButton.interactable = false;
            // CheckAdStatus calls Refresh again after two seconds, so this branch keeps polling
            // until an ad is ready.
            StartCoroutine(CheckAdStatus());
            return;
        }

        // The cooldown end is compared with server time, or device time, from GameManager.
        if (SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime > SingletonBase<GameManager>.Instance.GetServerOrDeviceTime())
        {
            _adButton.interactable = false;
            StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime));
        }
        else
        {
            _adButton.interactable = true;
            _adTimerText.text = reward.ToString();
        }
    }

    private IEnumerator CheckAdStatus()
    {
        yield return new WaitForSeconds(2);
        Refresh();
    }

    public void OnClickMoreTickets()
    {
        // The currency popup opens only when a parent RaidBossMenu exists and is active in the
        // hierarchy.
        RaidBossMenu menu = GetComponentInParent<RaidBossMenu>();
        if (menu != null && menu.gameObject.activeInHierarchy)
        {
            menu.ShowEventCurrencyPopup();
        }
    }

    public void OnClickWatchAd()
    {
        Debug.Log("Watch ticket ad");
        // The button is disabled and the cooldown extended before the ad is shown, so a second tap
        // cannot request another ad while this one plays.
        _adButton.interactable = false;
        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.IncreaseTicketAdAvailableTime();
        StartCoroutine(UpdateTimer(SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.ticketAdAvailableTime));
        int reward = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossAdTicketReward;
        SingletonBase<AdsHelper>.Instance.ShowTicketAd(reward, "RaidBossGetTicketsForAd");
    }
    
    /// <summary>
    /// When the target time has passed, the loop re-enables the button and clears the text.
    /// Otherwise it updates every 60 real seconds, ignoring timeScale. For example, a target 90
    /// seconds away shows about 90 seconds, then about 30 seconds, then clears on the third pass.
    /// </summary>
    private IEnumerator UpdateTimer(DateTime targetTime)
    {
        while (true)
        {
            DateTime now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            TimeSpan timeUntilEvent = targetTime - now;
            if (timeUntilEvent > TimeSpan.Zero)
            {
                _adTimerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimerShort(now, targetTime);
            }
            else
            {
                _adButton.interactable = true;
                _adTimerText.text = string.Empty;
                yield break;
            }

            yield return new WaitForSecondsRealtime(60);
        }
    }
}
