/*
 * Once a second of real time, writes a countdown for a live-ops event into a text field, or shows
 * no_internet or "--" when time or settings are not yet available.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RemoteEventTimer : MonoBehaviour
{
	[SerializeField]
	private Utils.LiveOpsEventType _eventType;
	[SerializeField]
	private Text _timer;

	private void OnEnable()
	{
		StartCoroutine(UpdateTimer());
	}

	private IEnumerator UpdateTimer()
	{
		while (true)
        {
			// The first update comes one second after enabling.
			yield return new WaitForSecondsRealtime(1f);

			if (!SingletonBase<GameManager>.Instance.HasInternetConnection())
			{
				_timer.text = SingletonBase<LocalizationManager>.Instance.GetString("no_internet");
				continue;
			}

			System.DateTime now;
			// Debug builds read GameManager.today instead of the raw server time.
			if (Debug.isDebugBuild)
			{
				now = SingletonBase<GameManager>.Instance.today;
			}
			else
			{
				now = SingletonBase<GameManager>.Instance.GetRawServerTime();
			}

			// MinValue marks a server time that is not yet known.
			if (now.Equals(System.DateTime.MinValue))
            {
                VisualizeTimerUnavailable();
                continue;
            }

			if(!SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
            {
                VisualizeTimerUnavailable();
                continue;
            }

			switch (_eventType)
			{
				case Utils.LiveOpsEventType.SpecialTimeAttack:

					TimeAttackInfo info = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(
						Utils.TimeAttackEvent.Special);
					if (info == null)
					{
						VisualizeTimerUnavailable();
						continue;
					}

					// During the event the timer counts down to its end, before it counts down to
					// its start, and after it shows "--"; other event types leave the text as it
					// was.
					bool occuring = now > info.startTime && now < info.endTime;
					
					if (occuring)
					{
						_timer.text = HelperMethods.GetTimer(now,
							info.endTime);
					}
					else if (now < info.startTime)
					{
						_timer.text = SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, info.startTime);
					}
					else
					{
                        VisualizeTimerUnavailable();
					}

					break;
			}

		}
	}

    private void VisualizeTimerUnavailable()
    {
        _timer.text = "--";
    }
}
