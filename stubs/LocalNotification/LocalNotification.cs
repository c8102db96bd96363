// Stand-in for the Android local-notification plugin (LocalNotification): there is no Android notification
// service here, so nothing is scheduled or shown and cancelling has nothing to remove.
using System;
using UnityEngine;

public static class LocalNotification
{
	public class Action
	{
	}

	public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
	}

	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
	}

	public static void CancelNotification(int id)
	{
	}
}
