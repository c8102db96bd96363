/*
 * A query for community replays of one mission: how many, sorted by which element (creation
 * time, likes, views, or a custom metadata field) and direction, plus extra metadata filters
 * given as JSON members. QueryString turns it into the query of an Everyplay videos request.
 */
using System;
using System.Text;

public class ReplayVideoRequest
{
	public enum SortElement
	{
		CreatedAt,
		Likes,
		Views,
		Custom
	}

	public int missionId;
	public int limit = 20;
	public SortElement sortElement = SortElement.CreatedAt;
	public string customSortElement;
	public bool sortAscending;
	public string filters;

	public string QueryString()
	{
		string order;
		switch (sortElement)
		{
			case SortElement.Likes:
				order = "likes";
				break;
			case SortElement.Views:
				order = "views";
				break;
			case SortElement.Custom:
				order = customSortElement;
				break;
			default:
				order = "created_at";
				break;
		}
		var filter = new StringBuilder("{\"metadata.missionId\":\"").Append(missionId).Append('"');
		if (!string.IsNullOrEmpty(filters))
		{
			filter.Append(',').Append(filters);
		}
		filter.Append('}');
		return "limit=" + limit + "&order=" + Uri.EscapeDataString(order) + "&direction=" + (sortAscending ? "asc" : "desc")
			+ "&filter=" + Uri.EscapeDataString(filter.ToString());
	}
}
