// Stands in for the SolveliaPT promotion service: it becomes ready a second after it is first
// used, shows a banner and a store (printed), and raises OnRewardCoin when a test calls RewardCoin
// (in the service, when a promoted offer pays out).
using System;
using Proyecto26;
using UnityEngine;

namespace SolveliaPT
{
    public class PromoteSystem
    {
        private static PromoteSystem _instance;

        public static PromoteSystem Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PromoteSystem();
                // Waits again if the engine was reset (its objects destroyed) before the service was ready.
                if (!_instance.IsReady && !_instance._waiting)
                    _instance._waiting = StaticCoroutine.Later(_instance.Ready, 1f);
                return _instance;
            }
        }

        private MonoBehaviour _waiting;

        public bool IsReady { get; private set; }

        public event Action OnReady;
        public event Action<int> OnRewardCoin;

        private void Ready()
        {
            IsReady = true;
            OnReady?.Invoke();
        }

        public void ShowBanner()
        {
            Debug.Log("PromoteSystem: banner shown");
        }

        public void ShowStore()
        {
            Debug.Log("PromoteSystem: store opened");
        }

        /// <summary>Raises OnRewardCoin with coins, as the service does when an offer pays out.</summary>
        public void RewardCoin(int coins)
        {
            OnRewardCoin?.Invoke(coins);
        }
    }
}
