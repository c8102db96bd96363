/*
 * Builds the first scene's managers by hand, without loading a scene, to check remote raid boss
 * and notification settings, time from a local NTP server, and session analytics. The constructor
 * resets the engine, points the save at a new temporary folder, unsets the remote settings and
 * time server, empties the logged analytics events and routes standard error into log. Dispose
 * restores standard error and the three captured variables. Tests that restart set GAME_DATA_PATH
 * back to the first boot's folder after Engine.Reset, so the second boot reads the first one's
 * save.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Firebase.Analytics;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 31-33: remote settings, network time, session analytics.
[Collection("Engine")]
public class ServiceTests : IDisposable
{
	static readonly string[] settings = { "GAME_DATA_PATH", "GAME_REMOTE_SETTINGS", "GAME_NTP_SERVER" };
	/// <summary>
	/// Field initializers run before the constructor body, so these are the values from before this
	/// test changed them.
	/// </summary>
	readonly string[] saved = Array.ConvertAll(settings, Environment.GetEnvironmentVariable);
	readonly TextWriter stderr = Console.Error;
	readonly StringWriter log = new StringWriter();
	static readonly DateTime ntpTime = new DateTime(2031, 5, 6, 7, 8, 9, DateTimeKind.Utc);

	public ServiceTests()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
		FirebaseAnalytics.LoggedEvents.Clear();
		Console.SetError(log);
	}

	public void Dispose()
	{
		Console.SetError(stderr);
		for (int i = 0; i < settings.Length; i++) Environment.SetEnvironmentVariable(settings[i], saved[i]);
	}

	/// <summary>
	/// Writes a private instance field by reflection; a wrong name makes GetField return null and
	/// the call throw.
	/// </summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

	// The managers of the first scene, with empty stadiums.
	static void Boot()
	{
		var content = ScriptableObject.CreateInstance<ContentInfoReferences>();
		// Eight stadium layouts, one per MissionPoolType value 0 to 7, each with no missions, and
		// no calendar layouts.
		var stadiums = new MissionLayout[8];
		for (int i = 0; i < stadiums.Length; i++)
		{
			stadiums[i] = ScriptableObject.CreateInstance<MissionLayout>();
			Set(stadiums[i], "_stadiumType", (MissionPoolType)i);
			Set(stadiums[i], "_missions", new MissionTemplate[0]);
		}
		Set(content, "_stadiumLayouts", stadiums);
		Set(content, "_calendarLayouts", new MissionLayout[0]);
		// Gives PlayerDataManager, then GameManager, earlier execution orders than the managers
		// left at the default.
		Engine.SetExecutionOrder(typeof(PlayerDataManager), -200);
		Engine.SetExecutionOrder(typeof(GameManager), -100);
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("RemoteSettingsManager", typeof(RemoteSettingsManager));
		// The resource manager gets the content asset built above through its private field.
		Set(new GameObject("ResourceManager", typeof(ResourceManagerMono)).GetComponent<ResourceManagerMono>(), "_contentInfoReferencesAsset", content);
		new GameObject("PlayerDataManager", typeof(PlayerDataManager));
		new GameObject("MissionManager", typeof(MissionManager));
	}

	static void RemoteSettingsFile(string json)
	{
		string path = Path.Combine(Application.persistentDataPath, "remote.json");
		File.WriteAllText(path, json);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", path);
	}

	// A tiny NTP server on a free UDP port of this machine, answering every request with ntpTime.
	static UdpClient NtpServer()
	{
		// Port 0 lets the system choose a free port; the chosen endpoint is published through
		// GAME_NTP_SERVER below.
		var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		byte[] reply = new byte[48];
		reply[0] = 0x1C;
		// Offset 40 holds ntpTime as whole seconds from the epoch in the expression, big-endian;
		// the cast drops fractions.
		BinaryPrimitives.WriteUInt32BigEndian(reply.AsSpan(40), (uint)(ntpTime - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
		new Thread(() =>
		{
			IPEndPoint from = null;
			// When the socket is disposed, Receive throws and the loop ends; the exception is
			// swallowed, and the background flag keeps the thread from holding the process open.
			try { while (true) { server.Receive(ref from); server.Send(reply, reply.Length, from); } }
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", server.Client.LocalEndPoint.ToString());
		return server;
	}

	/// <summary>
	/// The named parameter of the last logged event with that name; Last and First throw if either
	/// is missing.
	/// </summary>
	static object Param(string eventName, string name) =>
		FirebaseAnalytics.LoggedEvents.Last(e => e.Key == eventName).Value.First(p => p.Name == name).Value;

	[Fact]
	public void RemoteRaidBossReachesThePlayersRaid()
	{
		RemoteSettingsFile("""
			{ "RaidBossEventID": 7, "RaidBossName": "Krampus", "RaidBossStageHealths": "40,50",
			  "RaidBossStartTime": "2030/12/01 10:00", "RaidBossEndTime": "2030/12/24 10:00" }
			""");
		Boot();
		Engine.Run(1);

		// Raid boss times accept a year-first date with slashes, and the health list supplies both
		// the stage healths and the starting health of 40.
		Assert.True(RemoteSettingsManager.Instance.RemoteSettingsLoaded);
		Assert.Equal(new DateTime(2030, 12, 1, 10, 0, 0), RemoteSettingsManager.Instance.RaidBossStartDate);
		Assert.Equal(new DateTime(2030, 12, 24, 10, 0, 0), RemoteSettingsManager.Instance.RaidBossEndDate);
		RaidBossInfo raid = PlayerDataManager.Instance.RaidBossInfo;
		Assert.Equal(7, raid.eventID);
		Assert.Equal("Krampus", raid.Name);
		Assert.Equal(40, raid.health);
		Assert.Equal(new[] { 40, 50 }, raid.RaidBossStageHealths);
	}

	[Fact]
	public void MalformedOrLaterRemoteValuesLeaveTheLoadedSettings()
	{
		RemoteSettingsFile("""
			{ "RaidBossEventID": 7, "RaidBossStartTime": "01.12.2030", "RaidBossStageHealths": "40,x",
			  "pushnotifications": [ { "date": "2030/12/01 10:00", "translations": { "EN": "Bad date" } },
			                         { "date": "01/12/2030 10:00", "translations": { "EN": "Race!" } } ] }
			""");
		Boot();
		Engine.Run(1);
		RemoteSettingsFile("""{ "RaidBossEventID": 8, "pushnotifications": [ { "date": "02/12/2030 10:00", "translations": { "EN": "Again" } } ] }""");
		RemoteSettings.ForceUpdate();
		Engine.Run(1);

		// The dotted start date is not read, leaving MaxValue, and "40,x" leaves the four default
		// stage healths. Only the notification with a day-first date is kept, under a lower-cased
		// language key. The second file, applied by ForceUpdate, changes neither the event ID nor
		// the notifications.
		Assert.Equal(DateTime.MaxValue, RemoteSettingsManager.Instance.RaidBossStartDate);
		Assert.Equal(7, PlayerDataManager.Instance.RaidBossInfo.eventID);
		Assert.Equal(new[] { 20, 25, 25, 30 }, PlayerDataManager.Instance.RaidBossInfo.RaidBossStageHealths);
		var push = Assert.Single(RemoteSettingsManager.Instance.PushNotifications);
		Assert.Equal(new DateTime(2030, 12, 1, 10, 0, 0), push.timeToShow);
		Assert.Equal("Race!", push.translations["en"]);
	}

	[Fact]
	public void NetworkTimeIsTheGamesToday()
	{
		using UdpClient server = NtpServer();
		Boot();
		// The time arrives outside the frame loop, so the test waits up to five seconds of wall
		// time before running frames.
		Assert.True(SpinWait.SpinUntil(() => GameManager.Instance.TimeManager.NetworkTimeAquired, 5000));
		Engine.Run(1);

		// Thirty seconds of margin cover the time elapsed since the reply.
		Assert.InRange(GameManager.Instance.today, ntpTime, ntpTime.AddSeconds(30));
		Assert.InRange(PlayerDataManager.Instance.PlayerData.networkDateTimeReference, ntpTime, ntpTime.AddSeconds(30));
		Assert.True(GameManager.Instance.HasInternetConnection());
	}

	[Fact]
	public void WithoutAnAnswerTheSavedTimeCarriesOnUntilTheDeviceRestarts()
	{
		string folder = Application.persistentDataPath;
		using (UdpClient server = NtpServer())
		{
			Boot();
			Assert.True(SpinWait.SpinUntil(() => GameManager.Instance.TimeManager.NetworkTimeAquired, 5000));
			Engine.Run(1);
			PlayerDataManager.Instance.SaveGame();
			Application.Quit();
			Assert.DoesNotContain("Exception", log.ToString());
		}

		// The server is closed, but GAME_NTP_SERVER still names its port, so the restarted game
		// gets no answer and keeps the saved network time.
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Boot();
		Engine.Run(1);
		Assert.False(GameManager.Instance.TimeManager.NetworkTimeAquired);
		Assert.InRange(GameManager.Instance.today, ntpTime, ntpTime.AddSeconds(30));

		// A processor-time reference no clock reading can reach models a device restart, after
		// which GetServerOrDeviceTime gives device time.
		PlayerDataManager.Instance.PlayerData.processorTimeReference = long.MaxValue;
		DateTime before = DateTime.Now;
		Assert.InRange(GameManager.Instance.GetServerOrDeviceTime(), before, DateTime.Now);
	}

	[Fact]
	public void LastSessionAndItsMatchesAreReportedAtTheNextBoot()
	{
		DataCollectionSettings.IsConsentGivenForDataCollection = true;
		// The Game scene is registered as a single empty object.
		Engine.RegisterScene("Game", () => new GameObject("Arena"));
		Boot();
		Engine.Run(3);
		GameManager.Instance.selectedGameMode = Utils.GameMode.Koth;
		SceneManager.LoadScene("Game");
		Engine.Run(5);

		// The first boot ran three seconds on the menu and five in the Game scene with Koth
		// selected before this restart.
		string folder = Application.persistentDataPath;
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		FirebaseAnalytics.LoggedEvents.Clear();
		Boot();
		Engine.Run(3);

		Assert.Equal(7L, Param("SessionEnded", "Session_duration"));
		Assert.Equal(1L, Param("SessionEnded", "Matches_played_Koth"));
		Assert.Equal(0L, Param("SessionEnded", "Matches_played_Classic"));
	}

	[Fact]
	public void WithoutConsentInTheEUOnlyEventsMarkedToGoRegardlessAreSent()
	{
		Boot();
		Engine.Run(3);
		// With no consent given, only this call, whose last argument is true, is logged; setting
		// the save's country to US lets an ordinary event through.
		AnalyticsController.GenericAnalyticsEvent("MissionFailed", null, 0f, true);
		Assert.Equal(new[] { "MissionFailed" }, FirebaseAnalytics.LoggedEvents.Select(e => e.Key));

		PlayerDataManager.Instance.PlayerData.countryCode = "US";
		AnalyticsController.GenericAnalyticsEvent("reward");
		Assert.Equal("reward", FirebaseAnalytics.LoggedEvents.Last().Key);
	}
}
