// Stand-in for the GameAnalytics SDK's GameAnalytics class (the SDK's enums are in the game's
// GameAnalyticsSDK folder). Nothing is sent: each event is logged and kept in Events, one line
// each, as "Kind:field:field..." with "=value" for a value or score.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		/// <summary>The events recorded so far, oldest first.</summary>
		public static readonly List<string> Events = new List<string>();
		public static bool Initialized { get; private set; }
		public static string CustomId { get; private set; }

		private static void Add(string line, object value = null)
		{
			if (value != null) line += "=" + string.Format(CultureInfo.InvariantCulture, "{0}", value);
			lock (Events) Events.Add(line);
			Debug.Log("GameAnalytics: " + line);
		}

		public static void Initialize()
		{
			Initialized = true;
			Debug.Log("GameAnalytics: initialized for " + CustomId);
		}

		public static void SetCustomId(string customId) => CustomId = customId;

		public static void NewDesignEvent(string eventName) => Add("Design:" + eventName);
		public static void NewDesignEvent(string eventName, float eventValue) => Add("Design:" + eventName, eventValue);

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Add("Progression:" + status + ":" + progression01);
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) => Add("Progression:" + status + ":" + progression01, score);
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) => Add("Progression:" + status + ":" + progression01 + ":" + progression02);
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
			=> Add("Progression:" + status + ":" + progression01 + ":" + progression02, score);

		public static void NewAdEvent(GAAdAction adAction, GAAdType adType, string adSdkName, string adPlacement, long duration)
			=> Add("Ad:" + adAction + ":" + adType + ":" + adSdkName + ":" + adPlacement, duration);

		public static void NewErrorEvent(GAErrorSeverity severity, string message) => Add("Error:" + severity + ":" + message);
	}
}
