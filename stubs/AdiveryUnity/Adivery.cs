// Stands in for the Adivery ad SDK for Unity (Adivery, AdiveryListener, NativeAd): placements load a
// few frames after they are prepared, Show plays nothing and raises the close event (a rewarded
// placement with IsRewarded), then the placement loads again; a native ad loads a headline and a
// blank icon. The event payloads AdiveryError and AdiveryReward are the game's own copy in
// 003_ObvoTra/src/AdiveryUnity/AdiveryModel.cs, so this folder is compiled with the game's scripts
// (ObvoTra.csproj), as the SDK's scripts are in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdiveryUnity
{
    public class AdiveryListener
    {
        public event EventHandler<AdiveryError> OnError;
        public event EventHandler<string> OnInterstitialAdLoaded;
        public event EventHandler<string> OnInterstitialAdClosed;
        public event EventHandler<string> OnRewardedAdLoaded;
        public event EventHandler<AdiveryReward> OnRewardedAdClosed;

        internal void Error(string placementId, string reason)
        {
            OnError?.Invoke(this, new AdiveryError { PlacementId = placementId, Reason = reason });
        }

        internal void Loaded(string placementId, bool rewarded)
        {
            (rewarded ? OnRewardedAdLoaded : OnInterstitialAdLoaded)?.Invoke(this, placementId);
        }

        internal void Closed(string placementId, bool rewarded)
        {
            if (rewarded)
                OnRewardedAdClosed?.Invoke(this, new AdiveryReward { PlacementId = placementId, IsRewarded = true });
            else
                OnInterstitialAdClosed?.Invoke(this, placementId);
        }
    }

    public static class Adivery
    {
        internal const int LoadFrames = 3;

        private static readonly List<AdiveryListener> _listeners = new List<AdiveryListener>();
        // Prepared placements: id -> rewarded; and those loaded now.
        private static readonly Dictionary<string, bool> _placements = new Dictionary<string, bool>();
        private static readonly HashSet<string> _loaded = new HashSet<string>();

        public static void Configure(string appId)
        {
            Debug.Log("Adivery: configured for app " + appId);
        }

        public static void AddListener(AdiveryListener listener)
        {
            _listeners.Add(listener);
        }

        public static void PrepareRewardedAd(string placementId)
        {
            Prepare(placementId, true);
        }

        public static void PrepareInterstitialAd(string placementId)
        {
            Prepare(placementId, false);
        }

        public static bool IsLoaded(string placementId)
        {
            return _loaded.Contains(placementId);
        }

        public static void Show(string placementId)
        {
            if (!_loaded.Remove(placementId))
            {
                AdiveryFrames.Later(0, () => _listeners.ForEach(l => l.Error(placementId, "Ad is not loaded")));
                return;
            }
            bool rewarded = _placements[placementId];
            Debug.Log("Adivery: showing " + (rewarded ? "rewarded" : "interstitial") + " ad " + placementId);
            AdiveryFrames.Later(1, () =>
            {
                _listeners.ForEach(l => l.Closed(placementId, rewarded));
                Prepare(placementId, rewarded);
            });
        }

        private static void Prepare(string placementId, bool rewarded)
        {
            _placements[placementId] = rewarded;
            AdiveryFrames.Later(LoadFrames, () =>
            {
                _loaded.Add(placementId);
                _listeners.ForEach(l => l.Loaded(placementId, rewarded));
            });
        }
    }

    public class NativeAd
    {
        private readonly string _placementId;
        private string _headline;
        private Texture2D _icon;

        public event EventHandler OnAdLoaded;
        public event EventHandler<string> OnError;

        public NativeAd(string placementId)
        {
            _placementId = placementId;
        }

        public void LoadAd()
        {
            AdiveryFrames.Later(Adivery.LoadFrames, () =>
            {
                _headline = "Adivery ad " + _placementId;
                _icon = new Texture2D(64, 64);
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public string GetHeadline()
        {
            return _headline;
        }

        public Texture2D GetIconTexture2D()
        {
            return _icon;
        }

        public void RecordClick()
        {
            Debug.Log("Adivery: native ad " + _placementId + " clicked");
        }
    }

    /// <summary>The hidden object whose coroutines bring the SDK's answers on the frame loop.</summary>
    internal class AdiveryFrames : MonoBehaviour
    {
        private static AdiveryFrames _runner;

        internal static void Later(int frames, Action done)
        {
            if (_runner == null)
            {
                var go = new GameObject("Adivery");
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<AdiveryFrames>();
            }
            _runner.StartCoroutine(later(frames, done));
        }

        private static IEnumerator later(int frames, Action done)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
            done();
        }
    }
}
