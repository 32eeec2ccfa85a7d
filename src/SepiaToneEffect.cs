using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Color Adjustments/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase {	
	/// <summary>
	/// Runs after this camera renders and draws the frame through the effect material's shader.
	/// </summary>
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{		
		Graphics.Blit (source, destination, material);
	}

	// Nitrous turns the colour effect on while boosting and off after.
	void TurnCCOnOff (bool on)
	{
		enabled = on;
	}
}
