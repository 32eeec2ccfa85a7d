using UnityEngine;
using UnityEngine.UI;

public class ShowRBMainMenu : MonoBehaviour {

	public Text RBText;

	void Start () 
	{
		// Defaults to 0 when no run count has been saved.
		RBText.text = ( PlayerPrefs.GetInt("TotalRuns",0)).ToString ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
