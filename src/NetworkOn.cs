using UnityEngine;

public class NetworkOn : MonoBehaviour {

	public GameObject networkHolder;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	 /// <summary>
	 /// Public, so a UI Button OnClick event can call it.
	 /// </summary>
	 public void OnClickToNetwork(){
		networkHolder.SetActive (true);
	}
}
