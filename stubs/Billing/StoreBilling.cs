// Stands in for the store's in-app billing SDK that InAppPurchases buys through (Cafe Bazaar /
// Myket). No payment can be made here: every purchase answers unpaid, unless a test has called
// SetPaid for that sku, which makes the next purchase of it answer paid with a new token.
using System;
using System.Collections.Generic;
using Proyecto26;

namespace Billing
{
    public class PurchaseResult
    {
        public string Sku;
        public bool Paid;
        /// <summary>The store's purchase token; null when unpaid.</summary>
        public string Token;
        public string Message;
    }

    public static class StoreBilling
    {
        private static readonly HashSet<string> _paid = new HashSet<string>();

        /// <summary>Asks the store to buy sku; the answer comes on a later frame.</summary>
        public static void Purchase(string sku, Action<PurchaseResult> onResult)
        {
            bool paid;
            lock (_paid)
                paid = _paid.Remove(sku);
            var result = paid
                ? new PurchaseResult { Sku = sku, Paid = true, Token = Guid.NewGuid().ToString("N"), Message = "Paid" }
                : new PurchaseResult { Sku = sku, Paid = false, Message = "Not paid" };
            StaticCoroutine.Later(() => onResult?.Invoke(result));
        }

        /// <summary>For tests only: the next purchase of sku answers paid.</summary>
        public static void SetPaid(string sku)
        {
            lock (_paid)
                _paid.Add(sku);
        }
    }
}
