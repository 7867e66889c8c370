/*
 * Decides whether an app update is required or optional by comparing Application.version with two
 * remote-config versions, ForceUV and AvailableUV. The outcome is passed to the callback as a pair
 * of flags: haveUpdate, then force.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;
    public class ServerUpdate
    {
        public static string LastForce
        {
            get
            {
                return UserData.GetString("GameLastForceVersion", "");
            }
            set
            {
                UserData.SetString("GameLastForceVersion", value);
            }
        }
        public static void CheckUpdates(Action<bool, bool> result)
        {
            // A non-empty ForceUV is saved in UserData, so the last forced version stays in effect
            // even after the remote value goes empty.
            string remoteV = GameAnalytics.GetRemoteConfigsValueAsString("ForceUV");
            if (!string.IsNullOrEmpty(remoteV))
                LastForce = remoteV;

            string serverUV = GameAnalytics.GetRemoteConfigsValueAsString("AvailableUV");

            if (!string.IsNullOrEmpty(LastForce) && NewIsHigher(Application.version, LastForce))
            {
                //mandatory update
                if (result != null) result(true, true);
            }
            else if (!string.IsNullOrEmpty(serverUV) && NewIsHigher(Application.version, serverUV))
            {
                if (result != null)
                    result(true, false); //not mandatory update
            }
            else
            {
                if (result != null)
                {
                    //mu is false
                    result(false, false);
                }
            }
        }

        public static bool NewIsHigher(string currentV, string serverV)
        {
            int[] cV = GetNumbers(currentV);
            int[] sV = GetNumbers(serverV);
            // Walks the server parts in order and treats missing current parts as 0; for example,
            // current 1.2 against server 1.2.1 gives true, and current 1.2.5 against server 1.2
            // gives false.
            for (int i = 0; i < sV.Length; i++)
            {
                int current = i < cV.Length ? cV[i] : 0;
                if (sV[i] > current)
                    return true;
                if (sV[i] < current)
                    return false;
            }

            return false;
        }

        static int[] GetNumbers(string version)
        {
            string[] ss = version.Split(new char[] { '.' });
            int[] numbers = new int[ss.Length];
            for (int i = 0; i < ss.Length; i++)
            {
                // Each dot-separated part must be an integer, otherwise int.Parse throws.
                numbers[i] = int.Parse(ss[i]);
            }
            return numbers;
        }
    }
