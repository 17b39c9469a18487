/*
 * Ad callback event arguments: a placement id with either a failure reason or a reward flag.
 */
namespace AdiveryUnity {
    using System;
    
    public class AdiveryError : EventArgs {
        public string PlacementId;
        public string Reason;
    }

    public class AdiveryReward : EventArgs {
        public string PlacementId;
        public bool IsRewarded;
    }
}
