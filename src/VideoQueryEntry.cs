/*
 * One replay card lookup for a mission: it asks its fetcher for the replay of the requested kind
 * (world record: the fastest completed run; featured: the newest; most liked; most viewed) and
 * tells the card when it is loaded, setting isCompleted, or when the fetch failed.
 */
using MissionReplayType = ReplayCard.MissionReplayType;

public class VideoQueryEntry
{
	public EveryplayVideoFetcher fetcher;
	public bool isCompleted;

	public VideoQueryEntry(RuntimeMission mission, MissionReplayType replayType, EveryplayVideoFetcher fetcher, ReplayCard card)
	{
		this.fetcher = fetcher;
		int missionId = mission.Id;
		var request = new ReplayVideoRequest();
		request.missionId = missionId;
		request.limit = 1;
		switch (replayType)
		{
			case MissionReplayType.WorldRecord:
				request.sortElement = ReplayVideoRequest.SortElement.Custom;
				request.customSortElement = "metadata.gameTime";
				request.sortAscending = true;
				request.filters = "\"metadata.missionCompleted\":\"true\",\"metadata.gameTime\":{\"gt\":\"0\"}";
				break;
			case MissionReplayType.MostLikes:
				request.sortElement = ReplayVideoRequest.SortElement.Likes;
				break;
			case MissionReplayType.MostViews:
				request.sortElement = ReplayVideoRequest.SortElement.Views;
				break;
			default:
				request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
				break;
		}
		fetcher.LoadComplete += f =>
		{
			isCompleted = true;
			card.FetcherCallback(missionId);
		};
		fetcher.LoadFailed += f => card.FetcherCallbackFailed(missionId);
		fetcher.FetchVideoWithFullQuery(request.QueryString(), false);
	}
}
