/*
 * Runs the sign-in with the game server and holds the session secrets that Connection adds to its
 * headers. Connect sets base_Url and, when no ID is stored, registers a guest account first; then
 * StartLogin posts auth/login. A successful login stores the token and Dementor key encrypted in
 * memory and fires OnLoggedIn unless the account is banned. ID and Key persist in PlayerPrefs with
 * a copy in Saving, which is read when PlayerPrefs is empty. Register, RegisterWithPhone and Login
 * post without token or Dementor header and report through callbacks.
 */
using System;
using System.Collections.Generic;
using ZalteMex.ObvoTra;
using ZalteMex.Requests;
using ZalteMex.Responses;
using UnityEngine;

namespace ObvoTra
{
    public class Core : MonoBehaviour
    {
        public string Defualt_Url = "https://localhost:7229/";
        
        /// <summary>
        /// Set in Awake, so Instance is null until then, and if several Core objects exist the last
        /// one to wake is the one used.
        /// </summary>
        private static Core _refrence;
        public static Core Instance
        {
            get { return _refrence; }
        }

        public bool RecoverOldAccount = false;
        /// <summary>
        /// Empty until Connect runs; every Connection prepends it to its path, so requests must not
        /// be sent before Connect has set it.
        /// </summary>
        public string base_Url;
        //State
        const string AppKey = "YOUR_APP_KEY";
        const string DementorKey = "YOUR_DEMENTOR_KEY";
        //Data
        string t;
        /// <summary>
        /// Set true only after a non-banned login; nothing in this class sets it back to false.
        /// </summary>
        bool isLogged = false;

        public bool IsOnline { get { return isLogged; } }

        private void Awake()
        {
            _refrence = this;
            // AotHelper.Ensure calls make sure the generic dictionary and list types that JSON
            // deserialization needs are generated in AOT builds such as IL2CPP, where unused
            // generic code can be stripped.
            Newtonsoft.Json.Utilities.AotHelper.EnsureDictionary<string, string>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<int>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<string>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<bool>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.User>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.CurrencyPack>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.CoinCurrencyPack>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.GemCurrencyPack>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.Match>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.Chest>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.Match>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<ZalteMex.Transaction>();

        }


        public event Action OnLoggedIn;
        public event Action OnLogOuted;

        [SerializeField] private BanPage _banPage;
        [SerializeField] private RegisterMethod _registerMethodPage;
        [SerializeField] private BanDevicePage _banDevicePage;

        public void ShowBanPage()
        {
            _banPage.Active();
        }

        public void ShowDeviceBanPage(int timeToOpen)
        {
            _banDevicePage.Active(timeToOpen);
        }

        /// <summary>
        /// The token is held only as Dementor.Encrypt output and is decrypted on each GetT, so SetT
        /// and GetT must pass the same key number.
        /// </summary>
        void SetT(string token)
        {
            t = Dementor.Encrypt(token, 7575);
        }
        public string GetT()
        {
            return Dementor.Decrypt(t, 7575);
        }

        string dk;
        /// <summary>
        /// The integer key from login is stored the same way, as encrypted text; GetDK parses the
        /// decrypted text with int.Parse, which throws if it is not an integer.
        /// </summary>
        void SetDK(int _dk)
        {
            dk = Dementor.Encrypt(_dk.ToString(), 7572);
        }
        public int GetDK()
        {
            return int.Parse(Dementor.Decrypt(dk, 7572));
        }

        public (string, string) GetHeader_AppKey()
        {
            return ("AppKey", AppKey);
        }

        /// <summary>
        /// Each request starts from this fresh dictionary holding only Content-Type
        /// application/json; the Add helpers below then fill it in place.
        /// </summary>
        public Dictionary<string, string> GetNewHeader()
        {
            Dictionary<string, string> _h = new Dictionary<string, string>();
            _h.Add("Content-Type", "application/json");
            return _h;
        }
        public void AddAppKey(ref Dictionary<string,string> d)
        {
            d.Add("AppKey", AppKey);
        }
        public void AddToken(ref Dictionary<string, string> d)
        {
            // The header value is "bearer " followed by the decrypted token.
            d.Add("Authorization", "bearer " + GetT());
        }
        public void AddDementor(ref Dictionary<string, string> d)
        {
            // The constant DementorKey is encrypted with the integer key from the latest login, so
            // this header depends on that login.
            d.Add("Dementor", Dementor.Encrypt(DementorKey, GetDK()));
        }

