// The single-player race in "Track 2" and the rules it rests on: the checkpoint ring, race distance, laps, ranking.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the single-player race in "Track 2" from the grid to the finish. The level has four
/// PositionTrackers, the player's being the clone of "Player car 0", and Play.Lap drives the player
/// through one lap. After the first lap the test checks each car's laps, the ranking, the HUD's
/// position and lap text, the lap-two banner and the inactive finish object; after the second it
/// checks the end-of-race prefs and the finish animation.
/// </summary>
public class RaceTests
{
	[Fact]
	public void PlayerDrivesTwoLapsByTouchPastTheLapTwoBannerToTheFinishAmongRankedCars()
	{
		Play.Level("Track 2");
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "wait 1");
		var trackers = Play.All<PositionTracker>();
		Assert.Equal(4, trackers.Length);
		var player = trackers.Single(t => t.isPlayerCar);
		Assert.Equal("Player car 0(Clone)", player.name);
		Play.Act("call Countdown StartGame", "wait 5.2");
		Assert.Contains(Play.Screen(), s => s.Contains("Lap  1 / 2"));
		Play.Lap();
		var opponents = trackers.Where(t => !t.isPlayerCar).ToArray();
		Assert.All(opponents, t => Assert.True(t.numLaps >= 1, t.name + " drove " + t.numLaps + " laps"));
		// Ranks follow trackLengthTraversed: the car that has covered most distance is 1 and the
		// one with least is 4.
		Assert.Equal(new[] { 1, 2, 3, 4 }, trackers.OrderByDescending(t => t.trackLengthTraversed).Select(t => t.currentPosition));
		Assert.Contains(Play.Screen(), s => s.Contains("Pos  " + player.currentPosition + " / 4") && s.Contains("Lap  2 / 2"));
		var swap = Play.Find<Track2EndGameMenu>();
		GameObject finish = swap.secondTriggerOn;
		Assert.True(Play.Find<Lap2ImageStay>().lap2Display.gameObject.activeSelf && Play.Find<LastTriger>() == null && swap.gameObject.activeSelf && !finish.activeSelf && Play.Pref("EndOfRace") == 0);
		// The flying lap's first 1.3 s pass the nitro hint again: turned on once, it stays on.
		Play.Act("wait 1.3");
		Assert.True(Play.Find<TriggerActivation>().component.enabled);
		Play.Lap();
		var end = finish.GetComponent<Track4End>();
		Assert.Equal(3, player.numLaps);
		// numLaps is 1 on the first lap, so 3 after two laps means the race is over; EndOfRace and
		// DisplayForPos are 1, and ForMulti stays 0 offline.
		Assert.Equal(new[] { 1, 1, 0 }, new[] { "EndOfRace", "DisplayForPos", "ForMulti" }.Select(Play.Pref));
		Assert.True(end.endGame.lastPlayed == "EndGame" && !end.dummyFake.activeSelf && !end.steeringWheelUI.activeSelf);
	}
}

/// <summary>
/// Checks the rules the race rests on, each on a fresh "Track 2": the checkpoint ring and its
/// distances, lap counting at the start line, and ranking by Connect.
/// </summary>
public class RaceRuleTests
{
	/// <summary>
	/// Checkpoint "0" under Checkpoints is the start line.
	/// </summary>
	static Checkpoint Start() { return GameObject.Find("Checkpoints").transform.Find("0").GetComponent<Checkpoint>(); }

