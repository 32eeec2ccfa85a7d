// The account jobs in the "Menu" level against the account server stand-in, which these tests start (one per process,
// since DBhandler builds its URLs once per process): register and log in, web player login, coins and runs,
// leaderboards and achievements.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

static class AccountServer
{
	/// <summary>
	/// Chosen once in Start; every request the tests send and the URL handed to the game use it.
	/// </summary>
	public static int port;
	/// <summary>
	/// Lines the server writes to standard output, in order; nothing is ever dequeued, so they
	/// collect over the whole test run.
	/// </summary>
	public static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	static readonly HttpClient client = new HttpClient();

	// Before any test builds a level: start the server (built with the tests) on a free loopback port and point the levels at it.
	[ModuleInitializer]
	internal static void Start()
	{
		// Binding port 0 lets the system pick a free loopback port, which is read and then
		// released so the server can bind it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		// Runs AccountServer.dll from the test output folder with the port as its only argument;
		// redirecting standard output needs UseShellExecute off, and lets the first line be read
		// below.
		var server = new Process { StartInfo = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AccountServer.dll") + "\" " + port) { RedirectStandardOutput = true, UseShellExecute = false } };
		server.Start();
		// Stops the server when the test process exits; the catch ignores the
		// InvalidOperationException that Kill can throw then.
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
		// Its first line says it is listening (or it has ended); read here, as code of this module cannot run until this returns.
		lines.Enqueue(server.StandardOutput.ReadLine() ?? "The account server ended.");
		// A background thread, so it never keeps the test process alive, drains the rest of the
		// output until the server closes it.
		new Thread(() => { for (string l; (l = server.StandardOutput.ReadLine()) != null;) lines.Enqueue(l); }) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("ACCOUNT_SERVER_URL", "http://127.0.0.1:" + port + "/");
	}

	/// <summary>
	/// Blocks on the reply and returns its body; path is relative to the server root, as in
	/// "getdetails.php?username=ben", and an error status fails the call.
	/// </summary>
	public static string Get(string path) { return client.GetStringAsync("http://127.0.0.1:" + port + "/" + path).Result; }
	/// <summary>
	/// Polls for up to 2000 ms for any logged line containing text; since lines are kept for the
	/// whole run, a line from an earlier test matches too, so the text should name something only
	/// one test uses, as "race-fay" does.
	/// </summary>
	public static bool Received(string text) { return SpinWait.SpinUntil(() => lines.Any(l => l.Contains(text)), 2000); }

	// Keeps the server busy (it answers one request at a time) on a POST whose body has not all come; Dispose sends the rest.
	public static IDisposable Stall(string user)
	{
		var tcp = new TcpClient("127.0.0.1", port);
		NetworkStream s = tcp.GetStream();
		void Send(string text) { byte[] b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); }
		// Content-Length 15 covers "achievements=" (13 bytes) sent now plus "{}" (2 bytes) sent on
		// Dispose, so the server waits on the body in between.
		Send("POST /achievement.php?username=" + user + " HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\nContent-Length: 15\r\n\r\nachievements=");
		// Gives the server time to accept this connection and start reading it before the caller
		// sends requests that must queue behind it.
		Thread.Sleep(200);
		// Dispose completes the body, reads the reply's first line so the request is fully
		// answered, and only then closes the connection.
		return new Done(() => { Send("{}"); new StreamReader(s).ReadLine(); tcp.Dispose(); });
	}
	/// <summary>
	/// Runs its action on every Dispose call; a using block calls it once.
	/// </summary>
	class Done : IDisposable { readonly Action a; public Done(Action a) { this.a = a; } public void Dispose() { a(); } }
}

public class AccountTests
{
	/// <summary>
	/// Looked up on each use rather than kept, so after Reload it finds whatever DBhandler the
	/// loaded level has.
	/// </summary>
	static DBhandler Db { get { return Play.Find<DBhandler>(); } }
	static AchievementTracker Tracker { get { return Play.Find<AchievementTracker>(); } }
	static string Status { get { return PlayerPrefs.GetString("LoginStatus"); } }

