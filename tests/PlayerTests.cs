using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameSetup;

// Jobs 25-29: sign-in flag, GDPR age gate and consent, settings, rate-us prompt, reminder notifications.
[Collection("Engine")]
public class PlayerTests : IDisposable
{
	public void Dispose()
	{
		Stop();
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
	}

	static Serializer.PlayerDataObject Data => PlayerDataManager.Instance.PlayerData;

	static void Boot()
	{
		Managers();
		Engine.Run(3);
	}

	// A returning player (tutorial done) whose live-ops config carries the given push notifications.
	static void Returning(string pushes)
	{
		Start();
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		string settings = Path.Combine(Application.persistentDataPath, "remote.json");
		File.WriteAllText(settings, "{\"pushnotifications\": [" + pushes + "]}");
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", settings);
		LocalNotification.Pending.Clear();
	}

	static string Push(TimeSpan from, string language, string text) =>
		"{\"date\": \"" + DateTime.Now.Add(from).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "\", \"translations\": {\"" + language + "\": \"" + text + "\"}}";

	[Fact]
	public void NotSignedInPlayerIsMarkedNotToBeAskedAgain()
	{
		Start();
		Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("LogInEnabled"));
		AssertNoException();
	}

	[Fact]
	public void ReturningPlayerGetsTheFourRemindersAndTheRemotePush()
	{
		Returning(Push(TimeSpan.FromDays(2), "English", "Race!"));
		Boot();
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, LocalNotification.Pending.Keys.OrderBy(i => i));
		Assert.Equal(TimeSpan.FromDays(1), LocalNotification.Pending[0].Delay);
		Assert.Equal("new_daily_mission_available", LocalNotification.Pending[0].Message);
		Assert.Equal(TimeSpan.FromDays(14), LocalNotification.Pending[3].Delay);
		Assert.Equal("Race!", LocalNotification.Pending[4].Message);
		Assert.InRange(LocalNotification.Pending[4].Delay, TimeSpan.FromDays(2) - TimeSpan.FromMinutes(2), TimeSpan.FromDays(2));
		Assert.Equal(5, PlayerPrefs.GetInt("DA.notification_count"));
		AssertNoException();
	}

	[Fact]
	public void LastRunsRemindersAreCancelledAndNearOrUntranslatedPushesSkipped()
	{
		Returning(Push(TimeSpan.FromMinutes(30), "English", "Soon") + "," + Push(TimeSpan.FromDays(2), "German", "Los!"));
		PlayerPrefs.SetInt("DA.notification_count", 6);
		LocalNotification.Pending[5] = new LocalNotification.Notification { Message = "old" };
		Boot();
		Assert.Equal(new[] { 0, 1, 2, 3 }, LocalNotification.Pending.Keys.OrderBy(i => i));
		Assert.Equal(4, PlayerPrefs.GetInt("DA.notification_count"));
	}

	[Fact]
	public void NoRemindersBeforeTheTutorialIsDone()
	{
		Returning(Push(TimeSpan.FromDays(2), "English", "Race!"));
		PlayerPrefs.SetInt("tutorialCompleted", 0);
		Boot();
		Assert.Empty(LocalNotification.Pending);
	}

	[Fact]
	public void FirstBootWritesTheDefaultSettingsAndEveryplayOffOnAnUnknownDevice()
	{
		Start();
		Boot();
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundFXEnabled"));
		Assert.Equal(1, PlayerPrefs.GetInt("RandomObjectsEnabled"));
		Assert.Equal(-1, PlayerPrefs.GetInt("EveryplayEnabled"));
	}

	[Fact]
	public void PlayersSettingsSurviveTheNextBoot()
	{
		Start();
		Boot();
		foreach (string key in new[] { "MusicEnabled", "SoundFXEnabled", "RandomObjectsEnabled", "EveryplayEnabled" }) PlayerPrefs.SetInt(key, 0);
		PlayerPrefs.Save();
		Reboot();
		foreach (string key in new[] { "MusicEnabled", "SoundFXEnabled", "RandomObjectsEnabled", "EveryplayEnabled" }) Assert.Equal(0, PlayerPrefs.GetInt(key));
	}
}
