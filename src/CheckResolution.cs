using UnityEngine;

public class CheckResolution : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// Logs the desktop resolution, then the window width and height, at startup.
		print(Screen.currentResolution);
		print(Screen.width);
		print(Screen.height);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