	static void Reload() { Application.LoadLevel("Menu"); Settle(); }
	/// <summary>
	/// Registers name with password "pw" and an email made from the name, then waits for the reply.
	/// </summary>
	static void Register(string name) { Db.RegisterAccount(new[] { name, "pw", name + "@example.com", "555", "Pet?", "a cat" }); Settle(); }
	static void LogIn(string name, string password = "pw") { Db.LoginWithUsername(new[] { name, password }); Settle(); }
	// Frames until the requests (and those their replies start) are answered: two frames in a row with none in flight.
	static void Settle()
	{
		FieldInfo inFlight = typeof(Engine).GetField("wwwInFlight", BindingFlags.NonPublic | BindingFlags.Static);
		// quiet counts frames in a row that end with nothing in flight and resets on any busy
		// frame: counts of 1, 0, 0 stop after the third step; the 300-frame cap ends the wait when
		// a request never finishes, leaving the asserts to fail.
		for (int quiet = 0, n = 0; quiet < 2 && n < 300; n++) { Engine.Step(); quiet = (int)inFlight.GetValue(null) == 0 ? quiet + 1 : 0; }
	}

	[Fact]
	public void RegisterAndLogInSaveTheAccountAndTheNextLevelLogsInByItself()
	{
		Play.Level("Menu");
		Register("ann");
		Assert.Equal("Account created. You can now log in.", PlayerPrefs.GetString("Registration"));
		Register("ann");
		Assert.Equal("That name is already taken.", PlayerPrefs.GetString("Registration"));
		// One value instead of two: the status is checked with no frame stepped, so the refusal
		// comes within the call.
		Db.LoginWithUsername(new[] { "ann" });
		Assert.Equal("Login failed.", Status);
		Db.LoginWithUsername(new[] { "ann", "nope" });
		// With both values the call only starts the request; the answer arrives during Settle.
		Assert.Equal("Logging in", Status);
		Settle();
		Assert.Equal("Wrong password.", Status);
		LogIn("ann");
		// A successful login clears the status key instead of writing a message.
		Assert.False(PlayerPrefs.HasKey("LoginStatus"));
		// A new account comes back with 100 runs and 0 coins, and the name and password are stored
		// locally.
		Assert.Equal(("ann", "pw", 100, 0), (PlayerPrefs.GetString("playerName"), PlayerPrefs.GetString("Password"), PlayerPrefs.GetInt("TotalRuns"), PlayerPrefs.GetInt("Coins")));
		PlayerPrefs.SetInt("TotalRuns", 1);
		// The local runs are set to 1 before reloading; getting 100 again shows the new level
		// logged in by itself and took the server's count.
		Reload();
		Assert.Equal(100, PlayerPrefs.GetInt("TotalRuns"));
		// A name and a password holding the query's separators.
		Db.RegisterAccount(new[] { "ann&co", "p=w&1", "co@example.com", "555", "Pet?", "a dog" });
		Settle();
		Assert.Equal("Account created. You can now log in.", PlayerPrefs.GetString("Registration"));
		// & and = would split a query value if sent unescaped; both must survive registration and
		// login and come back from the prefs as they were.
		LogIn("ann&co", "p=w&1");
		Assert.Equal(("ann&co", "p=w&1"), (PlayerPrefs.GetString("playerName"), PlayerPrefs.GetString("Password")));
	}

	[Fact]
	public void LoginKeepsTheLargerCoinsOfTheSamePlayerAndMergesItsAchievements()
	{
		Play.Level("Menu");
		Register("ben"); Register("cat");
		LogIn("ben");
		Tracker.UnlockAchievement("Hot lap");
		Settle();
		// The reply reads coins|runs: unlocking "Hot lap" is expected to pay 40 coins, which reach
		// the server.
		Assert.Equal("Success!40|100", AccountServer.Get("getdetails.php?username=ben"));
		PlayerPrefs.SetInt("Coins", 500);
		Tracker.LoadAchievements("{\"hot-lap\":0,\"win-10\":3}");
		// Same player again: the local 500 beats the server's 40 and is sent up; progress takes
		// the server's 1 over the local 0 for hot-lap and the local 3 for win-10.
		LogIn("ben");
		Assert.Equal("Success!500|100", AccountServer.Get("getdetails.php?username=ben"));
		// The server's JSON gives whole numbers as long, hence 1L and 3L.
		Assert.Equal(new object[] { 1L, 3L }, Progress("ben", "hot-lap", "win-10"));
		// Another player: the server's coins and progress replace the local ones, and nothing is sent back.
		LogIn("cat");
		// cat's 0 coins replaced the 500 left from ben.
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("{}", AccountServer.Get("achievement.php?username=cat"));
	}

