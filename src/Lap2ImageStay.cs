/*
 * Slows the game to a tenth of normal speed while a "Driver" is inside this trigger, and plays the
 * lap-two overlay animations during that time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lap2ImageStay : MonoBehaviour {


	public Image lap2Display;
	public GameObject hideLastTrigger;
	public Animator grayBackgroundT2;
	public Animator lap2Animation;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other){
		
		if (other.tag == "Driver") {
			Time.timeScale = 0.1f;
			lap2Display.gameObject.SetActive (true);
			grayBackgroundT2.gameObject.SetActive (true);
			grayBackgroundT2.Play ("Track2Anim");
			lap2Animation.Play ("Lap2 Animation");

			// Turns off the trigger that enables this one.
			hideLastTrigger.SetActive (false);
		}
	}



	void OnTriggerExit(Collider other){
		if(other.tag == "Driver") {
			Time.timeScale = 1f;
		}
	}
}
