/*
 * First-run menu tutorial that uses the saveData pref. Awake hides every panel once saveData is 1.
 */
using UnityEngine;

public class tutorialManagerScript : MonoBehaviour {

	public GameObject spPanel;
	public GameObject mpPanel;
	public GameObject colorPanel;
	public GameObject changeModelPanel;
	public GameObject changeDifficulty;
	public GameObject changeInput;
	public GameObject spMpBGFront;
	public GameObject spMpBGBack;
	public GameObject bgFrontOfCar;
	public GameObject bgOnCeling;
	public GameObject bgForFloor;
	public GameObject settingInfo;
	public float timeCheck = 0;


	public int displayPanel = 0;
	public int clickCounter = 0;

	void Awake () {
		if (PlayerPrefs.GetInt ("saveData") == 1) {
			spPanel.SetActive(false);
			mpPanel.SetActive(false);
			colorPanel.SetActive(false);
			changeModelPanel.SetActive(false);
			changeDifficulty.SetActive(false);
			changeInput.SetActive(false);
			spMpBGFront.SetActive(false);
			spMpBGBack.SetActive(false);
			bgFrontOfCar.SetActive(false);
			bgOnCeling.SetActive(false);
			bgForFloor.SetActive(false);
			settingInfo.SetActive(false);
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(0)) {
			// Counts clicks. The first click only sets displayPanel to 1 while saveData is 0.
			clickCounter = clickCounter + 1;
			if (PlayerPrefs.GetInt ("saveData") == 0) {
				displayPanel = 1;
			}
				// From the second click on, the sign-up panels give way to the car customisation
				// panels. saveData is then stored as 1, so the next Awake hides all of them.
				if(clickCounter > 1 && PlayerPrefs.GetInt("saveData") == 0) {
						spPanel.SetActive (false);
						settingInfo.SetActive(false);
						mpPanel.SetActive (false);
						spMpBGFront.SetActive(false);
						spMpBGBack.SetActive (false);
						bgOnCeling.SetActive (true);
						bgFrontOfCar.SetActive (true);
						bgForFloor.SetActive (true);
						colorPanel.SetActive(true);
						changeModelPanel.SetActive(true);
						changeDifficulty.SetActive(true);
						changeInput.SetActive(true);

					PlayerPrefs.SetInt("saveData", displayPanel);
				}
		}

	}
}
