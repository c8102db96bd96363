/*
 * Keeps a label updated once per second with a countdown to the special time-attack event's start
 * or end. The label shows "--" when no event info exists or the event is already over. OnEnable
 * starts the coroutine, and Unity stops it when the object is disabled, so each enable starts a
 * fresh loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WowNextRewardPopup : MonoBehaviour
{
    [SerializeField] Text _timer;

    #region Unity Function
    private void OnEnable()
    {
        StartCoroutine(UpdateTimerText());
    }
    #endregion

    IEnumerator UpdateTimerText()
    {
        while (true)
        {
            var specialTimeAttackInfo = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(Utils.TimeAttackEvent.Special);

            if(specialTimeAttackInfo == null)
            {
                VisualizeTimerUnavailable();
                // Ends the loop for good. Only disabling and re-enabling the object starts polling
                // again.
                yield break;
            }

            // Debug builds read GameManager.today instead of the raw server time.
            var now = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetRawServerTime();
            // The bounds are strict. At now equal to startTime or endTime, both branches fail and
            // the label shows "--".
            var SpecialTimeAttackEventActive = now > specialTimeAttackInfo.startTime && now < specialTimeAttackInfo.endTime;
            if (SpecialTimeAttackEventActive)
            {
                var timer = SingletonBase<LocalizationManager>.Instance.GetString("ends_in") + ": ";
                _timer.text = timer + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, specialTimeAttackInfo.endTime);
            }
            else if (now < specialTimeAttackInfo.startTime)
            {
                var timer = SingletonBase<LocalizationManager>.Instance.GetString("starts_in") + ": ";
                _timer.text = timer + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, specialTimeAttackInfo.startTime);
            }
            else
            {
                VisualizeTimerUnavailable();
            }

            // Realtime wait, so the one-second refresh is not affected by Time.timeScale.
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }

    void VisualizeTimerUnavailable()
    {
        _timer.text = "--";
    }
}
