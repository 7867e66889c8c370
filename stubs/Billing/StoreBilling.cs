// Stands in for the store's in-app billing SDK that InAppPurchases buys through (Cafe Bazaar /
// Myket). No payment can be made here: every purchase answers unpaid, unless a test has called
// SetPaid for that sku, which makes the next purchase of it answer paid with the token given or a new one.
using System;
using System.Collections.Generic;
using Proyecto26;

namespace Billing
{
    public class PurchaseResult
    {
        public bool Paid;
        /// <summary>The store's purchase token; null when unpaid.</summary>
        public string Token;
        public string Message;
    }

    public static class StoreBilling
    {
        private static readonly Dictionary<string, string> _paid = new Dictionary<string, string>();

        /// <summary>Asks the store to buy sku; the answer comes on a later frame.</summary>
        public static void Purchase(string sku, Action<PurchaseResult> onResult)
        {
            bool paid;
            string token;
            lock (_paid)
                paid = _paid.Remove(sku, out token);
            var result = paid
                ? new PurchaseResult { Paid = true, Token = token ?? Guid.NewGuid().ToString("N"), Message = "Paid" }
                : new PurchaseResult { Paid = false, Message = "Not paid" };
            StaticCoroutine.Later(() => onResult?.Invoke(result));
        }

        /// <summary>For tests only: the next purchase of sku answers paid, with token if given.</summary>
        public static void SetPaid(string sku, string token = null)
        {
            lock (_paid)
                _paid[sku] = token;
        }
    }
}
