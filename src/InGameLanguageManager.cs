/*
 * Chooses which language placeholder object is shown when the scene starts, based on the
 * "englishClicked" and "hindiClicked" PlayerPrefs values.
 */
using UnityEngine;

public class InGameLanguageManager : MonoBehaviour {
	
	public GameObject englishDummy;
	public GameObject hindiDunny;

	// Use this for initialization
	void Start () {
				if(PlayerPrefs.GetInt("englishClicked")==1){
			Debug.Log("SP Button has worked");
			englishDummy.SetActive(true);
			hindiDunny.SetActive(false);
		}
		// Checked after the English case, so if both keys match, Hindi ends up visible.
		if(PlayerPrefs.GetInt("hindiClicked")==2){
			Debug.Log("MP Button has worked");
			hindiDunny.SetActive(true);
			englishDummy.SetActive(false); 
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
