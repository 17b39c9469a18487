/*
 * Offers ListenForImpressions, whose empty body never invokes the callback passed in.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAMopubIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
