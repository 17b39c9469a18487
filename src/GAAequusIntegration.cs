/*
 * Offers ListenForImpressions, whose empty body never invokes the callback it receives.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAAequusIntegration
{
	public static void ListenForImpressions(Action<string, string> callback)
	{
	}
}
