/*
 * Scrolls the material's main texture horizontally at offsetSpeed units per second, starting from
 * the offset the material has at Start.
 */
using UnityEngine;

public class ScrollTextureOffset : MonoBehaviour {
	public Material scrollingMaterial;
	private Vector2 thisTextureOffset;
	public float offsetSpeed = -1.0f;
	
	void Start () {
		thisTextureOffset = scrollingMaterial.GetTextureOffset ("_MainTex");
	}
	void Update () {
		ScrollOffset ();
	}
	

	void ScrollOffset ()
	{
		// Scaling by deltaTime makes the speed per second: at -1 and 60 fps, each frame moves the
		// offset by about -0.0167.
		thisTextureOffset += new Vector2(offsetSpeed * Time.deltaTime,0);
		scrollingMaterial.mainTextureOffset = thisTextureOffset;
		
	}
}
