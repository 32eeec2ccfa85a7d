using UnityEngine;

public class IfSPButtonClicked : MonoBehaviour {

	/// <summary>
	/// Public, so a value set in the Inspector overrides this zero.
	/// </summary>
	public int spButtonClick = 0;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void jackAss(){
		print ("ij;oijp9,8hp,mo08");
	}
}
