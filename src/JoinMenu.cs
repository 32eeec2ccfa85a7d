/*
 * Runs a Unity join screen on the legacy MasterServer and Network APIs. EnableMenu opens it and
 * requests hosts for the stored server type. OnGUI then either runs quickplayFunction, which walks
 * the polled host list and connects to open hosts one at a time, or draws listGUI, where the
 * player picks a host or starts hosting. Failures arrive through OnFailedToConnect into
 * FailedConnRetry, which retries, moves on or reports, using the remoteIP and remotePort saved
 * before each connect. On success OnConnectedToServer hands over to GameLobby and sends
 * ResetServerSettings to the server, which re-registers its host with the new settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class JoinMenu : MonoBehaviour
{
	public Texture backButton;

	public string[] mobileTracks;

	public string[] webTracks;

	private List<string> trackList;

	private string gameType;

	/// <summary>
	/// Default port used by the direct-connect fields and by the quickplay retry after a NAT
	/// attempt fails.
	/// </summary>
	public int serverPort = 23466;

	/// <summary>
	/// Static, so it is shared by every instance; once set non-empty, ResetServerSettings ignores
	/// all later calls.
	/// </summary>
	[NonSerialized]
	public static string receivedName = string.Empty;

	[NonSerialized]
	public static int receivedRuns = 0;

	private float timeoutHostList = 0f;

	/// <summary>
	/// Starts far in the past so that the first listGUI pass is never held back by the 5-second
	/// refresh guard.
	/// </summary>
	private float lastHostListRequest = -1000f;

	/// <summary>
	/// Seconds after the last request before listGUI refreshes the host list by itself.
	/// </summary>
	private float hostListRefreshTimeout = 60f;

	private bool hostingOnEmpty;

	private Rect windowRect1;

	private Rect windowRect2;

	private Rect windowRect3;

	private Rect backButtonRect;

	private Rect newGameRect;

	[NonSerialized]
	public static bool quickplayMode;

	[NonSerialized]
	public static float quickplayModeStarted = 0f;

	private bool tryingToConnectquickplay;

	/// <summary>
	/// Index, among hosts that qualify for quickplay, of the host being tried or to try next;
	/// FailedConnRetry raises it to move on.
	/// </summary>
	private int tryingToConnectquickplayNumber;

	private bool readyToConnect;

	private int remotePort;

	/// <summary>
	/// Set to the first address of the chosen host before each connect, so a failed attempt can be
	/// retried against the same target.
	/// </summary>
	private string[] remoteIP = new string[3];

	private string connectionInfo = string.Empty;

	/// <summary>
	/// True when the last connect went to a host that reports useNat; FailedConnRetry clears it and
	/// retries once.
	/// </summary>
	private bool lastMSConnectionAttemptForcedNat;

	private bool NAToptionWasSwitchedForTesting;

	private bool officialNATstatus = true;

	private string errorMessage = string.Empty;

	private float lastquickplayConnectionTime = 0f;

	private List<float> pingtimes = new List<float>();

	private int hostSetting_runs;

	private int hostSetting_players;

	private string hostSetting_gamename;

	private string hostSetting_track;

	private GUIStyle backButtonStyle;

	private bool showMenu;

	private MainMenu mainMenuScript;

	public int backButtonClick;

	public GameObject newBG;

	public GameObject newBG1;

	public GameObject oldBG;

	public Font font;

	public GameObject shareButton;

	public string password = string.Empty;

	/// <summary>
	/// Index 0 ("All") maps to filterNumPl 1, which turns filtering off; index n maps to a limit of
	/// n+1 players.
	/// </summary>
	private string[] numPlFilters = new string[] { "All", "2 players", "3 players", "4 players" };

	private int filterNumPl = 1;

	private Vector2 scrollPos;

	private Rect scrollRect = default(Rect);

	private float lastMousePosY;

	private bool isScrolling;

	/// <summary>
	/// Maps a host IP to its ping time; -1 marks a ping still running so that only one ping starts
	/// per IP.
	/// </summary>
	public Boo.Lang.Hash keyvalueservers = new Boo.Lang.Hash();

	public Texture separator;

	private GUIStyle noStyle = new GUIStyle();

	public virtual void Awake()
	{
		// The host list window takes 90% of the width and 65% of the height, inset 5% from the
		// left and 10% from the top.
		windowRect1 = new Rect(Screen.width * 0.05f, Screen.height * 0.1f, Screen.width * 0.9f, Screen.height * 0.65f);
		windowRect3 = new Rect(Screen.width / 2 + 110, Screen.height / 2, 220, 100);
		// Hosts whose comment names a track outside this list are hidden in listGUI.
		trackList = new List<string>(mobileTracks);
	}

	public virtual void Start()
	{
		mainMenuScript = MainMenu.SP;
		// Height is 15% of the screen, and the width keeps the texture's aspect ratio: on a
		// 1080-pixel-high screen with a 200x100 texture, 162 high and 324 wide.
		backButtonRect = new Rect(Screen.width * 0.05f, Screen.height * 0.8f, Screen.height * 0.15f * backButton.width / backButton.height, Screen.height * 0.15f);
		backButtonStyle = GUIsetup.skin.GetStyle("Back button");
		// Height is twice the button font size, so the button grows with the skin's text.
		newGameRect = new Rect(Screen.width * 0.3f, Screen.height * 0.825f, Screen.width * 0.4f, GUIsetup.skin.button.fontSize * 2);
	}

	public virtual void EnableMenu(bool quickplay)
	{
		// Clears any quickplay attempt left from an earlier opening, so quickplayFunction begins
		// by choosing a host.
		showMenu = true;
		tryingToConnectquickplay = false;
		quickplayMode = quickplay;
		if (quickplay)
		{
			// Starts the 5-second "Waiting for masterserver" countdown shown by quickplayFunction.
			quickplayModeStarted = Time.time;
		}
		gameType = PlayerPrefs.GetString("serverType");
		MainMenu.localPlay = gameType.Equals("MobileLocal");
		// The old list is cleared before the new request, so no hosts from a different server type
		// are polled.
		MasterServer.ClearHostList();
		MasterServer.RequestHostList(gameType);
		// Counts as a request for both the 5-second manual guard and the automatic refresh in
		// listGUI.
		lastHostListRequest = Time.realtimeSinceStartup;
		remoteIP[0] = "local host";
		remotePort = serverPort;
	}

	public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		// Pushes the last request 60 seconds into the future: a manual refresh then waits 65
		// seconds and the automatic one 120 seconds.
		lastHostListRequest = Time.realtimeSinceStartup + 60f;
	}

	public virtual void OnFailedToConnect(NetworkConnectionError info)
	{
		Debug.Log("Failed To Connect info: " + info);
		bool invalidPassword = false;
		if (info == NetworkConnectionError.InvalidPassword)
		{
			invalidPassword = true;
		}
		FailedConnRetry(invalidPassword);
	}

	/// <summary>
	/// In quickplay a host that used NAT gets one retry on serverPort; otherwise the index moves on
	/// and the flag is cleared so that quickplayFunction tries the next host. Outside quickplay a
	/// NAT host is retried once on its own port; any other failure becomes the error text shown by
	/// OnGUI.
	/// </summary>
	public virtual void FailedConnRetry(bool invalidPassword)
	{
		if (tryingToConnectquickplay)
		{
			if (lastMSConnectionAttemptForcedNat)
			{
				Debug.Log("Failed 1A");
				lastMSConnectionAttemptForcedNat = false;
				remotePort = serverPort;
				Network.Connect(remoteIP, remotePort);
				lastquickplayConnectionTime = Time.time;
				return;
			}
			Debug.Log("Failed 1B");
			tryingToConnectquickplayNumber++;
			tryingToConnectquickplay = false;
		}
		else
		{
			connectionInfo = "Failed to connect!";
			if (lastMSConnectionAttemptForcedNat)
			{
				Debug.Log("Failed 2A");
				lastMSConnectionAttemptForcedNat = false;
				Network.Connect(remoteIP, remotePort);
				lastquickplayConnectionTime = Time.time;
			}
			else
			{
				Debug.Log("Failed 2B");
				errorMessage = "Failed to connect to " + remoteIP[0] + ":" + remotePort;
				if (invalidPassword)
				{
					errorMessage += "\nYou used the wrong password (or you didn't need to enter one!).";
				}
				remotePort = serverPort;
			}
		}
	}

	public virtual void OnConnectedToServer()
	{
		Debug.Log("Connected to lobby!");
		showMenu = false;
		// The lobby takes over the screen before the settings are sent, and this menu stops
		// drawing.
		GameLobby gameLobby = (GameLobby)GetComponent(typeof(GameLobby));
		gameLobby.EnableLobby(false);
		hostSetting_gamename = PlayerPrefs.GetString("GameName");
		// The track was stored by the Race button in listGUI when this connection began.
		hostSetting_track = PlayerPrefs.GetString("Track");
		// Only the server runs the settings; it applies them just for the first client that asks.
		networkView.RPC("ResetServerSettings", RPCMode.Server, gameLobby.hostSetting_runs, gameLobby.hostSetting_players, hostSetting_gamename, hostSetting_track);
	}

	public virtual void CloseMenu()
	{
		print("Closing " + ToString());
		showMenu = false;
		mainMenuScript.OpenMenu("server type");
	}

	public virtual void OnGUI()
	{
		if (!showMenu || !GUIsetup.isInitialized)
		{
			return;
		}
		GUI.skin = GUIsetup.skin;
		// While an error is shown the host list window is not drawn; the Back button clears the
		// error and brings the list back.
		if (!string.IsNullOrEmpty(errorMessage))
		{
			GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.4f, Screen.width * 0.4f, Screen.height * 0.3f), "ERROR\n" + errorMessage);
			if (GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.6f, Screen.width * 0.15f, Screen.height * 0.075f), "Back"))
			{
				errorMessage = string.Empty;
			}
			newBG.SetActive(false);
		}
		if (GUI.Button(backButtonRect, backButton, backButtonStyle))
		{
			backButtonClick = 1;
			newBG.SetActive(false);
			newBG1.SetActive(true);
			showMenu = false;
			shareButton.SetActive(false);
			mainMenuScript.OpenMenu("server type");
		}
		if (quickplayMode)
		{
			quickplayFunction();
		}
		else if (string.IsNullOrEmpty(errorMessage))
		{
			windowRect1 = GUILayout.Window(0, windowRect1, listGUI, string.Empty);
			if (GUI.Button(newGameRect, "Create Your Own Race"))
			{
				showMenu = false;
				newBG.SetActive(true);
				mainMenuScript.OpenMenu("multiplayer-host");
				// Local play stores -1 race bucks and 4 players; otherwise the stored values are
				// written back, 0 and 2 by default.
				PlayerPrefs.SetInt("RaceBucks", (!MainMenu.localPlay) ? PlayerPrefs.GetInt("RaceBucks", 0) : (-1));
				PlayerPrefs.SetInt("Players", (!MainMenu.localPlay) ? PlayerPrefs.GetInt("Players", 2) : 4);
			}
		}
	}

	/// <summary>
	/// Only hosts with no password and a comment of exactly "empty" qualify, and NAT hosts are
	/// skipped when natTester filters them. emptyHostIndex counts qualifying hosts, so with
	/// tryingToConnectquickplayNumber 1 the first one is passed over and the second is tried.
	/// </summary>
	public virtual void quickplayFunction()
	{
		GUI.Box(new Rect(Screen.width / 4 + 180, Screen.height / 2 - 30, 280, 50), string.Empty);
		int emptyHostIndex = 0;
		HostData[] hosts = MasterServer.PollHostList();
		for (int i = 0; i < hosts.Length; i++)
		{
			HostData host = hosts[i];
			if (natTester.filterNATHosts && host.useNat)
			{
				continue;
			}
			if (host.passwordProtected || host.comment != "empty")
			{
				continue;
			}
			// An attempt is under way, so it stops at the first qualifying host to show progress
			// and check the timeout.
			if (tryingToConnectquickplay)
			{
				GUI.Label(new Rect(Screen.width / 4 + 200, Screen.height / 2 - 25, 285, 50), "Trying to connect to host " + (tryingToConnectquickplayNumber + 1) + "/" + hosts.Length + " ");
				// 0.75 seconds after the last attempt without a connection, the attempt is treated
				// as failed and handed to FailedConnRetry.
				if (lastquickplayConnectionTime + 0.75f <= Time.time || !(lastquickplayConnectionTime + 5f > Time.time))
				{
					FailedConnRetry(false);
				}
				return;
			}
			if (!tryingToConnectquickplay && tryingToConnectquickplayNumber <= emptyHostIndex)
			{
				Debug.Log("Trying to connect to game nr " + emptyHostIndex + " & " + tryingToConnectquickplayNumber);
				tryingToConnectquickplay = true;
				tryingToConnectquickplayNumber = emptyHostIndex;
				lastMSConnectionAttemptForcedNat = host.useNat;
				remoteIP = host.ip;
				remotePort = host.port;
				// Set only here and not read anywhere else in this class.
				hostingOnEmpty = true;
				print("Connecting directly to host");
				Debug.Log("connecting to " + host.gameName + " " + host.ip + ":" + host.port);
				Network.Connect(host.ip, host.port);
				lastquickplayConnectionTime = Time.time;
			}
			emptyHostIndex++;
		}
		// The countdown appears for the first five seconds after EnableMenu, whether or not any
		// hosts have arrived.
		if (Time.time < quickplayModeStarted + 5f)
		{
			GUI.Label(new Rect(Screen.width / 4 + 200, Screen.height / 2 - 25, 280, 50), "Waiting for masterserver..." + Mathf.Ceil(quickplayModeStarted + 5f - Time.time));
		}
	}

	[RPC]
	public virtual IEnumerator ResetServerSettings(int runs, int players, string newName, string track)
	{
		// Outside local play, settings are refused once more than one client is connected.
		if (!MainMenu.localPlay && Network.connections.Length > 1)
		{
			yield break;
		}
		if (!string.IsNullOrEmpty(receivedName))
		{
			yield break;
		}
		// runs is an index into GameLobby.runs; a value outside that range stops here before any
		// setting changes.
		if (runs < 0 || runs >= GameLobby.runs.Length)
		{
			print("RB value out of range");
			yield break;
		}
		GameLobby gameLobbyScript = (GameLobby)GetComponent(typeof(GameLobby));
		// Sets the connection limit and the lobby's player setting to the same value.
		Network.maxConnections = gameLobbyScript.hostSetting_players = players;
		receivedRuns = GameLobby.runs[runs];
		print("Setting RB to " + receivedRuns);
		gameLobbyScript.hostSetting_runs = runs;
		gameLobbyScript.hostSetting_track = track;
		receivedName = newName;
		MasterServer.UnregisterHost();
		// Waits two seconds between unregistering and registering the host again.
		yield return new WaitForSeconds(2f);
		// The comment is the runs text, three spaces, then the track; listGUI reads the price and
		// the track back from it.
		MasterServer.RegisterHost(((!MainMenu.localPlay) ? "MobileGlobal" : "MobileLocal"), newName, GameLobby.runsStrings[runs] + "   " + track);
	}

	public virtual void OnMasterServerEvent(MasterServerEvent msEvent)
	{
		if (msEvent == MasterServerEvent.RegistrationSucceeded)
		{
			// A new registration causes the global host list to be requested.
			MasterServer.RequestHostList("MobileGlobal");
		}
	}

	public virtual void directConnectGUIWindow(int id)
	{
		GUILayout.BeginVertical();
		GUILayout.Space(5f);
		GUILayout.EndVertical();
		GUILayout.Label(connectionInfo);
		GUILayout.BeginHorizontal();
		GUILayout.Space(10f);
		remoteIP[0] = GUILayout.TextField(remoteIP[0], GUILayout.MinWidth(70f));
		// The port text is parsed again on every GUI pass.
		remotePort = int.Parse(GUILayout.TextField(remotePort + string.Empty));
		GUILayout.Space(10f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Space(10f);
		GUILayout.Label("Password");
		password = GUILayout.TextField(password, GUILayout.MinWidth(50f));
		GUILayout.Space(10f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Space(10f);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Connect"))
		{
			connectionInfo = string.Empty;
			Network.Connect(remoteIP, remotePort, password);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	public virtual void LateUpdate()
	{
		// mousePosition counts y from the bottom, so it is flipped to GUI coordinates before
		// testing against scrollRect.
		if (Input.GetMouseButtonDown(0) && scrollRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			isScrolling = true;
			lastMousePosY = Input.mousePosition.y;
		}
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && isScrolling)
		{
			// Adds the frame's vertical drag to the scroll position: moving the pointer up 20
			// pixels raises scrollPos.y by 20.
			scrollPos.y += Input.mousePosition.y - lastMousePosY;
			lastMousePosY = Input.mousePosition.y;
		}
		if (Input.GetMouseButtonUp(0) && isScrolling)
		{
			isScrolling = false;
		}
	}

	public virtual IEnumerator pingHost(string ipadd)
	{
		Ping hostPing = new Ping(ipadd);
		while (!hostPing.isDone)
		{
			yield return null;
		}
		Debug.Log(hostPing.time);
	}

	public virtual IEnumerator calculatePing(string ip)
	{
		Ping hostPing = new Ping(ip);
		print("waiting for ping - " + ip);
		while (!hostPing.isDone)
		{
			yield return null;
		}
		// Replaces the -1 that listGUI stored when it started this ping.
		keyvalueservers[ip] = hostPing.time;
		print("ping complete for " + ip);
	}

	public virtual void listGUI(int id)
	{
		GUILayout.BeginHorizontal();
		if (gameType.Equals("MobileGlobal"))
		{
			// SelectionGrid works in 0-based indexes while filterNumPl is stored one higher.
			filterNumPl = GUILayout.SelectionGrid(filterNumPl - 1, numPlFilters, numPlFilters.Length) + 1;
		}
		GUILayout.Space((!gameType.Equals("MobileGlobal")) ? (Screen.width * 0.7f) : (Screen.width * 0.05f));
		// A click, or 60 seconds since the last request, asks for a refresh; the inner check then
		// lets it through only 5 seconds or more after the last request.
		if (GUILayout.Button("Refresh") || !(Time.realtimeSinceStartup <= lastHostListRequest + hostListRefreshTimeout))
		{
			if (!(Time.realtimeSinceStartup <= lastHostListRequest + 5f))
			{
				MasterServer.RequestHostList(gameType);
				// Clears the stored pings so each host is pinged again once it shows up.
				keyvalueservers.Clear();
				lastHostListRequest = Time.realtimeSinceStartup;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(Screen.height * 0.025f);
		scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.MinHeight(Screen.height * 0.525f));
		int listedGames = 0;
		int totalRuns = PlayerPrefs.GetInt("TotalRuns", 0);
		HostData[] hosts = MasterServer.PollHostList();
		GUILayoutOption raceButtonWidth = GUILayout.Width(GUIsetup.skin.button.fontSize * 6);
		for (int i = 0; i < hosts.Length; i++)
		{
			HostData host = hosts[i];
			if (host.gameName.Equals("EMPTY"))
			{
				continue;
			}
			if (filterNumPl > 1 && host.playerLimit != filterNumPl)
			{
				continue;
			}
			// A comment such as "... Track X" is cut at "Track ", and that rest must be a name in
			// trackList.
			if (host.comment.Contains("Track ") && !trackList.Contains(host.comment.Substring(host.comment.IndexOf("Track "))))
			{
				continue;
			}
			if (!keyvalueservers.Contains(host.ip[0]))
			{
				keyvalueservers.Add(host.ip[0], -1);
				StartCoroutine_Auto(calculatePing(host.ip[0]));
			}
			GUILayout.BeginHorizontal();
			if (!natTester.filterNATHosts || !host.useNat)
			{
				// Marks that at least one host row was drawn; only the local list uses it, to
				// choose the empty-list text.
				listedGames = 1;
				string text = host.gameName + " ";
				bool canAfford = false;
				if (gameType.Equals("MobileGlobal") && (host.comment.Contains(" runs") || host.comment.Contains(" RB")))
				{
					// The number before " runs" or " RB" is the price: a comment starting "50 RB"
					// is affordable when TotalRuns is at least 50.
					canAfford = totalRuns >= int.Parse(host.comment.Substring(0, (!host.comment.Contains(" runs")) ? host.comment.IndexOf(" RB") : host.comment.IndexOf(" runs")));
				}
				GUILayout.Label(text, GUILayout.Width(Screen.width * 0.3f));
				if (!MainMenu.localPlay)
				{
					// Both counts are shown one lower: 2 connected of a limit of 3 reads "1/2
					// players".
					GUILayout.Label(host.connectedPlayers - 1 + "/" + (host.playerLimit - 1) + " players");
				}
				else
				{
					GUILayout.Label(host.connectedPlayers + " players");
				}
				if (host.useNat)
				{
					GUILayout.Label(".");
				}
				if (gameType.Equals("MobileLocal"))
				{
					GUILayout.Label(host.comment);
					GUILayout.Label("Ping: " + keyvalueservers[host.ip[0]]);
				}
				else
				{
					GUILayout.Label((host.comment.Contains("Track ")) ? host.comment.Substring(host.comment.IndexOf("Track ")) : host.comment);
					if (host.comment.Contains(" C$"))
					{
						// Shows the comment up to and including " C$", in red rich text when the
						// player can't afford it.
						GUILayout.Label((!canAfford) ? ("<color=red>" + host.comment.Substring(0, host.comment.IndexOf(" C$") + 3) + "</color>") : host.comment.Substring(0, host.comment.IndexOf(" C$") + 3));
					}
				}
				if (gameType.Equals("MobileGlobal"))
				{
					if (GUILayout.Button("Race", raceButtonWidth))
					{
						if (host.comment.Contains("Track "))
						{
							PlayerPrefs.SetString("Track", host.comment.Substring(host.comment.IndexOf("Track ")));
						}
						lastMSConnectionAttemptForcedNat = host.useNat;
						print("Connecting directly to host");
						remoteIP = host.ip;
						remotePort = host.port;
						// remoteIP and remotePort are set before connecting so FailedConnRetry can
						// retry the same host.
						Network.Connect(host.ip, host.port);
					}
				}
				else
				{
					GUILayout.Label(" ", raceButtonWidth);
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.Space(Screen.height * 0.01f);
		}
		GUILayout.Space(Screen.height * 0.015f);
		if (gameType == "MobileGlobal")
		{
			// For 2, 3 and 4 players, lists each runs tier not above the player's total runs as a
			// row for hosting a new race; the player filter narrows the rows to one player count.
			int players = 2;
			while (players <= 4)
			{
				int runsIndex = 0;
				while (runsIndex < GameLobby.runsValues.Length)
				{
					if (!(GameLobby.runsValues[runsIndex] > totalRuns) && (filterNumPl <= 1 || players == filterNumPl))
					{
						GUILayout.BeginHorizontal();
						GUILayout.Label(players + " Player Racing", GUILayout.Width(Screen.width * 0.3f));
						GUILayout.Label("0/" + players + " Racers");
						GUILayout.Label(GameLobby.runsStrings[runsIndex]);
						if (GUILayout.Button("Race", raceButtonWidth))
						{
							showMenu = false;
							oldBG.SetActive(false);
							newBG1.SetActive(true);
							shareButton.SetActive(false);
							mainMenuScript.OpenMenu("multiplayer-host", true);
							// Stores the tier index, not its value, for the host menu to read.
							PlayerPrefs.SetInt("RaceBucks", runsIndex);
							PlayerPrefs.SetInt("Players", players);
						}
						GUILayout.EndHorizontal();
						GUILayout.Space(Screen.height * 0.01f);
					}
					runsIndex++;
				}
				players++;
			}
		}
		else if (listedGames == 0)
		{
			GUILayout.Label("No games at the moment. Try refreshing the list.");
		}
		GUILayout.EndScrollView();
		// Records the scroll area after it is drawn; LateUpdate uses it to decide whether a press
		// starts a drag.
		scrollRect = GUILayoutUtility.GetLastRect();
	}

	public virtual void Main()
	{
	}
}
