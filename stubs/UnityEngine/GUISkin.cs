// Engine stand-in (UnityEngine): GUISkin, GUIStyle, GUIStyleState, RectOffset and the text enums, written from this game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		internal RectOffset Copy() { return (RectOffset)MemberwiseClone(); }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
		internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
	}

	// Plain fields only, so Instantiate's field copy of a skin copies its styles.
	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
		public RectOffset border = new RectOffset(), padding = new RectOffset(), margin = new RectOffset();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy();
			onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy();
			border = other.border.Copy(); padding = other.padding.Copy(); margin = other.margin.Copy();
		}
	}

	// Enumerates its builtin styles, then its custom ones.
	public class GUISkin : Object, IEnumerable<GUIStyle>
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" }, textField = new GUIStyle { name = "textfield" };
		public GUIStyle window = new GUIStyle { name = "window" }, scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public IEnumerator<GUIStyle> GetEnumerator()
		{
			// Only these seven builtin styles exist here, so FindStyle and GetStyle miss builtin
			// names that a Unity skin holds, such as textarea and the slider and scrollbar styles.
			yield return box; yield return label; yield return button; yield return toggle; yield return textField; yield return window; yield return scrollView;
			foreach (GUIStyle style in customStyles) yield return style;
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle style in this) if (string.Equals(style.name, styleName, StringComparison.OrdinalIgnoreCase)) return style;
			return null;
		}
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style = FindStyle(styleName);
			if (style == null) { Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'"); style = new GUIStyle(); }
			return style;
		}
	}
}
