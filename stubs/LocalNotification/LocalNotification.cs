// Stand-in for the Android local-notification plugin (LocalNotification): nothing is shown; the notifications
// asked for are kept in Pending by id until cancelled, and each one scheduled and each cancellation asked is printed as a line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public class Action
	{
	}

	public struct Notification
	{
		public TimeSpan Delay;
		public string Title;
		public string Message;
	}

	public static readonly Dictionary<int, Notification> Pending = new Dictionary<int, Notification>();

	public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
		Pending[id] = new Notification { Delay = delay, Title = title, Message = message };
		Debug.Log("reminder " + id + " in " + delay + ": " + title + " / " + message);
	}

	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
		SendNotification(id, TimeSpan.FromMilliseconds(delayMs), title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, channel, actions);
	}

	public static void CancelNotification(int id)
	{
		Pending.Remove(id);
		Debug.Log("reminder " + id + " cancelled");
	}
}
