// Stand-in for the Adivery ad SDK (AdiveryUnity.Adivery and AdiveryListener; the event arguments
// are in the game's AdiveryUnity folder). No ad is fetched or shown: a prepared zone loads (and again after
// each show) and a shown ad closes rewarded, each answer arriving on a later frame as the SDK's callbacks do.
// Public switches let a test reach the failed load, the unrewarded close and the unanswered call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdiveryUnity
{
	public class AdiveryListener
	{
		public event EventHandler<AdiveryError> OnError;
		public event EventHandler<string> OnRewardedAdLoaded;
		public event EventHandler<AdiveryReward> OnRewardedAdClosed;

		internal void Error(string placementId, string reason) => OnError?.Invoke(this, new AdiveryError { PlacementId = placementId, Reason = reason });
		internal void Loaded(string placementId) => OnRewardedAdLoaded?.Invoke(this, placementId);
		internal void Closed(string placementId, bool rewarded) => OnRewardedAdClosed?.Invoke(this, new AdiveryReward { PlacementId = placementId, IsRewarded = rewarded });
	}

	public static class Adivery
	{
		private static string appId;
		private static readonly List<AdiveryListener> listeners = new List<AdiveryListener>();
		private static readonly HashSet<string> loaded = new HashSet<string>();

		/// <summary>The next prepared zone fails to load (no fill).</summary>
		public static bool FailNextLoad;
		/// <summary>Whether the next shown ad is watched to the end.</summary>
		public static bool NextShowRewarded = true;
		/// <summary>While set, no callback arrives (a network that never answers).</summary>
		public static bool Silent;

		/// <summary>Forgets the app id, listeners, loaded ads and switches.</summary>
		public static void Reset()
		{
			appId = null;
			listeners.Clear();
			loaded.Clear();
			FailNextLoad = Silent = false;
			NextShowRewarded = true;
		}

		public static void Configure(string appId)
		{
			Adivery.appId = appId;
			Debug.Log("Adivery: configured " + appId);
		}

		public static void AddListener(AdiveryListener listener) => listeners.Add(listener);

		public static bool IsLoaded(string placementId) => loaded.Contains(placementId);

		public static void PrepareRewardedAd(string placementId)
		{
			string failure = appId == null ? "Adivery is not configured" : FailNextLoad ? "No ad available" : null;
			FailNextLoad = false;
			Later(() =>
			{
				if (failure != null) Raise(l => l.Error(placementId, failure));
				else
				{
					loaded.Add(placementId);
					Raise(l => l.Loaded(placementId));
				}
			});
		}

		public static void Show(string placementId)
		{
			bool rewarded = NextShowRewarded;
			NextShowRewarded = true;
			Later(() =>
			{
				if (!loaded.Remove(placementId)) Raise(l => l.Error(placementId, "Ad is not loaded"));
				else
				{
					Raise(l => l.Closed(placementId, rewarded));
					// A prepared zone stays prepared: the next ad loads once one is shown.
					PrepareRewardedAd(placementId);
				}
			});
		}

		private static void Later(Action answer)
		{
			if (!Silent) Engine.Post(answer);
		}

		private static void Raise(Action<AdiveryListener> call)
		{
			foreach (var listener in listeners.ToArray()) call(listener);
		}
	}
}
