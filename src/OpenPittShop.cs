/*
 * Button handlers that each open a fixed web page in the system browser through
 * Application.OpenURL.
 */
using UnityEngine;

public class OpenPittShop : MonoBehaviour {
	

	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void GoToPittShop()
	{
		Application.OpenURL("http://www.pitstop-games.example");
		
	}
	#region Opens the Mobile Registration
	public void OpenMobileRegistration()
	{
		Application.OpenURL("http://www.pitstop-games.example/account/mob-register.php");
		
	}	
	#endregion
	
	#region Opens the Google + 
	public void OpenGooglePlus()
	{
		Application.OpenURL("https://plus.google.com");
	}
	#endregion
	
	#region Opens the Facebook 
	public void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com");
	}
	#endregion
}