        /// <summary>
        /// Reads PlayerPrefs first. When that is empty it takes Saving's value, copies it into
        /// PlayerPrefs if it is non-empty, and returns it. Example: with PlayerPrefs empty and
        /// Saving holding "42", PlayerPrefs becomes "42" and "42" is returned. The setter writes
        /// both stores.
        /// </summary>
        public string ID
        {
            get
            {
                var id = PlayerPrefs.GetString("obvotra-id");
                if (string.IsNullOrEmpty(id))
                {
                    var m_id = Saving.GetString("id");
                    if (!string.IsNullOrEmpty(m_id))
                    {
                        PlayerPrefs.SetString("obvotra-id", m_id);
                    }
                    return m_id;
                }
                return id;
            }
            set
            {
                PlayerPrefs.SetString("obvotra-id", value);
                Saving.SetString("id", value);
            }
        }
        /// <summary>
        /// Same two-store rule as ID, using the obvotra-key and key entries.
        /// </summary>
        public string Key
        {
            get
            {
                var key = PlayerPrefs.GetString("obvotra-key");
                if (string.IsNullOrEmpty(key))
                {
                    var m_key = Saving.GetString("key");
                    if (!string.IsNullOrEmpty(m_key))
                    {
                        PlayerPrefs.SetString("obvotra-key", m_key);
                    }
                    return m_key;
                }
                return key;
            }
            set
            {
                PlayerPrefs.SetString("obvotra-key", value);
                Saving.SetString("key", value);
            }
        }

        /// <summary>
        /// Hides all three pages at start, so none of them shows until a ban or register step
        /// activates it.
        /// </summary>
        private void Start()
        {
            _registerMethodPage.Deactive();
            _banPage.Deactive();
            _banDevicePage.Deactive();
        }

        /// <summary>
        /// A null or empty newUrl falls back to Defualt_Url. Registration here is always the guest
        /// path, and a failed registration shows an error and does not attempt a login.
        /// </summary>
        public void Connect(string newUrl = "")
        {
            _registerMethodPage.Deactive();
            LoadingScreen.Instance.SetProgressValue(0.5f);
            LoadingScreen.Instance.SetProgressText("ﺭﻭﺮﺳ ﻪﺑ ﻝﺎﺼﺗﺍ");
            
            if (string.IsNullOrEmpty(newUrl))
            {
                newUrl = Defualt_Url;
            }

            Debug.Log("Connect to " + newUrl);
            base_Url = newUrl;
            // No stored ID means this device has no account yet, so one is registered before the
            // login.
            if (string.IsNullOrEmpty(ID))
            {
                Debug.Log("s1 register");
                Register((r) =>
                {
                    Debug.Log("s1 register");
                    if (r)
                    {
                        StartLogin();
                    }
                    else
                    {
                        Session.ShowError("Register failed...");
                    }

                });

            }
            else
            {
                StartLogin();
            }
        }

        public void StartLogin()
        {
            LoadingScreen.Instance.SetProgressValue(0.53f);
            LoadingScreen.Instance.SetProgressText("ﯼﺮﺑﺭﺎﮐ ﺏﺎﺴﺣ ﺖﻓﺎﯾﺭﺩ");
            // The callback arguments are success, banned and device-changed, in that order.
            Login((r,isBan,deviceChanged) =>
            {
                // A changed device clears the stored ID and Key and stops here with no message;
                // the next Connect then registers a new account because ID is empty.
                if(deviceChanged)
                {
                    ID = "";
                    Key = "";
                    return;
                }
                // When the login fails, Login has already shown the error, so nothing more happens
                // here.
                if (r)
                {
                    LoadingScreen.Instance.SetProgressValue(1f);
                    LoadingScreen.Instance.SetProgressText("ﺪﺷ ﻡﺎﺠﻧﺍ ﺖﯿﻘﻓﻮﻣ ﺎﺑ ﻝﺎﺼﺗﺍ");
                    // A banned account sees the ban page and never sets isLogged or fires
                    // OnLoggedIn.
                    if (isBan)
                    {
                        _banPage.Active();
                    }
                    else
                    {
                        _banPage.Deactive();
                        isLogged = true;
                        OnLoggedIn?.Invoke();
                    }
                }
            });
        }

        /// <summary>
        /// Shows the method picker. Guest calls Register and Phone calls RegisterWithPhone with the
        /// picker's data as the number; any other method leaves onDone uncalled.
        /// </summary>
        public void RegisterWithMethod(Action<bool> onDone)
        {
            _registerMethodPage.Active((method,data) =>
            {
                switch(method)
                {
                    case RegisterMethod.Method.Guest:
                        Register(onDone);
                        break;
                    case RegisterMethod.Method.Phone:
                        RegisterWithPhone(data,onDone);

                        break;
                    default:
                        break;
                }
            });
        }

