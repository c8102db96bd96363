/*
 * A ScriptableObject asset for one calendar month. It holds the year, the month, one mission
 * template per day, and chest unlock amounts with their chest missions.
 */
using Serializer;
using UnityEngine;

[CreateAssetMenu(fileName = "MissionLayout", menuName = "MissionLayout")]
[System.Serializable]
public class MissionLayout : ScriptableObject
{
    [Tooltip("This is used for StadiumMissionLayouts")]
    [SerializeField] MissionPoolType _stadiumType;
    [SerializeField] int _year;
    [SerializeField] int _month;
    /// <summary>
    /// CalendarManager reads entry i as day i+1 of the month, and a null entry leaves that day
    /// without a fixed mission.
    /// </summary>
    [SerializeField] MissionTemplate[] _missions;
    /// <summary>
    /// CalendarManager stores this array's length as the month's chest count.
    /// </summary>
    public int[] UnlockAmountForChests;
    public MissionTemplate[] ChestMissions;

    public MissionPoolType StadiumType
    {
        get
        {
            return _stadiumType;
        }
    }

    public int Year
    {
        get
        {
            return _year;
        }
    }

    public int Month
    {
        get
        {
            return _month;
        }
    }

    public MissionTemplate[] Missions
    {
        get
        {
            return _missions;
        }
    }
}
