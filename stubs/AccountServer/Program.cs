// A stand-in of the game's PHP account server, written from the calls DBhandler makes
// (src/DBhandler.cs): the same paths, query and form fields, and replies in the form
// DBhandler parses. Accounts, race logs and achievements live in memory for the life of the process.
// The game ships a placeholder secret code (super_secret_code=YOUR_SECRET_CODE), so none is checked.
//
// Usage: dotnet run -- PORT   (listens on http://127.0.0.1:PORT/ only)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

class Account
{
	public string Name, Password, Email, Phone, Question, Answer;
	public int Coins = Program.StartCoins;
	public int Runs = Program.StartRuns;
	public string Achievements = "{}";
}

class RaceLog
{
	public string Platform, Reward, Winner;
	public List<string> Players = new List<string>();
}

static class Program
{
	// A new account starts with no coins and some runs to race for.
	public const int StartCoins = 0;
	public const int StartRuns = 100;
	// convertcoins turns every whole CoinsPerRun coins into one run; the rest stay as coins.
	public const int CoinsPerRun = 10;
	// The leaderboard shows two columns of ten (DBhandler.OnGUI), so the top twenty are sent.
	const int LeaderboardSize = 20;

	static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	static readonly Dictionary<string, RaceLog> logs = new Dictionary<string, RaceLog>();

	static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
		{
			Console.WriteLine("Usage: AccountServer PORT");
			return 1;
		}
		string prefix = "http://127.0.0.1:" + port + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("Account server listening on " + prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string reply;
			int status = 200;
			try
			{
				reply = Handle(context.Request, ref status);
			}
			catch (Exception e)
			{
				status = 500;
				reply = "Error: " + e.Message;
			}
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.RawUrl + " -> " + status + " " + reply);
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static string Handle(HttpListenerRequest request, ref int status)
	{
		string rawUrl = request.RawUrl ?? "/";
		int q = rawUrl.IndexOf('?');
		Dictionary<string, string> get = ParseFields(q < 0 ? "" : rawUrl.Substring(q + 1));
		string page = Path.GetFileName(q < 0 ? rawUrl : rawUrl.Substring(0, q));
		switch (page)
		{
			case "register.php": return Register(get);
			case "getdetails.php": return GetDetails(get);
			case "setcoins.php": return SetCoins(get);
			case "modifyruns.php": return ModifyRuns(get);
			case "convertcoins.php": return ConvertCoins(get);
			case "log.php": return Log(get);
			case "achievement.php": return Achievement(request, get);
			case "leaderboards.php": return Leaderboards();
		}
		status = 404;
		return "Not found";
	}

	// register.php?name=&password=&email=&phone=&question=&answer= (the answer's spaces sent as "_;")
	static string Register(Dictionary<string, string> get)
	{
		string name = Field(get, "name"), password = Field(get, "password");
		if (name == "" || password == "")
			return "Please enter a name and a password.";
		if (accounts.ContainsKey(name))
			return "That name is already taken.";
		accounts[name] = new Account
		{
			Name = name, Password = password, Email = Field(get, "email"), Phone = Field(get, "phone"),
			Question = Field(get, "question"), Answer = Field(get, "answer").Replace("_;", " ")
		};
		return "Account created. You can now log in.";
	}

	// getdetails.php?username=&password=  or, from the web player, getdetails.php?username= (no password)
	static string GetDetails(Dictionary<string, string> get)
	{
		Account account;
		if (!accounts.TryGetValue(Field(get, "username"), out account))
			return "No such user.";
		if (get.ContainsKey("password") && get["password"] != account.Password)
			return "Wrong password.";
		return "Success!" + account.Coins + "|" + account.Runs;
	}

	// setcoins.php?username=&coins=
	static string SetCoins(Dictionary<string, string> get)
	{
		Account account;
		int coins;
		if (!accounts.TryGetValue(Field(get, "username"), out account))
			return "No such user.";
		if (!int.TryParse(Field(get, "coins"), out coins))
			return "Fail";
		account.Coins = coins;
		return "Success!";
	}

	// modifyruns.php?username1=&...&username4=&runs=+N or -N (a "+" read as a space, as PHP reads it)
	static string ModifyRuns(Dictionary<string, string> get)
	{
		int delta;
		if (!int.TryParse(Field(get, "runs").Trim(), out delta))
			delta = 0; // DBhandler sends "+" alone for a delta of 0
		int changed = 0;
		for (int u = 1; u <= 4; u++)
		{
			Account account;
			if (accounts.TryGetValue(Field(get, "username" + u), out account))
			{
				account.Runs += delta;
				changed++;
			}
		}
		return changed > 0 ? "Success!" : "No such user.";
	}

	// convertcoins.php?username=  ->  "coins|runs" after converting, or "Fail"
	static string ConvertCoins(Dictionary<string, string> get)
	{
		Account account;
		if (!accounts.TryGetValue(Field(get, "username"), out account) || account.Coins < CoinsPerRun)
			return "Fail";
		account.Runs += account.Coins / CoinsPerRun;
		account.Coins %= CoinsPerRun;
		return account.Coins + "|" + account.Runs;
	}

	// log.php?platform=&logname=&reward=&player1=&player2=...  starts a race log;
	// log.php?logname=&winner=  sets its winner.
	static string Log(Dictionary<string, string> get)
	{
		string logName = Field(get, "logname");
		if (logName == "")
			return "Fail";
		RaceLog log;
		if (!logs.TryGetValue(logName, out log))
			logs[logName] = log = new RaceLog();
		if (get.ContainsKey("winner"))
		{
			log.Winner = get["winner"];
			return "Success!";
		}
		log.Platform = Field(get, "platform");
		log.Reward = Field(get, "reward");
		log.Players.Clear();
		for (int p = 1; get.ContainsKey("player" + p); p++)
			log.Players.Add(get["player" + p]);
		return "Success!";
	}

	// achievement.php?username=  GET gives the stored JSON; POST with form field "achievements" stores it.
	static string Achievement(HttpListenerRequest request, Dictionary<string, string> get)
	{
		Account account;
		accounts.TryGetValue(Field(get, "username"), out account);
		if (request.HttpMethod != "POST")
			return account == null ? "{}" : account.Achievements;
		if (account == null)
			return "No such user.";
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		Dictionary<string, string> form = ParseFields(body);
		if (!form.ContainsKey("achievements"))
			return "Fail";
		account.Achievements = form["achievements"];
		return "Success!";
	}

	// leaderboards.php  ->  "name:runs|name:runs|..." by runs, highest first
	static string Leaderboards()
	{
		return string.Join("|", accounts.Values
			.OrderByDescending(a => a.Runs).ThenBy(a => a.Name, StringComparer.Ordinal)
			.Take(LeaderboardSize).Select(a => a.Name + ":" + a.Runs));
	}

	static string Field(Dictionary<string, string> fields, string key)
	{
		string value;
		return fields.TryGetValue(key, out value) ? value : "";
	}

	// Query strings and url-encoded forms, decoded as PHP decodes them ("+" is a space).
	static Dictionary<string, string> ParseFields(string text)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			if (!fields.ContainsKey(key))
				fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return fields;
	}
}
