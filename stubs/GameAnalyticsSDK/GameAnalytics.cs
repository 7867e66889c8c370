// Stands in for the GameAnalytics Unity SDK: Initialize, the events the game sends (each printed)
// and the remote configs, read on Initialize from a local JSON file.
//   Remote configs: the file named by the GA_REMOTE_CONFIGS environment variable, else
//   remote-configs.json next to the program; one JSON object of string values.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source, Sink }

    public enum GAProgressionStatus { Start, Fail }

    public enum GAAdAction { Undefined, FailedShow, RewardReceived, Request }

    public enum GAAdType { Undefined, RewardedVideo, Interstitial }

    public static class GameAnalytics
    {
        private static Dictionary<string, string> _remoteConfigs;

        public static void Initialize()
        {
            string path = Environment.GetEnvironmentVariable("GA_REMOTE_CONFIGS");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppContext.BaseDirectory, "remote-configs.json");
            _remoteConfigs = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
            Debug.Log("GameAnalytics: initialized, remote configs " + JsonConvert.SerializeObject(_remoteConfigs));
        }

        /// <summary>The key's value, or defaultValue before Initialize or for an unknown key.</summary>
        public static string GetRemoteConfigsValueAsString(string key, string defaultValue = null)
        {
            string value;
            if (_remoteConfigs != null && _remoteConfigs.TryGetValue(key, out value))
                return value;
            return defaultValue;
        }

        public static void NewAdEvent(GAAdAction adAction, GAAdType adType, string adSdkName, string adPlacement)
        {
            Send("ad", adAction, adType, adSdkName, adPlacement);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03 = null)
        {
            Send("progression", progressionStatus, progression01, progression02, progression03);
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("design", eventName);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send("resource", flowType, currency, amount, itemType, itemId);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Send("business", currency, amount, itemType, itemId, cartType);
        }

        private static void Send(string kind, params object[] fields)
        {
            Debug.Log("GameAnalytics " + kind + " event: " + string.Join(":", Array.FindAll(fields, f => f != null)));
        }
    }
}
