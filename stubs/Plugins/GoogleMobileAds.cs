// Stand-in for the Google Mobile Ads plugin (InterstitialAd, RewardBasedVideoAd, AdRequest), written from this game's calls: an interstitial
// loads at the next frame, a rewarded video at once; Show logs, and a shown video closes at once.
using System;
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
		public event EventHandler<EventArgs> OnAdLoaded;
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		// The ad network answers later: here at the next frame's Update, through the network stand-in's message queue.
		public void LoadAd(AdRequest request) { NetworkMessages.Queue(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }); }
		public bool IsLoaded() { return loaded; }
		public void Show() { Debug.Log("InterstitialAd.Show: " + adUnitId); loaded = false; }
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		static RewardBasedVideoAd() { Engine.ResetHooks += () => instance = null; }
		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
		string adUnitId;
		public event EventHandler<EventArgs> OnAdClosed;
		public void LoadAd(AdRequest request, string adUnitId) { this.adUnitId = adUnitId; }
		public bool IsLoaded() { return adUnitId != null; }
		// A shown ad is used up until the next load.
		public void Show() { Debug.Log("RewardBasedVideoAd.Show: " + adUnitId); adUnitId = null; OnAdClosed?.Invoke(this, EventArgs.Empty); }
	}
}
