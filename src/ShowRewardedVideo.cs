using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;


public class ShowRewardedVideo : MonoBehaviour {

	private RewardBasedVideoAd rewardBasedVideoAd;
	// Use this for initialization
	void Start () 
	{
		// The rewarded ad object is a single shared instance, so every component using it sees the
		// same loaded ad.
		this.rewardBasedVideoAd = RewardBasedVideoAd.Instance;
		// A watched ad is used up, so the next one loads when it closes.
		this.rewardBasedVideoAd.OnAdClosed += HandleAdClosed;
		LoadRewardedVideoAd();
	}

	void OnDestroy ()
	{
		RewardBasedVideoAd.Instance.OnAdClosed -= HandleAdClosed;
	}

	void HandleAdClosed (object sender, System.EventArgs args)
	{
		LoadRewardedVideoAd();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private void LoadRewardedVideoAd()
	{
		string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

		this.rewardBasedVideoAd.LoadAd(
			new AdRequest.Builder().Build(),
			adUnitId);
	}

	public void ShowRewardBasedAd() 
	{
		// Showing is skipped when no ad has finished loading.
		if (rewardBasedVideoAd.IsLoaded()) 
		{
			rewardBasedVideoAd.Show();
		}
		else
		{
			print ("damn, ads not loaded");
		}
	}
}
