using UnityEngine;
using System;

/// <summary>
/// Marker attribute; the constructor ignores its type argument and stores nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
  public MonoPInvokeCallbackAttribute( System.Type type ) {
  }
}

public class GoogleTracking_CarAI : MonoBehaviour {

	public GoogleAnalyticsV3 googleAnalytics_CarAI;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
