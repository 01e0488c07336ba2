/*
 * Shows a countdown popup that leads into a rewarded ad, but only until the tutorial is finished;
 * after that the object destroys itself. Update builds up time and, after _TimeToShowAds seconds,
 * shows the popup if an ad is ready; otherwise it restarts the wait. While the popup is visible,
 * it counts down _popupTime and then requests the ad once. The rewarded-close callback resets both
 * timers and hides the popup. The listener is registered in Start and removed in OnDestroy.
 */
using UnityEngine;
using DebugWrapper;
using BxLib.BxAds;

public class GuiShowAds : MonoBehaviour,  IBXListener
{
	[SerializeField]
	TextMesh _textAdvertisment;
	[SerializeField]
	float _TimeToShowAds = 300f;
	[SerializeField]
	float _popupTime = 3f;
	[SerializeField]
	GameObject _container;
	bool _showAd;
	float _contTimeToShow;
	float _contPopupTime;


	void Start () {
		GetComponent<Animation>().PlayQueued("AnimationText");
		BxAds.GetInstance().AddListener(this);
		_container.SetActive(false);
	}
	
	void Update () {
		if(Configuration.Instance.GetTutorialState() != eTutorialState.tutorialFinished){
			_contTimeToShow += Time.deltaTime;
			if(_contTimeToShow > _TimeToShowAds){
				if(_contPopupTime < _popupTime){
					if(!_container.activeSelf){
						if(BxAds.GetInstance().IsRewardedAdAvailableToShow()){
							_container.SetActive(true);
						}else{
							_contPopupTime = 0;
							_contTimeToShow = 0;
						}
					}else{
						_contPopupTime += Time.deltaTime;
						// The remaining time is truncated: with a _popupTime of 3 and 0.4 seconds
						// elapsed, it shows 2.
						_textAdvertisment.text = Configuration.Instance.GetLanguageValue("show_ad_in") + ((int)(_popupTime - _contPopupTime)).ToString() + Configuration.Instance.GetLanguageValue("seconds");					
					}
				}else{
					// Once the timers pass their limits they stay there, so _showAd keeps the ad
					// from being requested every frame until onAdRewardedClosed clears it.
					if(!_showAd){
						_showAd = true;
						Debug2.Log("ShowRewardedAd");
						BxAds.GetInstance().ShowRewardedAd();
					}
				}
			}
		}else{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		BxAds.GetInstance().RemoveListener(this);
	}

	public void onAdLoadClosed (){}
	public void onAdWinClosed (){}
	public void onAdLoseClosed (){}
	public void onAdExitClosed (){}
	public void onAdRewardedClosed (){
		// This acts only if this component requested the ad.
		if(_showAd){
			_showAd = false;
			_contPopupTime = 0;
			_contTimeToShow = 0;
			_container.SetActive(false);
			Debug2.Log("onAdRewardedClosed");
		}
	}
}
