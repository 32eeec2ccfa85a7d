// The player's side of a race in "Track 2": driving by touch and tilt, nitro, coins, the gift box, missiles, sand and
// resets, car colours, and the AI cars that switch to physics near the player.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive a race in "Track 2" through the Play helpers and read the car, its wheels, the
/// camera, the pickups and PlayerPrefs. Race loads the level, sets the track's two tutorial prefs
/// to 1 and starts the countdown; the tests then send touch, tap, tilt and wait steps. Wheels,
/// Trails and Road read the wheel colliders, the nitro trails and the road texture's name.
/// NearHeldPlayer holds the player still at the origin and places an AI car beside it until its
/// CarPhys is on; the sand test and the AI test both start from it.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// ShowAnimation and coinSlow at 1 are the values the tutorial test in ScreensTests finds once
	/// the track's lesson and coin lesson have run, so they are set before the first second and
	/// before StartGame.
	/// </summary>
	static Car Race()
	{
		Play.Level("Track 2");
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "wait 1", "call Countdown StartGame");
		return Play.Find<Car>();
	}
	/// <summary>
	/// Picks colliders by name prefix, so "Rear" gives the WheelC_Rear colliders and "Front" the
	/// front ones.
	/// </summary>
	static WheelCollider[] Wheels(Car car, string end) { return car.GetComponentsInChildren<WheelCollider>().Where(w => w.name.StartsWith("WheelC_" + end)).ToArray(); }
	static TrailRenderer[] Trails() { return Play.All<TrailRenderer>().Where(t => t.tag == "NOS trail").ToArray(); }
	/// <summary>
	/// The road texture's name shows which camera effect is in use: "Road blur 2" at speed, and a
	/// name starting "Road NOS" while nitro runs.
	/// </summary>
	static string Road() { return GameObject.Find("Road").GetComponent<Renderer>().material.mainTexture.name; }
	// The pickups count an achievement first: without an AchievementTracker in the level (issue 4 places it) they throw there.
	static bool Tracked { get { return (object)AchievementTracker.Instance != null; } }

	[Fact]
	public void TouchGivesGasSteersRightAndBrakesWithBothThumbsAndTiltSteers()
	{
		Car car = Race();
		// A new GUIText receives the speed text Car writes: metres per second times 3.6 to one
		// decimal, a tab, then km/h, so 25 m/s reads "90.0\tkm/h".
		car.uiSpeed = new GameObject("Speed").AddComponent<GUIText>();
		// No touch has been sent yet, but after 2.5 s the rear wheels have torque and the car is
		// past z 30.
		Play.Act("wait 2.5");
		Assert.All(Wheels(car, "Rear"), w => Assert.True(w.motorTorque > 0));
		Assert.True(car.currentSpeed > 20 && car.transform.position.z > 30);
		Assert.Equal((car.currentSpeed * 3.6f).ToString("f1") + "\tkm/h", car.uiSpeed.text);
		// An AI car its agent drives faces the way it goes, also straight up the first straight.
		Assert.All(Play.All<CarAI>().Where(a => a.isComputerControlled && !a.GetComponent<CarPhys>().enabled), a => Assert.True(Vector3.Angle(a.transform.forward, a.agent.velocity) < 10, a.name + " faces " + a.transform.forward));
		Assert.Equal("Road blur 2", Road());
		Assert.True(CamFollow.currCam.speedFX.emissionRate > 0);
		Assert.True(Vector3.Distance(CamFollow.currCam.transform.position, car.transform.position) < 8);

		// A touch right of the screen's centre steers right: the front wheels get a positive angle
		// and the car's forward vector turns toward +x.
		Play.Act("touch 1000 300 1", "wait 0.5");
		Assert.All(Wheels(car, "Front"), w => Assert.True(w.steerAngle > 0));
		Assert.True(car.transform.forward.x > 0.1f);
		float speed = car.currentSpeed;
		// Both thumbs down brake: the rear wheels get the handbrake torque, lose all motor torque,
		// and speed falls by more than 3 within half a second.
		Play.Act("wait 0.6", "touch 1000 300 1", "touch 200 300 1", "wait 0.5");
		Assert.True(car.isBraking && car.currentSpeed < speed - 3);
		Assert.All(Wheels(car, "Rear"), w => Assert.True(w.brakeTorque == car.handbrakes && w.motorTorque == 0));

		// InputType 1 switches steering to tilt, and a tilt of -0.5 reaches steerAmount unchanged
		// and turns the front wheels left.
		Play.Act("wait 0.6", "pref InputType 1", "tilt -0.5", "wait 0.2");
		Assert.Equal(-0.5f, car.steerAmount);
		Assert.All(Wheels(car, "Front"), w => Assert.True(w.steerAngle < 0));
	}

	[Fact]
	public void NitroTapBoostsDrainsTheGaugeAndRefusesBelowItsStart()
	{
		Car car = Race();
		var nitro = car.GetComponent<Nitrous>();
		var pickup = Play.Find<NitroPickup>();
		// After 5 s the car has passed the nitro pickup; only when an AchievementTracker exists
		// does the test expect the pickup hidden and the gauge filled to 1.
		Play.Act("wait 5");
		if (Tracked) Assert.True(!pickup.pickupDisplay.activeSelf && nitro.nosAmount == 1);
		var sepia = Play.Find<SepiaToneEffect>();
		float full = nitro.nosAmount, speed = car.currentSpeed;
		// The tap at the bottom centre is the gauge: it turns on the camera's NOS state, the sepia
		// effect, the trails, the NOS road texture and the superspeed particles, and drains the
		// gauge.
		Play.Act("tap 640 700", "wait 1");
		Assert.True(CamFollow.currCam.isNosActive && sepia.enabled);
		Assert.All(Trails(), t => Assert.True(t.enabled));
		Assert.StartsWith("Road NOS", Road());
		Assert.True(nitro.nosAmount < full - 0.05f && car.currentSpeed > speed + 2);
		Assert.True(car.GetComponent<GimmeSpeed>().superspeed.emissionRate > 0);
		while (CamFollow.currCam.isNosActive) Engine.Step();
		Assert.False(sepia.enabled || Trails().Any(t => t.enabled));
		Assert.True(nitro.nosAmount <= nitro.gaugeStartsAt);
		// Below gaugeStartsAt a tap neither sets useNosCmd nor starts nitro.
		Play.Act("tap 640 700", "wait 0.2");
		Assert.False(nitro.useNosCmd || CamFollow.currCam.isNosActive);
		// AddNitrous caps the gauge at 1, so adding 2 to a low gauge gives exactly 1.
		nitro.AddNitrous(2);
		Assert.Equal(1f, nitro.nosAmount);
		Play.Act("wait 6");
		Assert.True(pickup.pickupDisplay.activeSelf);
		Assert.Contains("NOS gauge empty", Play.Screen());
	}

	[Fact]
	public void CoinsFromOneRandomLineAreCountedSavedAndShrinkTheFont()
	{
		Play.Level("Track 2");
		// Coins at 999 make the count pass 1000, which shrinks the counter's font from 38 to 34.
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "pref Coins 999", "wait 1");
		// Only one of the two coin lines is present; Single fails if both or neither are.
		GameObject line = new[] { "Coin line A", "Coin line B" }.Select(GameObject.Find).Single(g => g);
		Assert.Equal(3, line.GetComponentsInChildren<CoinPickup>().Length);
		var holder = Play.Find<CoinHolder>();
		var style = (GUIStyle)typeof(CoinHolder).GetField("displayStyle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(holder);
		Assert.Equal(38, style.fontSize);
		// In 4.5 s the car collects the line's three coins: 999 + 3 = 1002, saved to Coins, shown
		// on screen, and the picked coins leave the line.
		Play.Act("call Countdown StartGame", "wait 4.5");
		Assert.Equal(1002, holder.numCoins);
		Assert.Equal(1002, PlayerPrefs.GetInt("Coins"));
		Assert.Contains("1002", Play.Screen());
		Assert.Equal(34, style.fontSize);
		Assert.Empty(line.GetComponentsInChildren<CoinPickup>());
	}

	/// <summary>
	/// Counts OnEnable calls, so the test can see that the gift message was enabled exactly once.
	/// </summary>
	class Seen : MonoBehaviour { public int times; void OnEnable() { times++; } }

	[Fact]
	public void GiftBoxPaysOnceIsSavedAndStaysAwayOnTheNextLoad()
	{
		Race();
		var gift = Play.Find<SetNumberofCoins>();
		var seen = gift.messagetoShow.AddComponent<Seen>();
		// By 6.5 s the car has taken the gift box: 53 coins, saved, and GiftBoxTrack2 set to 1.
		Play.Act("wait 6.5");
		var holder = Play.Find<CoinHolder>();
		Assert.Equal(53, holder.numCoins);
		Assert.Equal(53, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("GiftBoxTrack2"));
		Assert.Equal(1, seen.times);
		Assert.True(gift.messagetoShow.activeSelf);
		Assert.True(gift.goToPittshop.activeSelf && gift && !GameObject.Find("giftBoxMessage"));
		// Three seconds later the box and its message are destroyed, which Unity's overloaded bool
		// test reports as false, and the coin count is unchanged.
		Play.Act("wait 3");
		Assert.False(gift);
		Assert.False(gift.messagetoShow);
		Assert.Equal(53, holder.numCoins);
		// On a reload the saved GiftBoxTrack2 keeps the gift box out of the level.
		Application.LoadLevel("Track 2");
		Play.Act("wait 0.5");
		Assert.Null(GameObject.Find("Gift box"));
	}

	[Fact]
	public void MissilesComeFromPickupsAndOnceALapFromACheckpointButNotOnTheLastLap()
	{
		Play.Level("Track 2");
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "wait 0.5");
		Assert.Null(GameObject.Find("Missile pickup 0"));
		var player = Play.All<PositionTracker>().Single(t => t.isPlayerCar);
		var display = Play.Find<Connect>().missileDisplay;
		Transform giving = GameObject.Find("Checkpoints").transform.Find("1");
		// The player is moved across checkpoint 1 three times, 0.1 s per step from 5 m before to 5
		// m past it, on laps 1, 1 and 2, and the display ends at "1".
		foreach (int lap in new[] { 1, 1, 2 })
		{
			player.numLaps = lap;
			foreach (float z in new[] { -5f, 0, 5 }) { player.transform.position = giving.position + giving.forward * z; Play.Act("wait 0.1"); }
		}
		Assert.Equal("1", display.text);
		// The pickups on the way raise the count to 3 within 2 s of the start, and the pickup then
		// hides.
		Play.Act("call Countdown StartGame", "wait 2");
		Assert.Equal("3", display.text);
		Assert.False(Play.Find<MissilePickup>().pickupDisplay.activeSelf);

		// MissileHit halves the agent's speed and MissileHitEnd restores it, so the ratio is 0.5
		// to three places.
		var ai = Play.All<CarAI>().First(a => a.isComputerControlled);
		ai.MissileHit();
		float hit = ai.agent.speed;
		ai.MissileHitEnd();
		Assert.Equal(0.5f, hit / ai.agent.speed, 3);
	}

	[Fact]
	public void SandKicksUpInTheTrapAndAReversingAiCarIsResetToItsCheckpoint()
	{
		Car car = Race();
		// At 8.6 s the car is in the sand trap and emits sand; a second later it has left the trap
		// and emission is off.
		Play.Act("wait 8.6");
		Assert.True(car.sandFX.enableEmission);
		Play.Act("wait 1");
		Assert.False(car.sandFX.enableEmission);

		var ai = NearHeldPlayer(car);
		var tracker = ai.GetComponent<PositionTracker>();
		// The AI car is pushed backward at 3 m/s each frame, for up to 90 frames, until it sits on
		// its last checkpoint.
		for (int i = 0; i < 90 && ai.transform.position != tracker.lastCheckpoint.transform.position; i++)
		{
			ai.rigidbody.velocity = -ai.transform.forward * 3;
			Engine.Step();
		}
		// The reset puts the car exactly on the checkpoint, facing within 1 degree of the way to
		// the next one.
		Checkpoint last = tracker.lastCheckpoint;
		Assert.Equal(last.transform.position, ai.transform.position);
		Assert.True(Vector3.Angle(ai.transform.forward, last.nextCheckpoint.transform.position - last.transform.position) < 1);
	}

	// The player held still on the grid, an AI car driven beside it.
	static CarAI NearHeldPlayer(Car car)
	{
		// A kinematic player at the origin stays put while the AI car is placed 3 m to its right
		// and 4 m ahead.
		car.rigidbody.isKinematic = true;
		car.transform.position = new Vector3(0, 0.5f, 0);
		var ai = Play.All<CarAI>().First(a => a.isComputerControlled);
		// Placed and stopped twice, with a frame after each, so its CarPhys is checked while it is
		// still beside the player.
		for (int i = 0; i < 2; i++)
		{
			ai.transform.position = new Vector3(3, 0.5f, 4);
			ai.transform.rotation = Quaternion.identity;
			ai.rigidbody.velocity = Vector3.zero;
			Engine.Step();
		}
		Assert.True(ai.GetComponent<CarPhys>().enabled);
		return ai;
	}

	[Fact]
	public void TheSpawnedColourIsCountedAndCyclesBothWays()
	{
		Play.Level("Track 2");
		// The level leaves updateAchievementOnSpawn off until it has an AchievementTracker (issue 4), which the counting calls.
		Play.Find<Connect>().newplayerPrefab[0].GetComponentInChildren<TextureChanger>().updateAchievementOnSpawn = true;
		Play.Act("wait 0.1");
		var changer = Play.Find<Car>().GetComponentInChildren<TextureChanger>();
		// Spawning records the car's colour: UsedCarColor_ plus the texture number is 1.
		Assert.Equal(1, PlayerPrefs.GetInt("UsedCarColor_" + changer.currentTexNum));
		changer.SetTexture(0);
		// With four options, cycling back from 0 wraps to 3 and cycling forward from 3 wraps to 0.
		Assert.Equal(3, changer.CycleTexture(false));
		Assert.Equal(0, changer.CycleTexture(true));
		// The out-of-range numbers 4 and -1 both give 0, and the body's first material then shows
		// option 0's texture.
		Assert.Equal(0, changer.SetTexture(4));
		Assert.Equal(0, changer.SetTexture(-1));
		Assert.Same(changer.options[0].texture, changer.bodyRenderer.materials[0].mainTexture);
	}

	[Fact]
	public void AiCarDrivesByPhysicsNearThePlayerFollowsItsAgentWaitsAndIsUnstuck()
	{
		Car car = Race();
		var ai = NearHeldPlayer(car);
		var phys = ai.GetComponent<CarPhys>();
		// The object named after the car plus "_input" carries what it gets from its agent: x for
		// steering, y for throttle.
		Transform input = GameObject.Find(ai.name + "_input").transform;
		Transform agent = ai.agent.transform;
		Assert.NotSame(ai.transform, agent);

		// Agent 5 m right and 10 m ahead: the input steers right with gas.
		agent.position = ai.transform.position + ai.transform.right * 5 + ai.transform.forward * 10;
		Play.Act("wait 0.05");
		Assert.True(input.position.x > 0 && input.position.y > 0);
		// Agent 5 m left and 40 m ahead: the input steers left, and the agent stops with speed 0
		// and waitForCatchup set.
		agent.position = ai.transform.position - ai.transform.right * 5 + ai.transform.forward * 40;
		Play.Act("wait 0.1");
		Assert.True(input.position.x < 0 && ai.waitForCatchup && ai.agent.speed == 0);

		// Pinned in place (as against a wall) beside a still agent: after 5 s it is put on the agent, facing it.
		ai.rigidbody.drag = ai.rigidbody.angularDrag = 1e4f;
		ai.agent.enabled = false;
		agent.position = ai.transform.position - ai.transform.right * 6;
		Vector3 from = ai.transform.position, to = agent.position;
		float since = Time.time;
		// Steps up to 200 frames until the car has moved 1 m; the move comes only after more than
		// 4.8 s and ends within 0.1 m of the agent.
		for (int i = 0; i < 200 && Vector3.Distance(ai.transform.position, from) < 1; i++) Engine.Step();
		Assert.True(Time.time - since > 4.8f && Vector3.Distance(ai.transform.position, to) < 0.1f);
		Assert.True(Vector3.Angle(ai.transform.forward, to - from) < 1);

		ai.rigidbody.drag = 0;
		// Far from the player the car leaves physics: CarPhys turns off and the agent's transform
		// is the car's own again.
		ai.transform.position = new Vector3(40, 0.5f, 75);
		Play.Act("wait 0.1");
		Assert.False(phys.enabled);
		Assert.Same(ai.transform, ai.agent.transform);
	}
}
