/*
 * Each time it is enabled, decides whether the boss hunt entry button can be used and which
 * countdown it shows. The button starts non-interactable. Below player level 2, or without
 * internet, it only sets texts and stops. Otherwise it polls remote settings every 2 seconds until
 * they load, then checks whether now falls in the start-to-end window. It sets the event-only
 * objects and the disabled overlay to match and starts a countdown to the start or to the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnterRaidBossButton : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _objectsToDisableOutsideEvent;
	[SerializeField]
	private Text _timerText;
	[SerializeField]
	private Text _titleText;
	[SerializeField]
	private TimeSpan _timer;
	[SerializeField]
	private GameObject _disabled;
	
	private SoundButton _btn;

	void OnEnable()
	{
		StartCoroutine(enableCoroutine());
	}

	private IEnumerator enableCoroutine()
	{
		_btn = GetComponent<SoundButton>();
		_btn.interactable = false;

		if(SingletonBase<GameManager>.Instance.PlayerLevel < 2)
		{
			_titleText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", string.Empty + 3);
			_timerText.enabled = false;
			
			// Early exits skip setButtonActive, so the button stays non-interactable and the event
			// objects keep their scene state.
			yield break;
		}
		_titleText.text = SingletonBase<LocalizationManager>.Instance.GetString("boss_hunt");
		if (!SingletonBase<GameManager>.Instance.HasInternetConnection())
		{
			_titleText.text = SingletonBase<LocalizationManager>.Instance.GetString("boss_hunt");
			_timerText.enabled = false;
			_timerText.text = SingletonBase<LocalizationManager>.Instance.GetString("no_internet");

			yield break;
		}
		
		while(!SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
		{
			UnityEngine.RemoteSettings.ForceUpdate();
			yield return new WaitForSeconds(2f);
		}

		// Debug builds use GameManager.today instead of server or device time, here and in the
		// countdown.
		DateTime now = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

		bool raidBossEventActive = SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded &&
													now >= SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate &&
													now < SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate;

		setButtonActive(raidBossEventActive);			
		
		if (raidBossEventActive == false)
		{
			// Outside the window, the countdown is shown only when the start is less than 10 days
			// away. After the end date the difference is negative, so the timer hides and stops at
			// once.
			StartCoroutine(UpdateTimer(SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate, new TimeSpan(10, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("starts_in")));
		}
		else
		{
			StartCoroutine(UpdateTimer(SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate, new TimeSpan(99, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("ends_in")));
		}
	}

	private void setButtonActive(bool value)
	{
		for (int i = 0; i < _objectsToDisableOutsideEvent.Length; i++)
		{
			_objectsToDisableOutsideEvent[i].SetActive(value);	
		}
		_disabled.SetActive(!value);
		_btn.interactable = value;
	}

	private IEnumerator UpdateTimer(DateTime targetTime, TimeSpan maxTimer, string description)
	{
		_timerText.enabled = false;

		while (true)
		{
			DateTime now = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

			TimeSpan timeUntilEvent = targetTime - now;

			// With the 10-day limit, a start 3 days away shows the description and the timer. At
			// 12 days the text is hidden and the loop ends, and it only restarts on the next
			// enable.
			if (timeUntilEvent > TimeSpan.Zero && timeUntilEvent < maxTimer)
			{ 
				_timerText.enabled = true;
				_timerText.text = description + "\n" + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, targetTime);
			}
			else
			{
				_timerText.enabled = false;
				yield break;
			}

			// The realtime wait keeps the one-minute refresh independent of Time.timeScale.
			yield return new WaitForSecondsRealtime(60);
		}
	}
}
