/*
 * Adivery ad provider. Start configures the SDK with AppId, registers a listener, and requests one
 * rewarded placement and one interstitial placement. Load and error callbacks keep an availability
 * flag for each placement. ShowAd stores the caller's callback in _done and shows either the
 * forced interstitial or the rewarded ad; if nothing is loaded, it answers Failed at once. The
 * close callbacks report the result through _done and then clear it, so the callback runs once.
 */
using System;
using System.Diagnostics;
using AdiveryUnity;
using UnityEngine;

public class NewAdiveryHelper : InterestialAdSystemBase
{
    public string AppId;
    public string RewardAd_ID;
    public string Force_ID;

    bool isAvailble_reward;
    bool isAvailble_force;

    AdiveryListener listenerInterstitial;

    private Action<AdShowResult, string> _done;


    private void Start()
    {
        UnityEngine.Debug.Log("adivery base start...");
        Adivery.Configure(AppId);

        listenerInterstitial = new AdiveryListener();
        listenerInterstitial.OnError += OnError;
        listenerInterstitial.OnInterstitialAdLoaded += OnInterstitialAdLoaded;
        listenerInterstitial.OnInterstitialAdClosed += ListenerInterstitial_OnInterstitialAdClosed;


        listenerInterstitial.OnRewardedAdLoaded += OnRewardedLoaded;
        listenerInterstitial.OnRewardedAdClosed += OnRewardedClosed;

        Adivery.AddListener(listenerInterstitial);
        // Both placements are requested after the listener is added, so their load and error
        // callbacks reach it.
        Adivery.PrepareRewardedAd(RewardAd_ID);
        Adivery.PrepareInterstitialAd(Force_ID);
    }

    private void ListenerInterstitial_OnInterstitialAdClosed(object sender, string e)
    {
        // An interstitial close reports Showed, since it carries no reward state.
        _done?.Invoke(AdShowResult.Showed, "");
        _done = null;
    }

    public void OnInterstitialAdLoaded(object caller, string placementId)
    {
        isAvailble_force = true;
    }

    public void OnError(object caller, AdiveryError error)
    {
        // Errors on any other placement are only logged.
        if (error.PlacementId == RewardAd_ID)
        {
            isAvailble_reward = false;
        }
        else if (error.PlacementId == Force_ID)
        {
            isAvailble_force = false;
        }

        UnityEngine.Debug.Log("placement: " + error.PlacementId + " error: " + error.Reason);
    }

    public void OnRewardedLoaded(object caller, string placementId)
    {
        isAvailble_reward = true;
    }

    public void OnRewardedClosed(object caller, AdiveryReward reward)
    {
        if (reward.IsRewarded)
        {
            _done?.Invoke(AdShowResult.Showed, "");
        }
        else
        {
            _done?.Invoke(AdShowResult.CancelledByUser, "");
        }
        _done = null;
    }

    public override bool IsRewardAdAvailable => isAvailble_reward;

    /// <summary>
    /// True when either placement has loaded, so ShowAd still checks the chosen placement with
    /// Adivery.IsLoaded before showing it.
    /// </summary>
    public override bool IsAdAvailable => isAvailble_force || isAvailble_reward;

    public override void ShowAd(Action<AdShowResult, string> done, bool isForce = false)
    {
        if (IsAdAvailable)
        {
            if (isForce)
            {
                if (Adivery.IsLoaded(Force_ID))
                {
                    // Only one callback is kept, so a second ShowAd before the close replaces the
                    // first.
                    _done = done;
                    Adivery.Show(Force_ID);
                }
                else
                {
                    done?.Invoke(AdShowResult.Failed, "");
                }
            }
            else
            {

                if (Adivery.IsLoaded(RewardAd_ID))
                {
                    _done = done;
                    Adivery.Show(RewardAd_ID);
                }
                else
                {
                    done?.Invoke(AdShowResult.Failed, "");
                }
            }
        }
        else
        {
            done?.Invoke(AdShowResult.Failed, "");
        }
    }
}
