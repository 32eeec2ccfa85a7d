/*
 * Image effect that passes its angle, center and radius, together with its material, to
 * ImageEffects.RenderDistortion for every rendered frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Displacement/Twirl")]
public class TwirlEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.3f,0.3f);
	public float angle = 50;
	public Vector2 center = new Vector2 (0.5f, 0.5f);
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
	}
}
