using UnityEngine;

public class ResolutionChanger : MonoBehaviour
{
	private static Vector2 initialResolution = Vector2.zero;
	
	public Vector2 initRes { get { return initialResolution; } private set {} }
	
	enum StartupOption {Do_nothing, Set_scale, Set_DPI};
	
	[SerializeField]private StartupOption onStartup;
	private static float dpi;
	public float startupFactor = 1;	// Set_scale: 1 is no change, 0.5f reduces resolution by 50%; Set_DPI: the DPI to set
	
	void Start() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// initialResolution is static, so only the first instance to start records the native size
		// and applies the startup option; later instances only keep the screen awake.
		if (initialResolution != Vector2.zero) return;
		initialResolution = new Vector2(Screen.width, Screen.height);
		
		
		// Get Density
		DisplayMetricsAndroid displayMetrics = new DisplayMetricsAndroid();
		dpi = DisplayMetricsAndroid.DensityDPI;
		
		switch (onStartup) {
			case StartupOption.Set_DPI: 	SetDPI(startupFactor); break;
			case StartupOption.Set_scale:	ChangeRes(startupFactor); break;
			default:						break;
		}
	}
	
	// Changes the resolution by a factor of the initial resolution.
	// Since this operates on the original resolution, calling it multiple times
	// with the same factor has no effect after the first call
    public void ChangeRes(float factor) {
		factor = Mathf.Clamp01(factor);
		
        // Casting truncates, so 1334 x 750 at factor 0.5 gives 667 x 375.
        int x = (int)(initialResolution.x * factor), 
			y = (int)(initialResolution.y * factor);
		
		if (Screen.width == x && Screen.height == y) return;
		
		print("Changing resolution to " + x + "x" + y);
		Screen.SetResolution(x, y, true);
    }




// sets the window size so that the display DPI is the given amount, if the display is at least that DPI to begin with
    public void SetDPI(float newDPI) {
        ChangeRes(newDPI / dpi);
    }
	
// like ChangeRes but takes a resolution as the maximum instead of a factor
	public static void ChangeMaximumRes(int x, int y) {
		if (Screen.width <= x && Screen.height <= y) return;
		
		Vector2 res = new Vector2(Mathf.Min(Screen.width, x), Mathf.Min(Screen.height, y));
		float originalAspect = (float)Screen.width / Screen.height;
		
		// Scales the other axis to keep the original aspect, so 1920x1080 with a 1280x1280 limit
		// becomes 1280x720.
		if (originalAspect < (float)x / y) {
			res.x = res.y * originalAspect;
		} else {
			res.y = res.x / originalAspect;
		}
		
		Screen.SetResolution((int)res.x, (int)res.y, true);
	}
}
