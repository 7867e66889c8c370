using System;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Caches one server timestamp and advances it with the local clock between syncs.
/// </summary>
public class ServerTime : MonoBehaviour
{
    // Private members
    private DateTime serverTime; // Our cached server time.
    /// <summary>
    /// Starts at DateTime.MinValue, so the first GetTime always syncs.
    /// </summary>
    private DateTime syncTime;   // Time when we last synced with the server.

    // The time web service (a setting).
    public string TimeServiceURL = "http://time.example/_webservices/currenttime.php";

    #region HTTP GET RESPONSE METHODS

    public void FetchUctTime(Action<DateTime> onDone, Action<string> onError = null)
    {
        // When not online, local DateTime.Now is returned. GetTime then caches it as server time
        // for up to an hour.
        if (ServerSystem.Instance.CurrentState== ServerSystem.State.Online)
        {
            StartCoroutine(_FetchUctTime(onDone, onError));
        }
        else
        {
            onDone(DateTime.Now);
        }
    }

    /// <summary>
    /// Tries the HTTP endpoint first. On a request error or a non-integer body, it falls back to
    /// the PlayFab cloud script "getUTC".
    /// </summary>
    private IEnumerator _FetchUctTime(Action<DateTime> onDone, Action<string> onError)
    {
        DateTime dtDateTime = DateTime.MinValue;
        using WWW www = new WWW(TimeServiceURL);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            long milliSecondsUnix = 0;
            if (Int64.TryParse(www.text,out milliSecondsUnix))
            {
                // Set epoc as unix epoc.
                dtDateTime = new DateTime(1970, 1, 1);
                // What was returned was the number of milliseconds since the Unix Epoch, so add that many milliseconds to the epoc to get our current time.
                dtDateTime = dtDateTime.AddMilliseconds(milliSecondsUnix);
                // 12600 s is 3 h 30 min, so 12:00 UTC becomes 15:30. The result's Kind is
                // Unspecified.
                dtDateTime = dtDateTime.AddSeconds(12600);              // برای اختلاف وقت با گرینویچ
                                                                        // Notify caller
                if (onDone != null)
                    onDone(dtDateTime);
                yield break;
            }
        }
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "getUTC",
        }, result => {
            object o = null;
            (result.FunctionResult as PlayFab.Json.JsonObject)?.TryGetValue("messageValue", out o);
            double milliSecondsUnix = 0;
            if (double.TryParse(o?.ToString(),out milliSecondsUnix))
            {
                // Set epoc as unix epoc.
                dtDateTime = new DateTime(1970, 1, 1);
                // What was returned was the number of milliseconds since the Unix Epoch, so add that many milliseconds to the epoc to get our current time.
                dtDateTime = dtDateTime.AddMilliseconds(milliSecondsUnix);
                dtDateTime = dtDateTime.AddSeconds(12600);              // برای اختلاف وقت با گرینویچ
                                                                        // Notify caller
                if (onDone != null)
                    onDone(dtDateTime);
            }
            else
            {
                if (onError != null)
                    onError("Playfab Unknown Error");
            }
        }, error => {
            if (onError != null)
                onError(error.ErrorMessage);
        });
    }
    #endregion
    #region BUILT IN TIME METHODS

    /// <summary>
    /// Re-syncs once an hour or more has passed. Otherwise it adds local elapsed time: synced at
    /// 10:00 with server 12:00, a call at 10:20 returns 12:20. Failures leave the cache untouched,
    /// so the next call retries.
    /// </summary>
    public void GetTime(Action<DateTime> result, Action<string> Error = null)
    {
        TimeSpan span = DateTime.Now - syncTime;

        // Sync with the server if it's our first time getting the time, or its been too long since last time we
        // synced with the server. 
        if (span >= new TimeSpan(1, 0, 0)) // Re-sync once per hour.
        {
            FetchUctTime(delegate (DateTime result2) {
                syncTime = DateTime.Now;
                serverTime = result2;
                if (result != null)
                    result(serverTime);
            }, delegate (string error) {
                if (Error != null)
                    Error(error);
            });
        }
        else
        {
            if (result != null)
                result(serverTime + span);
        }
    }
    #endregion
}
