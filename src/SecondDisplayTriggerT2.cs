using UnityEngine;

public class SecondDisplayTriggerT2 : MonoBehaviour {

	public GameObject secondDisplayTriggerOff;
	public GameObject secoundLapDisplayEnglish;
	public GameObject secoundLapDisplayHindi;




	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider lastTriger)
	{
		// Each language uses its own key and value: English must be 1, Hindi must be 2; both may
		// show.
		if (PlayerPrefs.GetInt ("englishClicked") == 1 && lastTriger.tag == "Driver") 
		{

			secoundLapDisplayEnglish.SetActive(true);
		}
		if (PlayerPrefs.GetInt ("hindiClicked") == 2 && lastTriger.tag == "Driver")
		{
			Debug.Log ("WOOOOOOOORRKKKKK!!!!");
		secoundLapDisplayHindi.SetActive (true);
		}
	}
	
	void OnTriggerExit(Collider lastTriger)
	{
		if (lastTriger.tag == "Driver") 
		{
			// Leaving hides the linked trigger object, so the lap message cannot be set again.
			secondDisplayTriggerOff.SetActive (false);
		}
	}
}
