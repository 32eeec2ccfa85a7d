/*
 * ExitTheApp only raises exitPressed. While the flag is set, OnGUI draws a centred confirmation
 * box, sized as fractions of the screen, on every GUI pass. Yes calls Application.Quit, and No
 * clears the flag so the box disappears.
 */
using UnityEngine;

public class ExitMeYo : MonoBehaviour {
    bool exitPressed = false;



    private void OnGUI() {
        if (exitPressed) {
            GUI.Box(new Rect((Screen.width * 0.325f), (Screen.height * 0.4f), (Screen.width * 0.35f), (Screen.height * 0.4f)), "Exit Belvaro Racing?");
            if (GUI.Button(new Rect((Screen.width * 0.4f), (Screen.height * 0.51f), (Screen.width * 0.2f), (Screen.height * 0.1f)), "Yes")) {
                Application.Quit();
            }
            if (GUI.Button(new Rect((Screen.width * 0.4f), (Screen.height * 0.645f), (Screen.width * 0.2f), (Screen.height * 0.1f)), "No")) {
                exitPressed = false;
            }
        }
    }

    public void ExitTheApp () {
        exitPressed = true;
	}
}
