// Engine stand-in (UnityEngine): GUI, GUILayout, GUILayoutUtility and GUIUtility (nothing drawn; each OnGUI pass records its texts, host clicks by text or point), written from this game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		struct Frame { public Vector2 origin; public Rect rect; }
		static readonly List<Frame> frames = new List<Frame>();
		static List<string> drawing = new List<string>(), drawn = new List<string>();
		static string pendingText, clickText;
		static Vector2? pendingPoint, clickPoint;
		static GUISkin currentSkin;

		static GUI()
		{
			Engine.ResetHooks += () => { pendingText = clickText = null; pendingPoint = clickPoint = null; drawing = new List<string>(); drawn = new List<string>(); frames.Clear(); currentSkin = null; };
		}

		public static GUISkin skin { get { return currentSkin ?? (currentSkin = new GUISkin()); } set { currentSkin = value; } }

		// The host's side: a click on the element showing this text, or at a point in mouse coordinates (origin bottom left),
		// good for the next OnGUI pass; the texts drawn by the last completed pass.
		public static void HostClickText(string text) { pendingText = text; }
		public static void HostClickPoint(float x, float y) { pendingPoint = new Vector2(x, Screen.height - y); }
		public static IReadOnlyList<string> DrawnText { get { return drawn; } }

		internal static void BeginFrame()
		{
			clickText = pendingText; clickPoint = pendingPoint; pendingText = null; pendingPoint = null;
			drawing = new List<string>(); frames.Clear();
		}
		internal static void EndFrame() { clickText = null; clickPoint = null; drawn = drawing; frames.Clear(); }

		// What an element shows: its text, or the name of its image; recorded when not blank.
		internal static string Record(string text, Texture image)
		{
			string shown = !string.IsNullOrEmpty(text) ? text : image ? image.name : null;
			if (!string.IsNullOrWhiteSpace(shown)) drawing.Add(shown);
			return shown;
		}
		// A click hits the first element drawn this pass that shows its text, or whose rect (in the current group) holds its point.
		internal static bool Hit(string shown, Rect? rect)
		{
			if (clickText != null && shown == clickText) { clickText = null; return true; }
			if (clickPoint.HasValue && rect.HasValue)
			{
				Rect r = rect.Value; Vector2 o = Origin;
				if (new Rect(r.x + o.x, r.y + o.y, r.width, r.height).Contains(clickPoint.Value)) { clickPoint = null; return true; }
			}
			return false;
		}
		static Vector2 Origin { get { return frames.Count > 0 ? frames[frames.Count - 1].origin : Vector2.zero; } }
		internal static Rect AreaRect { get { return frames.Count > 0 ? frames[frames.Count - 1].rect : new Rect(0f, 0f, Screen.width, Screen.height); } }
		internal static void Push(Rect rect) { Vector2 o = Origin; frames.Add(new Frame { origin = new Vector2(o.x + rect.x, o.y + rect.y), rect = rect }); }
		internal static void PushScroll(Vector2 scroll) { Vector2 o = Origin; frames.Add(new Frame { origin = new Vector2(o.x - scroll.x, o.y - scroll.y), rect = AreaRect }); }
		internal static void Pop() { if (frames.Count > 0) frames.RemoveAt(frames.Count - 1); }

		public static void Label(Rect position, string text) { Record(text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(text, null); }
		public static void Label(Rect position, Texture image) { Record(null, image); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Record(null, image); }
		public static void Box(Rect position, string text) { Record(text, null); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Record(null, image); }
		public static bool Button(Rect position, string text) { return Hit(Record(text, null), position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Hit(Record(text, null), position); }
		public static bool Button(Rect position, Texture image) { return Hit(Record(null, image), position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Hit(Record(null, image), position); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Hit(Record(text, null), position) ? !value : value; }
		public static void DrawTexture(Rect position, Texture image) { Record(null, image); }
		public static void BeginGroup(Rect position) { Push(position); }
		public static void EndGroup() { Pop(); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	// No real layout: layout elements are recorded in call order and can be clicked by their text only.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text, null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text, null); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Hit(GUI.Record(text, null), null); }
		public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record(text, null); return text; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int result = selected;
			for (int i = 0; i < texts.Length; i++) if (GUI.Hit(GUI.Record(texts[i], null), null)) result = i;
			return result;
		}

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.Push(screenRect); }
		public static void EndArea() { GUI.Pop(); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { GUI.PushScroll(scrollPosition); return scrollPosition; }
		public static void EndScrollView() { GUI.Pop(); }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Record(text, null);
			GUI.Push(screenRect);
			func(id);
			GUI.Pop();
			return screenRect;
		}
	}

	public static class GUILayoutUtility
	{
		// Without layout, the last element is taken to fill the area (window, area or group) it is in.
		public static Rect GetLastRect() { return GUI.AreaRect; }
	}
}
