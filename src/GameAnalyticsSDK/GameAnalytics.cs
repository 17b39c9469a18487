/*
 * Enumerations that classify analytics events for the GameAnalytics SDK: ad actions, ad errors, ad
 * types, error severity, progression status and resource flow. An interface follows whose four
 * callbacks each report one App Tracking Transparency authorization outcome.
 */
using UnityEngine;

namespace GameAnalyticsSDK {
    /// <summary>
    /// Every enum here lists Undefined first, so it gets 0 and is the value of any unset field of
    /// these types.
    /// </summary>
    public enum GAAdAction {
        Undefined,
        Clicked,
        Show,
        FailedShow,
        RewardReceived,
        Request,
        Loaded
    }

    public enum GAAdError {
        Undefined,
        Unknown,
        Offline,
        NoFill,
        InternalError,
        InvalidRequest,
        UnableToPrecache
    }

    public enum GAAdType {
        Undefined,
        Video,
        RewardedVideo,
        Playable,
        Interstitial,
        OfferWall,
        Banner
    }

    /// <summary>
    /// Severity rises with the numeric value, from Debug at 1 to Critical at 5.
    /// </summary>
    public enum GAErrorSeverity {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }

    public enum GAProgressionStatus {
        Undefined,
        Start,
        Complete,
        Fail
    }

    /// <summary>
    /// Source marks resources flowing in, and Sink marks resources flowing out.
    /// </summary>
    public enum GAResourceFlowType {
        Undefined,
        Source,
        Sink
    }
    
    
    /// <summary>
    /// Interface used to receive ATT status changes.
    /// For more information
    /// https://developer.apple.com/documentation/apptrackingtransparency
    /// </summary>
    public interface IGameAnalyticsATTListener
    {
        /// <summary>
        /// The user has not yet received an authorization request to use advertisingIdentifier. Requesting tracking authorization using requestTrackingAuthorization(completionHandler:) will prompt the user for authorization.
        /// </summary>
        void GameAnalyticsATTListenerNotDetermined();

        /// <summary>
        /// Authorized, but cannot use advertisingIdentifier because of a system restriction, such as parental control.
        /// </summary>
        void GameAnalyticsATTListenerRestricted();

        /// <summary>
        /// The user denies authorization to use advertisingIdentifier.
        /// </summary>
        void GameAnalyticsATTListenerDenied();

        /// <summary>
        /// The user authorizes access to advertisingIdentifier.
        /// </summary>
        void GameAnalyticsATTListenerAuthorized();
    }
}
