using UnityEngine;

public class CheckIfFifthTime : MonoBehaviour
{	
	int whichTime;
	public GameObject RateUsDialog;
	int totalTimes=5;
	
	void Awake()
	{

	}
	void Start()
	{
		Debug.Log(PlayerPrefs.GetInt("whichtime"));
		// A stored 1 here means the player already went to review, so the dialog stays hidden on
		// every later launch.
		if(PlayerPrefs.GetInt("dontshowratebox")!=1){
			Debug.Log("This is the >>>>"+ PlayerPrefs.GetInt("whichtime")+"<<< time.");
			// Shows once the saved launch count reaches totalTimes (5) or more.
			if(PlayerPrefs.GetInt("whichtime")>= totalTimes){
				Debug.Log("TIME TO RATE THIS");
				RateUsDialog.SetActive(true);
			}
		}else{
			RateUsDialog.SetActive(false);
		}
		
	}
	void Update()
	{

	}

	public void TakeUsToReview(){
		PlayerPrefs.SetInt("dontshowratebox",1);
		PlayerPrefs.SetInt("whichtime",0);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.racinggame");
		RateUsDialog.SetActive(false);
	}

	/// <summary>
	/// Dismissing without rating restarts the count, so the dialog returns after another run up to
	/// totalTimes.
	/// </summary>
	public void ResetReviewTime(){
		RateUsDialog.SetActive(false);
		PlayerPrefs.SetInt("whichtime",0);
	}
}
