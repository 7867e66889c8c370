/*
 * Sends JSON requests to paths under Core.Instance.base_Url and hands each response, deserialized
 * as D, to a PostResultDelegate. A call can be stored through the constructor and sent later with
 * the parameterless Post or AsyncPost, or sent at once through the overloads that take every
 * argument. POST bodies are T serialized by Newtonsoft. The headers are Content-Type and the app
 * key from Core, plus the bearer token and Dementor header when flagged. Post and Get run the
 * connect coroutine on CorotineHelper, while AsyncPost polls the request from an async method.
 */
using Proyecto26;
using Newtonsoft.Json;
using System;
using UnityEngine;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;


namespace ObvoTra
{
    public class Connection<T,D> : IConnection
    {
        public delegate void PostResultDelegate(bool success, D result, string message);


        private string _path;
        private T _request;
        private PostResultDelegate _onDone;

        /// <summary>
        /// Both flags default to true; Core's register and login calls pass false for both, since
        /// they run before a login has stored a token and Dementor key.
        /// </summary>
        private bool _withToken = true;
        private bool _withDementor = true;

        public Connection()
        {

        }
        public Connection(string path, T request, PostResultDelegate onDone, bool withToken = true, bool withDementor = true)
        {
            _path = path;
            _request = request;
            _onDone = onDone;
            _withToken = withToken;
            _withDementor = withDementor;
        }

        private static T0 GetInstance<T0>(string type)
        {
            return (T0)Activator.CreateInstance(Type.GetType(type));
        }

        /// <summary>
        /// Sends a plain GET with a 60-second timeout and no app key, token or Dementor header, and
        /// reports through the same connect coroutine as Post.
        /// </summary>
        public void Get(string path, PostResultDelegate onDone, Action<string> onError)
        {
            var webRequest = UnityWebRequest.Get(Core.Instance.base_Url + path);
            webRequest.url = Core.Instance.base_Url + path;
            webRequest.method = "GET";
            webRequest.timeout = 60;

            CorotineHelper.Instance.Run(connect(webRequest, onDone, onError));
        }


        public async Task AsyncPost()
        {
            await AsyncPost(_path, _request, _onDone,null,_withToken,_withDementor);
        }
        /// <summary>
        /// Builds the same request as Post but awaits it inside this method. Failures go only to
        /// onError, and the stored AsyncPost passes null there, so a failed stored async call
        /// invokes no callback.
        /// </summary>
        public async Task AsyncPost(string path, T request, PostResultDelegate onDone,Action<string> onError,bool withToken=true,bool withDementor = true)
        {
            string uri = Core.Instance.base_Url + path;

            string jsonResult = JsonConvert.SerializeObject(request);
            // UnityWebRequest.Put is used because it attaches an upload handler holding the JSON
            // text and a download handler; the method is then switched to POST.
            var webRequest = UnityWebRequest.Put(uri, jsonResult);
            webRequest.url = Core.Instance.base_Url + path;
            webRequest.method = "POST";
            var _d = Core.Instance.GetNewHeader();
            // Headers build up in order: Content-Type from GetNewHeader, then AppKey, then
            // Authorization and Dementor when flagged; each helper uses Dictionary.Add, so adding
            // the same key twice to one dictionary would throw.
            Core.Instance.AddAppKey(ref _d);
            if (withToken)
            {
                Core.Instance.AddToken(ref _d);
            }
            if(withDementor)
            {
                Core.Instance.AddDementor(ref _d);
            }

            foreach (var _r in _d)
            {
                webRequest.SetRequestHeader(_r.Key, _r.Value);
            }
            webRequest.timeout = 60;

            AsyncOperation asyncOp = webRequest.SendWebRequest();

            while (!asyncOp.isDone)
            {
                // Leaving play mode disposes the request and returns early without invoking either
                // callback.
                if (!Application.isPlaying)
                {
                    webRequest.Dispose();
                    return;
                }

                await Task.Delay(16);
            }

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                onError?.Invoke(webRequest.error);
            }
            else
            {
                // A body that is not valid JSON for D makes JsonConvert throw here, before onDone
                // runs and before the request is disposed.
                D _dres = JsonConvert.DeserializeObject<D>(webRequest.downloadHandler.text);
                onDone?.Invoke(true, _dres, "");
            }
            webRequest.Dispose();
        }

        public void Post()
        {
            // A stored call has no onError of its own; a failure reaches onDone with success false.
            Post(_path, _request, _onDone, error => _onDone?.Invoke(false, default(D), error), _withToken, _withDementor);
        }
        public void Post(string path, T request, PostResultDelegate onDone, Action<string> onError, bool withToken = true, bool withDementor = true)
        {
            
            string uri = Core.Instance.base_Url + path;

            string jsonResult = JsonConvert.SerializeObject(request);
            var webRequest = UnityWebRequest.Put(uri,jsonResult);
            webRequest.url = Core.Instance.base_Url + path;
            webRequest.method = "POST";
            var _d = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref _d);
            if (withToken)
            {
                Core.Instance.AddToken(ref _d);
            }
            if (withDementor)
            {
                Core.Instance.AddDementor(ref _d);
            }

            foreach (var _r in _d)
            {
                webRequest.SetRequestHeader(_r.Key, _r.Value);
            }
            webRequest.timeout = 60;

            // Returns at once; onDone or onError runs later on the coroutine, after the response
            // arrives.
            CorotineHelper.Instance.Run(connect(webRequest, onDone, onError));

        }

        /// <summary>
        /// Logs the URL and result; on failure it also logs the response body, but onError receives
        /// only the error string.
        /// </summary>
        private IEnumerator connect(UnityWebRequest requst, PostResultDelegate onDone, Action<string> onError)
        {
            Debug.Log("Before send: " + requst.url);
           
            yield return requst.SendWebRequest();
            Debug.Log("requst.result: " + requst.result);
            if (requst.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError(requst.error);
                Debug.LogError("Response: " + requst.downloadHandler.text);
                onError?.Invoke(requst.error);
            }
            else
            {
                D _dres = JsonConvert.DeserializeObject<D>(requst.downloadHandler.text);
                onDone?.Invoke(true, _dres, "");
            }
            requst.Dispose();
        }


        void OnRetryCallback(RequestException arg1, int arg2)
        {
            Debug.LogWarning(_path + " - OnRetryCallback: " + arg1 + "," + arg2);
        }

        void OnProgressCallBack(float obj)
        {
            Debug.LogWarning(_path + " - OnProgressCallBack: " + obj);
        }
    }
}
