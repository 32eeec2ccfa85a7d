// Engine stand-in (UnityEngine.UI): Text, Image, Slider and Button, state only, written from this game's calls.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; } = 14;
		public Font font { get; set; }
	}

	public class Image : MonoBehaviour
	{
		float fill = 1f;
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Slider : MonoBehaviour
	{
		float current;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		/// <summary>
		/// Setting value raises no event here, unlike Unity's Slider, which invokes onValueChanged.
		/// </summary>
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
		public float normalizedValue
		{
			get { return maxValue == minValue ? 0f : (current - minValue) / (maxValue - minValue); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}

	public class Button : MonoBehaviour
	{
	}
}