        public void RegisterWithPhone(string phone,Action<bool> onDone)
        {
            LoadingScreen.Instance.SetProgressText("ﯼﺮﺑﺭﺎﮐ ﺏﺎﺴﺣ ﺩﺎﺠﯾﺍ");
            // Key and DeviceId both carry the device's unique identifier, and the same identifier
            // is saved as Key after success.
            var _r = new AuthPhonNumberRequest
            {
                Key = SystemInfo.deviceUniqueIdentifier,
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                PhoneNumber = phone,
                AppBundle = Application.identifier
            };

            Session.SetPleaseWait(true);
            var _c = new Connection<AuthPhonNumberRequest, ZalteMex.Responses.AuthRegisterResponse>();
            _c.Post("auth/getPhoneNumberAccount", _r, (success, result, message) =>
            {
                if (success)
                {
                    Key = SystemInfo.deviceUniqueIdentifier;
                    // The server's user Id becomes the stored ID that Login sends next.
                    ID = result.User.Id;
                    Session.SetPleaseWait(false);
                    onDone?.Invoke(true);
                }
                else
                {
                    Session.SetPleaseWait(false);
                    Session.ShowError(message);
                    Debug.Log("Register failed: " + message);
                    onDone?.Invoke(false);
                }

            }, (error) =>
            {

                Session.SetPleaseWait(false);
                Session.ShowError(error);
                Debug.Log("Register failed: " + error);
                onDone?.Invoke(false);
            },false,false);
        }

        public void Register(Action<bool> onDone)
        {
            LoadingScreen.Instance.SetProgressText("ﯼﺮﺑﺭﺎﮐ ﺏﺎﺴﺣ ﺩﺎﺠﯾﺍ");
            Debug.Log("Registering started...");

            // RecoverOldAccount comes from the inspector field and is sent unchanged.
            var _r = new AuthRegisterRequest
            {
                Key = SystemInfo.deviceUniqueIdentifier,
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                RecoverOldAccount = RecoverOldAccount,
                AppBundle = Application.identifier
            };

            Session.SetPleaseWait( true);
            var _c = new Connection<AuthRegisterRequest, ZalteMex.Responses.AuthRegisterResponse>();
            _c.Post("auth/register", _r, (success, result, message) =>
            {
                if (success)
                {
                    Debug.Log("Register done: " + result.User.Id);
                    Key = SystemInfo.deviceUniqueIdentifier;
                    ID = result.User.Id;
                    Session.SetPleaseWait(false);
                    onDone?.Invoke(true);
                }
                else
                {
                    Session.SetPleaseWait(false);
                    Session.ShowError(message);
                    Debug.Log("Register failed: " + message);
                    onDone?.Invoke(false);
                }
                

            }, (error) =>
            {
               
                Session.SetPleaseWait(false);
                Session.ShowError(error);
                Debug.Log("Register failed: " + error);
                onDone?.Invoke(false);
            },false,false);
        }

        

        /// <summary>
        /// Sends the stored ID with the device identifier as DeviceId and Key. onDone gets success,
        /// isBan and deviceChanged; any failure shows the error and then reports false for all
        /// three.
        /// </summary>
        public void Login(Action<bool,bool, bool> onDone)
        {

            var _r = new AuthLoginRequest
            {
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                Id = ID,
                Key = SystemInfo.deviceUniqueIdentifier
            };


            Session.SetPleaseWait(true);
            var _c = new Connection<AuthLoginRequest,ZalteMex.Responses.AuthLoginResponse>();
            _c.Post("auth/login", _r, (success, result,message) =>
            {
                if(success)
                {
                    // Token and key are stored before onDone runs, so any request made from the
                    // callback onward can add them through AddToken and AddDementor.
                    SetT(result.Token);
                    SetDK(result.Dementor);

                    Session.SetPleaseWait(false);
                    onDone?.Invoke(true,result.IsBan,result.DeviceChanged);
                }
                else
                {
                    Debug.LogError("Login failed: " + message);
                    Session.SetPleaseWait(false);
                    Session.ShowError(message);
                    onDone?.Invoke(false,false,false);
                }

            },(error) =>
            {
                Debug.LogError("Login failed: " + error);
                Session.SetPleaseWait(false);
                Session.ShowError(error);
                onDone?.Invoke(false,false,false);
            },false,false);
        }

        
        
        private void LogMessage(string title, string message)
        {
            Debug.Log(message);
        }

    }

}
