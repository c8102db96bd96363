using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using Utils;


#if !UNITY_ANDROID || UNITY_EDITOR
public class CalendarManager
{
    //Contains all the data (due dates and their Runtime mission) for the calendar
    private Dictionary<DateTime, RuntimeMission> _superStarMissionsByDate;

    //Used to tell when we don't have data yet to load
    private bool _initialized;
    private Dictionary<YearMonth, int> _chestInMonth;
    private Dictionary<YearMonth, int[]> _chestUnlockAmounts;
    private Dictionary<YearMonth, RuntimeMission[]> _chestMissions;

    //These are the layouts for each individual calendar page
    private MissionLayout[] _layouts;
    private CalendarType _type;

    public CalendarManager(CalendarType type = CalendarType.SuperStar)
    {
        _superStarMissionsByDate = new Dictionary<DateTime, RuntimeMission>();
        _layouts = (type == CalendarType.SuperStar) ? SingletonBase<ResourceManagerMono>.Instance.CalendarLayout : SingletonBase<ResourceManagerMono>.Instance.EventCalendarLayout;
        _type = type;
    }

    public CalendarType type
    {
        get
        {
            return _type;
        }
    }

    /// <summary>
    /// Used to initialize the Calendar data.
    /// This method loads the layouts of the current and previous month to generate the 
    /// Superstar Calendar missions. After loading the data is condensed into "_SuperStarMissionsByDate"
    /// </summary>
    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _chestInMonth = new Dictionary<YearMonth, int>();
        _chestUnlockAmounts = new Dictionary<YearMonth, int[]>();
        _chestMissions = new Dictionary<YearMonth, RuntimeMission[]>();

        for (int i = 0; i < _layouts.Length; i++)
        {
            DateTime CurrentLayoutMonth = SingletonBase<GameManager>.Instance.today;
            DateTime PreviousLayoutMonth = SingletonBase<GameManager>.Instance.today.AddMonths(-1);
            // Only the current month and previous month are loaded... this will hopefully preload mission art in.
            if ((_layouts[i].Year == CurrentLayoutMonth.Year && _layouts[i].Month == CurrentLayoutMonth.Month)
                || (_layouts[i].Year == PreviousLayoutMonth.Year && _layouts[i].Month == PreviousLayoutMonth.Month)
                || (Debug.isDebugBuild)) // EVERYTHING IS LOADED ON DEBUG BUILDS
            {
                Debug.Log("Loading layout for current or previous month: " + _layouts[i].Month + "." + _layouts[i].Year + " (Everything is loaded on debug builds. Is this Debug build? - " + Debug.isDebugBuild.ToString());
                YearMonth _dictionaryKey = new YearMonth(_layouts[i].Year, _layouts[i].Month);
                if (!_chestInMonth.ContainsKey(_dictionaryKey))
                {
                    _chestInMonth.Add(_dictionaryKey, _layouts[i].UnlockAmountForChests.Length);
                }
                else
                {
                    Debug.LogError("chest in month already contains entry for: " + _dictionaryKey.ToString());
                }

                YearMonth _dictionaryKey2 = new YearMonth(_layouts[i].Year, _layouts[i].Month);
                if (!_chestUnlockAmounts.ContainsKey(_dictionaryKey2))
                {
                    _chestUnlockAmounts.Add(_dictionaryKey2, _layouts[i].UnlockAmountForChests);
                }
                else
                {
                    Debug.LogError("chest unlock amounts already contains key for: " + _dictionaryKey2.ToString());
                }

                RuntimeMission[] runtimeMissionChests = new RuntimeMission[_layouts[i].ChestMissions.Length];
                int chestIndex = 0;
                foreach (var input in _layouts[i].ChestMissions)
                {
                    if (input != null)
                    {
                        RuntimeMission mission = new RuntimeMission(input);
                        runtimeMissionChests[chestIndex] = mission;
                    }
                    chestIndex++;
                }

                YearMonth _dicyionaryKey3 = new YearMonth(_layouts[i].Year, _layouts[i].Month);
                if (!_chestMissions.ContainsKey(_dicyionaryKey3))
                {
                    _chestMissions.Add(_dicyionaryKey3, runtimeMissionChests);
                }
                else
                {
                    Debug.LogError("chest mission already contains entry for key: " + _dicyionaryKey3.ToString());
                }


                // Go through and add generate the RuntimeMissions and create some mapping for easy usage later.
                int daycounter = 1;
                foreach (var input in _layouts[i].Missions)
                {
                    var date = new DateTime(_layouts[i].Year, _layouts[i].Month, daycounter);

                    if (input != null)
                    {
                        RuntimeMission mission = new RuntimeMission(input);
                        mission.Date = date;
                        mission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
                        if (!_superStarMissionsByDate.ContainsKey(date))
                        {
                            _superStarMissionsByDate.Add(date, mission);
                        }
                        else
                        {
                            Debug.LogError("superstar mission by date already contains key for: " + date.ToString());
                        }

                    }
                    daycounter++;
                }
            }
            else
            {
                Debug.Log("This is the layout for " + _layouts[i].Year + "/" + _layouts[i].Month + ". Ignoring.");
            }
        }

