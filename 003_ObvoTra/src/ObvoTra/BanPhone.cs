/*
 * Posts the device model to auth/checkBanPhone and passes the answer's IsBan to the banned
 * callback. On a failed call it logs the error and calls onError instead. Instance is the last
 * BanPhone whose Awake ran.
 */
using System;
using ZalteMex.Requests;
using ZalteMex.Responses;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Asks the server whether this phone (its device model) is banned.
    /// </summary>
    public class BanPhone : MonoBehaviour
    {
        private static BanPhone _refrence;
        public static BanPhone Instance
        {
            get { return _refrence; }
        }

        private void Awake()
        {
            _refrence = this;
        }

        public void Connect(Action<bool> banned, Action onError)
        {
            // DeviceId holds the device model string, so every phone of the same model sends the
            // same value.
            var request = new UserInfoCheckDeviceBanRequest { DeviceId = SystemInfo.deviceModel };
            var connection = new Connection<UserInfoCheckDeviceBanRequest, UserInfoCheckDeviceBanResponse>();
            connection.Post("auth/checkBanPhone", request, (success, result, message) =>
            {
                banned?.Invoke(result.IsBan);
            }, (error) =>
            {
                Debug.LogError("checkBanPhone failed: " + error);
                onError?.Invoke();
            }, false, false);
        }
    }
}
