using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DBhandler : MonoBehaviour
{
	/// <summary>
	/// Only takes effect in the editor, where Awake wipes every PlayerPrefs key, including the
	/// saved login used for auto-login.
	/// </summary>
	public bool clearEditorPlayerData;
	
	public bool loginAtStart = true;
	/// <summary>
	/// Deadline for GetPlayerDetails, measured against Time.timeSinceLevelLoad; the request is not
	/// cancelled when it passes, only reported as timed out.
	/// </summary>
	public float attemptLoginForSeconds = 10f;

	/// <summary>
	/// Suffixes are appended with no separator, so this prefix must end where a script name can
	/// follow directly. In the web player it is replaced by webplayerURL before the templates are
	/// built.
	/// </summary>
	public string userInfoURL = "localhost";
	public string webplayerURL = "../";
	
	public string getRunsSuffix = "getdetails.php";
	public string setCoinsSuffix = "setcoins.php";
	public string modifyRunsSuffix = "modifyruns.php";
	public string convertCoinsSuffix = "convertcoins.php";
	public string logSuffix = "log.php";
	public string achievementSuffix = "achievement.php";
	public string registerSuffix = "register.php";
	public string leaderboardsSuffix = "leaderboards.php";
	
	/// <summary>
	/// Query parameter names used when the templates are built; changing them after GenerateURLs
	/// has run has no effect.
	/// </summary>
	public string usernameGet = "username";
	public string passwordGet = "password";
	public string coinsGet = "coins";
	public string runsGet = "runs";
	/// <summary>
	/// Query pair appended as-is to most request URLs, including registration.
	/// </summary>
	public static string superSecretCode = "super_secret_code=YOUR_SECRET_CODE";
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened handler is the one reachable here.
	/// </summary>
	public static DBhandler Instance = null;
	
	// final formed URLs
	private static string getDetailsURL,getDetailsURLalt,setCoinsURL,modifyRunsURL,convertCoinsURL,logRaceURL,editLogURL,updateAchievementsURL,getLeaderboardsURL;
	
	/// <summary>
	/// Filled by SetPlayerInfo; GetPlayerDetailsWeb waits until it is non-empty.
	/// </summary>
	string webDetails = string.Empty;
	private float endLoginAttemptTime;
	
	// flags
	private static bool urlSet = false;
	private static bool loggedIn = false;
	
	// leaderboards
	private static Dictionary<string,string> leaderboards = new Dictionary<string,string>();
	public static bool displayLeaderboards = false;
	/// <summary>
	/// Computed from the screen size when the component is created, so later resolution changes do
	/// not move the leaderboard window.
	/// </summary>
	Rect lbRect = new Rect(Screen.width*0.15f, Screen.height*0.15f, Screen.width*0.8f, Screen.height*0.7f);
	Rect lbTitleRect = new Rect(Screen.width*0.15f, Screen.height*0.05f, Screen.width*0.8f, Screen.height*0.1f);
	GUIStyle nameStyle;
	GUIStyle rankStyle;

	void Awake()
	{
		if(Application.isEditor && clearEditorPlayerData)
		{
			PlayerPrefs.DeleteAll();
		}
		
		Instance = this;
		
		// Must run before GenerateURLs, because the templates are built from userInfoURL.
		if(Application.isWebPlayer)
		{
			userInfoURL = webplayerURL;
			StartCoroutine(GetPlayerDetailsWeb());
		}
		// Guarded by the static urlSet, so a later DBhandler reuses the templates built by the
		// first one, even if its own fields differ.
		GenerateURLs();
		
		// Removes a conversion flag left over from an interrupted ConvertCoinsForUser.
		PlayerPrefs.DeleteKey("ConvertingCoins");
		PlayerPrefs.SetString("LoginStatus","Not yet started");
		UpdateLeaderboards();
		
		// Both keys are written only after a successful login in GetPlayerDetails.
		if(loginAtStart)
			// if player has already logged before, log in:
			if(PlayerPrefs.HasKey("playerName") && PlayerPrefs.HasKey("Password"))
			{
				StartCoroutine(GetPlayerDetails(PlayerPrefs.GetString("playerName"),PlayerPrefs.GetString("Password")));
			}
	}
	
	void GenerateURLs()
	{
		if(!urlSet)
		{
			// With the default prefix "localhost" this yields
			// "localhostgetdetails.php?username={0}&password={1}"; {0} and {1} are filled by
			// string.Format with escaped values.
			getDetailsURL = userInfoURL+getRunsSuffix+"?"+usernameGet+"={0}&"+passwordGet+"={1}";
			// Used when no password is supplied, as in the web-player path; the secret pair stands
			// in for the password parameter.
			getDetailsURLalt = userInfoURL+getRunsSuffix+"?"+usernameGet+"={0}&"+superSecretCode;
			setCoinsURL = userInfoURL + setCoinsSuffix + "?"+usernameGet + "={0}&" + coinsGet + "={1}&"+superSecretCode;
			// {0} receives an already-joined list such as "username1=a&username2=b" instead of a
			// single value.
			modifyRunsURL = userInfoURL + modifyRunsSuffix + "?{0}&" + runsGet + "={1}&" + superSecretCode;
			convertCoinsURL = userInfoURL + convertCoinsSuffix + "?" + usernameGet + "={0}&" + superSecretCode;
			// The platform name is fixed when the template is built; {2} receives pre-joined
			// "player1=...&player2=..." pairs.
			logRaceURL = userInfoURL + logSuffix + "?platform=" + ((Application.isWebPlayer)? "webplayer":"mobile") + "&logname={0}&reward={1}&{2}&" + superSecretCode;
			editLogURL = userInfoURL + logSuffix + "?logname={0}&winner={1}&" + superSecretCode;
			updateAchievementsURL = userInfoURL + achievementSuffix + "?username={0}&" + superSecretCode;
			getLeaderboardsURL = userInfoURL + leaderboardsSuffix;
			urlSet = true;
		}
	}
	
	// this function called by the server comm module, since it handles all the login logic by itself
	public void LoginWithUsername(string[] loginDetails)
	{
		if(loginDetails.Length != 2)
		{
			PlayerPrefs.SetString("LoginStatus","Login failed.");
			return;
		}
		StartCoroutine(GetPlayerDetails(loginDetails[0],loginDetails[1]));
	}
	
	public void SetCoins(ArrayList arguments)
	{
		// usage: arguments (string) username, (int) numCoins:
		if(arguments.Count != 2) return;
		// arguments[1] must be a boxed int, or the cast throws.
		StartCoroutine(SetCoinsForUser(arguments[0].ToString(),(int)arguments[1]));
	}
	
	public void ModifyRuns(ArrayList arguments)
	{
		// usage: arguments: (int) runsDelta, (string) username1, ... username4
		if(arguments.Count < 2) return; // a delta needs to be given and at least 1 username in the arguments for player runs to be modified
		// At most four names are used; a delta followed by six names modifies only the first four.
		// Every entry after the delta must be a string, or ToArray throws.
		StartCoroutine(ModifyRunsForUser((int)arguments[0],(string[])arguments.GetRange(1,Mathf.Min(4,arguments.Count-1)).ToArray(typeof(string))));
	}
	
	public void LogRace(ArrayList arguments)
	{
		// usage: arguments: (int) reward, (string) logName, (string[]) participating players
		if(arguments.Count < 4) return;
		StartCoroutine(LogRaceAction((int)arguments[0],(string)arguments[1],(string[])arguments.GetRange(2,arguments.Count-2).ToArray(typeof(string))));
	}
	
	public void LogWinner(ArrayList arguments)
	{
		// usage: arguments: (string) logName, (string) winnerName
		if(arguments.Count < 2) return;
		StartCoroutine(LogWinnerAction((string)arguments[0],(string)arguments[1]));
	}
	
	public void ConvertCoins()
	{
		if(GoogleAnalyticsV3.instance)
			GoogleAnalyticsV3.instance.LogScreen("Convert to CyberSavings");
		// An empty name is sent if nobody has logged in.
		StartCoroutine(ConvertCoinsForUser(PlayerPrefs.GetString("playerName",string.Empty)));
	}
	
	public void FetchAchievements()
	{
		StartCoroutine(FetchAchievements_CR());
	}
	
	public void UpdateAchievements(string achievements)
	{
		StartCoroutine(UpdateAchievements_CR(achievements));
	}
	
	public void RegisterAccount(string[] arguments)
	{
		// Expects at least six entries in the order name, password, email, phone, question,
		// answer.
		StartCoroutine(SendAccountInfo(arguments[0],arguments[1],arguments[2],arguments[3],arguments[4],arguments[5]));
	}
	
	// leaderboards
	public void UpdateLeaderboards()
	{
		// Clearing first makes OnGUI show "Fetching leaderboards..." until rows arrive; if the
		// request fails, the list stays empty.
		leaderboards.Clear();
		StartCoroutine(UpdateLeaderboards_CR());
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.L))
		{
			displayLeaderboards = !displayLeaderboards;
			if(displayLeaderboards)
			{
				UpdateLeaderboards();
			}
		}
	}
	
	void OnGUI()
	{
		// GUIsetup.skin is not ready until GUIsetup finishes its delayed recalculation.
		if(!GUIsetup.isInitialized || !displayLeaderboards) return;
		GUI.skin = GUIsetup.skin;
		
		// Built lazily on the first draw because they copy the runtime skin's label style.
		if(nameStyle == null)
		{
			nameStyle = new GUIStyle(GUIsetup.skin.label);
			nameStyle.fontSize = (int)(nameStyle.fontSize * 0.85f);
			nameStyle.wordWrap = false;
			
			rankStyle = new GUIStyle(nameStyle);
			rankStyle.normal.textColor = new Color(0.25f,0.5f,0.75f);
		}
		
		GUI.Label(lbTitleRect,"LEADERBOARDS");
		GUILayout.BeginArea(lbRect,GUI.skin.box);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		if(leaderboards.Count == 0)
		{
			GUILayout.FlexibleSpace();
			GUILayout.Label("Fetching leaderboards...");
		}
		else
		{
			int index = 1;
			foreach(KeyValuePair<string,string> lb in leaderboards)
			{
				// A header row precedes the 1st entry, and the 11th entry starts a second column,
				// so ten rows fit per column.
				if(index == 1 || index == 11)
				{
					if(index == 11)
					{
						GUILayout.FlexibleSpace();
						GUILayout.EndVertical();
						GUILayout.Space(Screen.width*0.05f);
						GUILayout.BeginVertical();
					}
					GUILayout.BeginHorizontal();
						GUILayout.Label("RANK",rankStyle,GUILayout.Width(Screen.width*0.075f));
						GUILayout.Label("NAME",nameStyle);
						GUILayout.FlexibleSpace();
						GUILayout.Label("RACEBUCKS",nameStyle);
					GUILayout.EndHorizontal();
				}
				GUILayout.BeginHorizontal();
					GUILayout.Label("#"+index,rankStyle,GUILayout.Width(Screen.width*0.075f));
					GUILayout.Label(lb.Key,nameStyle);
					GUILayout.FlexibleSpace();
					GUILayout.Label(lb.Value,nameStyle);
				GUILayout.EndHorizontal();
				index++;
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Close",GUILayout.Width(Screen.width*0.15f)))
		{
			displayLeaderboards = false;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	IEnumerator SendAccountInfo(string playerName, string password, string email, string phone, string question, string answer)
	{
		// Built on each call instead of in GenerateURLs. Spaces in the answer become "_;" before
		// escaping.
		string registerURL = userInfoURL + registerSuffix + "?name={0}&password={1}&email={2}&phone={3}&question={4}&answer={5}&" + superSecretCode;
		WWW www = new WWW(string.Format(registerURL,Uri.EscapeDataString(playerName),Uri.EscapeDataString(password),Uri.EscapeDataString(email),Uri.EscapeDataString(phone),Uri.EscapeDataString(question),Uri.EscapeDataString(answer.Replace(" ","_;"))));
		while(!www.isDone) yield return null;
		// The UI reads the server's reply, or a fixed error message if the request failed.
		PlayerPrefs.SetString("Registration",(www.error==null || www.error==string.Empty)? www.text : "An error occurred while creating your account.");
	}

	/// <summary>
	/// Called from outside this class; any non-empty value releases GetPlayerDetailsWeb.
	/// </summary>
	public void SetPlayerInfo(string info)
	{
		webDetails = info;
	}
	
	IEnumerator GetPlayerDetailsWeb()
	{
		while(string.IsNullOrEmpty(webDetails))
		{
			yield return null;
		}
		// "<Guest>" means no account, so no login request is made.
		if(webDetails != "<Guest>")
		{
			StartCoroutine(GetPlayerDetails(webDetails));
		}
		else
		{
			loggedIn = false;
		}
	}
	
	/// <summary>
	/// An empty password selects the URL template that sends the secret pair instead.
	/// </summary>
	IEnumerator GetPlayerDetails(string username, string password = "")
	{
		// for web player login
		loggedIn = false;
		PlayerPrefs.SetString("LoginStatus","Logging in");
		
		WWW www = new WWW(string.IsNullOrEmpty(password)?
		                  			string.Format(getDetailsURLalt,Uri.EscapeDataString(username)) : string.Format(getDetailsURL,Uri.EscapeDataString(username),Uri.EscapeDataString(password)));
		// logging in:
		// - if connected within the attempt time, login successful
		// - login fail message corresponds to fail reason
		// - if connection attempt timed out, "Timed out" message will be displayed
		
		endLoginAttemptTime = Time.timeSinceLevelLoad + attemptLoginForSeconds;
		while(!www.isDone && Time.timeSinceLevelLoad < endLoginAttemptTime) yield return null;
		// True when the deadline passed before the response arrived.
		bool timeout = !www.isDone;
		bool success = false;
		if(!timeout)
		{
			success = (www.error == null || www.error == string.Empty);
		}
		if(timeout)
		{
			PlayerPrefs.SetString("LoginStatus","Connection timed out.");
		}
		else
		{
			// On a transport success the raw reply is shown, so a server failure message becomes
			// the login status.
			PlayerPrefs.SetString("LoginStatus",(success? www.text : www.error));
		}
		// Only a reply starting with "Success!" counts as a login; anything else leaves the status
		// message in place.
		if(!success || !www.text.StartsWith("Success!")) yield break;
		loggedIn = true;
		PlayerPrefs.DeleteKey("LoginStatus");
		string lastPlayer = PlayerPrefs.GetString("playerName");
		PlayerPrefs.SetString("playerName",username);
		PlayerPrefs.SetString("Password",password);
		
		// A reply such as "Success!120|7" becomes ["120","7"], giving 120 coins and 7 total runs.
		string[] info = www.text.Replace("Success!",string.Empty).Split('|');
		
		PlayerPrefs.SetInt("TotalRuns",int.Parse(info[1]));
		int numCoins = int.Parse(info[0]);
		// For the same player, a larger local coin count wins and is pushed to the server: local
		// 150 against server 120 sends 150. A different player always takes the server value.
		if(lastPlayer != username || numCoins >= PlayerPrefs.GetInt("Coins",0))
		{
			PlayerPrefs.SetInt("Coins",numCoins);
		}
		else
		{
			StartCoroutine(SetCoinsForUser(username,PlayerPrefs.GetInt("Coins",0)));
		}
		// Achievements are merged when this is the first login or the same player; otherwise they
		// are loaded without merging.
		StartCoroutine(FetchAchievements_CR((lastPlayer == string.Empty || lastPlayer.Equals(username))));
	}
	
	IEnumerator SetCoinsForUser(string username, int numCoins)
	{
		WWW www = new WWW(string.Format(setCoinsURL,Uri.EscapeDataString(username),numCoins.ToString()));
		while(!www.isDone) yield return null;
	}
	
	IEnumerator ModifyRunsForUser(int runsDelta, string[] users)
	{
		// generate the url for the query through string.Format and string concatenation
		string usernames = string.Empty;
		for(int u = 1; u <= users.Length; u++)
		{
			// Users ["a","b"] produce "username1=a&username2=b", with no trailing "&".
			usernames += "username"+u+"="+Uri.EscapeDataString(users[u-1]) + ((u<users.Length)? "&" : string.Empty);
		}
		// Positive deltas get an explicit sign, so 3 is sent as "+3" and -2 as "-2".
		string url = string.Format(modifyRunsURL,usernames,runsDelta.ToString("+#;-#"));
		WWW www = new WWW(url);
		while(!www.isDone) yield return null;
	}
	
	IEnumerator ConvertCoinsForUser(string username)
	{
		// pass a flag in playerprefs, playerprefs.GetInt("ConvertingCoins",0) to notify the coinpurse to turn off the animations/tweens/whatever: IF a conversion occurred
		PlayerPrefs.SetInt("ConvertingCoins",0);
		WWW www = new WWW(string.Format(convertCoinsURL,Uri.EscapeDataString(username)));
		while(!www.isDone) yield return null;
		
		PlayerPrefs.DeleteKey("ConvertingCoins");
		// -1 when no run count was stored, which skips the achievement update below.
		int oldRuns = PlayerPrefs.GetInt("TotalRuns",-1);
		if(www.error == null || www.error == string.Empty)
		{
			// A "Fail" reply leaves the stored coins and runs unchanged.
			if(www.text != "Fail")
			{
				string[] info = www.text.Split(new char[]{'|'});
				PlayerPrefs.SetInt("Coins",int.Parse(info[0]));
				PlayerPrefs.SetInt("TotalRuns",int.Parse(info[1]));
			}
		}
		if(oldRuns > 0)
		{
			// Credits the runs gained through conversion: 5 runs before and 9 after adds 4, and a
			// decrease counts as 0.
			AchievementTracker.Instance.IncrementAchievement("Convert coins",Mathf.Max(0,PlayerPrefs.GetInt("TotalRuns",0)-oldRuns), false);
		}
	}
	
	IEnumerator LogRaceAction(int reward, string logName, string[] playerNames)
	{
		// generate the url for the query through string.Format and string concatenation
		string pnames = string.Empty;
		for(int p = 1; p <= playerNames.Length; p++)
		{
			// Three names produce "player1=x&player2=y&player3=z".
			pnames += "player"+p+"="+Uri.EscapeDataString(playerNames[p-1]) + ((p==playerNames.Length)? string.Empty : "&");
		}
		
		string url = string.Format(logRaceURL,Uri.EscapeDataString(logName),reward.ToString(),pnames);
		WWW www = new WWW(url);
		while(!www.isDone) yield return null;
	}
	
	IEnumerator LogWinnerAction(string logName, string winnerName)
	{
		string url = string.Format(editLogURL,Uri.EscapeDataString(logName),Uri.EscapeDataString(winnerName));
		WWW www = new WWW(url);
		while(!www.isDone) yield return null;
	}
	
	IEnumerator FetchAchievements_CR(bool merge = false)
	{
		string url = string.Format(updateAchievementsURL,Uri.EscapeDataString(PlayerPrefs.GetString("playerName",string.Empty)));
		WWW www = new WWW(url);
		while(!www.isDone) yield return null;
		if(www.error == null || www.error == string.Empty)
		{
			// Achievement data is handed over only when the request succeeds.
			AchievementTracker.Instance.LoadAchievements(www.text, merge);
		}
	}
	
	IEnumerator UpdateAchievements_CR(string achievements)
	{
		// use www form
		WWWForm achForm = new WWWForm();
		achForm.AddField("achievements",achievements);
		
		// url
		string url = string.Format(updateAchievementsURL,Uri.EscapeDataString(PlayerPrefs.GetString("playerName",string.Empty)));
		// Passing a form makes this a POST to the same URL that FetchAchievements_CR reads with a
		// GET.
		WWW www = new WWW(url,achForm);
		while(!www.isDone) yield return null;
		print("Achievements updation result: "+www.text);
	}
	
	IEnumerator UpdateLeaderboards_CR()
	{
		WWW www = new WWW(getLeaderboardsURL);
		while(!www.isDone) yield return null;
		if(www.error == null || www.error == string.Empty)
		{
			print("Raw leaderboards data: "+www.text);
			// Expects "name:value" pairs separated by "|"; "ann:50|bob:40|" yields two rows, and a
			// repeated name keeps its last value.
			string[] lbrows = www.text.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			foreach(string row in lbrows)
			{
				// split between username and runbux
				// add pair to dictionary
				string[] rowValues = row.Split(":".ToCharArray());
				leaderboards[rowValues[0]] = rowValues[1];
			}
		}
	}
}
