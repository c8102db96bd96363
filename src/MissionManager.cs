/*
 * Holds the mission being played and everything about missions that outlives a match. SetUp
 * makes a mission current and clears its progress; the scenes count end conditions through it,
 * and CompleteMission records the mission in the player's saved MissionSaves, updates the stadium
 * pool it belongs to (finished ids, the next mission opened) and the statistics. Campaign
 * missions come from the stadium layouts (StadiumManager), boss, time attack and tutorial
 * missions from their layouts, and daily missions from the superstar or event calendar
 * (CalendarManager), whose empty days are filled by the MissionGenerator. Calendar missions get
 * ids made from their date. The raid boss event timer runs here, counting down while it is on.
 */
using System;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using Utils;

public class MissionManager : SingletonBase<MissionManager>
{
	public RandomMissionData[] missionGeneratorData;

	const int EventCalendarIdOffset = 100000000;

	StadiumManager _stadiumManager;
	MissionGenerator _missionGenerator;
	readonly Dictionary<CalendarType, CalendarManager> _calendars = new Dictionary<CalendarType, CalendarManager>();

	public RuntimeMission Mission { get; private set; }

	public float EventTime { get; private set; }

	public bool IsEventRunning { get; private set; }

	public StadiumManager StadiumManager
	{
		get { return _stadiumManager ?? (_stadiumManager = new StadiumManager()); }
	}

	public MissionGenerator MissionGenerator
	{
		get { return _missionGenerator ?? (_missionGenerator = new MissionGenerator(missionGeneratorData)); }
	}

	void Update()
	{
		if (IsEventRunning)
		{
			EventTime = Mathf.Max(0f, EventTime - Time.deltaTime);
		}
	}

	public void SetEventTime(float time)
	{
		EventTime = time;
	}

	public void ToggleEventTimer(bool running)
	{
		IsEventRunning = running;
	}

	#region Current mission

	public void SetUp(RuntimeMission mission, DateTime date = default(DateTime))
	{
		Mission = mission;
		mission.Reset(true);
		if (date != default(DateTime))
		{
			mission.Date = date;
		}
	}

	public void SetNoMission()
	{
		Mission = null;
	}

	public void Reset()
	{
		if (Mission != null) Mission.Reset();
	}

	public void IncreaseConditionTypeBy(EndConditionType type, int amount = 1)
	{
		IncreaseConditionTypeBy((Serializer.Mission.EndConditionType)type, amount);
	}

	public void IncreaseConditionTypeBy(Serializer.Mission.EndConditionType type, int amount)
	{
		if (Mission != null) Mission.IncreaseConditionTypeBy(type, amount);
	}

	public void SetConditionTypeUpTo(EndConditionType type, int amount)
	{
		if (Mission != null) Mission.SetConditionTypeUpTo((Serializer.Mission.EndConditionType)type, amount);
	}

	public bool IsCurrentlyComplete()
	{
		return Mission != null && Mission.IsComplete;
	}

	public bool HasFailed()
	{
		return Mission != null && Mission.HasFailed();
	}

	public int CoinRewardAmount()
	{
		return Mission.CoinRewardAmount(false);
	}

	public int CoinRewardAmount(RuntimeMission mission)
	{
		return mission.CoinRewardAmount(false);
	}

	public int CoinRewardAmountWithAd()
	{
		return Mission.CoinRewardAmount(true);
	}

	public void GiveRewards(RuntimeMission mission, bool giveCoins)
	{
		SingletonBase<GameManager>.Instance.GiveRewards(mission.Rewards, giveCoins, mission.MissionDescrption);
	}

