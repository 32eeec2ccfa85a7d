/*
 * Adjusts the main camera's field of view for the screen aspect. While the mouse is held, it
 * raycasts from every listed camera onto layer 5 and passes hits to UIobject. Other code can clear
 * enableUI to block touches, and LateUpdate turns it back on every frame.
 */
using UnityEngine;
using System;

public class UImaster : MonoBehaviour {
    public static bool enableUI = true;
    public Camera[] cameras;
    private float baseFOV = 60.0f;
    private float lastScreenSizeSum;

	// Use this for initialization
	void Start () {
		baseFOV = Camera.main.fieldOfView;
		ChangeFOV();
		Time.timeScale = 1.0f;

        // The main camera is added to the list if it is missing.
        if (Array.Exists(cameras, c => c.Equals(Camera.main)) == false)
        {
            Array.Resize(ref cameras, cameras.Length + 1);
            cameras[cameras.Length - 1] = Camera.main;
        }
	}

	private void ChangeFOV() {
		// At 16:9 the modifier is 1. At 1024x768 it is 1 + 0.8 × 0.333 ≈ 1.27, so a 60° base
		// becomes about 76°.
		float fovModifier = 1.77777777f * Screen.height / Screen.width;
		fovModifier = 1.0f + 0.8f * (fovModifier - 1.0f);
		Camera.main.fieldOfView = baseFOV * fovModifier;
		// The sum of width and height tells Update when the screen size has changed.
		lastScreenSizeSum = Screen.width + Screen.height;
	}

    // Update is called once per frame
    void Update () {
        // Change FOV if screen aspect ratio changes
        if(lastScreenSizeSum != (Screen.width + Screen.height))
            ChangeFOV();

        if(AchievementTracker.Instance && AchievementTracker.Instance.showAchievements)
            return;


        if (Input.GetMouseButton(0) && enableUI) {
            RaycastHit hit;
            foreach (Camera cam in cameras) {
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 100.0f, 1 << 5)) {
                    UIobject uio = hit.collider.GetComponent<UIobject>();
                    if (uio != null)
                        uio.TouchRegister(hit.point);
                }
            }
        }
   }

    private void LateUpdate() {
        enableUI = true;
    }
}
