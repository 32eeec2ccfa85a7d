// Test helpers: the game keeps state in statics, so tests run one at a time, each from a fresh engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Starts the example's level as the host does, with logging kept in memory, and the game's statics as a new process has them.</summary>
	public static void Level(string name)
	{
		foreach (string f in new[] { "currentAchievements", "toBeIncremented", "achLookup" })
			((IDictionary)typeof(AchievementTracker).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		((Queue<string>)typeof(AchievementTracker).GetField("notifications", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		DBhandler.displayLeaderboards = false;
		Engine.onLog = null;
		Example.Host.Start(name);
	}
	public static void Act(params string[] lines) { foreach (string l in lines) Example.Host.Act(l, _ => { }); }
	// A lap by hand from the end of the first straight: a thumb on the right half through each half circle.
	// Lap 1 gets there from the grid; a flying lap starts at full speed, 1.3 s before the place to turn.
	public static void Lap(bool flying = false)
	{
		if (flying) Act("wait 1.3");
		Act("touch 1000 300 8.2", "wait 13", "touch 1000 300 8.2", "wait 13");
	}
	public static int Pref(string key) { return PlayerPrefs.GetInt(key); }
	public static string[] Screen() { return Example.Host.Screen(); }
	public static bool Logged(string text) { return Engine.log.Any(l => l.Contains(text)); }
	public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	public static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
}
