using System;
using UnityEngine;

/// <summary>
/// Buys store items through the billing of the store the build is made for.
/// </summary>
public class InAppPurchases : MonoBehaviour
{
    public enum Stores
    {
        CafeBazaar,
        Myket
    }

    static InAppPurchases _refrence;
    public static InAppPurchases Instance { get { return _refrence; } }

    public Stores Store;

    private void Awake()
    {
        _refrence = this;
    }

    /// <summary>
    /// result gets the purchase state (0 paid, 1 not), whether it was paid, and the purchase token
    /// when paid or the store's message when not.
    /// </summary>
    public void Buy(string sku, Action<int, bool, string> result)
    {
        Billing.StoreBilling.Purchase(sku, r =>
        {
            result(r.Paid ? 0 : 1, r.Paid, r.Paid ? r.Token : r.Message);
        });
    }
}