	[Fact]
	public void LoginGivesUpWhenTheServerDoesNotAnswerInTime()
	{
		Play.Level("Menu");
		Register("dan");
		// The login gives up after one second.
		Db.attemptLoginForSeconds = 1;
		// Holds the server on another request, so this login gets no answer until the block ends
		// and Dispose lets the server go on.
		using (AccountServer.Stall("dan"))
		{
			Db.LoginWithUsername(new[] { "dan", "pw" });
			// 0.9 s is short of the 1 s limit, so it is still waiting; 0.3 s more puts it past, at
			// 1.2 s.
			Play.Act("wait 0.9");
			Assert.Equal("Logging in", Status);
			Play.Act("wait 0.3");
			Assert.Equal("Connection timed out.", Status);
		}
	}

	[Fact]
	public void WebPlayerLogsInByTheNameThePageGivesAndAGuestStaysOut()
	{
		Play.Level("Menu");
		Register("eve");
		Application.isWebPlayer = true;
		Reload();
		// A guest name from the page starts no login, so the status keeps its starting text.
		Db.SetPlayerInfo("<Guest>");
		Settle();
		Assert.Equal("Not yet started", Status);
		Reload();
		Db.SetPlayerInfo("eve");
		Settle();
		Assert.Equal(("eve", 100), (PlayerPrefs.GetString("playerName"), PlayerPrefs.GetInt("TotalRuns")));
		// The server's own log shows the details were fetched by the page's name, with the code
		// parameter added.
		Assert.True(AccountServer.Received("GET /getdetails.php?username=eve&super_secret_code="));
	}

