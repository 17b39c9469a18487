/*
 * Offers ListenForImpressions; its empty body never calls the callback it receives.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GATopOnIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
