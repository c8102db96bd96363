/*
 * A chest cell of the calendar. It counts the month's completed calendar missions against the
 * number the chest needs, shows the count, and once enough are done opens the chest's mission on
 * the calendar's mission card when tapped; a completed chest mission shows as opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CalendarSlotChest : MonoBehaviour
{
	public Text progressText;
	public Button button;
	public GameObject lockedIcon;
	public GameObject openedIcon;

	public void Setup(DateTime month, int unlockThreshold, RuntimeMission chestMission)
	{
		MissionManager missions = SingletonBase<MissionManager>.Instance;
		int completed = 0;
		for (int day = 1; day <= DateTime.DaysInMonth(month.Year, month.Month); day++)
		{
			if (missions.IsMissionCompleted(missions.GetMissionIDFromDate(new DateTime(month.Year, month.Month, day))))
			{
				completed++;
			}
		}
		bool unlocked = completed >= unlockThreshold;
		bool opened = chestMission != null && missions.IsMissionCompleted(chestMission.MissionID);
		progressText.text = Mathf.Min(completed, unlockThreshold) + "/" + unlockThreshold;
		lockedIcon.SetActive(!unlocked);
		openedIcon.SetActive(opened);
		button.interactable = unlocked && !opened && chestMission != null;
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => GetComponentInParent<CalendarController>().dailyMissionCard.OpenDailyMissionCard(chestMission));
	}
}
