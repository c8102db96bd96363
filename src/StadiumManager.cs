/*
 * Indexes the stadium layouts supplied by ResourceManagerMono by their MissionPoolType and hands
 * out region-filtered mission lists. The constructor fills the dictionary and availableStadiums
 * once. GetStadiumMissions then looks up a layout and wraps each allowed MissionTemplate in a new
 * RuntimeMission tagged with the requested pool type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Serializer;

public class StadiumManager
{
    /// <summary>
    /// All the known StadiumTypes will be available, in whatever order they were entered in <Serializer.cs> and <Resources/StadiumLayoutManager/>.
    /// If circumstances dictate that some must not be available, they can be removed here.
    /// </summary>
    public MissionPoolType[] availableStadiums;

    #region Private members

    Dictionary<MissionPoolType, MissionLayout> _StadiumsByType;

    MissionLayout[] _layouts;

    #endregion // Private members

    #region Properties

    public MissionLayout[] Layouts
    {
        get { return _layouts; }
        private set { _layouts = value; }
    }

    #endregion // Properties

    #region Constructor

    /// <summary>
    /// Initialization of the StadiumManager.
    /// Data is added into the Dictionary keyed by the StadiumType of each MissionLayout (serializability of the enum is an issue).<br></br>
    /// The array availableStadiums is also loaded with the keys of the Dictionary.
    /// </summary>
    public StadiumManager()
    {
        // load the Dictionary keyed by StadiumType::
        _StadiumsByType = new Dictionary<MissionPoolType, MissionLayout>();
        Layouts = SingletonBase<ResourceManagerMono>.Instance.StadiumLayout;
        // Walks the layouts from last to first; Dictionary.Add throws on a repeated key, so each
        // StadiumType must appear in only one layout.
        for(int i = Layouts.Length - 1; i >= 0; --i)
        {
            _StadiumsByType.Add(Layouts[i].StadiumType, Layouts[i]);
        }

        // set all StadiumTypes::
        int k = 0;
        availableStadiums = new MissionPoolType[_StadiumsByType.Count];
        // availableStadiums takes the dictionary's key order, and because it is sized from Count,
        // every slot gets filled.
        foreach (MissionPoolType type in _StadiumsByType.Keys)
        {
            availableStadiums[k] = type;
            ++k;
        }

        Debug.Log("StadiumManager initilized");
    }
    #endregion // Constructor

    #region Methods

    /// <summary>
    /// Return the list of missions for the given StadiumType.
    /// </summary>
    /// <param name="StadiumType"></param>
    /// <returns>
    /// An array of RuntimeMission containing all the mission templates belonging to that StadiumType.
    /// </returns>
    public RuntimeMission[] GetStadiumMissions(MissionPoolType StadiumType)
    {
        if (!_StadiumsByType.ContainsKey(StadiumType))
        {
            Debug.LogError("Stadium of type " + StadiumType.ToString() + " not found!");
            return new RuntimeMission[0];
        }

        List<RuntimeMission> StadiumMissions = new List<RuntimeMission>();
        // Every call builds fresh RuntimeMission objects, so separate calls never share mission
        // instances.
        foreach (MissionTemplate m in _StadiumsByType[StadiumType].Missions)
        {
            bool ok = true;
            // A template is dropped when any of its restriction entries equals the player's
            // region; a null or empty list keeps it.
            if (m.Restrictions != null && m.Restrictions.Length > 0)
            {
                for (int j = 0; j < m.Restrictions.Length; j++)
                {
                    if (m.Restrictions[j] == GameManager.Instance.PlayerRegion)
                    {
                        ok = false;
                    }
                }
            }

            if (ok)
            {
                RuntimeMission mission = new RuntimeMission(m);
                // Each mission records which pool type it was requested for.
                mission.MissionPoolType = StadiumType;
                StadiumMissions.Add(mission);
            }
        }

        return StadiumMissions.ToArray();
    }

    #endregion // Methods
}
