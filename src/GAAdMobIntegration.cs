/*
 * Declares an empty class with no fields, methods or behavior.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GAAdMobIntegration
{
}
