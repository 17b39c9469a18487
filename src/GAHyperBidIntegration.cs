/*
 * A MonoBehaviour whose static ListenForImpressions has an empty body and never calls back.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class GAHyperBidIntegration : MonoBehaviour
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
