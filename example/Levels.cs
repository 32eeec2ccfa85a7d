// The host's part: each level (scene) built in code, in build order, as Unity would load it from its scene file,
// with the inspector values the game's code reads and blank placeholder art. Prefabs are built once, outside
// the levels, and run only when instantiated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		public const int GroundLayer = 8;

		public static void Register()
		{
			prefabs = null;
			Engine.RegisterLevel("Download", () => Download());
			Engine.RegisterLevel("Language", () => Language());
			Engine.RegisterLevel("Menu", () => { Services(true); MenuAccount(); MenuOnline(); MenuScreens(); MenuLoading(); MenuEffects(); });
			Engine.RegisterLevel("Level loader", () => LevelLoader());
			Engine.RegisterLevel("Track 2", () => Track(2));
			Engine.RegisterLevel("Track 3", () => Track(3));
		}

		// Each job's part of the levels lives in its own file (Levels.<Job>.cs); a part not written leaves its hook empty.
		static partial void Download();
		static partial void Language();
		static partial void LevelLoader();
		static partial void MenuAccount();
		static partial void MenuOnline();
		static partial void MenuScreens();
		static partial void MenuLoading();
		static partial void MenuEffects();
		static partial void TrackPlay(Race race);
		static partial void TrackAccount(Race race);
		static partial void TrackOnline(Race race);
		static partial void TrackScreens(Race race);
		static partial void TrackLoading(Race race);
		static partial void TrackEffects(Race race);
		static partial void PlayerCarParts(GameObject car);
		static partial void AiCarParts(GameObject car);

		/// <summary>What a track level holds that the other parts of the level build on.</summary>
		public class Race
		{
			public int number;
			public Transform checkpoints, playerSpawn, route, mainCamera;
			public Connect connect;
			public CamFollow camera;
		}

		/// <summary>The GUI skin that GUIsetup copies: the styles the game looks up by name and button art.</summary>
		public static GUISkin Skin()
		{
			var skin = new GUISkin { name = "Game skin" };
			skin.button.normal.background = Blank("Button");
			skin.button.active.background = Blank("Button pressed");
			skin.customStyles = new[] { new GUIStyle { name = "Big button" }, new GUIStyle { name = "Back button" }, new GUIStyle { name = "Track select" } };
			return skin;
		}

		/// <summary>GUIsetup with the skin, in the menu and the tracks (a track keeps an online connection).</summary>
		static void Services(bool disconnectOnStart)
		{
			var setup = Make("GUI setup").AddComponent<GUIsetup>();
			setup.guiSkin = Skin();
			setup.disconnectOnStart = disconnectOnStart;
		}

		// ---- small builders ----
		public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = position;
			if (tag != null) go.tag = tag;
			return go;
		}
		public static Texture2D Blank(string name) { return new Texture2D(4, 4) { name = name }; }
		public static Material BlankMaterial(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }
		static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
		{
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}

		// ---- the track: a flat loop of checkpoints with the AI route along it ----
		// A stadium driven clockwise: up the first straight (x = 0, the start line on it), a right-hand half circle,
		// down the back straight and round again; its radius is the turn of the player's car at full lock.
		const float Straight = 100, Radius = 56;
		static readonly Vector3[] loop = Enumerable.Range(0, 34).Select(j =>
		{
			int i = (j + 33) % 34;
			float a = Mathf.PI * ((i % 17) / 16f);
			Vector3 centre = i < 17 ? new Vector3(Radius, 0, Straight) : new Vector3(Radius, 0, 0);
			return centre + (i < 17 ? new Vector3(-Mathf.Cos(a), 0, Mathf.Sin(a)) : new Vector3(Mathf.Cos(a), 0, -Mathf.Sin(a))) * Radius;
		}).ToArray();

		static float LoopLength { get { return loop.Select((p, i) => Vector3.Distance(p, loop[(i + 1) % loop.Length])).Sum(); } }

		static Vector3 AlongLoop(float t, out Quaternion facing)
		{
			float total = 0; var lengths = new float[loop.Length];
			for (int i = 0; i < loop.Length; i++) { lengths[i] = Vector3.Distance(loop[i], loop[(i + 1) % loop.Length]); total += lengths[i]; }
			float d = Mathf.Repeat(t, 1f) * total;
			for (int i = 0; ; i++)
			{
				if (d <= lengths[i] || i == loop.Length - 1)
				{
					Vector3 a = loop[i], b = loop[(i + 1) % loop.Length];
					facing = Quaternion.LookRotation(b - a);
					return Vector3.Lerp(a, b, d / lengths[i]);
				}
				d -= lengths[i];
			}
		}

		static void Track(int number)
		{
			Prefabs p = GetPrefabs();
			Services(false);

			GameObject ground = Make("Ground", null, new Vector3(40, -0.5f, 75));
			ground.layer = GroundLayer;
			Box(ground, new Vector3(400, 1, 400), false);
			var road = Make("Road", null, new Vector3(40, 0, 75));
			road.AddComponent<Renderer>().material = BlankMaterial("Road");

			// Checkpoints "0".."11" under one parent; "0" is the start line and links the ring.
			GameObject checkpoints = Make("Checkpoints");
			const int numCheckpoints = 12;
			for (int i = 0; i < numCheckpoints; i++)
			{
				Vector3 at = AlongLoop(23f / LoopLength + i / (float)numCheckpoints, out Quaternion facing);
				GameObject cp = Make(i.ToString(), checkpoints.transform, at);
				cp.transform.rotation = facing;
				Box(cp, new Vector3(40, 6, 2), true);
				var checkpoint = cp.AddComponent<Checkpoint>();
				checkpoint.activateCoinSets = new GameObject[0];
				if (i == 0) { checkpoint.startLine = true; checkpoint.autoAssignCheckpoints = true; }
			}

			// The AI route: control points under the manager, along the loop.
			GameObject route = Make("AI route");
			for (int i = 0; i < 24; i++) Make("Point " + i, route.transform, AlongLoop(0.05f + i / 24f, out _));
			var bezier = route.AddComponent<BezierCurveManager>();

			// Spawn points behind the start line: the player's, then three opponents more than 8 units away.
			GameObject spawns = Make("Spawn points");
			Transform playerSpawn = Make("Player spawn", spawns.transform, new Vector3(0, 0.5f, 0)).transform;
			var opponentSpawns = new[] { new Vector3(-5, 0.5f, -10), new Vector3(5, 0.5f, -10), new Vector3(0, 0.5f, -22) }
				.Select((v, i) => Make("Opponent spawn " + i, spawns.transform, v).transform).ToArray();

			// Input, camera rig and HUD.
			GameObject input = Make("TouchInput");
			input.AddComponent<TouchInput>();

			GameObject rig = Make("Camera rig");
			rig.AddComponent<Animator>();
			var follow = rig.AddComponent<CamFollow>();
			follow.displacement = new Vector3(0, 3, -7);
			follow.lookHeight = 1;
			follow.shakyCam = true;
			follow.speedFX = Make("Speed FX", rig.transform).AddComponent<ParticleSystem>();
			follow.speedFX.emissionRate = 50;
			follow.nosFX = Make("NOS FX", rig.transform).AddComponent<ParticleSystem>();
			follow.roadTextures = new TextureBlur
			{
				texPropName = "_MainTex", roadRenderer = road.GetComponent<Renderer>(),
				speeds = new[] { 10f, 20f, 30f }, nosSpeeds = new[] { 15f, 30f },
				textures = new Texture[] { Blank("Road"), Blank("Road blur 1"), Blank("Road blur 2"), Blank("Road blur 3") },
				nosTextures = new Texture[] { Blank("Road NOS"), Blank("Road NOS blur 1"), Blank("Road NOS blur 2") },
			};
			GameObject mainCamera = Make("Main Camera", rig.transform, Vector3.zero, "MainCamera");
			mainCamera.AddComponent<Camera>().fieldOfView = 60;

			GameObject mapCamera = Make("Map camera", null, new Vector3(40, 120, 75));
			mapCamera.AddComponent<Camera>().enabled = false;
			var mapFollow = mapCamera.AddComponent<SetPositionToObject>();
			mapFollow.enabled = false;

			GameObject missiles = Make("Missile display");
			var missileText = missiles.AddComponent<GUIText>();

			// The race: Connect sits on the countdown object, whose animation event calls StartGame.
			GameObject countdown = Make("Countdown");
			countdown.AddComponent<Animator>();
			var connect = countdown.AddComponent<Connect>();
			connect.newplayerPrefab = p.playerCars;
			connect.aiPrefabs = p.aiCars;
			connect.aiPrefab = p.aiCars[0];
			connect.playerPosition = playerSpawn;
			connect.opponentPositions = opponentSpawns;
			connect.agentRoute = bezier;
			connect.mapCam = mapFollow;
			connect.missileDisplay = missileText;
			connect.positionDisplay = new GUIStyle { name = "Position", fontSize = 24 };
			connect.totalLaps = 2;
			connect.numOpponents = 3;

			var race = new Race { number = number, checkpoints = checkpoints.transform, playerSpawn = playerSpawn, route = route.transform, mainCamera = mainCamera.transform, connect = connect, camera = follow };
			TrackPlay(race); TrackAccount(race); TrackOnline(race); TrackScreens(race); TrackLoading(race); TrackEffects(race);
		}

		// ---- prefabs ----
		public class Prefabs { public Transform[] playerCars; public Transform[] aiCars; }
		static Prefabs prefabs;
		static Prefabs GetPrefabs()
		{
			if (prefabs != null) return prefabs;
			return prefabs = Engine.Prefab(() => new Prefabs
			{
				playerCars = Enumerable.Range(0, 6).Select(i => BuildCar("Player car " + i, true)).ToArray(),
				aiCars = Enumerable.Range(0, 5).Select(i => BuildCar("AI car " + i, false)).ToArray(),
			});
		}

		static Transform BuildCar(string name, bool player)
		{
			GameObject car = Make(name, null, Vector3.zero, player ? "Player" : null);
			var body = car.AddComponent<Rigidbody>();
			body.mass = 1000;
			Box(car, new Vector3(2, 1.2f, 4), false);
			car.AddComponent<AudioSource>();
			car.AddComponent<NetworkView>();
			car.AddComponent<CarSynch>();
			car.AddComponent<PositionTracker>();
			car.AddComponent<MissileHolder>();

			Transform centre = Make("Center of mass", car.transform, new Vector3(0, -0.3f, 0)).transform;
			GameObject shell = Make("Body", car.transform);
			var bodyRenderer = shell.AddComponent<Renderer>();
			bodyRenderer.material = BlankMaterial(name + " paint");
			var changer = shell.AddComponent<TextureChanger>();
			changer.bodyRenderer = bodyRenderer;
			changer.options = Enumerable.Range(0, 4).Select(i => new TextureWithColour { texture = Blank("Paint " + i), colour = Color.Lerp(Color.red, Color.blue, i / 3f) }).ToArray();

			// Four wheels on two anti-roll bars: an axle each, with the wheel graphic under it.
			var bars = new List<AntiRollBar>();
			foreach (float z in new[] { 1.3f, -1.3f })
			{
				var bar = Make(z > 0 ? "Front anti-roll bar" : "Rear anti-roll bar", car.transform).AddComponent<AntiRollBar>();
				bar.wheelL = Wheel(car.transform, new Vector3(-0.9f, -0.3f, z), z > 0, true);
				bar.wheelR = Wheel(car.transform, new Vector3(0.9f, -0.3f, z), z > 0, false);
				bars.Add(bar);
			}

			// The player drives a Car through the input transmitter; an AI car is a CarArcade that CarPhys steers
			// while it is near the player, and its CarAI's agent drives it elsewhere.
			var ai = car.AddComponent<CarAI>();
			ai.difficultySpeeds = new[] { 12f, 16f, 20f };
			ai.enabled = false;
			var agent = car.GetComponent<NavMeshAgent>();
			agent.speed = 20; agent.acceleration = 8; agent.angularSpeed = 120;
			body.isKinematic = true;
			if (player)
			{
				var drive = car.AddComponent<Car>();
				drive.antiRollBars = bars.ToArray();
				drive.centerOfMass = centre;
				drive.gearRatio = new[] { 4.0f, 2.5f, 1.8f, 1.3f, 1.0f };
				drive.engineRatio = new[] { 1.0f, 0.9f, 0.8f, 0.7f, 0.6f };
				drive.topSpeed = 50;
				drive.playerCar = true;
				ai.isComputerControlled = false;
				agent.enabled = false;
				var nitro = car.AddComponent<Nitrous>();
				nitro.nitrousFX = Make("NOS flame left", car.transform).AddComponent<ParticleSystem>();
				nitro.nitrousFX1 = Make("NOS flame right", car.transform).AddComponent<ParticleSystem>();
				nitro.pickupFX = Make("NOS pickup", car.transform).AddComponent<ParticleSystem>();
				nitro.progressBarEmpty = Blank("NOS gauge empty");
				nitro.progressBarFull = Blank("NOS gauge full");
				nitro.progressBarActive = Blank("NOS gauge active");
				nitro.difficultyMultipliers = new[] { 0.8f, 1f, 1.2f };
				nitro.difficultyRefillRates = new[] { 0.03f, 0.02f, 0.01f };
			}
			else
			{
				car.AddComponent<CarArcade>().centerOfMass = centre;
				car.AddComponent<CarPhys>();
			}
			if (player) PlayerCarParts(car); else AiCarParts(car);
			return car.transform;
		}

		static WheelSet Wheel(Transform car, Vector3 at, bool front, bool left)
		{
			Transform axle = Make((front ? "Front" : "Rear") + (left ? " left" : " right") + " axle", car, at).transform;
			Transform graphic = Make((front ? "Front" : "Rear") + (left ? " left" : " right") + " wheel", axle).transform;
			graphic.gameObject.AddComponent<Renderer>();
			return new WheelSet { wheelaxle = axle, wheelgraphic = graphic, steered = front, powered = !front, leftSide = left };
		}
	}
}