	[Fact]
	public void CoinsRunsAndRaceLogsChangeWhatTheServerHolds()
	{
		Play.Level("Menu");
		Register("fay"); Register("gus");
		LogIn("fay");
		// SetCoins takes the player and the new total; ModifyRuns takes a change and then any
		// number of players, here -5 for two.
		Db.SetCoins(new ArrayList { "fay", 125 });
		Db.ModifyRuns(new ArrayList { -5, "fay", "gus" });
		// LogRace takes the reward, the race's log name and the players; LogWinner takes the log
		// name and the winner.
		Db.LogRace(new ArrayList { 50, "race-fay", "fay", "gus" });
		Db.LogWinner(new ArrayList { "race-fay", "gus" });
		Settle();
		// Both start from 100 runs, so -5 leaves 95; only fay got the 125 coins.
		Assert.Equal("Success!125|95", AccountServer.Get("getdetails.php?username=fay"));
		Assert.Equal("Success!0|95", AccountServer.Get("getdetails.php?username=gus"));
		// The server logs each request as its path and query, then " -> ", the status and the
		// reply body.
		Assert.True(AccountServer.Received("log.php?platform=mobile&logname=race-fay&reward=50&player1=fay&player2=gus&super_secret_code=YOUR_SECRET_CODE -> 200 Success!"));
		Assert.True(AccountServer.Received("log.php?logname=race-fay&winner=gus&super_secret_code=YOUR_SECRET_CODE -> 200 Success!"));
		// Converting is expected to take 120 of the 125 coins and add 12 runs, 95 to 107, within
		// the 11 s wait.
		Db.ConvertCoins();
		Play.Act("wait 11"); Settle();
		Assert.Equal((5, 107), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("TotalRuns")));
		Assert.Equal(new object[] { 7L }, Progress("fay", "convert-10"));
		Reload();
		// The menu shows the run count as Racebucks.
		Assert.Contains("Racebucks: 107", Play.Screen());
	}

	[Fact]
	public void KeyLShowsTheRankedLeaderboardsInTwoColumnsUntilClosed()
	{
		Play.Level("Menu");
		// Each account gets 1000 + i more runs, lb10 ending at 100 + 1010 = 1110; each Register
		// also settles the previous ModifyRuns, and the wait below lets the last one finish.
		for (int i = 0; i < 11; i++) { Register("lb" + i); Db.ModifyRuns(new ArrayList { 1000 + i, "lb" + i }); }
		Play.Act("wait 2.5");
		using (AccountServer.Stall("lb0"))
		{
			// With the server held, the window opens with its fetching text; the first three texts
			// are read before Dispose lets the leaderboard request through.
			Play.Act("key L");
			Assert.Equal(new[] { "LEADERBOARDS", "Fetching leaderboards...", "Close" }, Play.Screen().Take(3));
		}
		Settle();
		string[] screen = Play.Screen();
		// Ranks go by runs, highest first, each entry as rank, name and runs.
		Assert.Equal(new[] { "#1", "lb10", "1110", "#2", "lb9", "1109" }, screen.SkipWhile(s => s != "#1").Take(6));
		// Two RANK headers mean two columns, and eleven accounts reach #11.
		Assert.Equal(2, screen.Count(s => s == "RANK"));
		Assert.Contains("#11", screen);
		Play.Act("click Close");
		Assert.DoesNotContain("LEADERBOARDS", Play.Screen());
	}

	[Fact]
	public void AchievementsCountInBatchesPayOnceNotifyAndAreSaved()
	{
		Play.Level("Menu");
		Register("hal");
		LogIn("hal");
		// Seven of ten nitros are stored locally before the reload reads them.
		PlayerPrefs.SetString("Achievements", "{\"nos-10\":7}");
		Reload();
		Tracker.IncrementAchievement("Pickup NOS", 2);
		// Without the third argument nothing is sent, even after 5 s, so the server still has no
		// progress for hal.
		Play.Act("wait 5");
		Assert.Equal("{}", AccountServer.Get("achievement.php?username=hal"));
		// 7 + 2 + 5 = 14 passes 10, and the server holds 10; completing it pays 20 coins, seen
		// locally and on the server.
		Tracker.IncrementAchievement("Pickup NOS", 5, true);
		Settle();
		Assert.Equal(new object[] { 10L }, Progress("hal", "nos-10"));
		Assert.Equal(20, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("Success!20|100", AccountServer.Get("getdetails.php?username=hal"));
		Assert.Contains("You picked up 10 nitros!", Play.Screen());
		// The notice is gone within 6.2 s.
		Play.Act("wait 6.2");
		Assert.DoesNotContain("You picked up 10 nitros!", Play.Screen());
		// A further nitro and the three unlocks add 120 coins in all; "Flying" is unknown and only
		// logged.
		Tracker.IncrementAchievement("Pickup NOS", 1, true);
		Tracker.UnlockAchievement("Coins");
		Tracker.UnlockAchievement("Coins");
		Tracker.UnlockAchievement("Flying");
		Settle();
		Assert.Equal(20 + 120, PlayerPrefs.GetInt("Coins"));
		Assert.True(Play.Logged("Achievement \"Flying\" not found"));
		Assert.Contains("You collected 100 coins!", Play.Screen());
		// Notices queue: the next one shows after OK is clicked.
		Play.Act("click OK", "wait 0.1");
		Assert.Contains("You collected 1000 coins!", Play.Screen());
	}

	[Fact]
	public void TheAchievementListIsSortedAndScrollsWithinItsBounds()
	{
		Play.Level("Menu");
		// Opened directly instead of through the menu.
		Tracker.showAchievements = true;
		Play.Act("wait 2.5");
		string[] screen = Play.Screen();
		// Icon and progress texts are skipped; titles come in alphabetical order, each followed by
		// its description and count.
		Assert.Equal(new[] { "BOOST PAST", "<size=22> overtook 10 cars on nitro        (0/10)</size>", "CHAMELEON FOREVER" }, screen.Where(t => !t.StartsWith("Icon") && !t.StartsWith("Progress")).Take(3));
		Assert.Contains("<size=22> drove a hot lap</size>", screen);
		// The list's scroll offset, a private field read by reflection.
		float Scroll() { return (float)typeof(AchievementTracker).GetField("scrollPos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tracker); }
		// A vertical drag at x 640: held at from for 0.3 s, then at to, then time for the list to
		// take it.
		void Drag(float from, float to) { Play.Act("touch 640 " + from + " 0.3", "wait 0.1", "touch 640 " + to + " 0.3", "wait 0.5"); }
		Drag(100, 400);
		// Dragging down 300 px (100 to 400) moves the offset to -300; 400 to 200 then moves it
		// back by 200, to -100.
		Assert.Equal(-300, Scroll());
		Drag(400, 200);
		Assert.Equal(-100, Scroll());
		Drag(0, 3000);
		// Dragging far past the end stops at the list's bound: 17 × 158.4 + 14.4 − 720 = 1987.2 px
		// for a 720 px high screen, checked to one decimal.
		Assert.Equal(17 * 720 * 0.22f + 720 * 0.02f - 720, -Scroll(), 1);
		Drag(3000, 0);
		// Dragging far back past the top stops at 0.
		Assert.Equal(0, Scroll());
	}

	static object[] Progress(string user, params string[] ids)
	{
		// An id missing from the reply throws KeyNotFoundException from the dictionary indexer.
		var json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(AccountServer.Get("achievement.php?username=" + user));
		return ids.Select(id => json[id]).ToArray();
	}
}
