/*
 * Image effect that hands its material, angle, center and radius to ImageEffects.RenderDistortion
 * each frame; its default radius is 0.4.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Displacement/Vortex")]
public class VortexEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.4f,0.4f);
	public float angle = 50;
	public Vector2 center = new Vector2 (0.5f, 0.5f);
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
	}
}
