using UnityEngine;

/// <summary>
/// The race lobby. A host sets up the game from "RaceBucks", "Players" and "Track"; the dedicated
/// server (isTheServer) hosts an empty game; every peer sees the settings and who is connected,
/// and the server starts the race on all of them in hostSetting_track.
/// </summary>
public class GameLobby : MonoBehaviour
{
	// Stakes a game is played for, by the index kept in "RaceBucks"; runsValues is what a player
	// needs in "TotalRuns" to race for each, and runsStrings how each shows in the server list.
	// The list reads the number before " RB" and shows the text up to " C$".
	[System.NonSerialized]
	public static int[] runs = new int[] { 10, 50, 100, 250 };
	[System.NonSerialized]
	public static int[] runsValues = runs;
	[System.NonSerialized]
	public static string[] runsStrings = new string[] { "10 RB C$", "50 RB C$", "100 RB C$", "250 RB C$" };

	public bool isTheServer;
	public int serverPort = 23466;
	public int hostSetting_runs = 0;
	public int hostSetting_players = 2;
	public string hostSetting_track = "Track 2";

	private bool show;
	private bool hosting;
	private bool setUpNextFrame;
	private bool raceStarted;
	private int racers;
	private string lobbyInfo = string.Empty;
	private string lobbyMessage = string.Empty;

	// hosting: this player sets up the game; otherwise it has joined one.
	public void EnableLobby(bool host)
	{
		show = true;
		lobbyMessage = string.Empty;
		if (host)
		{
			hosting = true;
			// The join menu sets "RaceBucks" and "Players" just after opening this lobby, so the
			// game is set up on the next frame.
			setUpNextFrame = true;
		}
	}

	void Update()
	{
		// The dedicated server stays up, hosting an empty game whenever it is not connected.
		if (isTheServer && !Network.isServer && !Network.isClient)
		{
			show = true;
			Network.InitializeServer(4, serverPort, false);
		}

		if (setUpNextFrame)
		{
			setUpNextFrame = false;
			HostGame();
		}

		if (!Network.isServer || raceStarted) return;

		// The dedicated server does not race; a hosting player does.
		racers = Network.connections.Length + (isTheServer ? 0 : 1);
		string info = hostSetting_runs + "|" + hostSetting_players + "|" + hostSetting_track + "|" + racers;
		if (info != lobbyInfo)
		{
			lobbyInfo = info;
			networkView.RPC("SetLobbyInfo", RPCMode.Others, hostSetting_runs, hostSetting_players, hostSetting_track, racers);
		}

		if (Network.connections.Length > 0 && racers >= hostSetting_players)
			StartRace();
	}

	void HostGame()
	{
		hostSetting_runs = PlayerPrefs.GetInt("RaceBucks", hostSetting_runs);
		hostSetting_players = PlayerPrefs.GetInt("Players", hostSetting_players);
		hostSetting_track = PlayerPrefs.GetString("Track", hostSetting_track);
		// The game is named after its host; JoinMenu sends it to the server on connecting.
		PlayerPrefs.SetString("GameName", PlayerPrefs.GetString("playerName", "Guest"));
		if (MainMenu.localPlay)
		{
			// A local game is served by its host, who races too.
			Network.InitializeServer(hostSetting_players - 1, serverPort, false);
			return;
		}
		// Online games run on the dedicated servers: the first empty one takes this game's
		// settings when we connect (JoinMenu.OnConnectedToServer).
		foreach (HostData host in MasterServer.PollHostList())
		{
			if (natTester.filterNATHosts && host.useNat) continue;
			if (host.passwordProtected || host.comment != "empty") continue;
			lobbyMessage = "Connecting to " + host.ip[0] + ":" + host.port;
			Network.Connect(host.ip, host.port);
			return;
		}
		lobbyMessage = "No free server at the moment. Try again later.";
	}

	void OnServerInitialized()
	{
		string gameType = MainMenu.localPlay ? "MobileLocal" : "MobileGlobal";
		// The empty game is hidden from the server list and found by quickplay and hosts.
		if (isTheServer)
			MasterServer.RegisterHost(gameType, "EMPTY", "empty");
		else if (hosting)
			MasterServer.RegisterHost(gameType, PlayerPrefs.GetString("GameName"), hostSetting_track);
	}

	void OnFailedToConnect(NetworkConnectionError info)
	{
		if (show) lobbyMessage = "Failed to connect: " + info;
	}

	[RPC]
	void SetLobbyInfo(int stake, int players, string track, int connected)
	{
		hostSetting_runs = stake;
		hostSetting_players = players;
		hostSetting_track = track;
		racers = connected;
	}

	void StartRace()
	{
		raceStarted = true;
		networkView.RPC("LoadRace", RPCMode.All, hostSetting_track);
	}

	[RPC]
	void LoadRace(string track)
	{
		print("Starting the race on " + track);
		show = false;
		PlayerPrefs.SetString("Track", track);
		Application.LoadLevel(track);
	}

	void OnGUI()
	{
		if (!show || !GUIsetup.isInitialized) return;
		GUI.skin = GUIsetup.skin;
		GUILayout.BeginArea(new Rect(Screen.width * 0.2f, Screen.height * 0.15f, Screen.width * 0.6f, Screen.height * 0.6f), GUI.skin.box);
		GUILayout.Label("RACE LOBBY");
		if (!string.IsNullOrEmpty(lobbyMessage))
			GUILayout.Label(lobbyMessage);
		GUILayout.Label("Track: " + hostSetting_track);
		GUILayout.Label("Stake: " + (hostSetting_runs >= 0 && hostSetting_runs < runsStrings.Length ? runsStrings[hostSetting_runs] : "none"));
		GUILayout.Label("Racers: " + racers + " / " + hostSetting_players);
		if (Network.isServer)
		{
			foreach (NetworkPlayer player in Network.connections)
				GUILayout.Label(player.ipAddress);
			// A hosting player may start before the lobby is full, though not alone (the track
			// would run offline).
			if (!isTheServer && !raceStarted && Network.connections.Length > 0 && GUILayout.Button("Start race"))
				StartRace();
		}
		GUILayout.EndArea();
	}
}
