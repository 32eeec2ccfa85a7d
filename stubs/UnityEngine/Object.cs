// Engine stand-in (UnityEngine): Object with Unity's fake null, Instantiate, Destroy and the Find calls, written from this game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the object's tree, so passing a child keeps its whole hierarchy
			// across loads; Unity's DontDestroyOnLoad works only on root GameObjects or components
			// on root GameObjects, and logs a warning for a child.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>
	/// This stub has only these flags, with DontSave as 4 and HideAndDontSave as 13. Unity also has
	/// DontSaveInBuild (16) and DontUnloadUnusedAsset (32), and gives DontSave the value 52 and
	/// HideAndDontSave 61, so stored or compared flag values differ.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	// Deep copy of a GameObject tree: references into the copied tree point at the copy, [Serializable] values are copied.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)CopyPlain(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component oc) CopyFields(oc, (Component)pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			Engine.Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, true);
			map[source] = go;
			go.tag = source.tag; go.layer = source.layer; go.activeSelfField = source.activeSelfField;
			Transform t = go.transform, st = source.transform;
			map[st] = t;
			t.SetParentLocal(parent);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectField = go;
				if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != null && type != typeof(Object) && type != typeof(Component) && type != typeof(Behaviour)
				&& type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		/// <summary>
		/// Every instance field below the engine base types is copied, including private and
		/// unserialized ones. Values that Remap does not copy, such as a Dictionary or an object of
		/// a type without [Serializable], stay shared with the original. Unity's Instantiate copies
		/// only serialized fields, so there the clone's other fields keep the values its
		/// constructor gives them.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				if (!f.IsInitOnly || !(f.GetValue(to) is object)) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Object) return value;
			Type type = value.GetType();
			if (type.IsArray)
			{
				var array = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)value;
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace != "System")
			{
				object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				if (!type.IsValueType) map[value] = copy;
				else copy = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value);
				foreach (FieldInfo f in Fields(type)) f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		// Copies an asset (GUISkin, Material, Texture2D): plain values deep, engine objects inside shared.
		internal static object CopyPlain(object original, Dictionary<object, object> map)
		{
			if (original == null || original is string || original is Object && map.Count > 0 || original.GetType().IsPrimitive || original.GetType().IsEnum) return original;
			if (map.TryGetValue(original, out object done)) return done;
			Type type = original.GetType();
			if (original is Array array)
			{
				var copyArray = (Array)array.Clone();
				map[original] = copyArray;
				for (int i = 0; i < array.Length; i++) copyArray.SetValue(CopyPlain(array.GetValue(i), map), i);
				return copyArray;
			}
			if (type.IsValueType) return original;
			object copy = Activator.CreateInstance(type, true);
			map[original] = copy;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.DeclaringType != typeof(Object)) f.SetValue(copy, CopyPlain(f.GetValue(original), map));
			return copy;
		}
	}
}
