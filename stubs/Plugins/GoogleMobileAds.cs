// Stand-in for the Google Mobile Ads plugin (InterstitialAd, RewardBasedVideoAd, AdRequest), written from this game's calls: ads load at once and Show logs.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder { public AdRequest Build() { return new AdRequest(); } }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() { Debug.Log("InterstitialAd.Show: " + adUnitId); loaded = false; }
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		static RewardBasedVideoAd() { Engine.ResetHooks += () => instance = null; }
		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
		string adUnitId;
		public void LoadAd(AdRequest request, string adUnitId) { this.adUnitId = adUnitId; }
		public bool IsLoaded() { return adUnitId != null; }
		// A shown ad is used up until the next load.
		public void Show() { Debug.Log("RewardBasedVideoAd.Show: " + adUnitId); adUnitId = null; }
	}
}
