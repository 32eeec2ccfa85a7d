/*
 * Polls the "MPActive" PlayerPrefs value every frame. When it equals 1, it shows the multiplayer
 * menu objects and hides the main-menu objects.
 */
using UnityEngine;

public class NewMpMenu : MonoBehaviour 
{
	public GameObject mpText;
	public GameObject mpColor;
	public GameObject mpInput;
	public GameObject carButtonHolder;
	public GameObject mpBG;
	public GameObject mpBackToMainMenu;
	public GameObject mpButtonNext;
	public GameObject mainBG;
	public GameObject tempMPButton;
	public GameObject tempSPButton;
	public GameObject rotationHolder;
	public GameObject shareAPP;
	public GameObject podium;
	public GameObject disableActiveMP;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(PlayerPrefs.GetInt("MPActive")==1){
			mpText.SetActive(true);
			mpColor.SetActive(true);
			mpInput.SetActive(true);
			carButtonHolder.SetActive(true);
			mpBG.SetActive(true);
			mpBackToMainMenu.SetActive(true);
			mpButtonNext.SetActive(true);
			rotationHolder.SetActive(true);
			podium.SetActive(true);
			mainBG.SetActive(false);
			disableActiveMP.SetActive(false);
			tempMPButton.SetActive(false);
			tempSPButton.SetActive(false);
			shareAPP.SetActive(false);

			// Setting the value to 2 makes the switch run once; it runs again only if something
			// sets the value back to 1.
			PlayerPrefs.SetInt("MPActive",2);
		}
	
	}
}
