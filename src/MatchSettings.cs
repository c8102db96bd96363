/*
 * Holds per-match settings as a serializable singleton, including each player's ordered car
 * line-up and a cursor into it. SetP1Cars and SetP2Cars replace a line-up and rewind its cursor.
 * AdvanceP1Car and AdvanceP2Car step to the next car and report whether one exists, while P1Car
 * and P2Car read the car at the cursor. ResetCarIndexes rewinds both cursors without touching the
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MatchSettings : SingletonBase<MatchSettings>
{
    #region Public members

    public Utils.GameMode gameMode;
    public bool demoMode;
    public int p1Helmet;
    public int p2Helmet;
    public bool p1AIOn;
    public bool p2AIOn;
    public int level;
    public int opponentPoints = 42;
    public bool useMultipleCars;
    // Should the pre game sequence contain soccer (with ball) before the actual match starts
    public bool soccerPreview;

    [SerializeField]
    private List<int> _p1Cars;

    [SerializeField]
    private List<int> _p2Cars;

    public float p1CarSpawnImmunityTime;
    public string opponentName;

    /// <summary>
    /// Debug settings for mission testing, please dont commit changes to these
    /// </summary>
    [Header("Debug settings for mission testing, dont commit changes to these")]
    public MissionTemplate debugMission;
    public int debugCar;
    public bool debugGodMode;
    public int debugTimeAttackStartingPhase;

    #endregion // Public members

    #region Properties

    public int P1CarIndex
    {
        get;
        private set;
    }

    public int P2CarIndex
    {
        get;
        private set;
    }

    public int P1Car
    {
        get 
        {
            // Past the end of the line-up this getter returns car 0 rather than indexing out of
            // range.
            if(P1CarIndex >= this._p1Cars.Count) {
                return 0;
            }

            return this._p1Cars[P1CarIndex]; 
        }
    }

    public int P2Car
    {
        get
        {
            if(P2CarIndex >= this._p2Cars.Count) {
                return 0;
            }

            return this._p2Cars[P2CarIndex];
        }
    }

    #endregion // Properties

    #region Public methods

    public void SetP1Cars(params int[] cars) {
        P1CarIndex = 0;
        SetPlayerCars(this._p1Cars, cars);
    }

    public void SetP2Cars(params int[] cars) {
        P2CarIndex = 0;
        SetPlayerCars(this._p2Cars, cars);
    }

    /// <summary>
    /// Returns the live list, so a caller's changes alter the line-up directly.
    /// </summary>
    public List<int> GetP1Cars()
    {
        return this._p1Cars;
    }

    public List<int> GetP2Cars()
    {
        return this._p2Cars;
    }

    #endregion // Public methods

    #region Private methods

    /// <summary>
    /// Clears in place rather than swapping lists, so lists already handed out by GetP1Cars or
    /// GetP2Cars show the new contents.
    /// </summary>
    private void SetPlayerCars(List<int> targetList, params int[] cars) {
        targetList.Clear();
        targetList.AddRange( new List<int>( cars ) );
    }

    #endregion // Private methods

    #region Evertyhing else

    /// <summary>
    /// Example: with cars [3, 7] and the cursor at 0, the first call moves to 1 and returns true;
    /// the second moves to 2 and returns false, after which P1Car yields 0.
    /// </summary>
    public bool AdvanceP1Car()
    {
        P1CarIndex++;
        return HasNextCar(this._p1Cars, P1CarIndex);
    }

    public bool AdvanceP2Car()
    {
        P2CarIndex++;
        return HasNextCar(this._p2Cars, P2CarIndex);
    }

    public bool HasNextP1Car()
    {
        return HasNextCar(this._p1Cars, P1CarIndex);
    }

    public bool HasNextP2Car()
    {
        return HasNextCar(this._p2Cars, P2CarIndex);
    }

    /// <summary>
    /// True while index still points inside the list; an empty list always gives false.
    /// </summary>
    private bool HasNextCar(List<int> targetList, int index)
    {
        if (index >= targetList.Count)
        {
            return false;
        }

        return true;
    }

    public int GetP1CarIndex()
    {
        return P1CarIndex;
    }

    public void ResetCarIndexes()
    {
        P1CarIndex = 0;
        P2CarIndex = 0;
    }

    #endregion // Everything else
}
