// Stand-in for the Flurry analytics client: prints each event sent and keeps the list of them.
using System;
using System.Collections.Generic;
using System.Linq;

public class FlurryAnalytics
{
	private static FlurryAnalytics instance;

	/// <summary>
	/// Each event sent, as its name followed by its parameters ("E17_exit_app pantalla=Login").
	/// </summary>
	public readonly List<string> events = new List<string>();

	public static FlurryAnalytics Instance()
	{
		if (instance == null) {
			instance = new FlurryAnalytics();
		}
		return instance;
	}

	public void LogEvent(string eventName)
	{
		LogEvent(eventName, new Dictionary<string, string>());
	}

	public void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		string line = string.Join(" ", new[] { eventName }.Concat(parameters.Select(p => p.Key + "=" + p.Value)));
		events.Add(line);
		Console.WriteLine("[Flurry] " + line);
	}
}
