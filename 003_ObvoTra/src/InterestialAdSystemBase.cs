/*
 * Base for ad providers. A system counts as enabled only when ManualEnabled and systemEnabled are
 * both true. Subclasses report availability and show ads through a result callback.
 */
using System;
using UnityEngine;

public abstract class InterestialAdSystemBase : MonoBehaviour
{
    public string systemName;

    public bool IsEnabled => ManualEnabled && systemEnabled;
    public bool ManualEnabled = true;
    [HideInInspector] public bool systemEnabled = true;

    public abstract bool IsAdAvailable { get; }
    public abstract bool IsRewardAdAvailable { get; }

    bool isAvailable;

    public abstract void ShowAd(Action<AdShowResult, string> done, bool isForce = false);
}
