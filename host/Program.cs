/*
 * The start: does the engine's part for the game's scripts (see README.md).
 */
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("The game's scenes are not built yet.");
		return 0;
	}
}
