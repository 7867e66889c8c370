using System;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Syncs with the server's clock (time/getTime) and keeps its UTC now.
    /// </summary>
    public class ObvoTra_Time : MonoBehaviour
    {
        private static ObvoTra_Time _refrence;
        public static ObvoTra_Time Instance
        {
            get { return _refrence; }
        }

        private DateTime serverTime;
        private float syncTime;

        /// <summary>
        /// The server's UTC now: the synced time plus the time run since.
        /// </summary>
        public DateTime UtcNow
        {
            get { return serverTime.AddSeconds(Time.realtimeSinceStartup - syncTime); }
        }

        private void Awake()
        {
            _refrence = this;
        }

        public void Init(Action onDone, Action<string> onError)
        {
            var connection = new Connection<object, DateTime>();
            connection.Get("time/getTime", (success, result, message) =>
            {
                serverTime = result.ToUniversalTime();
                syncTime = Time.realtimeSinceStartup;
                onDone?.Invoke();
            }, onError);
        }
    }
}
