/*
 * Plays Adivery rewarded video ads and reports each outcome to callers and to GameAnalytics. Init
 * registers listener callbacks that write the shared currentAdsState. PlayRewarded sets that
 * state, asks the SDK to prepare or show a zone, and polls through WaitToChangeState until a
 * callback moves the state on or a timeout passes. A reward starts a five-minute cooldown that
 * CanSeeAds and TimeToAds measure, and CanSeeAds stays false until Init has run.
 */
using System;
using System.Collections.Generic;
using AdiveryUnity;
using Cysharp.Threading.Tasks;
using GameAnalyticsSDK;
using UnityEngine;
using Object = UnityEngine.Object;

public static class AdsManager
{
	public enum AdsState
	{
		Request,
		Ready,
		Error,
		Playing,
		Closed,
		Rewarded
	}
	
	private static readonly TimeSpan AdsRequestTimeout = TimeSpan.FromSeconds(15);
	private static readonly TimeSpan AdsPlayingTimeout = TimeSpan.FromMinutes(10);
	private static readonly TimeSpan AdsViewInterval = TimeSpan.FromMinutes(5);
	
	private static string curAdsZone = "";
	private static AdsState currentAdsState;
	private static bool AdsInitialized = false;
	/// <summary>
	/// Starts ten days in the past so the first cooldown check passes at launch.
	/// </summary>
	private static DateTime LastAdsView = DateTime.UtcNow.Add(TimeSpan.FromDays(-10));
	/// <summary>
	/// Holds zones that produced a load callback; only the keys are read, and a zone listed here
	/// that is no longer loaded is not requested again.
	/// </summary>
	private static Dictionary<string, int> LoadedZones = new ();

	public static void Init()
	{
		Adivery.Configure("YOUR_ADIVERY_APP_ID");
		AdiveryListener listener = new AdiveryListener();
		listener.OnError += AdiveryOnError;
		listener.OnRewardedAdLoaded += AdiveryOnRewardLoaded;
		listener.OnRewardedAdClosed += AdiveryOnRewardClosed;
		Adivery.AddListener(listener);
		AdsInitialized = true;
	}

	
	/// <summary>
	/// Closing without a reward leaves the state at Closed, which ends the playing wait but makes
	/// PlayRewarded return failure.
	/// </summary>
	private static void AdiveryOnRewardClosed(object sender, AdiveryReward e)
	{
		if (e.IsRewarded)
		{
			GameAnalytics.NewAdEvent(GAAdAction.RewardReceived, GAAdType.RewardedVideo, "Adivery", curAdsZone, 0);
			currentAdsState = AdsState.Rewarded;
			Debug.Log("Adivery: Ad Closed with reward");
		}
		else
		{
			Debug.Log("Adivery: Ad Closed without reward");
			GameAnalytics.NewAdEvent(GAAdAction.FailedShow, GAAdType.RewardedVideo, "Adivery", curAdsZone, 1);
			currentAdsState = AdsState.Closed;
			GameManager.Instance.ShowToast("باید تبلیغ را تا انتها تماشا نمایید.");
		}
	}

	private static void AdiveryOnRewardLoaded(object sender, string e)
	{
		// Load callbacks count only while a request is pending, and the zone recorded is
		// curAdsZone, which is set just before the request.
		if (currentAdsState == AdsState.Request)
		{
			currentAdsState = AdsState.Ready;
			LoadedZones.Add(curAdsZone, 1);
		}
	}

	private static void AdiveryOnError(object sender, AdiveryError e)
	{
		// Any error ends whichever wait is running, and WaitToChangeState treats Error as failure.
		currentAdsState = AdsState.Error;
		GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "Adivery:" + e.PlacementId + ":" + e.Reason);
	}

	public static async UniTask<(bool success, string zoneId)> PlayRewarded(string zoneId)
	{
		Debug.LogWarning("Adivery: Open Zone - " + zoneId);
		GameManager.Instance.ShowLoading();
		GameAnalytics.NewAdEvent(GAAdAction.Show, GAAdType.RewardedVideo, "Adivery", zoneId, 1);
		if (!Adivery.IsLoaded(zoneId))
		{
			if (LoadedZones.ContainsKey(zoneId))
			{
				GameManager.Instance.ShowToast("متاسفانه امکان نمایش ویدیو وجود ندارد!");
				GameManager.Instance.HideLoading();
				Debug.LogWarning("Adivery: Tried but failed to load!" + zoneId);
				return (false, "");
			}
			curAdsZone = zoneId;
			Adivery.PrepareRewardedAd(zoneId);
			// The state is set after PrepareRewardedAd, and the wait then allows up to 15 seconds
			// for a load or error callback.
			currentAdsState = AdsState.Request;
			if (!await WaitToChangeState(AdsState.Request, AdsRequestTimeout))
			{
				GameManager.Instance.ShowToast("متاسفانه امکان نمایش ویدیو وجود ندارد!");
				GameManager.Instance.HideLoading();
				Debug.LogWarning("Adivery: Request Failed - " + zoneId);
				return (false, "");
			}
		}
		curAdsZone = zoneId;
		currentAdsState = AdsState.Playing;
		Adivery.Show(zoneId);
		if (!await WaitToChangeState(AdsState.Playing, AdsPlayingTimeout))
		{
			GameManager.Instance.ShowToast("متاسفانه در نمایش ویدیو تبلیغاتی خطایی رخ داده!");
			GameManager.Instance.HideLoading();
			Debug.LogWarning("Adivery: Show Fails - " + zoneId);
			return (false, "");
		}

		// Reaching here means the state left Playing without an error, so Closed is the only other
		// outcome left to reject.
		if (currentAdsState != AdsState.Rewarded)
		{
			Debug.LogWarning("Adivery: Not Rewarded - " + zoneId + " > " + currentAdsState);
			GameManager.Instance.HideLoading();
			return (false, "");
		}

		Debug.LogWarning("Adivery: Rewarded - " + zoneId);
		LastAdsView = DateTime.UtcNow;
        GameManager.Instance.HideLoading();
        return (true, zoneId);
    }

    /// <summary>
    /// Polls once per frame while the state still equals currentState and the timeout has not
    /// passed. Returns false on timeout or Error, and true for any other new state such as Ready,
    /// Closed or Rewarded.
    /// </summary>
    private static async UniTask<bool> WaitToChangeState(AdsState currentState, TimeSpan timeout)
	{
		var started = DateTime.UtcNow;
		while ((currentAdsState == currentState) && (DateTime.UtcNow.Subtract(started) <= timeout))
		{
			await UniTask.NextFrame();
		}

		if (currentAdsState == currentState) return false;
		if (currentAdsState == AdsState.Error) return false;

		return true;
	}

	public static bool CanSeeAds()
	{
		if (!AdsInitialized) return false;
		return (DateTime.UtcNow.Subtract(LastAdsView.ToUniversalTime())) >= AdsViewInterval;
	}

	/// <summary>
	/// Returns the remaining cooldown as mm:ss, so two minutes after a reward it gives 03:00; once
	/// five minutes have passed it returns an empty string.
	/// </summary>
	public static string TimeToAds()
	{
		var tDif = DateTime.UtcNow.Subtract(LastAdsView.ToUniversalTime());
		if (tDif > AdsViewInterval) return "";
		return AdsViewInterval.Subtract(tDif).ToString(@"mm\:ss");
	}
}
