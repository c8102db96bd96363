/*
 * Shared setup for tests that build the game's managers by hand. Start resets the engine, gives it
 * a fresh data folder and captures the error stream. Managers builds an empty content asset and
 * the manager objects, and Reboot rebuilds them on the same save. AssertNoException scans the
 * captured errors, and Stop restores the real stream.
 */
using System;
using System.IO;
using System.Reflection;
using Serializer;
using UnityEngine;

// Scene setup shared by the tests that run the game's managers.
public static class GameSetup
{
	/// <summary>
	/// Captured once when the class loads, so Stop can put it back after Start redirects it.
	/// </summary>
	static readonly TextWriter stderr = Console.Error;
	static readonly StringWriter log = new StringWriter();

	public static ContentInfoReferences Content;

	/// <summary>
	/// Looks the field up on the runtime type, public or not. A name that does not exist makes
	/// GetField return null and the call throw NullReferenceException.
	/// </summary>
	public static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	public static void Start()
	{
		Engine.Reset();
		// Each Start points the save at a new temp folder, so a test begins from an empty save.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		log.GetStringBuilder().Clear();
		Console.SetError(log);
	}

	public static void Stop() => Console.SetError(stderr);

	static MissionLayout Layout(MissionPoolType stadium, MissionTemplate[] missions)
	{
		var layout = ScriptableObject.CreateInstance<MissionLayout>();
		Set(layout, "_stadiumType", stadium);
		Set(layout, "_missions", missions);
		layout.UnlockAmountForChests = new int[0];
		layout.ChestMissions = new MissionTemplate[0];
		return layout;
	}

	// The managers of the first scene (PlayerDataManager starts first), with the given missions in the classic stadium.
	public static void Managers(params MissionTemplate[] classic)
	{
		Content = ScriptableObject.CreateInstance<ContentInfoReferences>();
		var stadiums = new MissionLayout[8];
		// Eight layouts, one per MissionPoolType value 0 to 7; only index 0 gets the given
		// missions.
		for (int i = 0; i < stadiums.Length; i++) stadiums[i] = Layout((MissionPoolType)i, i == 0 ? classic : new MissionTemplate[0]);
		Set(Content, "_stadiumLayouts", stadiums);
		Set(Content, "_calendarLayouts", new MissionLayout[0]);
		foreach (string items in new[] { "_carContentInfoEntries", "_helmetContentInfoEntries", "_arenaContentInfoEntries" }) Set(Content, items, new ContentInfoScriptable[0]);
		// A lower execution order runs first, so PlayerDataManager starts before GameManager.
		Engine.SetExecutionOrder(typeof(PlayerDataManager), -200);
		Engine.SetExecutionOrder(typeof(GameManager), -100);
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("RemoteSettingsManager", typeof(RemoteSettingsManager));
		Set(new GameObject("ResourceManager", typeof(ResourceManagerMono)).GetComponent<ResourceManagerMono>(), "_contentInfoReferencesAsset", Content);
		new GameObject("PlayerDataManager", typeof(PlayerDataManager));
		new GameObject("MissionManager", typeof(MissionManager));
		new GameObject("LocalizationManager", typeof(LocalizationManager));
		new GameObject("AdsHelper", typeof(AdsHelper));
	}

	// Places the managers again on the save left by the last ones, as when the player comes back.
	public static void Reboot(params MissionTemplate[] classic)
	{
		// Read before the reset so the new managers get the same folder and load the save the
		// previous ones wrote.
		string folder = Application.persistentDataPath;
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Managers(classic);
		Engine.Run(3);
	}

	/// <summary>
	/// Fails on any logged text containing "Exception: " and shows the whole log as the message.
	/// </summary>
	public static void AssertNoException() => Xunit.Assert.False(log.ToString().Contains("Exception: "), log.ToString());
}
