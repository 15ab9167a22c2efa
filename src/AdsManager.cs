using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	public LibControl lControl;
	const string and_ID = "your-id";
	const string ios_ID = "your-id";

	//Rewarded ad's ID
	const string rew_and = "your-id";
	const string rew_ios = "your-id";

	InterstitialAd _AdINTER;
	AdRequest _AdReq;

	AdRequest _REWReq;
	RewardBasedVideoAd _AdRew;
	bool _Rewarded;
	string theID = "your-id";

	//Rewarded ad's ID
	string theREW = "your-id";

	void Start(){
		//Choose exactly ID for Each Platform
		if (Application.platform == RuntimePlatform.Android) {
			theID = and_ID;
			theREW = rew_and;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			theID = ios_ID;
			theREW = rew_ios;
		}

		//Intertestial Ad
		_AdINTER = new InterstitialAd (theID);
		_AdReq = new AdRequest.Builder ().Build ();
		_AdINTER.LoadAd (_AdReq);

		//Rewareded Ad
		_AdRew = RewardBasedVideoAd.Instance;
		_REWReq = new AdRequest.Builder ().Build ();
		// The handler is attached once in Start; later reward loads reuse this subscription.
		_AdRew.OnAdRewarded += HandleRewardBasedVideoRewarded;
		_AdRew.LoadAd (_REWReq, theREW);
	}

	public void CallToShowInter(){
		if (_AdINTER.IsLoaded ()) {
			_AdINTER.Show ();
			// A shown interstitial can't load again, so a new one is made and loaded right away
			// for the next call; the same request object is reused.
			_AdINTER = new InterstitialAd (theID);
			_AdINTER.LoadAd (_AdReq);
		}
	}

	public bool TheRewardIsReady(){
		return _AdRew.IsLoaded();
	}

	public void ClickShowRewardAd(){
		if (_AdRew.IsLoaded ()) {
			_AdRew.Show();
		}
	}

	void Update(){
		if (_Rewarded) {
			_Rewarded = false;
			// Grant stars, then refresh the list so the new total shows, then reload so another reward
			// can be offered.
			MyUtils.ChangeStarAmount (MyUtils._RewardOfAds);
			lControl.CallToShowList ();
			_AdRew.LoadAd (_REWReq, theREW);
		}
	}

	void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// The SDK may raise this off the main thread, so the reward is given on the next Update.
		_Rewarded = true;
	}
}
