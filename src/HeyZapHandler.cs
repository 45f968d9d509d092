using UnityEngine;

/// <summary>
/// Rewarded videos and interstitials from the ad network. Ads are fetched only while heavy load is
/// allowed, i.e. off the road. A finished ad is reported to GeneralHandler.
/// </summary>
public class HeyZapHandler : MonoBehaviour {

	private bool heavyLoadAllowed;

	void Start () {
		HZAd.Incentivized.listener = state => {
			if(state == "finished"){
				GameObject.Find("Scripts").GetComponent<GeneralHandler>().OnRewardedWasWatched();
			}
		};
		HZAd.Interstitial.listener = state => {
			if(state == "finished"){
				GameObject.Find("Scripts").GetComponent<GeneralHandler>().OnInterstitialWasWatched();
			}
		};
	}
	
	public void AllowHeavyLoad(bool allow){
		heavyLoadAllowed = allow;
		FetchAds();
	}
	
	private void FetchAds(){
		if(heavyLoadAllowed){
			if(!HZAd.Incentivized.IsAvailable()){
				HZAd.Incentivized.Fetch();
			}
			if(!HZAd.Interstitial.IsAvailable()){
				HZAd.Interstitial.Fetch();
			}
		}
	}
	
	public bool IsRewardedReady(){
		return HZAd.Incentivized.IsAvailable();
	}
	
	public void ShowRewarded(){
		HZAd.Incentivized.Show();
		FetchAds();
	}
	
	public bool IsInterstitialReady(){
		return HZAd.Interstitial.IsAvailable();
	}
	
	public void ShowInterstitial(){
		HZAd.Interstitial.Show();
		FetchAds();
	}
}
