/*
 * EventArgs payloads carrying an ad placement id plus either a failure reason or whether a reward
 * was earned.
 */
using System;

namespace AdiveryUnity
{
    public class AdiveryError : EventArgs
    {
        public string PlacementId;
        public string Reason;
    }
    public class AdiveryReward : EventArgs
    {
        public string PlacementId;
        public bool IsRewarded;
    }
}
