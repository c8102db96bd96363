/*
 * Drives a menu button for a live-ops event (boss raid, time attack or special time attack),
 * polling every ten seconds of real time to decide whether the button is shown, clickable, locked
 * by player level or offline. Check owns the loop: it resets the two flags, lets CheckEvent set
 * them from the event's dates, then applies them through SetButtonVisible and SetButtonActive.
 * UpdateTimer writes the countdown text during CheckEvent, so the title and the timer reflect the
 * same pass. The coroutine is restarted on every enable and stopped on disable, so only one loop
 * runs at a time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimedEventButton : MonoBehaviour
{
	private enum NoInternetActionType
	{
		Hide,
		ShowNoInternetMessage
	}

	[SerializeField]
	private Utils.LiveOpsEventType _eventType;

	[SerializeField]
	private UnlockedContentWithPlayerLevel unlockLevel;

	[SerializeField]
	private string titleTranslationKey;

	[SerializeField]
	private GameObject[] itemsToDisableWhenNotActive;

	[SerializeField]
	private GameObject[] itemsToEnableWhenNotActive;

	[SerializeField]
	private GameObject Content;

	[SerializeField]
	private Text TitleText;

	[SerializeField]
	private Text TimerText;

	private Coroutine _checkCoroutine;

	private SoundButton _button;

	private bool _isEventAvailable;

	private bool _isEventActive;

	[SerializeField]
	private NoInternetActionType actionForNoInternet;

	private void OnEnable()
	{
		// Stops any leftover loop before starting a new one, so two Check coroutines never run
		// together.
		if (_checkCoroutine != null)
		{
			StopCoroutine(_checkCoroutine);
			_checkCoroutine = null;
		}
		_checkCoroutine = StartCoroutine(Check());
	}

	private void OnDisable()
	{
		if (_checkCoroutine != null)
		{
			StopCoroutine(_checkCoroutine);
			_checkCoroutine = null;
		}
	}

	private IEnumerator Check()
	{
		// The button must be fetched before the first SetButtonActive call, which writes to it.
		_button = GetComponent<SoundButton>();
		SetButtonActive(false);
		// The first pass runs at once; every later pass, including those reached by continue,
		// first waits ten unscaled seconds.
		bool skipStartWait = true;
		while (true)
		{
			if (!skipStartWait)
			{
				yield return new WaitForSecondsRealtime(10f);
			}
			skipStartWait = false;
			// Reset on every pass because CheckEvent only ever sets these to true.
			_isEventActive = false;
			_isEventAvailable = false;
			CheckEvent();
			if (!SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
			{
				SetButtonVisible(false);
				SetButtonActive(false);
			}
			else
			{
				// Below the unlock level the button shows the opening level, is never clickable,
				// and is visible only while the event is running or upcoming.
				if (SingletonBase<GameManager>.Instance.PlayerLevel < (int)unlockLevel)
				{
					TitleText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", new string[1] { string.Empty + (int)unlockLevel });
					TimerText.enabled = false;
					SetButtonActive(false);
					SetButtonVisible(_isEventAvailable);
					continue;
				}
				if (!SingletonBase<GameManager>.Instance.HasInternetConnection())
				{
					TitleText.text = SingletonBase<LocalizationManager>.Instance.GetString(titleTranslationKey);
					DoNoInternetActions();
					continue;
				}
			}
			// Also reached when remote settings are not loaded; CheckEvent then returned early, so
			// both flags stay false and the button stays hidden.
			SetButtonVisible(_isEventAvailable);
			if (_isEventActive)
			{
				TitleText.text = SingletonBase<LocalizationManager>.Instance.GetString(titleTranslationKey);
				SetButtonActive(true);
			}
			else
			{
				SetButtonActive(false);
			}
			yield return null;
		}
	}

	private void DoNoInternetActions()
	{
		if (actionForNoInternet == NoInternetActionType.Hide)
		{
			SetButtonActive(false);
			SetButtonVisible(false);
		}
		if (actionForNoInternet == NoInternetActionType.ShowNoInternetMessage)
		{
			SetButtonActive(false);
			SetButtonVisible(true);
			TimerText.text = SingletonBase<LocalizationManager>.Instance.GetString("no_internet");
		}
	}

	private void CheckEvent()
	{
		if (!SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
		{
			return;
		}
		// Debug builds take the date from GameManager.today instead of server or device time, and
		// UpdateTimer makes the same choice, so both agree.
		DateTime now = (Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime());
		switch (_eventType)
		{
		case Utils.LiveOpsEventType.BossRaid:
		{
			// Comparisons are strict, so at exactly the start or end moment neither branch runs. A
			// raid ending in 120 days is active, but its timer stays hidden because 120 days
			// exceeds the 99-day cap.
			if (now > SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate && now < SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate)
			{
				UpdateTimer(SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate, new TimeSpan(99, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("ends_in"));
				_isEventAvailable = true;
				_isEventActive = true;
			}
			// An upcoming raid is always available, but its countdown only appears in the last
			// seven days before the start.
			if (now < SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate)
			{
				UpdateTimer(SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate, new TimeSpan(7, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("starts_in"));
				_isEventAvailable = true;
			}
			break;
		}
		case Utils.LiveOpsEventType.TimeAttack:
		{
			TimeAttackInfo updatedTimeAttackInfo = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(Utils.TimeAttackEvent.Default);
			bool isRunning = now > updatedTimeAttackInfo.startTime && now < updatedTimeAttackInfo.endTime;
			// Upcoming means inside TimeAttackHypeDays before the start: with 3 hype days, a start
			// 2 days away shows the button, while a start 5 days away keeps it hidden.
			bool isUpcoming = now < updatedTimeAttackInfo.startTime && now > updatedTimeAttackInfo.startTime.AddDays(-SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Default).TimeAttackHypeDays);
			if (isRunning)
			{
				UpdateTimer(updatedTimeAttackInfo.endTime, new TimeSpan(99, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("ends_in"));
				_isEventAvailable = true;
				_isEventActive = true;
			}
			else if (isUpcoming)
			{
				_isEventAvailable = true;
				UpdateTimer(updatedTimeAttackInfo.startTime, new TimeSpan(SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Default).TimeAttackHypeDays, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("starts_in"));
			}
			break;
		}
		case Utils.LiveOpsEventType.SpecialTimeAttack:
		{
			TimeAttackInfo specialTimeAttackInfo = SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(Utils.TimeAttackEvent.Special);
			bool isSpecialRunning = now > specialTimeAttackInfo.startTime && now < specialTimeAttackInfo.endTime;
			bool isSpecialUpcoming = now < specialTimeAttackInfo.startTime && now > specialTimeAttackInfo.startTime.AddDays(-SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Special).TimeAttackHypeDays);
			if (isSpecialRunning)
			{
				UpdateTimer(specialTimeAttackInfo.endTime, new TimeSpan(99, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("ends_in"));
				_isEventAvailable = true;
				_isEventActive = true;
			}
			else if (isSpecialUpcoming)
			{
				_isEventAvailable = true;
				UpdateTimer(specialTimeAttackInfo.startTime, new TimeSpan(SingletonBase<RemoteSettingsManager>.Instance.GetTimeAttack(Utils.TimeAttackEvent.Special).TimeAttackHypeDays, 0, 0, 0), SingletonBase<LocalizationManager>.Instance.GetString("starts_in"));
			}
			break;
		}
		}
	}

	private void SetButtonVisible(bool value)
	{
		// A hidden button also ignores layout, so its layout group leaves no gap for it.
		GetComponent<Image>().enabled = value;
		Content.SetActive(value);
		GetComponent<LayoutElement>().ignoreLayout = !value;
	}

	private void SetButtonActive(bool value)
	{
		_button.interactable = value;
		// The special time attack button stays clickable in every state, while its item lists
		// still follow value.
		if (_eventType == Utils.LiveOpsEventType.SpecialTimeAttack)
		{
			_button.interactable = true;
		}
		foreach (GameObject item in itemsToDisableWhenNotActive)
		{
			item.SetActive(value);
		}
		foreach (GameObject item in itemsToEnableWhenNotActive)
		{
			item.SetActive(!value);
		}
	}

	private void UpdateTimer(DateTime targetTime, TimeSpan duration, string description)
	{
		TimerText.enabled = false;
		DateTime now = (Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime());
		TimeSpan remaining = targetTime - now;
		// Because now is shifted back a minute after remaining is computed, the displayed timer
		// runs one minute longer than the remaining time; the show-or-hide test still uses the
		// true remaining time.
		now = now.AddMinutes(-1.0);
		if (remaining > TimeSpan.Zero && remaining < duration)
		{
			TimerText.enabled = true;
			TimerText.text = description + " " + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(now, targetTime);
		}
	}
}
