/*
 * Builds a resolution-scaled copy of a GUISkin after a delay and publishes it through the static
 * skin, setting isInitialized so that other OnGUI code, such as DBhandler's leaderboard, can start
 * drawing. The font size comes from the screen area (or a ResolutionChanger's initial resolution),
 * and the button textures, borders, padding and margins are derived from that size.
 */
using UnityEngine;
using System.Collections;

public class GUIsetup : MonoBehaviour
{
	public GUISkin guiSkin;
	private static int recalcCalls = 0;
	
	public bool disconnectOnStart = true;
	
	public static GUISkin skin{get; private set;}
	public static bool isInitialized{get;set;}
	
	// fonty thing
	public float fontSizeMultiplier = 3.0f;
	
	string labelText = string.Empty;
	
	void Awake()
	{
		if(disconnectOnStart)
			Network.Disconnect();
		// isInitialized is static, so only the first GUIsetup with a skin starts the
		// recalculation.
		if(!isInitialized && guiSkin != null)
		{
			StartCoroutine(RecalculateGUI(2f));
		}
	}
	
	public IEnumerator RecalculateGUI(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		recalcCalls++;
		labelText = "Recalculated " + recalcCalls + " times, last at " + Screen.width + " x " + Screen.height;
		// A copy is edited, so the original skin asset keeps its sizes.
		skin = (GUISkin)Instantiate(guiSkin);
		
		// The square root of the area times 0.01 times the multiplier: 1920x1080 gives
		// sqrt(2073600)=1440, then 1440*0.01*3=43.2, truncated to 43. If a ResolutionChanger
		// exists, its initial resolution and startup factor are used instead.
		float baseFontSize = ((FindObjectOfType<ResolutionChanger>())?
							 	Mathf.Sqrt(FindObjectOfType<ResolutionChanger>().initRes.x * FindObjectOfType<ResolutionChanger>().initRes.y) * FindObjectOfType<ResolutionChanger>().startupFactor :
							 	Mathf.Sqrt((float)(Screen.width * Screen.height))   ) * 0.01f * fontSizeMultiplier;
		int intFontSize = (int)(baseFontSize);
		foreach(GUIStyle style in skin)
		{
			style.fontSize = intFontSize;
		}
		
		Texture2D buttonTex = Instantiate(skin.button.normal.background) as Texture2D;
		// The width is 2.5 times the font size and the height keeps the texture's aspect ratio;
		// font 43 gives a width of 107.
		Vector2 newTexSize = new Vector2(intFontSize * 2.5f, intFontSize * 2.5f * buttonTex.height / buttonTex.width);
		TextureScale.Bilinear(buttonTex,(int)newTexSize.x,(int)newTexSize.y);
		skin.button.onActive.background = skin.button.normal.background = skin.button.hover.background = buttonTex;
		
		buttonTex = Instantiate(skin.button.active.background) as Texture2D;
		TextureScale.Bilinear(buttonTex,(int)newTexSize.x,(int)newTexSize.y);
		skin.button.onHover.background = skin.button.onNormal.background = skin.button.active.background = buttonTex;
		
		// Only horizontal borders are set, at 60% of the scaled texture width.
		skin.button.border = new RectOffset((int)(buttonTex.width * 0.6f),(int)(buttonTex.width * 0.6f), 0, 0);
		skin.button.padding = new RectOffset((int)(baseFontSize/2),(int)(baseFontSize/2),(int)(baseFontSize/3),(int)(baseFontSize/3));
		skin.button.margin = new RectOffset((int)(baseFontSize/3),(int)(baseFontSize/3),(int)(baseFontSize/3),(int)(baseFontSize/3));
		
		// The skin must contain a style named "Big button"; it gets 1.5 times the base size.
		skin.GetStyle("Big button").fontSize = (int)(baseFontSize*1.5f);
		
		isInitialized = true;
	}
}
