/*
 * Builds a transaction for the current Core user and posts it to userData/addTransaction, reducing
 * the outcome to one bool for the caller. The two public methods differ only in the source they
 * pass: the caller's string for phone, the fixed "GamePlay" for gameplay.
 */
using System;
using ZalteMex;
using ZalteMex.Requests;
using ZalteMex.Responses;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Records where the player's currency came from in the server's transaction list.
    /// </summary>
    public class TransactionHelper : MonoBehaviour
    {
        static TransactionHelper _refrence;
        public static TransactionHelper Instance { get { return _refrence; } }

        private void Awake()
        {
            _refrence = this;
        }

        /// <summary>
        /// currency names what the amount is in; source says where it came from, e.g. "Phone-CODE".
        /// </summary>
        public void AddTransaction_Phone(int amount, string currency, string source, Action<bool> onResult)
        {
            // currency goes into addTransaction's description parameter, so it ends up in
            // Transaction.Description.
            addTransaction(amount, source, currency, onResult);
        }

        public void AddTransaction_GamePlay(int amount, string currency, Action<bool> onResult)
        {
            addTransaction(amount, "GamePlay", currency, onResult);
        }

        void addTransaction(int amount, string source, string description, Action<bool> onResult)
        {
            // Date is stamped from the device's own UTC clock when the request is built, not from
            // the synced server time.
            var req = new UserDataAddTransactionRequest
            {
                UserId = Core.Instance.ID,
                Transaction = new Transaction
                {
                    Amount = amount,
                    Source = source,
                    Description = description,
                    Date = DateTime.UtcNow
                }
            };
            // onResult gets true only when a response came back and its Success is set. A null
            // result or the error callback both give false.
            new Connection<UserDataAddTransactionRequest, UserDataAddTransactionResponse>().Post(
                "userData/addTransaction", req,
                (success, result, message) => onResult?.Invoke(result != null && result.Success),
                error => onResult?.Invoke(false));
        }
    }
}
