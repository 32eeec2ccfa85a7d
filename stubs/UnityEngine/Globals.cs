// Engine stand-in (UnityEngine): Time, Application, PlayerPrefs, Input, Screen and Debug, written from this game's calls.
// Time advances by the host's frame step, never by the wall clock; input is what the host sets each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float levelStart;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This equals unscaledTime here, so it only moves when the host advances a frame. Unity's
		/// version reads the real clock and changes even within one frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		static float savedDelta; static bool inFixed;

		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = levelStart = 0f; timeScale = 1f; frameCount = 0; }
		internal static void LevelLoaded() { levelStart = time; }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step; unscaledTime += step;
			deltaTime = step * timeScale; time += deltaTime;
		}
		internal static void BeginFixed() { fixedTime += fixedDeltaTime; savedDelta = deltaTime; deltaTime = fixedDeltaTime; inFixed = true; }
		internal static void EndFixed() { deltaTime = savedDelta; inFixed = false; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This is fixed to false, whereas Unity reports true when the game runs in the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get; set; }
		/// <summary>
		/// This is fixed to true in this stub, whereas Unity gives false in the Editor outside play
		/// mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// This can be set here and defaults to Android. In Unity it is read-only and names the
		/// platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int levelCount { get { return Engine.LevelCount; } }
		public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }
		public static void LoadLevel(int index) { Engine.RequestLevel(index, null); }
		public static void LoadLevel(string name) { Engine.RequestLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(int index) { var op = new AsyncOperation(); Engine.RequestLevel(index, op); return op; }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLevel(name, op); return op; }
		/// <summary>
		/// This only logs the address, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// This only logs, whereas Unity closes the player application and ignores the call in the
		/// Editor.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary and are lost when the process ends. Unity keeps them
		/// in persistent storage between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static IEnumerable<KeyValuePair<string, object>> All { get { return values.OrderBy(p => p.Key, StringComparer.Ordinal); } }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		class Held { public int id; public Vector2 pos; public float until; public TouchPhase phase; }
		static readonly List<Held> held = new List<Held>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp, wasHeld;
		static int nextId;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// The host can set this, and it rests at (0, 0, -1). Unity's version is read-only and
		/// reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);

		/// <summary>The host: a finger (the mouse) held at a point for some seconds of game time; 0 is a tap.</summary>
		public static void HostTouch(float x, float y, float seconds)
		{
			held.Add(new Held { id = nextId++, pos = new Vector2(x, y), until = Time.unscaledTime + seconds, phase = TouchPhase.Began });
			mousePosition = new Vector3(x, y, 0f);
		}
		/// <summary>The host: a key pressed for the next frame.</summary>
		public static void HostKey(KeyCode key) { keysNext.Add(key); }

		internal static void Reset() { held.Clear(); keysDown.Clear(); keysNext.Clear(); mouseDown = mouseUp = wasHeld = false; acceleration = new Vector3(0f, 0f, -1f); mousePosition = Vector3.zero; }
		internal static void BeginFrame()
		{
			held.RemoveAll(h => h.phase == TouchPhase.Ended);
			foreach (Held h in held)
				if (h.phase == TouchPhase.Began) { }
				else if (Time.unscaledTime >= h.until - 1e-5f) h.phase = TouchPhase.Ended;
				else h.phase = TouchPhase.Stationary;
			bool isHeld = held.Any(h => h.phase != TouchPhase.Ended);
			mouseDown = held.Any(h => h.phase == TouchPhase.Began) && !wasHeld;
			mouseUp = wasHeld && !isHeld;
			wasHeld = isHeld;
			keysDown.Clear(); keysDown.UnionWith(keysNext); keysNext.Clear();
		}
		internal static void EndFrame()
		{
			foreach (Held h in held) if (h.phase == TouchPhase.Began) h.phase = Time.unscaledTime >= h.until - 1e-5f ? TouchPhase.Ended : TouchPhase.Stationary;
		}

		/// <summary>
		/// Only button 0 is ever reported as pressed, down or up here. Unity also reports the right
		/// and middle buttons (1 and 2).
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && wasHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return held.Count; } }
		public static Touch GetTouch(int index) { Held h = held[index]; return new Touch { fingerId = h.id, position = h.pos, phase = h.phase }; }
		public static Touch[] touches { get { return Enumerable.Range(0, held.Count).Select(GetTouch).ToArray(); } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, Menu = 319
	}

	public struct Resolution { public int width { get; set; } public int height { get; set; } public int refreshRate { get; set; } public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; } }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// Width and height can be set directly in this stub, whereas Unity's are read-only and
		/// change through SetResolution.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// refreshRate is always 60 here, whereas Unity reports the display's actual rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { width = 1280; height = 720; dpi = 160f; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(Text(message)); }
		/// <summary>
		/// The context object is ignored. Unity uses it to highlight that object when the log entry
		/// is selected in the Editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		/// <summary>
		/// Warnings and errors go to the same log as plain messages, with no severity. Unity marks
		/// each with its own log type.
		/// </summary>
		public static void LogWarning(object message) { Engine.Log(Text(message)); }
		public static void LogError(object message) { Engine.Log(Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.Log(e.ToString()); }
		/// <summary>
		/// The four Draw methods have empty bodies here, whereas Unity draws these lines in the
		/// Editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		static string Text(object m) { return m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture); }
	}
}
