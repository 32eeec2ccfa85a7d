/*
 * Picks which pickup and tutorial triggers are active when the scene starts, based on saved
 * multiplayer and language choices; if neither mode branch matches, every trigger keeps its scene
 * state.
 */
using UnityEngine;

public class DisableGameObjects : MonoBehaviour {
	public GameObject nosTrigger;
	public GameObject coinTrigger;
	public GameObject tutTrigger;
	public GameObject triggerNosHindi;
	public GameObject triggerCoinHindi;
	public GameObject triggerTutHindi;
	
	// Use this for initialization
	void Awake () 
	{
		
	}
	
	void Start () 
	{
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
				triggerNosHindi.SetActive(false);
				triggerCoinHindi.SetActive(false);
			}
			// Checked separately from the English test, so when both keys are set the Hindi
			// triggers win because this runs last.
			if(PlayerPrefs.GetInt ("hindiClicked") == 2)
			{
				triggerNosHindi.SetActive (true);
				triggerCoinHindi.SetActive (true);
				nosTrigger.SetActive(false);
				coinTrigger.SetActive(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
