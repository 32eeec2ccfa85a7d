/*
 * Sets the active state of pickup and tutorial triggers at scene start from the saved multiplayer
 * flag, the shared static multiplayer value and the language keys.
 */
using UnityEngine;

public class DisableGameObjectsT3 : MonoBehaviour {
	
	public GameObject nosTrigger;
	public GameObject coinTrigger;
	public GameObject tutTrigger;
	public GameObject nosTriggerHindi;
	public GameObject coinTriggerHindi;
	public GameObject tutTriggerHindi;
	
	

	 void Start () 
	{
		// Multiplayer hides only the English nos, coin and tutorial triggers; the Hindi triggers
		// keep their scene state.
		if(PlayerPrefs.GetInt("buttonMPClicked")==1)
		{
			Debug.Log ("multiplayer button  cliked");
			nosTrigger.SetActive (false);
			coinTrigger.SetActive (false);
			tutTrigger.SetActive(false);
		}
		else if(MutliplayerRaycastHolder.mpButtonClicked==0)
		{
			Debug.Log("single player");
			if(PlayerPrefs.GetInt ("englishClicked") == 1)
			{
				nosTrigger.SetActive (true);
				coinTrigger.SetActive (true);
				nosTriggerHindi.SetActive(false);
				coinTriggerHindi.SetActive(false);
			}
			if(PlayerPrefs.GetInt ("hindiClicked") == 2)
			{
				nosTriggerHindi.SetActive (true);
				coinTriggerHindi.SetActive (true);
				nosTrigger.SetActive(false);
				coinTrigger.SetActive(false);
			}
		}
	}
	
	void Update () 
	{
		
	}
}
