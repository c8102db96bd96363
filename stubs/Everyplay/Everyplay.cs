// Stand-in for the Everyplay SDK's replay API (Everyplay.MakeRequest), through which replays are fetched: no
// Everyplay server is reached, so there are no replays; every request fails two frames later, as it does offline
// (after the Start of whatever the asking frame brought up).
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public delegate void RequestReadyDelegate(string response);

	public delegate void RequestFailedDelegate(string error);

	public static void MakeRequest(string method, string url, Dictionary<string, object> data, RequestReadyDelegate readyDelegate, RequestFailedDelegate failedDelegate)
	{
		Engine.Later(() => Engine.Later(() => failedDelegate?.Invoke("Everyplay cannot be reached")));
	}
}
