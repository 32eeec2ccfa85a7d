// Engine stand-in (UnityEngine): GUIText, GUITexture, TextMesh, Font and Sprite, state only, written from this game's calls.
namespace UnityEngine
{
	public class Font : Object
	{
		public Font() { name = ""; }
		public Font(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture ? texture.name : "" };
		}
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public Font font { get; set; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }

		// In pixels, origin bottom left: centred on the position in screen fractions, sized by the scale in screen
		// fractions, then moved and grown by pixelInset.
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			Rect inset = pixelInset;
			return new Rect(p.x * w - s.x * w * 0.5f + inset.x, p.y * h - s.y * h * 0.5f + inset.y, s.x * w + inset.width, s.y * h + inset.height);
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Font font { get; set; }
	}
}
