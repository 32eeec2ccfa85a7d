using UnityEngine;

public class TextureScroller : MonoBehaviour
{
	public Material scrolledMaterial;
	public Vector2 scrollRate = Vector2.zero;
	
	private Vector2 texOffset;
	
	// Use this for initialization
	void Start ()
	{
		// Start from the material's current offset so scrolling continues from it.
		texOffset = scrolledMaterial.GetTextureOffset("_MainTex");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Units per second; the offset grows without bound, and texture wrapping keeps the look
		// seamless.
		texOffset += scrollRate * Time.deltaTime;
		scrolledMaterial.SetTextureOffset("_MainTex", texOffset);
	}
}
