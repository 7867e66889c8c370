using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Loads the gem and coin pack lists in parallel and signals once both have arrived, or once
    /// when a request fails.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        private static Shop _refrence;
        public Data<bool> IsSynced = new Data<bool>();
        public ZalteMex.CurrencyPack[] GemPacks;
        public ZalteMex.CurrencyPack[] CoinPacks;

        public List<IConnection> Connections;

        public static Shop Instance
        {
            get { return _refrence; }
        }

        private void Awake()
        {
            _refrence = this;
        }

        Action _loadEnd;
        public void Load(Action onEnd)
        {
            _loadEnd = onEnd;
            // The lists of an earlier load are dropped, so only this load's answers complete it.
            CoinPacks = null;
            GemPacks = null;

            Connections = new List<IConnection>();
            // The body is a one-space string serialised as JSON; both requests need token and
            // Dementor, so this must run after login.
            var gems = new Connection<string,ZalteMex.CurrencyPack[]>(
                "Albus/getGemPacks", 
                " ", 
                OnGemPackResult,
                true,
                true);
            
            var coins = new Connection<string, ZalteMex.CurrencyPack[]>(
                "Albus/getCoinPacks",
                " ", 
                OnCoinPackResult,
                true,
                true);

            Connections.Add(gems);
            Connections.Add(coins);
            try
            {
                // Post only schedules work, so this catch sees setup errors only, not network
                // failures.
                foreach (var con in Connections)
                {
                    con.Post();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                throw;
            }
            
        }

        private void OnCoinPackResult(bool success, ZalteMex.CurrencyPack[] result, string message)
        {
            if (success)
            {
                CoinPacks = result;
                checkEnd();
            }
            else
            {
                // A failure ends the load once, without this list.
                _loadEnd?.Invoke();
                _loadEnd = null;
            }
        }

        private void OnGemPackResult(bool success, ZalteMex.CurrencyPack[] result, string message)
        {
            if (success)
            {
                GemPacks = result;
                checkEnd();
            }
            else
            {
                // A failure ends the load once, without this list.
                _loadEnd?.Invoke();
                _loadEnd = null;
            }
        }

        /// <summary>
        /// Finishes only when both lists are set and each has at least one pack. An empty list from
        /// the server leaves loading pending.
        /// </summary>
        void checkEnd()
        {
            if(CoinPacks == null)
            {
                return;
            }
            if (GemPacks == null)
            {
                return;
            }
            if (CoinPacks.Length > 0 && GemPacks.Length > 0 )
            {
                IsSynced.Set(true);
                _loadEnd?.Invoke();
            }
        }
    }

}
