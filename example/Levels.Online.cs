// The online parts of the levels: the server type menu, server browser, lobby and dedicated server in "Menu",
// and the online race (spawn script, lap counter, tagged start line and countdown) in the tracks.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		static GameObject Panel(string name, string text = null)
		{
			GameObject go = Make(name);
			if (text != null) go.AddComponent<Text>().text = text;
			return go;
		}

		// One object holds the menus: MainMenu opens them by name and SelectServer draws once the skin is ready.
		// JoinMenu starts disabled: OpenMenu enables it, so its Start reads GUIsetup.skin only after the server
		// type menu (drawn only once GUIsetup is initialised) has been used.
		static partial void MenuOnline()
		{
			GameObject menu = Make("Menu");
			menu.AddComponent<NetworkView>();
			var main = menu.AddComponent<MainMenu>();
			main.backButton = Blank("Back arrow");
			GameObject share = Panel("Share button", "Share"), background = Panel("Online background", "Online races"), background1 = Panel("Online background 2"), oldBackground = Panel("Main background", "Menu background");
			var select = menu.AddComponent<SelectServer>();
			select.sharebutton = share;
			select.newBG = background;
			select.enableEnglish = Panel("English panel");
			select.enableHindi = Panel("Hindi panel");
			var join = menu.AddComponent<JoinMenu>();
			join.enabled = false;
			join.backButton = main.backButton;
			join.mobileTracks = join.webTracks = new[] { "Track 2", "Track 3" };
			join.newBG = background;
			join.newBG1 = background1;
			join.oldBG = oldBackground;
			join.shareButton = share;
			var lobby = menu.AddComponent<GameLobby>();
			menu.AddComponent<natTester>();
			background.SetActive(false);
			background1.SetActive(false);

			// The dedicated server ("-server" on the command line) has no use for the menu art.
			var server = Make("Global server").AddComponent<StartGlobalServer>();
			server.gameLobby = lobby;
			server.deleteIfServer = new[] { share, background, background1, oldBackground, select.enableEnglish, select.enableHindi };
			if (Object.FindObjectOfType<GoogleAnalyticsV3>() == null) Make("Analytics").AddComponent<GoogleAnalyticsV3>();
		}

		// The online car: a CarArcade (what Nonauthoritative_Spawnscript and Carposition hand the input to) with
		// Carposition and the parts of the player's car; the offline driver and tracker go.
		static Transform onlineCar;
		static Transform OnlineCar()
		{
			if (onlineCar) return onlineCar;
			return onlineCar = Engine.Prefab(() =>
			{
				Transform car = BuildCar("Online car", true);
				foreach (Component part in new Component[] { car.GetComponent<Car>(), car.GetComponent<CarAI>(), car.GetComponent<NavMeshAgent>(), car.GetComponent<PositionTracker>() })
					Object.DestroyImmediate(part);
				car.gameObject.AddComponent<CarArcade>().centerOfMass = car.Find("Center of mass");
				car.gameObject.AddComponent<Carposition>().positionDispStyle = new GUIStyle { name = "Position" };
				car.rigidbody.isKinematic = false;
				car.rigidbody.drag = 1;
				return car;
			});
		}

		static partial void TrackOnline(Race race)
		{
			GameObject countdown = race.connect.gameObject;
			countdown.tag = "Countdown";
			countdown.AddComponent<Animation>();
			GameObject startLine = race.checkpoints.Find("0").gameObject;
			startLine.tag = "Starting line";
			startLine.AddComponent<Laps>();

			var spawn = Make("Online race").AddComponent<Nonauthoritative_Spawnscript>();
			spawn.playerPrefab = OnlineCar();
			spawn.spawnPoints = race.playerSpawn.parent.Cast<Transform>().ToArray();
			spawn.missileDisplay = race.connect.missileDisplay;
			// A LAN server this level's Connect joins ("Join server"): the car that server's own Connect spawned arrives on joining.
			Network.HostJoined = () =>
			{
				if (!race.connect) return;
				Transform theirs = (Transform)Network.Instantiate(race.connect.newplayerPrefab[0], race.connect.playerPosition.position, race.connect.playerPosition.rotation, 0);
				theirs.networkView.HostSetOwner(Network.connections[0]);
			};
			if (Object.FindObjectOfType<AchievementTracker>() == null)
				Make("Achievements").AddComponent<AchievementTracker>().achievementDetails = new AchievementDetails[0];
		}

		/// <summary>The host: another machine's car in this online race, as the network brings it. It arrives on the next
		/// spawn point with its racer's name and goes through the checkpoints at the given speed, to a stop after that many
		/// (a fraction stops between two).</summary>
		public static void Rival(string name, float speed, float checkpoints)
		{
			var spawn = Object.FindObjectOfType<Nonauthoritative_Spawnscript>();
			if (!spawn || Network.connections.Length == 0) { Debug.Log("rival: no online race with another machine here"); return; }
			Transform ring = GameObject.Find("Checkpoints").transform;
			Vector3 At(int i) { return ring.Find((i % ring.childCount).ToString()).position + Vector3.up * 0.5f; }
			int whole = Mathf.FloorToInt(checkpoints);
			Transform at = spawn.spawnPoints[Object.FindObjectsOfType<Carposition>().Length % spawn.spawnPoints.Length];
			var car = (Transform)Network.Instantiate(spawn.playerPrefab, at.position, at.rotation, 0);
			car.networkView.HostSetOwner(Network.connections[0]);
			car.rigidbody.isKinematic = true;
			var rival = car.gameObject.AddComponent<RivalCar>();
			rival.racer = name;
			rival.speed = speed;
			rival.route = Enumerable.Range(0, whole + 1).Select(At).Append(Vector3.Lerp(At(whole), At(whole + 1), checkpoints - whole)).ToArray();
		}

		// The other machine's car: its racer's name and colour arrive in its first frame, then its positions, from point to
		// point of its route, to a stop at the last.
		class RivalCar : MonoBehaviour
		{
			public string racer;
			public float speed;
			public Vector3[] route;
			int next;
			void Update()
			{
				if (racer != null) networkView.RPC("SetPrefs", RPCMode.All, racer, 2);
				racer = null;
				transform.position = Vector3.MoveTowards(transform.position, route[next], speed * Time.deltaTime);
				if (transform.position == route[next] && next < route.Length - 1) next++;
			}
		}
	}
}
