/*
 * Drives the startup connection flow and owns the please-wait and error pages. Connect can first
 * ask BanPhone about a phone ban and then asks UserInfo about a device ban. It then picks the
 * server URL, either the first line of a text file downloaded from url or ServerConfig's value,
 * and hands it to Core.Connect. When Core raises OnLoggedIn, OnConnected initializes ObvoTra_Time,
 * loads UserData, marks the session connected and raises OnConnectedEvent. The error page's retry
 * runs Connect again from the start.
 */
using System;
using System.IO;
using UnityEngine;


namespace ObvoTra
{
    public class Session : MonoBehaviour
    {
        private static Session _refrence;

        /// <summary>
        /// Set only by _endConnected, after time and user data have loaded; nothing here resets it.
        /// </summary>
        bool isConnected = false;

        [Header("API url")]
        [SerializeField] bool fetchNewUrl = false;
        [SerializeField] string url = "https://server-config.example/ObvoTra/erbserverinfo.txt";


        [SerializeField] private GameObject _pleasewaitPage;
        [SerializeField] private ErrorPage _errorClass;

        [Header("General")]
        [SerializeField] private bool autoConnect = false;
        [SerializeField] private bool checkBanPhone = false;

        public static Session Instance
        {
            get { return _refrence; }
        }

        private void Awake()
        {
            _refrence = this;
            
        }

        public bool IsConnected { get { return isConnected; } }

        public event Action OnConnectedEvent;

        /// <summary>
        /// Kept in UserPrefs under PlayCount, reading 0 when unset.
        /// </summary>
        public int PlayCount
        {
            get
            {
                return UserPrefs.Instance.GetInt("PlayCount", 0);
            }
            set
            {
                UserPrefs.Instance.SetInt("PlayCount", value);
            }
        }



        /// <summary>
        /// Core.Instance is dereferenced here, so Core's Awake must have run before this Start.
        /// </summary>
        private void Start()
        {
            _errorClass.OnRetry += _errorClass_OnRetry;
            Core.Instance.OnLoggedIn += Instance_OnLoggedIn;
            GoOffline();
            if (autoConnect)
            {
                Connect();
            }
        }

        private void Instance_OnLoggedIn()
        {
            OnConnected();
        }

        public void GoOffline()
        {
            _errorClass.Deactive();
            SetPleaseWait(false);
        }

        private void _errorClass_OnRetry()
        {
            Connect();
        }

        public void Connect()
        {
            if (checkBanPhone)
            {
                // The first callback receives the ban result; the second runs when the check
                // itself fails.
                BanPhone.Instance.Connect((ban) =>
                {
                    if(!ban)
                    {
                        checkDeviceBan();
                    }
                    else
                    {
                        Core.Instance.ShowBanPage();
                    }

                }, () =>
                {
                    ShowError("get phone ban error...");
                });
            }
            else
            {
                checkDeviceBan();
            }
        }
        void checkDeviceBan()
        {
            LoadingScreen.Instance.SetProgressText("ﺭﻭﺮﺳ ﯼﺯﺍﺪﻧﺍ ﻩﺍﺭ");
            // A banned device shows the ban page with the returned time and stops; otherwise the
            // server connection starts.
            UserInfo.Instance.CheckDeviceBan((isban, time) =>
            {
                if (isban)
                {
                    Core.Instance.ShowDeviceBanPage(time);
                }
                else
                {
                    connectToServer();
                }
            });
        }
        void connectToServer()
        {
            if (fetchNewUrl)
            {
                LoadingScreen.Instance.SetProgressText("ﺭﻭﺮﺳ ﯼﺯﺍﺪﻧﺍ ﻩﺍﺭ");
                StartCoroutine(getApiUrl());
            }
            else
            {
                Core.Instance.Connect(ServerConfig.Instance.ObvoTra_ServerURL);
            }
        }

        System.Collections.IEnumerator getApiUrl()
        {
            // WWW is Unity's older download class; yielding it resumes the coroutine when the
            // download ends.
            WWW www = new WWW(url);

            yield return www;

           

            if (string.IsNullOrEmpty(www.error))
            {
                var rd = new StringReader(www.text);
                // The first line of the response text is the base URL.
                Core.Instance.Connect(rd.ReadLine());
            }
            else
            {
                ShowError(www.error);
            }
            www.Dispose();
        }

        public void OnConnected()
        {
            LoadingScreen.Instance.SetProgressValue(0.6f);
            LoadingScreen.Instance.SetProgressText("ﺕﺎﻋﻼﻃﺍ ﺖﻓﺎﯾﺭﺩ");
            Debug.Log("ObvoTra Core Connected...");
            // Each step starts only in the previous step's success callback: time init, then user
            // data, then _endConnected. An error at either step shows the error page and stops the
            // chain.
            ObvoTra_Time.Instance.Init(() =>
            {
                Debug.Log("Time: 2 -" + Time.time.ToString());
                UserData.Instance.LoadDatas(() =>
                {
                    Debug.Log("Time: 3 -" + Time.time.ToString());
                    
                    LoadingScreen.Instance.SetProgressValue(0.8f);
                    LoadingScreen.Instance.SetProgressText("ﺖﺑﺎﻗﺭ ﯼﺯﺍﺪﻧﺍ ﻩﺍﺭ");
                    // OnConnectedEvent listeners run before the progress bar is set to full and
                    // its text is cleared.
                    _endConnected();
                    

                    LoadingScreen.Instance.SetProgressValue(1f);
                    LoadingScreen.Instance.SetProgressText("");
                }, (error) =>
                {
                    ShowError(error);
                });
            }, (error) =>
            {
                ShowError(error);
            });
        }

        private void _endConnected()
        {
            isConnected = true;
            OnConnectedEvent?.Invoke();
        }


        /// <summary>
        /// Only repeats the login, skipping the ban checks and the URL choice, so the base_Url from
        /// the last Core.Connect is reused.
        /// </summary>
        public void Reconnect()
        {
            Core.Instance.StartLogin();
        }

        /// <summary>
        /// Static so Core can call it without a reference; when no Session has woken, it does
        /// nothing.
        /// </summary>
        public static void SetPleaseWait(bool active) 
        {
            if(Instance)
            {
                Instance._pleasewaitPage.SetActive(active);
            }
        }

        /// <summary>
        /// The message is always logged, but the error page is activated only when a Session
        /// instance exists.
        /// </summary>
        public static void ShowError(string message)
        {
            Debug.LogError(message);

            SetPleaseWait(false);
            if(Instance)
            Instance._errorClass.Active(message);
        }
    }

}
