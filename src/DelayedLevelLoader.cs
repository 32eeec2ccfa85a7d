/*
 * Loads scenes through an intermediate "Level loader" scene, which starts the asynchronous load of
 * the target and draws a spinning icon meanwhile. The static toBeLoaded carries the requested
 * scene name across that scene change.
 */
using UnityEngine;

public class DelayedLevelLoader : MonoBehaviour
{
	public Texture loadIcon;
	
	private float rotVal;
	
	private static string toBeLoaded = string.Empty;
	
	Rect loadingRect = new Rect(Screen.width - Screen.height * 0.125f, Screen.height*0.875f, Screen.height*0.1f, Screen.height*0.1f);
	
	public static void LoadLevel(string levelName)
	{
		toBeLoaded = levelName;
		// The name is stored before the switch so that Start in the loader scene can find it.
		Application.LoadLevel("Level loader");
	}
	
	void Start()
	{
		if(!string.IsNullOrEmpty(toBeLoaded))
		{
			Application.LoadLevelAsync(toBeLoaded);
			// Cleared so that entering the loader scene without a request falls back to loading
			// the next scene by index.
			toBeLoaded = string.Empty;
		}
		else
		{
			// after the last level, wrap around to the first one
			Application.LoadLevelAsync((Application.loadedLevel==Application.levelCount-1)? 0 : Application.loadedLevel+1);
		}
	}
	
	void Update()
	{
		rotVal += Time.deltaTime * 90;
	}
	
	void OnGUI()
	{
		if(!loadIcon) return;
		// The angle comes from unscaled time at 180 degrees per second, so the icon keeps spinning
		// even when time scale is zero.
		GUIUtility.RotateAroundPivot(Time.unscaledTime * 180f, loadingRect.center);
		GUI.DrawTexture(loadingRect,loadIcon);
	}
}
