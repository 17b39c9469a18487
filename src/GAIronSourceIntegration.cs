/*
 * Offers ListenForImpressions, whose empty body never invokes the given callback.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAIronSourceIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