	[Fact]
	public void CheckpointRingMeasuresTheLapAndRaceDistance()
	{
		Play.Level("Track 2");
		Play.Act("wait 0.1");
		Checkpoint start = Start(), cp = start;
		float lap = 0;
		// Walks the ring once. Numbers run up from 0, each distanceToNextCP is the squared
		// distance to the next checkpoint, and each next checkpoint's lastCheckpoint points back;
		// after numCheckpoints steps the walk is back at the start, and the sum is trackLength.
		for (int i = 0; i < Checkpoint.numCheckpoints; i++)
		{
			Assert.Equal(i, cp.checkpointNumber);
			Assert.Equal((cp.nextCheckpoint.transform.position - cp.transform.position).sqrMagnitude, cp.distanceToNextCP, 2);
			Assert.Same(cp, cp.nextCheckpoint.lastCheckpoint);
			lap += cp.distanceToNextCP;
			cp = cp.nextCheckpoint;
		}
		Assert.Same(start, cp);
		Assert.Equal(lap, Checkpoint.trackLength, 1);
		Assert.Same(start.lastCheckpoint, Checkpoint.checkpointBeforeFirst);

		Checkpoint third = start.nextCheckpoint.nextCheckpoint;
		Vector3 near = third.transform.position + third.transform.forward * 3;
		// RaceDistance adds laps times the lap length, the distance up to the checkpoint and the
		// progress past it; 3 m along its forward adds 9, the square, as with distanceToNextCP.
		Assert.Equal(9 + third.distanceSoFar + 2 * lap, third.RaceDistance(2, near), 1);
		// Progress past a checkpoint is capped at its segment.
		Vector3 far = third.transform.position + third.transform.forward * 1000;
		Assert.Equal(third.distanceToNextCP + third.distanceSoFar, third.RaceDistance(0, far), 1);
	}

	[Fact]
	public void CrossingTheStartLineCountsLapsForwardAndBackward()
	{
		Play.Level("Track 2");
		Play.Act("wait 0.5");
		var car = Play.All<PositionTracker>().Single(t => t.isPlayerCar);
		Checkpoint start = Start();
		Transform line = start.transform;
		void Drive(float z) { car.transform.position = line.position + line.forward * z; Play.Act("wait 0.1"); }

		// Crossing the line from -5 to 5 m counts lap 1; backing over it takes the lap away and
		// sets checkpointBeforeFirst as the last checkpoint.
		Drive(-5); Drive(0); Drive(5);
		Assert.Equal(1, car.numLaps);
		Assert.Same(start, car.lastCheckpoint);
		Drive(0); Drive(-5);
		Assert.Equal(0, car.numLaps);
		Assert.Same(Checkpoint.checkpointBeforeFirst, car.lastCheckpoint);
		// A checkpoint out of order is not counted.
		Transform skipped = start.nextCheckpoint.nextCheckpoint.transform;
		car.transform.position = skipped.position - skipped.forward * 5; Play.Act("wait 0.1");
		car.transform.position = skipped.position; Play.Act("wait 0.1");
		car.transform.position = skipped.position + skipped.forward * 5; Play.Act("wait 0.1");
		Assert.Same(Checkpoint.checkpointBeforeFirst, car.lastCheckpoint);
	}

	[Fact]
	public void ConnectRanksCarsByDistanceEvenWhenTied()
	{
		Play.Level("Track 2");
		Play.Act("wait 1", "call Countdown StartGame", "wait 0.1");
		var cars = Play.All<PositionTracker>();
		// All four cars are held on one spot, so their distances tie; the ranks must still be 1 to
		// 4 with no duplicate and no exception.
		foreach (var car in cars) { car.GetComponent<Rigidbody>().isKinematic = true; car.GetComponent<NavMeshAgent>().enabled = false; car.transform.position = new Vector3(0, 0.5f, 30); }
		Play.Act("wait 0.2");
		Assert.Equal(new[] { 1, 2, 3, 4 }, cars.Select(c => c.currentPosition).OrderBy(p => p));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
		// One more lap puts that car first, and GetCarAtPos(0) returns it: ranks start at 1,
		// positions at index 0.
		cars[2].numLaps = 1;
		Play.Act("wait 0.2");
		Assert.Equal(1, cars[2].currentPosition);
		Assert.Same(cars[2], Play.Find<Connect>().GetCarAtPos(0));
	}

	[Fact]
	public void FewerOpponentsThanSpawnPointsStartTheRace()
	{
		Play.Level("Track 2");
		// Two opponents instead of the level's default: three cars ranked 1 to 3, each with
		// numCars 3 and a non-kinematic body.
		Play.Act("set Countdown numOpponents 2", "wait 1", "call Countdown StartGame", "wait 1");
		var cars = Play.All<PositionTracker>();
		Assert.Equal(new[] { 1, 2, 3 }, cars.Select(c => c.currentPosition).OrderBy(p => p));
		Assert.All(cars, c => Assert.True(c.numCars == 3 && !c.rigidbody.isKinematic));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}
}
