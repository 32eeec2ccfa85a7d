/*
 * Keeps the object facing the main camera and, unless the sheet is a single tile or the frame rate
 * is zero, pages the material's texture offset through its tiles over time.
 */
using UnityEngine;

[System.Serializable]
public class SpriteSheet : MonoBehaviour {

	public int uvAnimationTileX = 24;
	public int uvAnimationTileY = 1;
	public float framesPerSecond = 10.0f;

	private Vector2 tileSize;
	private int totalFrames;
	
	private bool isAnimated = true;
	
	private Camera m_Camera;



	public void Start() {
		if ((uvAnimationTileX == 1 && uvAnimationTileY == 1) || framesPerSecond == 0) isAnimated = false;
		else {
			totalFrames = uvAnimationTileX * uvAnimationTileY;
			tileSize = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
			renderer.material.SetTextureScale ("_MainTex", tileSize);
		}
		m_Camera = Camera.main;
	}
	
	public void Update () {
		transform.LookAt (transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
		if (!isAnimated) return;

		int index = (int)(Time.time * framesPerSecond);
		
		// With 24 by 1 tiles at 10 frames per second, 3.5 seconds gives frame 35, which wraps to
		// 11.
		index = index % totalFrames;

		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		var u = index % uvAnimationTileX;
		var v = index / uvAnimationTileX;
		
		// Rows count down from the texture's top, since UV v grows upward.
		Vector2 offset = new Vector2(u*size.x, 1.0f - size.y - (v*size.y));
		renderer.material.SetTextureOffset ("_MainTex", offset);
	}
}
