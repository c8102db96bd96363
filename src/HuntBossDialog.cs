/*
 * Shows a countdown to a given time from server or device time, refreshing it every 60 real
 * seconds. Once the time is reached the loop ends and the last text stays. Each SetTimer call
 * starts another loop.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HuntBossDialog : MonoBehaviour 
{
	[SerializeField]
	private Text _timerText;
	
	public void SetTimer(DateTime targetTime)
	{
		StartCoroutine(UpdateTimer(targetTime));
	}

	private IEnumerator UpdateTimer(DateTime targetTime)
	{
		while (true)
		{
            DateTime now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			TimeSpan timeUntilEvent = targetTime - now;

			if (timeUntilEvent > TimeSpan.Zero)
			{ 
				_timerText.text = string.Empty + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, targetTime);
			}
			else
			{
				yield break;
			}

			yield return new WaitForSecondsRealtime(60);
		}
	}
}
