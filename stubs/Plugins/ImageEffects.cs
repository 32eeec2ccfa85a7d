// Stand-in for Unity's Standard Assets image effects (ImageEffectBase, ImageEffects, MotionBlur), written from this game's calls; nothing is drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected virtual void Start() { if (!shader) enabled = false; }

	protected Material material { get { if (m_Material == null) m_Material = new Material(shader); return m_Material; } }

	protected virtual void OnDisable() { if (m_Material) Destroy(m_Material); }
}

public static class ImageEffects
{
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		material.SetFloat("_CenterX", center.x);
		material.SetFloat("_CenterY", center.y);
		material.SetFloat("_RadiusX", radius.x);
		material.SetFloat("_RadiusY", radius.y);
		Graphics.Blit(source, destination, material);
	}
}

/// <summary>
/// Draws nothing, unlike the Standard Assets MotionBlur, which blends earlier frames into each one.
/// </summary>
public class MotionBlur : MonoBehaviour
{
	public float blurAmount;
}
