using UnityEngine;

public class GoogleTracking_coins : MonoBehaviour {
	
	
	/// <summary>
	/// Public, so Unity serializes it and the Inspector can assign it.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalytics_coins;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
