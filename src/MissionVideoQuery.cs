/*
 * Builds a replay video query for a mission, choosing how results are sorted by chance and by
 * mission type, and passes it to a fetcher component on the same GameObject. The LoadComplete
 * handler is attached to the fetcher while this component is enabled and detached when it is
 * disabled. When a load completes, the listed components are switched on.
 */
using UnityEngine;
using Serializer;
using System;


public class MissionVideoQuery : MonoBehaviour
{
    public MonoBehaviour[] componentsToActivate;
    public AnimationCurve viralityRatio;


    public int testMission = 0;

    /// <summary>
    /// Set from the same GameObject on the first enable; GetVideoForRequest relies on it being set.
    /// </summary>
    EveryplayVideoFetcher _fetcher;

    void Start()
    {
        if (Debug.isDebugBuild)
        {
            if (testMission > 0)
            {

            }
        }
    }

    void OnEnable()
    {
        if (_fetcher == null)
        {
            _fetcher = GetComponent<EveryplayVideoFetcher>();
        }

        // Subscribing on each enable and unsubscribing on each disable keeps exactly one handler
        // attached. A missing fetcher component makes this line throw.
        _fetcher.LoadComplete += LoadComplete;
    }

    void OnDisable()
    {
        if (_fetcher != null)
        {
            _fetcher.LoadComplete -= LoadComplete;
        }
    }

    public void GetVideoForMission(Serializer.Mission mission)
    {
        if (mission == null)
        {
            return;
        }
        
        ReplayVideoRequest request = new ReplayVideoRequest();
        // Default of 20 results; the fastest-run branch lowers it to 3.
        request.limit = 20;
        request.missionId = mission.id;

        const float speedrunnerFetchProbability = 0.5f;

        // Ids of 20000 and up take the stadium branch, unless the time-based branch below wins
        // first.
        bool isStadiumMission = mission.id >= 20000;

        // Time-based round overrides with playerToWinByTime 2 take this branch half the time. It
        // asks for the three fastest completed runs: sorted ascending by metadata.gameTime and
        // filtered to completed missions with a game time above 0.
        if (mission.roundSettingsOverride != null &&
            mission.roundSettingsOverride.winByTime &&
            mission.roundSettingsOverride.playerToWinByTime == 2 &&
            UnityEngine.Random.Range(0f, 1f) < speedrunnerFetchProbability)
        {
            request.sortElement = ReplayVideoRequest.SortElement.Custom;
            request.customSortElement = "metadata.gameTime";
            request.sortAscending = true;
            request.limit = 3;
            request.filters = "\"metadata.missionCompleted\":\"true\",\"metadata.gameTime\":{\"gt\":\"0\"}";
        }
        else if (isStadiumMission)
        {
            DateTime serverOrDeviceTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            // Seconds left until the next midnight of the returned time are divided by one day, so
            // timeThroughDay is the fraction of the day still remaining and 1 minus it is the
            // fraction elapsed. At 18:00, 6 hours remain, giving 0.25, and the curve is read at
            // 0.75.
            DateTime midnightUTC = serverOrDeviceTime.Date.AddDays(1);
            TimeSpan timeSinceMidnightUTC = midnightUTC - serverOrDeviceTime;
            long ticks = timeSinceMidnightUTC.Ticks / TimeSpan.TicksPerSecond;
            long secPerDay = 60 * 60 * 24;
            float timeThroughDay = (float)ticks / (float)secPerDay;

            float viralProbability = viralityRatio.Evaluate(1f - timeThroughDay);
            // The same probability p is drawn against twice: views win with chance p², likes with
            // p(1−p), newest first with 1−p. For p = 0.5 that is 0.25, 0.25 and 0.5.
            if (UnityEngine.Random.Range(0f, 1f) < viralProbability)
            {
                if (UnityEngine.Random.Range(0f, 1f) < viralProbability)
                {
                    request.sortElement = ReplayVideoRequest.SortElement.Views;
                }
                else
                {
                    request.sortElement = ReplayVideoRequest.SortElement.Likes;
                }
            }
            else
            {
                request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
            }
        }
        else
        {
            request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
        }

        // The request is always built, but it is only sent when video recording is enabled.
        if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
        {
            GetVideoForRequest(request);
        }
    }

    public void GetVideoForRequest(ReplayVideoRequest request)
    {
        _fetcher.FetchVideoWithFullQuery(request.QueryString(), false);
    }

    void LoadComplete(EveryplayVideoFetcher fetcher)
    {
        // Runs for every load the fetcher completes, not only for requests sent from this class.
        if (componentsToActivate != null)
        {
            foreach (MonoBehaviour behaviour in componentsToActivate)
            {
                behaviour.enabled = true;
            }
        }
    }
}
