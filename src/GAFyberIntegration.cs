/*
 * Offers ListenForImpressions; its body is empty, so the callback never runs.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAFyberIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
