/*
 * Runs a one-time tilt-control tutorial inside a trigger zone on the scenes named "Track 2" and
 * "Track 3", and only when the stored InputType is 0. Entering slows time to 0.3 and shows the
 * phone panel. On each physics step inside, AnimateRight is called, with AnimateLeft scheduled 0.7
 * s and AnimateBrakes 1.5 s later in scaled time. These calls share moveLeft and shouldShow as a
 * phase marker and use i, k and j as sprite frame counters. Leaving restores time, hides the
 * panel, stores a per-track flag so later entries skip the tutorial, and disables this object.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class ShowInstructionAnimation : MonoBehaviour 
{


	public Image rightGlow;
	public Image leftGlow;
	public Image toShow;
	public Image phone;
	public Image phoneBG;
	public Image brakes;
	public Image brakes2;
	public Image brakesTilt;
	public Image brakesTilt2;
	public Image car;
	public Image carTail;

	public Text StRight;
	public Text StLeft;
	public Text braketxtL;
	public Text braketxtR;
	public Text braketxtL2;
	public Text braketxtR2;

	public int moveLeft;

	public Vector3 initPosition;

	public int shouldShow = 0;

	public Sprite[] thumbs;
	public Sprite[] thumbsR;
	public Sprite[] thumbsBrakeR;
	public Image showThumb;
	public Image showThumbR;
	public Image showThumbBrakeR;
	public Image showThumbBrakeL;
	public int i=0;
	public int k =0;
	public int j=0;

	void Start () 
	{
		 // GameObject.Find returns only active objects, so these four must be active in the scene
		 // when Start runs; they are hidden right after.
		 showThumb = GameObject.Find ("ThumbL").GetComponent<Image> ();
		 showThumbR = GameObject.Find ("ThumbR").GetComponent<Image> ();
		showThumbBrakeR= GameObject.Find ("ThumbBrakeR").GetComponent<Image> ();
		showThumbBrakeL= GameObject.Find ("ThumbBrakeL").GetComponent<Image> ();

		showThumb.gameObject.SetActive (false);
		showThumbR.gameObject.SetActive (false);
		showThumbBrakeR.gameObject.SetActive (false);
		showThumbBrakeL.gameObject.SetActive (false);
		carTail.gameObject.SetActive (false);

        StRight.gameObject.SetActive(false);
        StLeft.gameObject.SetActive(false);
		phone.gameObject.SetActive (false);
		phoneBG.gameObject.SetActive (false);
		braketxtL.gameObject.SetActive (false);
		braketxtR.gameObject.SetActive (false);

		// Saved so AnimateBrakes can put the car back after the left and right moves.
		initPosition = car.transform.position;

		// Zero scale keeps the glows and brake images invisible until an Animate method gives them
		// a pulsing scale.
		leftGlow.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
		rightGlow.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
		brakes.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		brakes2.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
	}

	void Update () 
	{
		
	}
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Driver") 
		{
			if (PlayerPrefs.GetInt ("InputType") == 0) 
			{
				
				if (PlayerPrefs.GetInt ("ShowAnimation") == 0 && Application.loadedLevelName == "Track 2") 
				{
					phone.gameObject.SetActive (true);
					phoneBG.gameObject.SetActive (true);
					car.gameObject.SetActive (true);
					toShow.gameObject.SetActive (true);
					

					// Slow motion lasts until OnTriggerExit sets the scale back to 1.
					Time.timeScale = 0.3f;

				}

				if (PlayerPrefs.GetInt ("ShowAnimationTrack3") == 0 && Application.loadedLevelName == "Track 3") 
				{
					phone.gameObject.SetActive (true);
					phoneBG.gameObject.SetActive (true);
					car.gameObject.SetActive (true);
					toShow.gameObject.SetActive (true);

					Time.timeScale = 0.3f;

				}
			}
		}
	}
	void OnTriggerStay(Collider other)
    {
		if (other.gameObject.tag == "Driver") 
		{
			if (PlayerPrefs.GetInt ("InputType") == 0) 
			{
				print ("Show Animation here"+other.collider.gameObject.tag);
				if (PlayerPrefs.GetInt ("ShowAnimation") == 0 && Application.loadedLevelName == "Track 2")
				{
					Time.timeScale = 0.3f;
					AnimateRight ();
					// A new pair of delayed calls is queued on every physics step the driver stays
					// inside, so left and brake calls keep arriving after the first ones.
					Invoke ("AnimateLeft", 0.7f);
					Invoke ("AnimateBrakes", 1.5f);
				}
				if (PlayerPrefs.GetInt ("ShowAnimationTrack3") == 0 && Application.loadedLevelName == "Track 3")
				{
					Time.timeScale = 0.3f;
					AnimateRight ();
					Invoke ("AnimateLeft", 0.7f);
					Invoke ("AnimateBrakes", 1.5f);
				}
			}
		}
	}


    void OnTriggerExit(Collider col)
    {
		if (col.gameObject.tag == "Driver") 
		{
			// Time is restored for any input type, even when no tutorial was shown.
			Time.timeScale = 1.0f;
			if (PlayerPrefs.GetInt ("InputType") == 0) 
			{
				showThumbBrakeL.gameObject.SetActive (false);
				phone.gameObject.SetActive (false);
				phoneBG.gameObject.SetActive (false);
				car.gameObject.SetActive (false);
				toShow.gameObject.SetActive (false);

				braketxtL.gameObject.SetActive (false);
				braketxtR.gameObject.SetActive (false);
				carTail.gameObject.SetActive (false);


				if (Application.loadedLevelName == "Track 2") 
				{
					// Stored so later entries skip the tutorial on this track.
					PlayerPrefs.SetInt ("ShowAnimation", 1);
				}
				else if (Application.loadedLevelName == "Track 3") 
				{
					print ("Track3 it is");
					PlayerPrefs.SetInt ("ShowAnimationTrack3", 1);
				}
			}
			// Pending left and brake calls are cancelled, as disabling the trigger object ends
			// further trigger callbacks but not pending Invoke calls.
			CancelInvoke ();
			this.gameObject.SetActive (false);
		}
	}



    public void AnimateRight()
    {
		showThumb.gameObject.SetActive (false);
		if (PlayerPrefs.GetInt ("InputType") == 0) {
			showThumbR.gameObject.SetActive (true);
			leftGlow.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);

			// The pulse scale is 0.4 + 0.4 × sin(27 × Time.time), so it swings between 0 and 0.8;
			// at sin = 0.5 it is 0.6.
			rightGlow.transform.localScale = new Vector3 (0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 
			                                              0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 0.0f);
			// k runs 0 to 5 and only even values change the sprite, so thumbsR frames 0, 2 and 4
			// are shown and the array needs at least five entries.
			if(k%2==0){
				showThumbR.sprite = thumbsR[k];
			}
			k++;
			if(k>=6){
				k=0;
			}
			// moveLeft stays 0 until the first AnimateLeft, so only calls before then move the car
			// 4 units right in its local space.
			if (moveLeft == 0) {
				StRight.gameObject.SetActive (true);
				car.transform.Translate (new Vector3 (4, 0, 0));
			}
			else
			{
				StRight.gameObject.SetActive (false);
			}

		}
    }

	public void AnimateLeft()
	{
		showThumbR.gameObject.SetActive (false);
		// shouldShow is 3 once AnimateBrakes has run, which ends the left phase within this
		// object.
		if  (PlayerPrefs.GetInt ("InputType") == 0 && shouldShow != 3) 
		{
			showThumb.gameObject.SetActive (true);
			showThumbR.gameObject.SetActive (false);

			// Ends the right phase; a value of 3 from the brake phase is left as it is.
			if (moveLeft <= 0) {
				moveLeft = 1;
			}
			rightGlow.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
			leftGlow.transform.localScale = new Vector3 (0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 
			                                             0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 0.0f);

			// Same frame stepping as AnimateRight: i cycles 0 to 5 and thumbs frames 0, 2 and 4
			// are used.
			if (i % 2 == 0)
			{
				showThumb.sprite = thumbs [i];
			}
			i++;
			if (i >= 6) {
				i = 0;
			}
			if (moveLeft == 1) {
				// Each left call moves the car 8 units left, twice the size of one right step.
				car.transform.Translate (new Vector3 (-8, 0, 0));
				StLeft.gameObject.SetActive (true);
			}
			else
			{
				StLeft.gameObject.SetActive (false);
			}
		}
	}

	public void AnimateBrakes()
	{
		moveLeft = 3;
		showThumb.gameObject.SetActive (false);
		showThumbR.gameObject.SetActive (false);
		// The right glow object is deactivated here, and nothing in this class activates it again.
		rightGlow.gameObject.SetActive (false);
		shouldShow = 3;
		if (PlayerPrefs.GetInt ("InputType") == 0) 
		{
			// A time scale below 1 means the slow-motion zone is active; at 1 the brake thumbs are
			// hidden.
			if (Time.timeScale < 1.0f) 
			{
				showThumbBrakeR.gameObject.SetActive (true);
				showThumbBrakeL.gameObject.SetActive (true);
			} 
			else 
			{
				showThumbBrakeR.gameObject.SetActive (false);
				showThumbBrakeL.gameObject.SetActive (false);
			}
			showThumb.gameObject.SetActive (false);
			showThumbR.gameObject.SetActive (false);

			StRight.gameObject.SetActive (false);
			StLeft.gameObject.SetActive (false);
			leftGlow.gameObject.SetActive (false);
			braketxtL.gameObject.SetActive (true);
			braketxtR.gameObject.SetActive (true);
			carTail.gameObject.SetActive (true);

			// Both sides share the thumbsBrakeR frame; j cycles 0, 1, 2, so the array needs three
			// entries.
			showThumbBrakeR.sprite = thumbsBrakeR[j];
			showThumbBrakeL.sprite = thumbsBrakeR[j];
			j++;
			if(j>=3){
				j=0;
			}

			brakes.transform.localScale = new Vector3 (0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 
			                                           0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 0.0f);

			brakes2.transform.localScale = new Vector3 (0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 
			                                            0.4f + Mathf.Sin (27 * Time.time) * 0.4f, 0.0f);
		}
		// moveLeft was just set to 3, so every brake call returns the car to its starting
		// position.
		if (moveLeft == 3) {
			car.transform.position = initPosition;
		}

	}
}
