using System;
using System.Collections;
using System.Collections.Generic;
using EltaRen.Request;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace ErfanTools
{
    /// <summary>
    /// Asks the validation server whether a store purchase token was paid.
    /// </summary>
    public class ErfanValidation : MonoBehaviour
    {
        static ErfanValidation _refrence;
        public static ErfanValidation Instance { get { return _refrence; } }

        /// <summary>
        /// Base URL of the validation server; "cafe" or "myket" is added for the market.
        /// </summary>
        public string ValidationURL;
        public string CafeKey;

        private void Awake()
        {
            _refrence = this;
        }

        /// <summary>
        /// result gets false when the server cannot be reached or the purchase is not paid.
        /// </summary>
        public void CheckPurchase(Request.Market market, string pack, string token, Action<bool> result)
        {
            Request request;
            string path;
            if (market == Request.Market.Cafe)
            {
                request = new CafeRequest { CurrentMarket = market, Package = Application.identifier, Pack = pack, Token = token, Key = CafeKey };
                path = "cafe";
            }
            else
            {
                request = new MyketRequest { CurrentMarket = market, Package = Application.identifier, Pack = pack, Token = token };
                path = "myket";
            }
            StartCoroutine(post(ValidationURL + path, JsonConvert.SerializeObject(request), result));
        }

        IEnumerator post(string url, string json, Action<bool> result)
        {
            using (UnityWebRequest www = UnityWebRequest.Put(url, json))
            {
                www.method = UnityWebRequest.kHttpVerbPOST;
                www.SetRequestHeader("Content-Type", "application/json");
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError(www.error);
                    result(false);
                    yield break;
                }
                var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.downloadHandler.text);
                result(new EltaRen.Converter().GetResult(dic).IsValid);
            }
        }
    }
}
