// Engine stand-in (UnityEngine): the player loop that the host drives (Unity's message order, coroutines, Invoke,
// delayed destroys and level loads), written from this game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal IEnumerator routine; internal string methodName;
		internal bool done; internal object waitingFor; internal float resumeAt;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// This is only 0 until the operation is done and 1 after, unlike Unity, which also reports
		/// progress in between while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// The loop in this stub stores this value but never reads it, so it has no effect on load
		/// order, as Unity's priority does.
		/// </summary>
		public int priority { get; set; }
	}

	// The engine's state and the loop: Awake/OnEnable, Start, FixedUpdate (with physics), Update, coroutines, Invoke,
	// LateUpdate, OnGUI, delayed destroys and a pending level load, in that order each frame.
	public static class Engine
	{
		class Level { public string name; public Action build; }
		class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }
		class State { public bool awoken, enabledCalled, started; }

		static readonly List<Level> levels = new List<Level>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		internal static bool buildingPrefab;
		static object pendingLevel;
		static AsyncOperation pendingOperation;

		/// <summary>The host's frame step in seconds (game time, not wall clock).</summary>
		public static float frameStep = 1f / 30f;
		/// <summary>Receives every log line; the host prints it.</summary>
		public static Action<string> onLog = line => Console.WriteLine(line);
		/// <summary>Every log line so far, with its game time (the tests read it).</summary>
		public static readonly List<string> log = new List<string>();
		internal static int wwwInFlight;

		public static void RegisterLevel(string name, Action build) { levels.Add(new Level { name = name, build = build }); }
		public static IEnumerable<string> LevelNames { get { return levels.Select(l => l.name); } }
		internal static int LevelCount { get { return levels.Count; } }
		internal static int LoadedLevel = -1;
		internal static string LoadedLevelName = "";
		internal static bool IsLoadingLevel { get { return pendingLevel != null; } }

		/// <summary>Builds prefabs: objects made inside are assets, never run until instantiated.</summary>
		public static T Prefab<T>(Func<T> build)
		{
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { return build(); } finally { buildingPrefab = was; }
		}

		/// <summary>Forgets every object, level, pref and clock: a fresh start for the host or a test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) go.destroyed = true;
			objects.Clear(); states.Clear(); coroutines.Clear(); invocations.Clear(); pendingDestroys.Clear(); levels.Clear(); log.Clear();
			pendingLevel = null; pendingOperation = null; LoadedLevel = -1; LoadedLevelName = "";
			Time.Reset(); PlayerPrefs.DeleteAll(); Input.Reset(); Screen.Reset(); Application.isWebPlayer = false;
			ResetHooks?.Invoke();
		}
		/// <summary>Other parts of the stand-in clear their statics here.</summary>
		internal static event Action ResetHooks;

		public static void LoadFirstLevel(string name)
		{
			int index = string.IsNullOrEmpty(name) ? 0 : levels.FindIndex(l => l.name == name);
			if (index < 0) throw new ArgumentException("No level named " + name);
			LoadNow(index);
		}

		internal static void RequestLevel(object level, AsyncOperation op)
		{
			int index = level is int i ? i : levels.FindIndex(l => l.name == (string)level);
			if (index < 0 || index >= levels.Count)
			{
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index; pendingOperation = op;
		}

		static void LoadNow(int index)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.isPrefab && !go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			LoadedLevel = index; LoadedLevelName = levels[index].name;
			Time.LevelLoaded();
			building = true;
			var before = objects.Count;
			try { levels[index].build(); } finally { building = false; }
			foreach (GameObject go in objects.ToList()) if (!go.isPrefab && go.transform.parent == null) Activate(go);
			foreach (GameObject go in objects.ToList()) if (!go.isPrefab && go.activeInHierarchy) SendMessage(go, "OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			if (wwwInFlight > 0) System.Threading.Thread.Sleep((int)(frameStep * 1000));
			Time.Advance(frameStep);
			Input.BeginFrame();
			foreach (Behaviour b in Live<Behaviour>()) StartIfNeeded(b);
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.BeginFixed();
				foreach (Behaviour b in Live<Behaviour>()) if (Started(b)) Call(b, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixed();
			}
			foreach (Behaviour b in Live<Behaviour>()) if (Started(b)) Call(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (Behaviour b in Live<Behaviour>()) if (Started(b)) Call(b, "LateUpdate");
			foreach (Behaviour b in Live<Behaviour>()) if (Started(b) && b is Camera cam) cam.RenderEffects();
			GUI.BeginFrame();
			foreach (Behaviour b in Live<Behaviour>()) if (Started(b)) Call(b, "OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			RunDestroys();
			if (pendingLevel != null)
			{
				int index = (int)pendingLevel; pendingLevel = null;
				LoadNow(index);
				// An asynchronous level request finishes all at once at the end of the frame that
				// made it, unlike Unity, where an async load can span several frames while the
				// game keeps running.
				if (pendingOperation != null) pendingOperation.isDone = true;
			}
		}

		public static void Run(float seconds)
		{
			for (float end = Time.unscaledTime + seconds - frameStep * 0.5f; Time.unscaledTime < end;) Step();
		}

		static IEnumerable<Behaviour> Live<T>() where T : Behaviour
		{
			foreach (GameObject go in objects.ToList())
			{
				if (go.isPrefab || go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToList())
					if (c is Behaviour b && b.enabledField && !b.destroyed && states.ContainsKey(b) && go.activeInHierarchy) yield return b;
			}
		}
		static bool Started(Behaviour b) { return states.TryGetValue(b, out State s) && s.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy; }
		static void StartIfNeeded(Behaviour b)
		{
			State s = states[b];
			if (s.started) return;
			s.started = true;
			object r = Call(b, "Start");
			if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, "Start");
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isPrefab && !g.destroyed).ToList(); }
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (building || c.gameObject.isPrefab) return;
			if (c.gameObject.activeInHierarchy) Wake(c);
		}

		// Sends Awake and OnEnable to the active components of a tree that has not had them.
		internal static void Activate(GameObject root)
		{
			if (building || root.isPrefab) return;
			var comps = root.transform.SelfAndDescendants(false).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).ToList();
			foreach (Component c in comps) if (!states.ContainsKey(c)) { states[c] = new State { awoken = true }; if (!(c is Transform)) Call(c, "Awake"); }
			foreach (Component c in comps) if (c is Behaviour b && b.enabledField && !b.destroyed && !states[c].enabledCalled && b.gameObject.activeInHierarchy) { states[c].enabledCalled = true; Call(c, "OnEnable"); }
		}
		static void Wake(Component c)
		{
			if (states.ContainsKey(c)) return;
			states[c] = new State { awoken = true };
			Call(c, "Awake");
			if (c is Behaviour b && b.enabledField && !b.destroyed) { states[c].enabledCalled = true; Call(c, "OnEnable"); }
		}

		internal static List<Component> ActiveComponents(GameObject go)
		{
			return go.transform.SelfAndDescendants(true).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).ToList();
		}
		internal static void ActivationChanged(GameObject go, List<Component> before)
		{
			if (go.isPrefab || building) return;
			var now = ActiveComponents(go);
			foreach (Component c in before.Except(now))
				if (c is Behaviour b && states.TryGetValue(c, out State s) && s.enabledCalled) { s.enabledCalled = false; Call(c, "OnDisable"); }
			foreach (Coroutine co in coroutines) if (before.Contains(co.owner) && !now.Contains(co.owner)) co.done = true;
			Activate(go.transform.root.gameObject);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject.isPrefab || building || !b.gameObject.activeInHierarchy) return;
			if (!states.TryGetValue(b, out State s)) { Wake(b); return; }
			if (b.enabledField && !s.enabledCalled) { s.enabledCalled = true; Call(b, "OnEnable"); }
			else if (!b.enabledField && s.enabledCalled) { s.enabledCalled = false; Call(b, "OnDisable"); }
		}

		// Messages by name, public or private, on every MonoBehaviour of the object.
		internal static MethodInfo FindMethod(Type type, string name, int args = -1)
		{
			if (methods.TryGetValue((type, name + args), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(mi => mi.Name == name && (args < 0 ? mi.GetParameters().Length <= 1 : mi.GetParameters().Length == args))
					.OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
			methods[(type, name + args)] = m;
			return m;
		}
		internal static object Call(object target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			return Invoke(target, m, arg);
		}
		internal static object Invoke(object target, MethodInfo m, params object[] args)
		{
			var ps = m.GetParameters();
			object[] values = new object[ps.Length];
			// As in Unity, an exception in a message is logged and the loop goes on; so is a value the method can't take.
			try
			{
				for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
				return m.Invoke(target, values);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
			catch (Exception e) { Debug.LogError(m.DeclaringType.Name + "." + m.Name + " can't take " + string.Join(", ", args) + ": " + e.Message); return null; }
		}
		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
			return value;
		}
		internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			if (go && go.activeInHierarchy)
				foreach (Component c in go.components.ToList())
				{
					if (!(c is MonoBehaviour mb) || c.destroyed) continue;
					MethodInfo m = FindMethod(c.GetType(), name);
					if (m == null) continue;
					any = true;
					object r = Invoke(c, m, value);
					if (r is IEnumerator e) StartCoroutine(mb, e, name);
				}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		// Coroutines: run to the first yield at once, then after Update each frame.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = name };
			if (routine == null) { co.done = true; return co; }
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			co.waitingFor = y;
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
		}
		static bool Ready(Coroutine co)
		{
			switch (co.waitingFor)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
				case Coroutine inner: return inner.done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				// Null, WaitForEndOfFrame, WaitForFixedUpdate and any other yielded value resume
				// on the next coroutine pass after Update. In Unity, by contrast,
				// WaitForEndOfFrame resumes after the frame is rendered and WaitForFixedUpdate
				// after the physics step.
				default: return true;
			}
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && Ready(co)) Advance(co);
			coroutines.RemoveAll(c => c.done);
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (name == null || co.methodName == name) && (routine == null || co.routine == routine)) co.done = true;
		}

		internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method) { invocations.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour target, string method) { return invocations.Any(i => i.target == (object)target && (method == null || i.method == method)); }
		static void RunInvokes()
		{
			foreach (Invocation inv in invocations.ToList())
			{
				if (!inv.target) { invocations.Remove(inv); continue; }
				// As in Unity, deactivating the object does not stop its pending invokes.
				if (Time.time + 1e-5f < inv.at) continue;
				if (inv.repeat > 0f) inv.at += inv.repeat; else invocations.Remove(inv);
				object r = Call(inv.target, inv.method);
				if (r is IEnumerator e) StartCoroutine(inv.target, e, inv.method);
			}
		}

		// Destroy: at the end of the frame (or after t seconds of game time).
		internal static void ScheduleDestroy(Object obj, float t) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		static void RunDestroys()
		{
			foreach (var pair in pendingDestroys.ToList())
				if (pair.Value <= Time.time + 1e-5f) { pendingDestroys.Remove(pair); if (pair.Key) DestroyNow(pair.Key); }
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.SelfAndDescendants(true).Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.SetParentLocal(null);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (states.TryGetValue(c, out State s))
			{
				if (s.enabledCalled) Call(c, "OnDisable");
				if (s.awoken && !(c is Transform)) Call(c, "OnDestroy");
				states.Remove(c);
			}
			c.destroyed = true;
			foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
			invocations.RemoveAll(i => i.target == (object)c);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			string at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
			Log(e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void Log(string line)
		{
			string text = "[" + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + line;
			log.Add(text);
			onLog?.Invoke(text);
		}
	}
}
