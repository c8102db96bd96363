/*
 * The start: does the engine's part for the game's scripts. It registers the scene builders,
 * loads the first scene (the one named on the command line, else "Tutorial" for a player who has
 * not yet played it, else "Menu"), then reads commands from standard input, one per line, running
 * the frame loop between them (see README.md). Unless settings name others, the game's live-ops
 * settings are the file shipped beside the host, network time comes from a small time server on
 * this machine and web requests go to the data request service's stand-in on this machine.
 * GAME_DEVELOPMENT_BUILD=1 makes it a development build (Debug.isDebugBuild), which keeps the
 * debug tools.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Debug.isDebugBuild = Environment.GetEnvironmentVariable("GAME_DEVELOPMENT_BUILD") == "1";
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS"))) {
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_NTP_SERVER"))) {
			Environment.SetEnvironmentVariable("GAME_NTP_SERVER", NtpServer.Start());
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_WEB_SERVER"))) {
			Environment.SetEnvironmentVariable("GAME_WEB_SERVER", DataRequestService.Start());
		}
		Scenes.Register();
		/* The tutorial scene stores its step when it hands over to the menu; until then a start plays it. */
		bool newPlayer = PlayerPrefs.GetInt("tutorialCompleted", 0) != 1 && PlayerPrefs.GetInt("tutorialStep", 0) == 0;
		SceneManager.LoadScene(args.Length > 0 ? args[0] : newPlayer ? "Tutorial" : "Menu");
		Engine.Step();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Commands.Run(line, Console.Out)) {
				break;
			}
		}
		return 0;
	}
}
