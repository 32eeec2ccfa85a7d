/*
 * On each left click, casts a ray up to 100 units from the main camera through the cursor. It
 * records whether the multiplayer or single-player button was hit in static fields and
 * PlayerPrefs.
 */
using UnityEngine;

public class MutliplayerRaycastHolder : MonoBehaviour {
	/// <summary>
	/// Starts at 10; a multiplayer click sets it to 0 and a single-player click to 1.
	/// </summary>
	public static int sp_clicked = 10; //equal to 1 means true

	public static int mpButtonClicked;

	// Use this for initialization
	void Start () {


	
	
	
	}
	
	// Update is called once per frame
	void Update () {
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;		

		if(Input.GetMouseButtonDown(0))
		{
			if(Physics.Raycast(ray, out hit,100f))
			{
				if(hit.collider.tag == "MPButton")
				{
					sp_clicked = 0;
					Debug.Log("u have pressed the mp button>>>>>>>>>>>"+sp_clicked);
					mpButtonClicked = 1;
					PlayerPrefs.SetInt("buttonMPClicked",1);
					// Logging only happens when an analytics instance exists.
					if (GoogleAnalyticsV3.instance)
						GoogleAnalyticsV3.instance.LogScreen ("Multiplayer button");
				}
				else if(hit.collider.tag == "SPButton")
				{
					mpButtonClicked = 0;
					sp_clicked = 1;
					PlayerPrefs.SetInt("networkFaked",0);

					Debug.Log("single player button has been pressed>>>>"+sp_clicked);
					if (GoogleAnalyticsV3.instance)
						GoogleAnalyticsV3.instance.LogScreen ("Singleplayer button");
				}
			}
		}




	
	
	}
}
