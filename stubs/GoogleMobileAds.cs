// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): no ad network; a loaded ad is shown as
// a log line. A rewarded ad must be loaded again before it shows once more; an interstitial is
// single-use: once shown, it loads no more.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () { return new AdRequest (); }
		}
	}

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		readonly string unitId;
		bool loaded, used;

		public InterstitialAd (string adUnitId) { unitId = adUnitId; }
		public void LoadAd (AdRequest request) { loaded = !used; }
		public bool IsLoaded () { return loaded; }

		public void Show ()
		{
			if (!loaded)
				return;
			(loaded, used) = (false, true);
			Debug.Log ("[Ads] interstitial shown (" + unitId + ")");
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		static int sceneOfInstance;
		bool loaded;
		public event EventHandler<Reward> OnAdRewarded;

		/// <summary>One per scene: a new scene starts with no handlers from the last one.</summary>
		public static RewardBasedVideoAd Instance {
			get {
				if (instance == null || sceneOfInstance != PlayerLoop.scenes)
					(instance, sceneOfInstance) = (new RewardBasedVideoAd (), PlayerLoop.scenes);
				return instance;
			}
		}

		public void LoadAd (AdRequest request, string adUnitId) { loaded = true; }
		public bool IsLoaded () { return loaded; }

		public void Show ()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log ("[Ads] rewarded video shown");
			OnAdRewarded?.Invoke (this, new Reward ());
		}
	}
}
