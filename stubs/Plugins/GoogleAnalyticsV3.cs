// Stand-in for the Google Analytics V3 plugin's GoogleAnalyticsV3 component, written from this game's calls: LogScreen logs.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;
	static GoogleAnalyticsV3() { Engine.ResetHooks += () => instance = null; }
	void Awake() { instance = this; }
	public void LogScreen(string title) { Debug.Log("GoogleAnalyticsV3.LogScreen: " + title); }
}
