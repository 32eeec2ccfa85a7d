// The host's part: registers the levels that Levels.cs builds, starts the named one and runs the player loop,
// reading one action a line from standard input and printing every log line with the game time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.Start(args.Length > 0 ? args[0] : null);
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!Host.Act(line, Console.WriteLine)) break;
			return 0;
		}
	}

	public static class Host
	{
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Registers the levels in build order and loads the named one (default: the first).</summary>
		public static void Start(string level)
		{
			Engine.Reset();
			Application.isWebPlayer = Environment.GetEnvironmentVariable("WEB_PLAYER") == "1";
			Levels.Register();
			Engine.LoadFirstLevel(level);
		}

		/// <summary>Runs one action line; false on quit.</summary>
		public static bool Act(string line, Action<string> print)
		{
			// Words split at spaces; a name with spaces goes in double quotes.
			string[] w = System.Text.RegularExpressions.Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			if (w.Length == 0 || w[0].StartsWith("#")) return true;
			string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
			switch (w[0])
			{
				case "wait": Engine.Run(F(w[1])); break;
				case "click": GUI.HostClickText(rest); Engine.Run(Engine.frameStep * 2); break;
				case "tap": Input.HostTouch(F(w[1]), F(w[2]), 0f); GUI.HostClickPoint(F(w[1]), F(w[2])); Engine.Run(Engine.frameStep * 2); break;
				case "touch": Input.HostTouch(F(w[1]), F(w[2]), F(w[3])); break;
				case "tilt": Input.acceleration = new Vector3(F(w[1]), 0f, -1f); break;
				case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Run(Engine.frameStep * 2); break;
				case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); Engine.Step(); break;
				case "pref":
					string value = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
					if (int.TryParse(value, out int i)) PlayerPrefs.SetInt(w[1], i);
					else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) PlayerPrefs.SetFloat(w[1], f);
					else PlayerPrefs.SetString(w[1], value);
					break;
				case "set": Set(w[1], w[2], string.Join(" ", w.Skip(3))); break;
				case "screen": foreach (string s in Screen()) print("  " + s); break;
				case "show": foreach (string s in Show(w[1], w.Length > 2 ? w[2] : null)) print("  " + s); break;
				case "prefs": foreach (var p in PlayerPrefs.All) print("  " + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture)); break;
				case "host":
					// Another machine's game on the master server: host NAME PLAYERS/LIMIT COMMENT
					string[] counts = w[2].Split('/');
					MasterServer.HostRegister(new HostData { gameType = PlayerPrefs.GetString("serverType", "MobileGlobal"), gameName = w[1], connectedPlayers = int.Parse(counts[0]), playerLimit = int.Parse(counts[1]), comment = string.Join(" ", w.Skip(3)), ip = new[] { "127.0.0." + (MasterServer.HostList.Count + 2) }, port = 23466 });
					break;
				case "hosts": foreach (HostData h in MasterServer.HostList) print("  " + h.gameType + " | " + h.gameName + " | " + h.connectedPlayers + "/" + h.playerLimit + " | " + h.comment); break;
				case "join": Network.HostAddPlayer(); Engine.Run(Engine.frameStep * 2); break;
				case "rpc":
					// An RPC from the other peer with no argument or several: rpc OBJECT METHOD [ARG|ARG|...]
					GameObject.Find(w[1]).networkView.RPC(w[2], RPCMode.All, w.Length < 4 ? new object[0] : string.Join(" ", w.Skip(3)).Split('|').Select(a => int.TryParse(a, out int n) ? n : (object)a).ToArray());
					Engine.Step();
					break;
				case "rival": Levels.Rival(w[1], F(w[2]), F(w[3])); break;
				case "quit": return false;
				default: print("unknown action: " + line); break;
			}
			return true;
		}

		/// <summary>SendMessage to the named object, as a UI button's OnClick or an animation event would.</summary>
		public static void Call(string objectName, string method, string arg)
		{
			GameObject go = Named(objectName);
			if (go == null) { Debug.Log("call: no object named " + objectName); return; }
			// A receiver taking a string[] or an ArrayList gets the comma-separated list (ints and floats parsed in an ArrayList),
			// one taking an enum the value of that name.
			Type type = Takes(go, method);
			object value = arg == null ? null : type == typeof(string[]) ? arg.Split(',')
				: type == typeof(System.Collections.ArrayList) ? new System.Collections.ArrayList(arg.Split(',').Select(Value).ToList())
				: type != null && type.IsEnum && Enum.TryParse(type, arg, out object named) ? named : Value(arg);
			go.SendMessage(method, value);
		}
		static object Value(string s) { return int.TryParse(s, out int i) ? i : float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : (object)s; }
		static Type Takes(GameObject go, string method) { return go.GetComponents<MonoBehaviour>().SelectMany(c => c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)).Where(m => m.Name == method && m.GetParameters().Length == 1).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault(); }

		/// <summary>Sets a public field of a component on the named object, as the inspector would.</summary>
		public static void Set(string objectName, string field, string value)
		{
			var c = Named(objectName)?.GetComponents<Component>().FirstOrDefault(x => x.GetType().GetField(field) != null);
			if (c == null) { Debug.Log("set: no field " + field + " on " + objectName); return; }
			var f = c.GetType().GetField(field);
			try { f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture)); }
			catch (Exception e) { Debug.LogError("set: " + field + " can't take " + value + ": " + e.Message); }
		}

		// An object's name; a * in it stands for any characters (the first object that matches).
		static GameObject Named(string name)
		{
			string[] parts = name.Split('*');
			return GameObject.Find(name) ?? Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.FirstOrDefault(g => g.name == name || parts.Length == 2 && g.name.StartsWith(parts[0]) && g.name.EndsWith(parts[1]));
		}

		/// <summary>show TYPE: that component of every object; show OBJECT: where it is, how it moves and its
		/// components; show OBJECT TYPE: the public values of one of its components.</summary>
		public static string[] Show(string name, string component)
		{
			GameObject go = Named(name);
			if (go == null)
				return Object.FindObjectsOfType<Transform>().SelectMany(t => t.GetComponents<Component>()).Where(c => c.GetType().Name == name)
					.Select(c => c.name + " " + name + ": " + string.Join(", ", Values(c))).DefaultIfEmpty("no object named " + name).ToArray();
			if (component == null)
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				return new[] { go.name + ": at " + go.transform.position + ", facing " + go.transform.forward + (body ? ", velocity " + body.velocity + (body.isKinematic ? " (kinematic)" : "") : ""),
					"components: " + string.Join(", ", go.GetComponents<Component>().Select(k => k.GetType().Name + (k is Behaviour b && !b.enabled ? " (off)" : ""))) };
			}
			Component c = go.GetComponents<Component>().FirstOrDefault(k => k.GetType().Name == component);
			return c == null ? new[] { go.name + " has no " + component } : Values(c).ToArray();
		}
		static System.Collections.Generic.IEnumerable<string> Values(Component c)
		{
			var members = c.GetType().GetMembers(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
				.Where(k => k.DeclaringType.IsSubclassOf(typeof(Component)) && k.DeclaringType != typeof(MonoBehaviour) || k.Name == "enabled");
			return members.OfType<System.Reflection.FieldInfo>().Select(f => f.Name + " = " + Text(f.GetValue(c)))
				.Concat(members.OfType<System.Reflection.PropertyInfo>().Where(p => p.GetIndexParameters().Length == 0 && !p.Name.StartsWith("material"))
					.Select(p => { try { return p.Name + " = " + Text(p.GetValue(c)); } catch (Exception) { return p.Name + " = ?"; } }));
		}
		static string Text(object v)
		{
			if (v is Material m) return m.name + " showing " + Text(m.mainTexture);
			if (v is Object o) return o ? o.name : "null";
			if (v is System.Collections.IEnumerable e && !(v is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]";
			return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		/// <summary>What OnGUI drew in the last frame, then the active GUIText, TextMesh and UI texts.</summary>
		public static string[] Screen()
		{
			return GUI.DrawnText
				.Concat(Object.FindObjectsOfType<GUIText>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text))
				.Concat(Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text))
				.Concat(Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text))
				.ToArray();
		}
	}
}
