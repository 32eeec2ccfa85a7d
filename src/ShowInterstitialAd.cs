using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class ShowInterstitialAd : MonoBehaviour {

	private InterstitialAd interstitial;

	void Awake()
	{
		// Loading in Awake gives the ad a head start before Start tries to show it.
		LoadInterstitialAd();
		}

	// Use this for initialization
	void Start () 
	{
		// Shows only if the request already finished loading; otherwise the ad shows once it has
		// loaded.
		DisplayInterstitialAd();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void LoadInterstitialAd()
	{
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		// Initialize an InterstitialAd.
		this.interstitial = new InterstitialAd(adUnitId);
		// Shown once loaded, unless this scene has been left by then.
		this.interstitial.OnAdLoaded += (sender, args) => { if (this) DisplayInterstitialAd(); };
		AdRequest request = new AdRequest.Builder().Build();

		this.interstitial.LoadAd(request);
	}	

	public void DisplayInterstitialAd()
	{
		if (this.interstitial.IsLoaded()) 
		{
			this.interstitial.Show();
		}
	}
}
