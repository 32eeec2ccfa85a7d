using UnityEngine;

public class GoogleTracking_map_SP : MonoBehaviour {

	
	/// <summary>
	/// Public, so Unity serializes it and the Inspector can assign it.
	/// </summary>
	public GoogleAnalyticsV3 googleTracking_map_SP;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
