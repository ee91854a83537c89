/*
 * Shows interstitial and rewarded-video ads when gameplay raises its show events, and keeps both
 * ad types preloaded through TTAds. A single persistent instance subscribes to the two show events
 * and to scene loads while it is enabled. Loading any scene with a build index above 1 requests a
 * cache of both types. After an ad closes, another cache is scheduled three seconds later. Two
 * flags stop repeated show calls from queuing more cache requests while one is still pending.
 */
using System;
using System.Diagnostics;
using Solvorio.Gameplay;
using Fentaza.Ads;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class AdsController : MonoBehaviour{
	public static bool isAdsReady => TTAds.RewardedVideo.IsRewardedVideoReady;
	public static AdsController instance;

	/// <summary>
	/// Set by the show paths when they request a cache, and cleared only by the cache completion
	/// handler, so at most one show-driven request per ad type is pending.
	/// </summary>
	bool isInterstitialCache;
	bool isRewVidCache;

	/// <summary>
	/// The first instance to wake is kept across scenes; any later copy is destroyed at once, so
	/// the events are subscribed only once.
	/// </summary>
	void Awake(){
		if (instance == null)
			instance = this;

		if (instance != this) {
			DestroyImmediate (gameObject);
		}else{
			DontDestroyOnLoad (gameObject);
		}
	}

	void OnEnable() {
		GameplayEventsManager.showInterstitialE += ShowInterstitial;
		GameplayEventsManager.showRewardVidE += ShowRewardVideo;
		SceneManager.sceneLoaded += SceneLoaded;
	}

	void OnDisable(){
		GameplayEventsManager.showInterstitialE -= ShowInterstitial;
		GameplayEventsManager.showRewardVidE -= ShowRewardVideo;
		SceneManager.sceneLoaded -= SceneLoaded;
	}

	void SceneLoaded(Scene sceneData, LoadSceneMode mode){
		if (sceneData.buildIndex > 1) {
			CacheInterstitial ("LOADSCENE");
			CacheRewardedVideo ();
		}
	}

	/// <summary>
	/// onClose always receives true: after the ad closes if one was loaded, or at once if none was.
	/// </summary>
	void ShowInterstitial(Action<bool> onClose){
		if(TTAds.Interstitial.IsInterstitialReady){
			TTAds.Interstitial.Show (null,()=>{
				onClose?.Invoke(true);
				AnalyticsController.SendInterstitialAdsEvent();
				if(!isInterstitialCache){
					isInterstitialCache = true;
					// The close handler waits three seconds before it re-caches; Take(1) ensures
					// the timer fires the cache only once.
					Observable.Timer(new TimeSpan(0,0,3)).Take(1).Subscribe(
						c=>{
							CacheInterstitial("FINISHADS");
						});
				}
			});
		}else{
			if(!isInterstitialCache){
				isInterstitialCache = true;
				CacheInterstitial("REQUEST");
			}
			onClose?.Invoke(true);
		}
	}

	/// <summary>
	/// callback gets the reward outcome and onClose the end of the flow: either the ad closing, or
	/// the player dismissing the no-video alert.
	/// </summary>
	void ShowRewardVideo(Action<bool> callback, Action onClose){
		if(isAdsReady){
			Debug.LogWarning("Ads reaady");
			TTAds.RewardedVideo.Show(null,()=>{
				onClose?.Invoke();
				if(!isRewVidCache){
					isRewVidCache = true;
					Observable.Timer(new TimeSpan(0,0,3)).Take(1).Subscribe(
						c=>{
							CacheRewardedVideo();
						});
				}
			},(object sender,AdsResult e)=>{
				// On an error the alert only tells the player; onClose has run from the close handler.
				callback?.Invoke(e.IsSuccess);
				if(e.Error != null)
					UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.VideoNotFound));
			});
		}else{
			Debug.LogWarning("Ads not ready");
			if(!isRewVidCache){
				isRewVidCache = true;
				CacheRewardedVideo();
			}
			// The reward is reported as failed at once, but onClose waits until the player
			// dismisses the alert.
			callback?.Invoke(false);
			UIEvent.ShowAlert(UITextController.Instance.GetText(UITextType.VideoNotFound),()=>{
				onClose?.Invoke();
			});
		}
	}

	/// <summary>
	/// Returns early when an interstitial is already loaded; otherwise the completion handler
	/// clears the pending flag whatever the result.
	/// </summary>
	void CacheInterstitial(string source){
		if(TTAds.Interstitial.IsInterstitialReady)
			return;
		TTAds.Interstitial.Cache((object sender, AdsResult e)=>{
			this.isInterstitialCache = false;
		});
	}

	void CacheRewardedVideo(){
		if(isAdsReady)
			return;
		TTAds.RewardedVideo.Cache((object sender,AdsResult e)=>{
			this.isRewVidCache = false;
		});
    }
}
