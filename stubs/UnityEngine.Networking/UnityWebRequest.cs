// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking, UnityWebRequest module): a request reaches only this
// machine (localhost, 127.0.0.1) or the host named by the GAME_WEB_HOST setting; any other host fails as offline.
// The GAME_WEB_SERVER setting (address:port) sends every request to that server instead, with its path and query.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		readonly string url, method;
		readonly byte[] body;
		readonly string contentType;

		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public long responseCode { get; private set; }
		internal byte[] downloaded;

		UnityWebRequest(string url, string method, byte[] body, string contentType)
		{
			this.url = url; this.method = method; this.body = body; this.contentType = contentType;
		}

		public static UnityWebRequest Post(string uri, WWWForm formData) =>
			new UnityWebRequest(uri, "POST", formData.data, formData.headers["Content-Type"]);

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Uri uri;
			string allowed = Environment.GetEnvironmentVariable("GAME_WEB_HOST"), server = Environment.GetEnvironmentVariable("GAME_WEB_SERVER");
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(server))
				Uri.TryCreate("http://" + server + uri.PathAndQuery, UriKind.Absolute, out uri);
			if (uri == null || !(uri.IsLoopback || (!string.IsNullOrEmpty(allowed) && uri.Host == allowed)))
				Fail("Cannot resolve destination host");
			else
			{
				try
				{
					using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
					using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
					{
						if (body != null)
						{
							request.Content = new ByteArrayContent(body);
							request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						}
						using (HttpResponseMessage response = http.Send(request))
						{
							responseCode = (long)response.StatusCode;
							isHttpError = responseCode >= 400;
							if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
							else downloaded = response.Content.ReadAsByteArrayAsync().Result;
						}
					}
				}
				catch (Exception) { Fail("Cannot connect to destination host"); }
			}
			return new UnityWebRequestAsyncOperation { isDone = true, progress = 1f };
		}

		void Fail(string message) { isNetworkError = true; error = message; responseCode = 0; }

		public void Dispose() { }

		internal static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null, null);
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri);
	}

	// No image decoding here: a downloaded image is a blank texture, as missing art is.
	public static class DownloadHandlerTexture
	{
		public static Texture2D GetContent(UnityWebRequest www) => www.downloaded != null ? new Texture2D() : null;
	}
}
