/*
 * The start: does the engine's part for the game's scripts. It registers the scene builders,
 * loads the first scene ("Menu", or the one named on the command line), then reads commands from
 * standard input, one per line, running the frame loop between them (see README.md). Web requests
 * go to the data request service's stand-in on this machine unless GAME_WEB_SERVER names a server.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_WEB_SERVER"))) {
			Environment.SetEnvironmentVariable("GAME_WEB_SERVER", DataRequestService.Start());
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
