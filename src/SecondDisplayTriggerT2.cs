/*
 * When a Driver-tagged collider enters, shows the English or Hindi second-lap display according to
 * stored PlayerPrefs values; when it leaves, deactivates secondDisplayTriggerOff.
 */
using UnityEngine;

public class SecondDisplayTriggerT2 : MonoBehaviour {

	public GameObject secondDisplayTriggerOff;
	public GameObject secoundLapDisplayEnglish;
	public GameObject secoundLapDisplayHindi;




	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if (PlayerPrefs.GetInt ("englishClicked") == 1 && other.tag == "Driver") 
		{

			secoundLapDisplayEnglish.SetActive(true);
		}
		// Checked separately from the English case, so both displays can turn on.
		if (PlayerPrefs.GetInt ("hindiClicked") == 2 && other.tag == "Driver")
		{
			Debug.Log ("WOOOOOOOORRKKKKK!!!!");
		secoundLapDisplayHindi.SetActive (true);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Driver") 
		{
			secondDisplayTriggerOff.SetActive (false);
		}
	}
}
