using System;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Where the game's server is: ObvoTra_ServerURL is the base URL Session hands to Core.
    /// Connect goes on when the device has a network, else reports the error.
    /// </summary>
    public class ServerConfig : MonoBehaviour
    {
        private static ServerConfig _refrence;
        public static ServerConfig Instance
        {
            get { return _refrence; }
        }

        public string ObvoTra_ServerURL;

        private void Awake()
        {
            _refrence = this;
        }

        public void Connect(Action onDone, Action onError)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogError("ServerConfig: no internet");
                onError?.Invoke();
                return;
            }
            onDone?.Invoke();
        }
    }
}
