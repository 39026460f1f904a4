// The host example: does Unity's part for the game (the player that runs the scripts); see README.md.
using System;

/// <summary>
/// Starts the game and plays it from the commands typed on standard input, one a line; the screen
/// is printed after each (see GameHost.Execute). Log lines go to standard error.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameHost.Start();
		Console.WriteLine(GameHost.Screen());
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == string.Empty || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			Console.WriteLine(GameHost.Execute(line));
		}
		GameHost.Quit();
	}
}
