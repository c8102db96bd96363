/*
 * Fetches one community replay through the Everyplay replay API for a query: it requests the list
 * of videos, takes the first (or, with randomVideo, any one) of them, then downloads its
 * thumbnail. VideoUrl, Username and Texture then describe it and LoadComplete is raised; a failed
 * request, an empty list or a missing thumbnail raises LoadFailed instead.
 */
using System;
using System.Collections;
using CalbeDex.SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class EveryplayVideoFetcher : MonoBehaviour
{
	public event Action<EveryplayVideoFetcher> LoadComplete;
	public event Action<EveryplayVideoFetcher> LoadFailed;

	public string VideoUrl { get; private set; }
	public string Username { get; private set; }
	public Texture Texture { get; private set; }

	public void FetchVideoWithFullQuery(string query, bool randomVideo)
	{
		Everyplay.MakeRequest("get", "/videos?" + query, null,
			response => StartCoroutine(LoadVideo(JSONNode.Parse(response), randomVideo)),
			error => Failed());
	}

	IEnumerator LoadVideo(JSONNode videos, bool randomVideo)
	{
		if (videos == null || videos.Count == 0)
		{
			Failed();
			yield break;
		}
		JSONNode video = videos[randomVideo ? UnityEngine.Random.Range(0, videos.Count) : 0];
		VideoUrl = video["url"];
		Username = video["user"]["username"];
		using (var request = UnityWebRequestTexture.GetTexture(video["thumbnail_url"]))
		{
			yield return request.SendWebRequest();
			if (!string.IsNullOrEmpty(request.error))
			{
				Failed();
				yield break;
			}
			Texture = DownloadHandlerTexture.GetContent(request);
		}
		if (LoadComplete != null)
		{
			LoadComplete(this);
		}
	}

	void Failed()
	{
		if (LoadFailed != null)
		{
			LoadFailed(this);
		}
	}
}
