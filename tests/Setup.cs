// Test helpers: the game keeps state in statics, so tests run one at a time, each from a fresh engine.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Starts the example's level as the host does, with logging kept in memory.</summary>
	public static void Level(string name)
	{
		Engine.onLog = null;
		Example.Host.Start(name);
	}
	public static void Act(params string[] lines) { foreach (string l in lines) Example.Host.Act(l, _ => { }); }
	// A lap by hand from the end of the first straight: a thumb on the right half through each half circle.
	public static void Lap() { Act("touch 1000 300 8.2", "wait 13", "touch 1000 300 8.2", "wait 13"); }
	public static int Pref(string key) { return PlayerPrefs.GetInt(key); }
	public static string[] Screen() { return Example.Host.Screen(); }
	public static bool Logged(string text) { return Engine.log.Any(l => l.Contains(text)); }
	public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	public static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
}
