// The single-player race in "Track 2" and the rules it rests on: the checkpoint ring, race distance, laps, ranking.
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void ConnectSpawnsFourCarsThatRaceAndAreRanked()
	{
		Play.Level("Track 2");
		Play.Act("wait 3");
		var trackers = Play.All<PositionTracker>();
		Assert.Equal(4, trackers.Length);
		Assert.Equal("Player car 0(Clone)", trackers.Single(t => t.isPlayerCar).name);
		Play.Act("call Countdown StartGame", "wait 60");
		foreach (var t in trackers) System.Console.WriteLine(t.name + " laps " + t.numLaps + " dist " + t.trackLengthTraversed + " pos " + t.currentPosition + " at " + t.transform.position);
		var opponents = trackers.Where(t => !t.isPlayerCar).ToArray();
		Assert.All(opponents, t => Assert.True(t.numLaps >= 2, t.name + " drove " + t.numLaps + " laps"));
		Assert.Equal(new[] { 1, 2, 3, 4 }, trackers.OrderByDescending(t => t.trackLengthTraversed).Select(t => t.currentPosition));
		var player = trackers.Single(t => t.isPlayerCar);
		Assert.Contains(Play.Screen(), s => s.Contains("Pos  " + player.currentPosition + " / 4") && s.Contains("Lap  1 / 3"));
	}
}
