using UnityEngine;

public class GoogleTracking_input_MP : MonoBehaviour {
	
	
	/// <summary>
	/// Public, so Unity serializes it and the Inspector can assign it.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalytics_input_MP;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