        Debug.Log("CalendarManager is initialized");
        _initialized = true;
    }

    #region Public Methods that allow access
    /// <summary>
    /// Used to access the date and mission requested
    /// </summary>
    /// <param name="date">This is the date to return the calendar mission for</param>
    /// <returns>A mission that was loaded from the SuperStar content file</returns>
    public RuntimeMission GetCalendarMissionByDate(DateTime date)
    {
        if (!_initialized)
            Initialize();

        if (!_superStarMissionsByDate.ContainsKey(date))
        {
            int offset = SingletonBase<MissionManager>.Instance.MissionOffsetForDate(date);

            var runtimeMission = SingletonBase<MissionManager>.Instance.MissionGenerator.GetDaily(date, offset);
            runtimeMission.IsGeneratedMission = true;
            runtimeMission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
            return runtimeMission;
        }

        var mission = _superStarMissionsByDate[date];
        if (mission.Restrictions != null && mission.Restrictions.Length > 0)
        {
            for (int i = 0; i < mission.Restrictions.Length; i++)
            {
                if (mission.Restrictions[i] == SingletonBase<GameManager>.Instance.PlayerRegion)
                {
                    Debug.Log("this mission is restricted in current region. Provide a random mission instead");
                    int offset = SingletonBase<MissionManager>.Instance.MissionOffsetForDate(date);
                    var runtimeMission = SingletonBase<MissionManager>.Instance.MissionGenerator.GetDaily(date, offset);
                    runtimeMission.IsGeneratedMission = true;
                    runtimeMission.SetToSuperStar(SingletonBase<MissionManager>.Instance.GetMissionIDFromDate(date, _type));
                    return runtimeMission;
                }
            }
        }

        mission.IsGeneratedMission = false;
        return mission;
    }

    public Dictionary<DateTime, RuntimeMission> GetCalendarDictionary()
    {
        return _superStarMissionsByDate;
    }

    public int GetChestAmountInMonth(YearMonth month)
    {
        if (!_initialized)
            Initialize();

        Debug.Log("Looking for: " + month.year + "." + month.month);

        if (_chestInMonth.ContainsKey(month))
        {
            return _chestInMonth[month];
        }
        else
        {
            return 0;
        }
    }

    public int[] GetUnlockAmountsForChests(YearMonth month)
    {
        if (!_initialized)
            Initialize();

        if (_chestUnlockAmounts.ContainsKey(month))
        {
            return _chestUnlockAmounts[month];
        }
        else
        {
            return null;
        }
    }

    public RuntimeMission[] GetChestMissions(YearMonth month)
    {
        if (!_initialized)
            Initialize();

        if (_chestMissions.ContainsKey(month))
        {
            return _chestMissions[month];
        }
        else
        {
            return null;
        }
    }
    #endregion
}
#endif


public class YearMonth
{
    public int year;
    public int month;

    public YearMonth(int Year, int Month)
    {
        year = Year;
        month = Month;
    }

    public override bool Equals(object o)
    {
        if (o == null)
        {
            return false;
        }
        YearMonth p = o as YearMonth;
        if (this.year == p.year && this.month == p.month)
        {
            return true;
        }
        return false;

    }

    public bool Equals(YearMonth yearMonth)
    {
        if (yearMonth == null)
        {
            return false;
        }
        if (this.year == yearMonth.year && this.month == yearMonth.month)
        {
            return true;
        }
        return false;
    }

    public static bool operator ==(YearMonth yearMonth1, YearMonth yearMonth2)
    {
        if (Object.ReferenceEquals(yearMonth1, yearMonth2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)yearMonth1 == null) || ((object)yearMonth2 == null))
        {
            return false;
        }

        return yearMonth1.year == yearMonth2.year && yearMonth1.month == yearMonth2.month;
    }

    public static bool operator !=(YearMonth yearMonth1, YearMonth yearMonth2)
    {
        if (Object.ReferenceEquals(yearMonth1, yearMonth2))
        {
            return false;
        }

        // If one is null, but not both, return true.
        if (((object)yearMonth1 == null) || ((object)yearMonth2 == null))
        {
            return true;
        }

        return !(yearMonth1.year == yearMonth2.year && yearMonth1.month == yearMonth2.month);
    }

    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 23 + year.GetHashCode();
        hash = hash * 23 + month.GetHashCode();
        return hash;
    }

    public string ToString()
    {
        return month + "." + year;
    }
}
