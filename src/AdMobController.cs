using System;
using System.Collections.Generic;

/// <summary>
/// Rewarded videos for the lives, boost and rescue screens. Each screen may show a few videos a
/// session (the remote config's life/boost/rescue_ads_per_session); the videos come from the ad
/// network (Ads.RewardedVideo). The screens hear the outcome through OnAdVideoCompleted (watched to
/// the end: give the reward) and OnAdVideoFailed. The session's loaded and watched videos go into
/// Analytics' ad-watch history (the AdWatcher user property).
/// </summary>
public class AdMobController : Singleton<AdMobController>
{
	public enum AdPlacement
	{
		LifeScreen,
		BoostScreen,
		Rescue
	}

	public enum AdType
	{
		Video
	}

	public static event Action OnAdVideoCompleted;
	public static event Action OnAdVideoFailed;

	Dictionary<AdPlacement, int> videosLeft;

	void OnEnable ()
	{
		FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
	}

	void OnDisable ()
	{
		FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
	}

	/// <summary>This session joins the ad-watch history once Firebase can take the AdWatcher property.</summary>
	void OnFirebaseInitialized ()
	{
		FirebaseController.analytics.Firebase_SetuserAdwatchCount ();
	}

	/// <summary>Starts the session's counts again from the remote config's caps.</summary>
	public void UpdateVideoAdCounts ()
	{
		RemoteConfig config = FirebaseController.remoteConfig;
		videosLeft = new Dictionary<AdPlacement, int> {
			{ AdPlacement.LifeScreen, config.life_ads_per_session },
			{ AdPlacement.BoostScreen, config.boost_ads_per_session },
			{ AdPlacement.Rescue, config.rescue_ads_per_session }
		};
	}

	public bool IsAdAvailable (AdPlacement placement, AdType type)
	{
		if (videosLeft == null)
			UpdateVideoAdCounts ();
		if (Ads.RewardedVideo.IsLoaded ())
			FirebaseController.analytics.Firebase_UpdateAdLoadedFlag ();
		return videosLeft [placement] > 0 && Ads.RewardedVideo.IsLoaded ();
	}

	public void ShowRewardedVideo (AdPlacement placement)
	{
		if (videosLeft == null)
			UpdateVideoAdCounts ();
		Ads.RewardedVideo.Show (watched => {
			if (watched) {
				videosLeft [placement]--;
				FirebaseController.analytics.Firebase_SetuserAdwatchCount (true);
				if (OnAdVideoCompleted != null)
					OnAdVideoCompleted ();
			} else if (OnAdVideoFailed != null) {
				OnAdVideoFailed ();
			}
		});
	}
}
