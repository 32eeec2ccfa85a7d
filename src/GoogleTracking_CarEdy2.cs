using UnityEngine;

public class GoogleTracking_CarEdy2 : MonoBehaviour {

	/// <summary>
	/// Public, so Unity serializes it and the Inspector can assign it.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalytics_CarEdy2;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