	/// <summary>
	/// Records the current mission as completed (a calendar mission also among the completed daily
	/// missions). With openNext the pool's next mission (or next hardcore mission) opens.
	/// Statistics count a mission only the first time.
	/// </summary>
	public void CompleteMission(bool openNext)
	{
		RuntimeMission mission = Mission;
		if (mission == null)
		{
			return;
		}
		PlayerDataObject data = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		bool firstTime = !IsMissionCompleted(mission.MissionID);
		CompleteMission(mission.MissionID);
		if (mission.IsSuperstarMission) data.completedDailyMissions.Add(mission.MissionID);
		if (firstTime)
		{
			data.statistics.missionCompleted++;
			if (mission.IsSuperstarMission) data.statistics.SuperStarMissionCompleted++;
			if (mission.IsHardCoreVersion) data.statistics.HardcoreMissionCompleted++;
		}
		foreach (MissionPool pool in data.missionPools)
		{
			int index = pool.missions == null ? -1 : pool.missions.FindIndex(m => m.MissionID == mission.MissionID || (m.HardcoreVersion != null && m.HardcoreVersion.MissionID == mission.MissionID));
			if (index < 0)
			{
				continue;
			}
			pool.finishedMissionIds.Add(mission.Id);
			if (firstTime) pool.missionsCompleted++;
			if (openNext && mission.IsHardCoreVersion)
			{
				pool.hardcoreMissionsUnlocked = Math.Min(Math.Max(pool.hardcoreMissionsUnlocked, index + 2), pool.missions.Count);
			}
			else if (openNext)
			{
				pool.missionsUnlocked = Math.Min(Math.Max(pool.missionsUnlocked, index + 2), pool.missions.Count);
			}
		}
		AnalyticsController.GenericAnalyticsEvent("MissionCompleted", new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("Mission_name", mission.MissionName),
			new KeyValuePair<string, object>("first_time", firstTime)
		});
	}

	#endregion

	#region Saved missions

	public bool IsMissionCompleted(int missionID)
	{
		var saves = SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves;
		return saves != null && saves.ContainsKey(missionID) && saves[missionID].MissionCompletionState == MissionCompletionType.Completed;
	}

	public void CompleteMission(int missionID)
	{
		var saves = SingletonBase<PlayerDataManager>.Instance.PlayerData.MissionSaves;
		if (!saves.ContainsKey(missionID))
		{
			saves.Add(missionID, new MissionDataObject(missionID));
		}
		saves[missionID].MissionCompletionState = MissionCompletionType.Completed;
	}

	public void EraseMissionSave(int missionID)
	{
		PlayerDataObject data = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		data.MissionSaves.Remove(missionID);
		foreach (MissionPool pool in data.missionPools)
		{
			pool.finishedMissionIds.Remove(missionID);
		}
	}

	#endregion

	#region Finding missions

	/// <summary>
	/// A calendar mission by its date id, or a campaign, boss, time attack or tutorial mission
	/// (or its hardcore version) by its id; null when there is none.
	/// </summary>
	public RuntimeMission GetMission(int missionID)
	{
		if (missionID >= 10000000)
		{
			int day = missionID % EventCalendarIdOffset;
			try
			{
				return GetDailyMission(new DateTime(day / 10000, day / 100 % 100, day % 100), missionID >= EventCalendarIdOffset ? CalendarType.Event : CalendarType.SuperStar);
			}
			catch (ArgumentOutOfRangeException)
			{
				return null;
			}
		}
		foreach (MissionPoolType type in StadiumManager.availableStadiums)
		{
			RuntimeMission found = Find(StadiumManager.GetStadiumMissions(type), missionID);
			if (found != null) return found;
		}
		ResourceManagerMono resources = SingletonBase<ResourceManagerMono>.Instance;
		foreach (MissionLayout[] layouts in new[] { resources.BossLayout, resources.TimeAttackLayout, resources.TutorialLayout })
		{
			foreach (MissionLayout layout in layouts ?? new MissionLayout[0])
			{
				foreach (MissionTemplate template in layout.Missions)
				{
					RuntimeMission found = template == null ? null : Find(new[] { new RuntimeMission(template) }, missionID);
					if (found != null) return found;
				}
			}
		}
		return null;
	}

	static RuntimeMission Find(IEnumerable<RuntimeMission> missions, int missionID)
	{
		foreach (RuntimeMission mission in missions)
		{
			if (mission.MissionID == missionID) return mission;
			if (mission.HardcoreVersion != null && mission.HardcoreVersion.MissionID == missionID) return mission.HardcoreVersion;
		}
		return null;
	}

	/// <summary>
	/// The 1-based place of a campaign mission (or of the mission whose hardcore version it is)
	/// in its stadium; 0 for other missions.
	/// </summary>
	public int GetSequentialMissionNumber(RuntimeMission mission)
	{
		if (Array.IndexOf(StadiumManager.availableStadiums, mission.MissionPoolType) < 0)
		{
			return 0;
		}
		RuntimeMission[] missions = StadiumManager.GetStadiumMissions(mission.MissionPoolType);
		for (int i = 0; i < missions.Length; i++)
		{
			if (Find(new[] { missions[i] }, mission.MissionID) != null) return i + 1;
		}
		return 0;
	}

	public RuntimeMission GetDailyMission(DateTime date, CalendarType type = CalendarType.SuperStar)
	{
		return GetCalendar(type).GetCalendarMissionByDate(date.Date);
	}

	/// <summary>
	/// The event calendar, or the superstar calendar for every other calendar type.
	/// </summary>
	public CalendarManager GetCalendar(CalendarType type)
	{
		CalendarType calendarType = type == CalendarType.Event ? CalendarType.Event : CalendarType.SuperStar;
		CalendarManager calendar;
		if (!_calendars.TryGetValue(calendarType, out calendar))
		{
			calendar = new CalendarManager(calendarType);
			_calendars.Add(calendarType, calendar);
		}
		return calendar;
	}

	/// <summary>
	/// The id of a calendar day's mission: the date as yyyymmdd, moved up by 100000000 for the
	/// event calendar.
	/// </summary>
	public int GetMissionIDFromDate(DateTime date, CalendarType type = CalendarType.SuperStar)
	{
		return date.Year * 10000 + date.Month * 100 + date.Day + (type == CalendarType.Event ? EventCalendarIdOffset : 0);
	}

	/// <summary>
	/// Days since 1 January 2017, so that each day's generated mission differs from the day before.
	/// </summary>
	public int MissionOffsetForDate(DateTime date)
	{
		return (date.Date - new DateTime(2017, 1, 1)).Days;
	}

	#endregion
}
