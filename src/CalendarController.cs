/*
 * Lays out a calendar month on the calendar screen each time it is shown. The day slots below it,
 * in order, form the grid: the days start on the Monday column of the month's first day, the
 * month's chests fill the cells right after the last day, and the other cells stay empty. The slot
 * whose mission card opens becomes the selected one (the previous one is deselected), and while
 * video recording is supported the card's replay cards then fetch the day's record and featured
 * replays. A slot that starts an unlock (a rewarded video or event tickets) is kept as pending
 * with its mission id; resolving it adds the id to the player's unlocked daily or event missions,
 * saves, and lets the slot open its mission card.
 */
using System;
using Serializer;
using UnityEngine;
using Utils;

public class CalendarController : MonoBehaviour
{
	public CalendarType calendarType = CalendarType.SuperStar;
	public DailyMissionCard dailyMissionCard;

	int _pendingMissionID;
	DACalendarSlot _pendingSlot;
	DACalendarSlot _selectedDASlot;

	public DACalendarSlot SelectedDASlot
	{
		get { return _selectedDASlot; }
		set
		{
			if (_selectedDASlot != null)
			{
				_selectedDASlot.IsSelected = false;
			}
			_selectedDASlot = value;
			if (value == null)
			{
				return;
			}
			value.IsSelected = true;
			if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
			{
				dailyMissionCard.replayCardRecord.ShowMissionReplay(dailyMissionCard.Mission, ReplayCard.MissionReplayType.WorldRecord);
				dailyMissionCard.replayCardFeatured.ShowMissionReplay(dailyMissionCard.Mission, ReplayCard.MissionReplayType.Featured);
			}
		}
	}

	void OnEnable()
	{
		DateTime today = SingletonBase<GameManager>.Instance.today;
		DateTime first = new DateTime(today.Year, today.Month, 1);
		int lead = ((int)first.DayOfWeek + 6) % 7;
		int days = DateTime.DaysInMonth(today.Year, today.Month);
		CalendarManager calendar = SingletonBase<MissionManager>.Instance.GetCalendar(calendarType);
		YearMonth month = new YearMonth(today.Year, today.Month);
		int chests = calendar.GetChestAmountInMonth(month);
		int[] unlockAmounts = calendar.GetUnlockAmountsForChests(month);
		RuntimeMission[] chestMissions = calendar.GetChestMissions(month);
		DACalendarSlot[] slots = GetComponentsInChildren<DACalendarSlot>(true);

		for (int i = 0; i < slots.Length; i++)
		{
			int day = i - lead + 1;
			int chest = day - days - 1;
			if (day >= 1 && day <= days)
			{
				slots[i].InitializeCalendarSlot(today, first.AddDays(day - 1), calendarType);
			}
			else if (chest >= 0 && chest < chests && chestMissions[chest] != null)
			{
				slots[i].SetChestSlotVariables(first, unlockAmounts[chest], chestMissions[chest]);
				slots[i].InitializeChestCalendarSlot();
			}
			else
			{
				slots[i].InitializeEmptyCalendarSlot();
			}
		}
	}

	public void SetPendingDailyMission(int missionID, DACalendarSlot slot)
	{
		_pendingMissionID = missionID;
		_pendingSlot = slot;
	}

	public void ResolvePendingDailyMission()
	{
		if (_pendingSlot == null)
		{
			return;
		}
		PlayerDataObject data = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		(_pendingSlot is DAEventCalendarSlot ? data.unlockedEventMissions : data.unlockedDailyMissions).Add(_pendingMissionID);
		SingletonBase<PlayerDataManager>.Instance.SaveGame();
		DACalendarSlot slot = _pendingSlot;
		_pendingSlot = null;
		slot.UpdateCalendarSlotInfo();
	}
}
