/*
 * Speed thresholds with their plain and nitrous road textures, which CamFollow applies to
 * roadRenderer.
 */
using UnityEngine;

[System.Serializable]
public class TextureBlur
{
    public string texPropName;
    public float[] speeds;
    public float[] nosSpeeds;
    public Texture[] textures;
    public Texture[] nosTextures;
    public Renderer roadRenderer;
}
