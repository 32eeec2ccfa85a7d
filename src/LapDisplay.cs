/*
 * Shows the lap-one overlay the first time a "Driver" passes through, and slows time while it is
 * inside the trigger. The "DisplayLap" PlayerPrefs key persists across sessions.
 */
using UnityEngine;
using UnityEngine.UI;

public class LapDisplay : MonoBehaviour {

	public Image displayLapImage;
	public GameObject lapDisplay;
	public static int displayFlag;
	public GameObject secondTrigger;
	public Animator lapOneEnd;
	public Animator grayBG;
	public GameObject grayOverlay;
	// Use this for initialization
	void Awake () {
		// A stored value of 1 means the overlay was already shown, so it is hidden before anything
		// can trigger it.
		if (PlayerPrefs.GetInt ("DisplayLap") == 1) {
			lapDisplay.SetActive (false);
		}
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other){

		if (other.tag == "Driver" && PlayerPrefs.GetInt ("DisplayLap") == 0) {
			Time.timeScale = 0.1f;
			displayLapImage.gameObject.SetActive (true);
			grayOverlay.SetActive(true);
grayBG.Play ("Track3Lap1_BG");
			lapOneEnd.Play ("Lap1Image");
			displayFlag =1;
		}
	}

	void OnTriggerExit (Collider other){
		if(other.tag == "Driver") {
			Time.timeScale = 1f;
			lapDisplay.SetActive (false);
			secondTrigger.SetActive (true);
			// Saves displayFlag, which entry set to 1, so the next Awake hides the display.
			PlayerPrefs.SetInt("DisplayLap",displayFlag);
		}

	}

}
