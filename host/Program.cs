/*
 * The start: does the engine's part for the game's scripts. It registers the scene builders,
 * loads the first scene ("Menu", or the one named on the command line), then reads commands from
 * standard input, one per line, running the frame loop between them (see README.md). Unless
 * settings name others, the game's live-ops settings are the file shipped beside the host and
 * network time comes from a small time server on this machine. GAME_DEVELOPMENT_BUILD=1 makes it
 * a development build (Debug.isDebugBuild), which keeps the debug tools.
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
		Scenes.Register();
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu");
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
