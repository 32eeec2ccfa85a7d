// Engine stand-in (UnityEngine): AndroidJavaObject / AndroidJavaClass as a device that logs every call, written from this game's calls.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	// Each call logs e.g. "AndroidJavaObject(android.content.Intent).Call(putExtra, a, b)"; getters of an object
	// return a new AndroidJavaObject named after the member ("com.unity3d.player.UnityPlayer.currentActivity"), Intent's
	// ACTION_ and EXTRA_ strings their Android values ("android.intent.action.SEND"), others default(T).
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		internal AndroidJavaObject(string className, bool quiet) { this.className = className; }
		/// <summary>
		/// This only writes a log line, while Unity's constructor creates the Java instance through
		/// JNI.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) : this(className, true) { Debug.Log("new " + GetType().Name + "(" + className + Args(args) + ")"); }

		public void Call(string methodName, params object[] args) { Log("Call", methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log("Call", methodName, args); return Result<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Log("CallStatic", methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log("CallStatic", methodName, args); return Result<T>(methodName); }
		public T Get<T>(string fieldName) { Log("Get", fieldName); return Result<T>(fieldName); }
		public void Set<T>(string fieldName, T val) { Log("Set", fieldName, val); }
		public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName); return Result<T>(fieldName); }
		public void SetStatic<T>(string fieldName, T val) { Log("SetStatic", fieldName, val); }
		/// <summary>
		/// This does nothing, while Unity's Dispose releases the reference to the wrapped Java
		/// object.
		/// </summary>
		public void Dispose() { }
		public override string ToString() { return GetType().Name + "(" + className + ")"; }

		void Log(string kind, string member, params object[] args) { Debug.Log(this + "." + kind + "(" + member + Args(args) + ")"); }
		T Result<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(className + "." + member, true);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member, true);
			if (typeof(T) == typeof(string) && className == "android.content.Intent") return (T)(object)("android.intent." + member.Replace("ACTION_", "action.").Replace("EXTRA_", "extra."));
			return default(T);
		}
		static string Args(object[] args)
		{
			return args == null ? ", null" : string.Concat(args.Select(a => ", " + (a == null ? "null" : a is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : a.ToString())));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		internal AndroidJavaClass(string className, bool quiet) : base(className, true) { }
		public AndroidJavaClass(string className) : base(className, true) { Debug.Log("new " + this); }
	}
}
