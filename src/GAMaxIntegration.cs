/*
 * Offers ListenForImpressions; the body is empty, so nothing is ever called back.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAMaxIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
