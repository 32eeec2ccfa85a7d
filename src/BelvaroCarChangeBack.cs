using UnityEngine;

public class BelvaroCarChangeBack : MonoBehaviour {
	
	public GameObject changeToBelvaroCar;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Checked every frame. A missing ChangeModel key also reads as 0.
		if(PlayerPrefs.GetInt("ChangeModel")==0){
			changeToBelvaroCar.SetActive(true);
		}
	}
}
