// Online play on the one-peer network stand-in: the menus, browser, dedicated server and lobby of "Menu", and the
// online race, Connect's LAN mode and the sync in "Track 2". Where another peer would act, the test plays the network:
// its RPCs and its car's positions.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : IDisposable
{
	// The game keeps these in statics that outlive a level.
	public void Dispose() { StartGlobalServer.isGlobalServer = false; JoinMenu.receivedName = ""; natTester.filterNATHosts = false; MainMenu.localPlay = false; DBhandler.displayLeaderboards = false; }

	static HostData Host(string name, int players, int limit, string comment, string ip = "127.0.0.2", string password = null)
	{
		return MasterServer.HostRegister(new HostData { gameType = "MobileGlobal", gameName = name, connectedPlayers = players, playerLimit = limit, comment = comment, ip = new[] { ip }, port = 23466 }, password);
	}
	static bool Shows(string text) { return Play.Screen().Any(s => s.Contains(text)); }
	static void Browser(params string[] before) { Play.Act(before); Play.Act("pref serverType MobileGlobal", "pref MPActive 1", "wait 3", "call Menu OpenMenu multiplayer-join", "wait 0.1"); }

	[Fact]
	public void ServerTypeMenuOpensTheBrowserShowsHelpAndLogsOut()
	{
		Play.Level("Menu");
		Play.Act("pref playerName Bob", "pref Password pw", "wait 3", "call Menu OpenMenu server type", "click ?");
		Assert.True(Shows("are the principal currency"));
		Assert.False(Shows("Log out"));
		Play.Act("click ?", "tap 640 342", "wait 0.1");
		Assert.Equal("MobileGlobal", PlayerPrefs.GetString("serverType"));
		Assert.True(Play.Logged("LogScreen: Play For "));
		Assert.True(GameObject.Find("Share button") && GameObject.Find("Online background"));
		Assert.True(Shows("Create Your Own Race") && !Shows("Log out"));
		Play.Act("click Back arrow", "click Log out");
		Assert.False(PlayerPrefs.HasKey("playerName") || PlayerPrefs.HasKey("Password"));
		Assert.True(Shows("Back arrow") && !Play.Screen().Contains("?"));
	}

	[Fact]
	public void BrowserListsFiltersAndJoinsHosts()
	{
		Play.Level("Menu");
		Host("Alice", 2, 3, "50 RB C$   Track 3");
		Host("EMPTY", 1, 4, "empty", "127.0.0.3");
		Host("Far", 2, 3, "10 RB C$   Track 9", "127.0.0.4");
		Host("Rich", 3, 4, "250 RB C$   Track 3", "127.0.0.5");
		Host("Nat", 1, 3, "10 RB C$   Track 3", "127.0.0.6").useNat = true;
		Browser("pref TotalRuns 60");
		string[] s = Play.Screen();
		Assert.Equal(new[] { "Alice ", "Rich ", "Nat " }, s.Where(t => t.EndsWith(" ") && !t.Contains("/")));
		Assert.Contains("1/2 players", s);
		Assert.Contains("<color=red>250 RB C$</color>", s);
		Assert.Equal(6, s.Count(t => t.EndsWith("Player Racing")));
		natTester.filterNATHosts = true;
		Play.Act("click 3 players");
		s = Play.Screen();
		Assert.True(s.Contains("Alice ") && !s.Contains("Rich ") && !s.Contains("Nat "));
		Assert.Equal(2, s.Count(t => t == "3 Player Racing"));
		Play.Act("click Race", "wait 0.1");
		Assert.True(Network.isClient);
		Assert.Equal("Track 3", PlayerPrefs.GetString("Track"));
		Assert.True(Shows("RACE LOBBY") && Play.Logged("RPC ResetServerSettings to Server"));
	}

	[Fact]
	public void AHostWithoutATrackIsListedAndJoinedOnThePlayersTrack()
	{
		Play.Level("Menu");
		Host("Foo", 1, 4, "empty");
		Browser("pref Track Track 2");
		Assert.True(Shows("Foo ") && Shows("empty") && !Shows("<color=red>") && Shows("Create Your Own Race"));
		Play.Act("click Race", "wait 0.1");
		Assert.True(Network.isClient && PlayerPrefs.GetString("Track") == "Track 2" && Play.Logged("RPC ResetServerSettings to Server"));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void FailedConnectionsShowTheErrorAndQuickplayMovesOn()
	{
		Play.Level("Menu");
		// A NAT host: one more try, then the error.
		Host("Locked", 1, 2, "10 RB C$   Track 2", "127.0.0.2", "secret").useNat = true;
		Browser();
		Play.Act("click Race", "wait 0.1");
		Assert.True(Play.Logged("Failed 2A") && Shows("Failed to connect to 127.0.0.2:23466\nYou used the wrong password"));
		Play.Act("click Back");
		Assert.False(Shows("ERROR"));
		// Quickplay: the first empty game is full and refuses, the next takes us.
		Host("EMPTY", 4, 4, "empty", "127.0.0.3");
		Host("EMPTY", 0, 4, "empty", "127.0.0.4");
		Play.Act("call Menu EnableMenu 1", "wait 0.1");
		Assert.True(Play.Logged("Failed To Connect info: TooManyConnectedPlayers") && Network.isClient && Play.Logged("Trying to connect to game nr 1 & 1"));
		Assert.Equal(new[] { 4, 1 }, MasterServer.HostList.Skip(1).Select(h => h.connectedPlayers));
	}

	[Fact]
	public void DedicatedServerHostsAnEmptyGameAndTakesAClientsSettings()
	{
		Play.Level("Menu");
		Play.Find<GameLobby>().isTheServer = true;
		Play.Act("wait 3");
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Null(GameObject.Find("Main background"));
		HostData empty = MasterServer.HostList.Single();
		Assert.Equal(("MobileGlobal", "EMPTY", "empty"), (empty.gameType, empty.gameName, empty.comment));
		Network.HostAddPlayer();
		NetworkView view = Play.Find<JoinMenu>().networkView;
		view.RPC("ResetServerSettings", RPCMode.Server, 4, 3, "Bob", "Track 3");
		Assert.True(Play.Logged("RB value out of range"));
		view.RPC("ResetServerSettings", RPCMode.Server, 1, 3, "Bob", "Track 3");
		Play.Act("wait 2.1");
		HostData game = MasterServer.HostList.Single();
		Assert.Equal(("Bob", "50 RB C$   Track 3", 3), (game.gameName, game.comment, game.playerLimit));
		Assert.Contains(game, MasterServer.PollHostList());
	}

	[Fact]
	public void LobbyOnAFreeServerShowsTheSettingsAndLoadsTheRace()
	{
		Play.Level("Menu");
		Host("EMPTY", 0, 4, "empty");
		Browser("pref TotalRuns 60", "pref playerName Bob");
		Play.Act("click Race", "wait 0.2");
		Assert.Equal((0, 2, "Bob"), (PlayerPrefs.GetInt("RaceBucks"), PlayerPrefs.GetInt("Players"), PlayerPrefs.GetString("GameName")));
		Assert.True(Network.isClient && Play.Logged("RPC ResetServerSettings to Server"));
		Play.Find<GameLobby>().networkView.RPC("SetLobbyInfo", RPCMode.All, 1, 3, "Track 3", 2);
		Play.Act("wait 0.1");
		Assert.True(Shows("Track: Track 3") && Shows("Stake: 50 RB C$") && Shows("Racers: 2 / 3"));
		Play.Act("call Menu LoadRace Track 3", "wait 0.2");
		Assert.Equal("Track 3", Application.loadedLevelName);
		Assert.True(Play.Find<Carposition>().networkView.isMine);
	}

	// A local game hosted here, a client joins and the host starts the race.
	static Carposition OnlineRace()
	{
		Play.Level("Menu");
		Play.Act("pref serverType MobileLocal", "pref playerName Bob", "pref WinStreak 2", "wait 3", "call Menu OpenMenu multiplayer-join", "wait 0.1", "click Create Your Own Race", "wait 0.2", "join", "wait 0.1", "click Start race", "wait 0.2");
		return Play.Find<Carposition>();
	}
	// A thumb on the right for a half circle: a short touch each second.
	static string[] Curve(int touches) { return Enumerable.Range(0, touches).SelectMany(_ => new[] { "touch 1000 300 0.3", "wait 1" }).ToArray(); }

	[Fact]
	public void OnlineRaceDrivenByTouchCountsLapsPositionsWrongWayAndAPhotoFinish()
	{
		Carposition me = OnlineRace();
		Assert.Equal("Track 2", Application.loadedLevelName);
		// The network: the other racer's car arrives on the next spawn point and goes two laps through the checkpoints,
		// to a stop on the last half circle.
		Play.Act("rival Ann 13 22.4");
		Transform[] cps = Enumerable.Range(0, 12).Select(i => GameObject.Find("Checkpoints").transform.Find(i.ToString())).ToArray();

		// The README's drive with a 25 s stop: over the line (behind the other car), past checkpoint 1 off to the left and
		// back the wrong way, the reset on checkpoint 1, the stop there (both thumbs brake), then two laps, each half circle
		// 13 or 14 touches; past the other car after the last checkpoint, a photo finish.
		Play.Act("wait 6");
		Assert.True(Play.Logged("Cars ready: 1 / 2") && Shows("Pos  2 / 2\nLap  1 / 2") && Shows("Missile display: 5"));
		Play.Act("touch 200 300 0.5", "wait 5", "touch 1000 300 1", "wait 6");
		Animation countdown = GameObject.FindWithTag("Countdown").animation;
		Assert.Equal("wrong_way_start", countdown.lastPlayed);
		Play.Act("wait 3");
		Assert.Equal("wrong_way_end", countdown.lastPlayed);
		Assert.True(Vector3.Distance(cps[1].position, me.transform.position) < 10 && me.laps == 1);
		// The first lap takes over 75 s, the second about 41: only the second is a hot lap (the other car's laps are not ours).
		Func<object> hotLap = () => ((System.Collections.IDictionary)typeof(AchievementTracker).GetField("currentAchievements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))["hot-lap"];
		Play.Act(new[] { "touch 200 300 25", "touch 1000 300 25", "wait 25", "wait 2.6" }.Concat(new[] { 13, 13 }.SelectMany(n => Curve(n).Append("wait 7"))).ToArray());
		Assert.True(me.laps == 2 && 0.Equals(hotLap()));
		Play.Act(new[] { 14, 13 }.SelectMany(n => Curve(n).Append("wait 7")).ToArray());
		Assert.Equal(3, me.laps);
		Assert.Equal(1, hotLap());
		Assert.Equal(new[] { "Incrementing Be overtaken", "Was overtaken 1 to 2", "Incrementing Overtake", "Overtook2 to 1" }, Engine.log.Where(l => l.Contains("vert")).Select(l => l.Substring(l.IndexOf(' ') + 1)));
		Assert.True(Play.Logged("Winstreak 3") && Play.Logged("Photo finish achieved") && Play.Logged("Bob finished in place 1") && Shows("Race Complete"));
		Assert.Equal(3, PlayerPrefs.GetInt("WinStreak"));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
		Play.Act("wait 5");
		Assert.True(DBhandler.displayLeaderboards);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
	}

	[Fact]
	public void BackingOverACheckpointRestoresTheCarsOwnDistance()
	{
		Carposition me = OnlineRace();
		// A slower car: we pass checkpoint 1 first, turn hard right and brake to a stop facing back; it passes checkpoint 1
		// too, then we drive back over it the wrong way.
		Play.Act("rival Ann 5 22.4", "wait 5");
		float past = me.pastDistance;
		Play.Act("wait 0.7", "touch 1000 300 0.9", "wait 0.9", "touch 200 300 12", "touch 1000 300 12", "wait 12");
		Assert.Equal(new[] { "1", "1" }, Play.All<Carposition>().Select(c => c.previousCheckpoint.name));
		Play.Act("wait 3");
		Assert.Equal(("0", past), (me.previousCheckpoint.name, me.pastDistance));
	}

	[Fact]
	public void LanModeShowsTheConnectionAndSpawnsOrFollowsACar()
	{
		OnlineRace();
		Assert.True(Shows("Server: 127.0.0.1  Connections: 1") && Shows("Disconnect"));
		Play.Act("click Disconnect", "wait 0.1");
		Assert.Empty(Play.All<Carposition>());
		Assert.True(Shows("Start server") && Shows("Join server"));
		Play.Act("click Start server", "wait 0.1");
		Car car = Play.All<Car>().Single();
		Assert.True(car.networkView.isMine && CamFollow.currCam.target == car.transform && Shows("Server: 127.0.0.1  Connections: 0"));
		Play.Act("click Disconnect", "wait 0.1");
		// Another machine's LAN game, at the address Connect is given: its car arrives on joining and the camera follows it.
		Play.Act("host LAN 1/4 lan race", "set Countdown ipAddress 127.0.0.2", "set Countdown listenPort 23466", "click Join server", "wait 0.1");
		Assert.True(Shows("Client! Connected to 127.0.0.2"));
		Assert.False(CamFollow.currCam.target.networkView.isMine);
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void CarStateAndBoostAreSentOnlineOnly()
	{
		Play.Level("Track 2");
		Play.Act("wait 0.1");
		Assert.False(Play.Find<CarSynch>().enabled);
		Carposition me = OnlineRace();
		var synch = me.GetComponent<CarSynch>();
		Assert.True(synch.enabled);
		var serialize = typeof(CarSynch).GetMethod("OnSerializeNetworkView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		BitStream written = BitStream.HostWriting();
		serialize.Invoke(synch, new object[] { written, default(NetworkMessageInfo) });
		Assert.Equal(new object[] { me.rigidbody.position, me.rigidbody.velocity, me.rigidbody.rotation }, written.HostValues);
		me.rigidbody.isKinematic = false;
		serialize.Invoke(synch, new object[] { BitStream.HostReading(new Vector3(1, 2, 3), new Vector3(0, 0, 9), Quaternion.identity), default(NetworkMessageInfo) });
		Engine.Step();
		Assert.True(Vector3.Distance(new Vector3(1, 2, 3), me.transform.position) < 1 && me.rigidbody.velocity.z > 8);
		// A tap on the gauge boosts for 1 s: one start and one stop go to the others.
		Play.Act("tap 640 700", "wait 2");
		Assert.Equal(new[] { "RPC NitroStartSync to Others", "RPC NitroStopSync to Others" }, Engine.log.Where(l => l.Contains("Nitro")).Select(l => l.Substring(l.IndexOf(' ') + 1)));
		// The other peer took the nitro pickup: an RPC with no argument hides it here.
		Play.Act("rpc \"Nitro pickup\" Disappear");
		Assert.False(Play.Find<NitroPickup>().pickupDisplay.activeSelf);
	}
}
