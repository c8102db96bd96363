/*
 * Fetches one community replay from the Everyplay video API for a query: it requests the list of
 * videos, takes the first (or, with randomVideo, any one) of them, then downloads its thumbnail.
 * VideoUrl, Username and Texture then describe it and LoadComplete is raised; a failed request or
 * an empty list raises LoadFailed instead.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class EveryplayVideoFetcher : MonoBehaviour
{
	public string videosUrl = "https://api.everyplay.com/videos?";

	public event Action<EveryplayVideoFetcher> LoadComplete;
	public event Action<EveryplayVideoFetcher> LoadFailed;

	public string VideoUrl { get; private set; }
	public string Username { get; private set; }
	public Texture Texture { get; private set; }

	public void FetchVideoWithFullQuery(string query, bool randomVideo)
	{
		StartCoroutine(Fetch(videosUrl + query, randomVideo));
	}

	IEnumerator Fetch(string url, bool randomVideo)
	{
		JSONNode video = null;
		using (var request = UnityWebRequest.Get(url))
		{
			yield return request.SendWebRequest();
			if (string.IsNullOrEmpty(request.error))
			{
				var videos = JSON.Parse(request.downloadHandler.text);
				if (videos != null && videos.Count > 0)
				{
					video = videos[randomVideo ? UnityEngine.Random.Range(0, videos.Count) : 0];
				}
			}
		}
		if (video == null)
		{
			Failed();
			yield break;
		}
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
