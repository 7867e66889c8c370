/*
 * Connects the game to its backend. After a one-second reachability check it initializes
 * GameAnalytics, resolves a PlayFab title ID, and logs in with the device identifier. A successful
 * login sets Online, requests the discount value and runs the caller's success callback once. The
 * attempt started in Awake also raises OnConnectEvent, loads gift flags and queries server time. A
 * single Instance is shared, and CurrentState keeps attempts from overlapping.
 */
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerSystem : MonoBehaviour
{
    public enum Error
    {
        NoInternet,
        FailedToConnect,
    }
    public enum State
    {
        Offline,
        Connecting,
        Online
    }

    private static ServerSystem _refrence;

    public static ServerSystem Instance
    {
        get { return _refrence; }
    }

    /// <summary>
    /// Set to Connecting in Connect, to Online on login success, and back to Offline when there is
    /// no reachability or the login fails.
    /// </summary>
    public State CurrentState;
    public ServerTime MyServerTime;
    public string BackUpTitleID;
    public string PlayfabID;

    public bool GiftUpdated;
    public List<string> Gifts;

    public string[] Servers;

    private void Awake()
    {
        _refrence = this;
        // Because a connection starts in Awake, a later Connect call from a scene either succeeds
        // at once, if this attempt is Online, or returns without a callback while it is still
        // Connecting.
        Connect(Connect_OnSucces, Connect_OnError);
    }

    /// <summary>
    /// Runs only for the Awake attempt: OnConnectEvent listeners are notified, then gifts and time
    /// are requested, both relying on the Online state set by OnLoginSuccess.
    /// </summary>
    private void Connect_OnSucces()
    {
        if (OnConnectEvent != null)
        {
            OnConnectEvent();
        }
        CheckForGifts_Playfab();
        ConnectToTimeService();
    }

    private void Connect_OnError(Error obj)
    {
        Debug.Log("Connection Failed... : " + obj);
    }

    //OnConnected event
    public event Action OnConnectEvent;

    //OnGifted event
    public event Action OnGiftEvent;

    System.Action connect_onSucces;
    Action<Error> connect_onError;

    /// <summary>
    /// Multiplier taken from title data; it stays 1 until a DiscountPrice value arrives and is
    /// reset to 1 at each login and on a fetch error.
    /// </summary>
    public float GetDiscount
    {
        get
        {
            return discountPrice;
        }
    }
    public event Action<float> OnDiscountPrice;



    //取得伺服器連線狀態
    public void Connect(Action onSucces, Action<Error> onError)
    {
        // When already online, the success callback runs synchronously and no new login is made.
        if (CurrentState == State.Online)
        {
            onSucces();
            return;
        }
        // A call made while Connecting returns without invoking either callback, so only the first
        // caller's callbacks are used.
        if (CurrentState == State.Connecting)
            return;

        CurrentState = State.Connecting;
        // The callbacks are stored only after reachability passes; without reachability the
        // caller's onError gets NoInternet directly and the state returns to Offline.
        StartCoroutine(CheckInternetConnection(delegate (bool isConnect) {
            if (isConnect)
            {
                connect_onSucces = onSucces;
                connect_onError = onError;
                _connect();
            }
            else
            {
                CurrentState = State.Offline;
                onError(Error.NoInternet);
            }
        }));

    }

    void _connect()
    {
        GameAnalytics.Initialize();
        // With no cached title ID, GetRemoteConfig runs after a 4-second Invoke delay. Once an ID
        // is stored in PlayerPrefs, later connects skip remote config entirely.
        if (string.IsNullOrEmpty(playfabTitleID))
        {
            Invoke("GetRemoteConfig", 4.0f);
            return;
        }
        ConnectToPlayfab();
    }

    public void GetRemoteConfig()
    {
        // A non-empty CServer remote value wins, otherwise BackUpTitleID is used; either one is
        // written to PlayerPrefs through playfabTitleID.
        string remoteCS = GameAnalytics.GetRemoteConfigsValueAsString("CServer");
        if (!string.IsNullOrEmpty(remoteCS))
            playfabTitleID = remoteCS;
        else
            playfabTitleID = BackUpTitleID;

        ConnectToPlayfab();
    }

    public string playfabTitleID
    {
        get
        {
            return PlayerPrefs.GetString("playfabTitleID");
        }
        set
        {
            PlayerPrefs.SetString("playfabTitleID", value);
        }
    }

    #region PlayFab

    private void ConnectToPlayfab()
    {
        Debug.Log("Playfab title id: " + playfabTitleID);
        PlayFabSettings.staticSettings.TitleId = playfabTitleID;
        var request = new LoginWithCustomIDRequest
        {
            CustomId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginFailure);
    }

    /// <summary>
    /// Failure sets Offline, calls the stored error callback with FailedToConnect, then clears that
    /// callback.
    /// </summary>
    private void OnLoginFailure(PlayFabError obj)
    {
        CurrentState = State.Offline;
        if (connect_onError != null)
        {
            connect_onError(Error.FailedToConnect);
            connect_onError = null;
        }
    }

    private void OnLoginSuccess(LoginResult obj)
    {
        PlayfabID = obj.PlayFabId;
        CurrentState = State.Online;
        // The discount request is sent before the success callback runs, but its reply arrives
        // later, so GetDiscount can still read 1 right after connecting.
        check_discount();
        EndServer_Correct();
    }

    private float discountPrice = 1;
    private void check_discount()
    {
        Debug.Log("check_discount");
        discountPrice = 1;
        GetTitleDataRequest request = new GetTitleDataRequest();
        request.Keys = new List<string>();
        request.Keys.Add("DiscountPrice");
        PlayFabClientAPI.GetTitleData(request, OnGetTitleData, OnGetTitleDataError);
    }

    private void OnGetTitleData(GetTitleDataResult obj)
    {
        string str = "";
        // Only a present DiscountPrice key changes the value and raises OnDiscountPrice; for
        // example, "0.8" sets 0.8, while a missing key leaves 1 and raises nothing.
        if (obj.Data.TryGetValue("DiscountPrice", out str))
        {
            Debug.Log("Get key: " + str);
            discountPrice = float.Parse(str);
            OnDiscountPrice?.Invoke(discountPrice);
        }
    }

    private void OnGetTitleDataError(PlayFabError obj)
    {
        discountPrice = 1;
        OnDiscountPrice?.Invoke(discountPrice);
    }
    #endregion

    #region Time service
    public void ConnectToTimeService()
    {
        MyServerTime.GetTime(delegate (DateTime t) {
            Debug.Log("Time: " + t);
        }, delegate (string error) {
        });
    }
    #endregion
    void EndServer_Correct()
    {
        if (connect_onSucces != null)
        {
            connect_onSucces();
            connect_onSucces = null;
        }
    }

    #region Gift
    private void CheckForGifts_Playfab()
    {
        if (CurrentState == State.Online)
        {
            PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result=> {
                GiftUpdated = true;
                // Gifts is replaced on each response, so a flag that is turned off in title data
                // drops out of the list.
                Gifts = new List<string>();
                if (result.Data != null && result.Data.ContainsKey("DerbyGift"))
                {
                    // Each flag uses a substring test, so any value containing 1, such as "1" or
                    // "10", enables the gift.
                    if (result.Data["DerbyGift"].Contains("1"))
                    {
                        Gifts.Add("DerbyGift");
                    }
                }
                if (result.Data != null && result.Data.ContainsKey("RamadanEvent"))
                {
                    if (result.Data["RamadanEvent"].Contains("1"))
                    {
                        Gifts.Add("RamadanEvent");
                    }
                }

                if (result.Data != null && result.Data.ContainsKey("EidyOffer"))
                {
                    if (result.Data["EidyOffer"].Contains("1"))
                    {
                        Gifts.Add("EidyOffer");
                    }
                }

                if (result.Data != null && result.Data.ContainsKey("Nowruz"))
                {
                    if (result.Data["Nowruz"].Contains("1"))
                    {
                        Gifts.Add("Nowruz");
                    }                    
                }

                if (result.Data != null && result.Data.ContainsKey("WantedPoster"))
                {
                    // The checks run in the order 1, 2, 3, and only the first match is added; for
                    // example, "2" gives WantedPoster1 and "12" gives WantedPoster0.
                    if (result.Data["WantedPoster"].Contains("1"))
                    {
                        Gifts.Add("WantedPoster0");
                    }
                    else if (result.Data["WantedPoster"].Contains("2"))
                    {
                        Gifts.Add("WantedPoster1");
                    }
                    else if (result.Data["WantedPoster"].Contains("3"))
                    {
                        Gifts.Add("WantedPoster2");
                    }
                }

                if (result.Data != null && result.Data.ContainsKey("WantedShow"))
                {
                    if (result.Data["WantedShow"].Contains("1"))
                    {
                        Gifts.Add("WantedShow0");
                    }
                    else if (result.Data["WantedShow"].Contains("2"))
                    {
                        Gifts.Add("WantedShow1");
                    }
                    else if (result.Data["WantedShow"].Contains("3"))
                    {
                        Gifts.Add("WantedShow2");
                    }
                }
                // Listeners are raised only on a successful response; on error, Gifts and
                // GiftUpdated keep their previous values.
                if (OnGiftEvent != null)
                {
                    OnGiftEvent();
                }
                
            }, error => {
                Debug.Log("Got error getting titleData:");
                Debug.Log(error.GenerateErrorReport());
            });
        }
    }
    #endregion

    #region ServerUpdate
    public void CheckForUpdate()
    {
        
        ServerUpdate.CheckUpdates(delegate (bool haveUpdate,bool force) {
            if (haveUpdate)
            {
                // An empty UpdateURL, or one equal to none after trimming and ignoring case, falls
                // back to the store URL from MainManager.
                string dUrl = GameAnalytics.GetRemoteConfigsValueAsString("UpdateURL");
                if (string.IsNullOrEmpty(dUrl) || dUrl.ToLower().Trim() == "none")
                    dUrl =  MainManager.Instance.GetStoreURL();

                // A forced update offers a single action: open the link, then quit the app.
                if (force)
                {
                    //forced
                    MessageBox.Instance.ShowMessage(".ﺖﺳﺍ ﺩﻮﺟﻮﻣ ﯼﺯﺎﺑ ﯼﺍﺮﺑ ﯼﺭﻭﺮﺿ ﯽﻧﺎﺳﺭﺯﻭﺮﺑ ﮏﯾ", ".ﺪﯿﻨﮐ ﯽﻧﺎﺳﺭﺯﻭﺮﺑ ﺍﺭ ﻥﺁ ﯼﺯﺎﺑ ﺯﺍ ﻩﺩﺎﻔﺘﺳﺍ ﯼﺍﺮﺑ ﺎﻔﻄﻟ", () =>
                    {
                        Application.OpenURL(dUrl);
                        Application.Quit();
                    });
                }
                else
                {
                    //not forced
                    MessageBox.Instance.AskMeessage(".ﺖﺳﺍ ﺩﻮﺟﻮﻣ ﯼﺯﺎﺑ ﯼﺍﺮﺑ ﺪﯾﺪﺟ ﯽﻧﺎﺳﺭﺯﻭﺮﺑ ﮏﯾ", ".ﺪﯿﻨﮐ ﯽﻧﺎﺳﺭﺯﻭﺮﺑ ﺍﺭ ﯼﺯﺎﺑ ﻪﮐ ﻢﯿﻨﮑﯿﻣ ﺩﺎﻬﻨﺸﯿﭘ ﺮﺘﻬﺑ ﻪﺑﺮﺠﺗ ﯼﺍﺮﺑ", (bool yes) =>
                     {
                         if (yes)
                             Application.OpenURL(dUrl);
                     });
                }
            }
        });
    }
    #endregion

    public static IEnumerator CheckInternetConnection(Action<bool> syncResult)
    {
        // The one-second wait happens before Application.internetReachability is read, and the
        // result is passed to the callback instead of being returned.
        yield return new WaitForSeconds(1f);
        if (Application.internetReachability == NetworkReachability.NotReachable)
            syncResult(false);
        else
            syncResult(true);
    }
}
