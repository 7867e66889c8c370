// Stands in for Proyecto26 RestClient for Unity: RestClient.Post(RequestHelper) sends the raw body
// with UnityWebRequest and answers through a promise; an HTTP error status or a network failure
// rejects it with a RequestException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public byte[] BodyRaw;
        public Dictionary<string, string> Headers;
        public bool EnableDebug;
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Text;
    }

    public class RequestException : Exception
    {
        public long StatusCode;
        public string ServerMessage;

        public RequestException(string message, long statusCode, string serverMessage) : base(message)
        {
            StatusCode = statusCode;
            ServerMessage = serverMessage;
        }
    }

    public static class RestClient
    {
        public static Promise<ResponseHelper> Post(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            StaticCoroutine.Run(send(options, promise));
            return promise;
        }

        private static IEnumerator send(RequestHelper options, Promise<ResponseHelper> promise)
        {
            var request = UnityWebRequest.Put(options.Uri, options.BodyRaw ?? new byte[0]);
            request.method = "POST";
            if (options.Headers != null)
                foreach (var header in options.Headers)
                    request.SetRequestHeader(header.Key, header.Value);
            if (options.EnableDebug)
                Debug.Log("RestClient POST " + options.Uri + " " + Encoding.UTF8.GetString(options.BodyRaw ?? new byte[0]));

            yield return request.SendWebRequest();

            string text = request.downloadHandler.text;
            if (options.EnableDebug)
                Debug.Log("RestClient " + options.Uri + " -> " + request.responseCode + " " + text);
            if (request.result != UnityWebRequest.Result.Success)
                promise.Reject(new RequestException(request.error, request.responseCode, text));
            else
                promise.Resolve(new ResponseHelper { StatusCode = request.responseCode, Text = text });
            request.Dispose();
        }
    }

    /// <summary>
    /// The promise RestClient answers with: Then runs on success and passes the value on, an
    /// exception thrown in it rejects what follows; Catch runs on a rejection.
    /// </summary>
    public class Promise<T>
    {
        private bool _settled;
        private T _value;
        private Exception _error;
        private Action _handlers;

        internal void Resolve(T value)
        {
            _value = value;
            Settle();
        }

        internal void Reject(Exception error)
        {
            _error = error;
            Settle();
        }

        /// <summary>
        /// Settling twice is not checked here. A later Resolve or Reject overwrites the value or
        /// error that later Then and Catch calls see, and handlers already run are not run again.
        /// The promise RestClient uses throws when settled a second time.
        /// </summary>
        private void Settle()
        {
            _settled = true;
            var handlers = _handlers;
            _handlers = null;
            handlers?.Invoke();
        }

        private Promise<T> Chain(Action<Promise<T>> onSettled)
        {
            var next = new Promise<T>();
            Action run = () => onSettled(next);
            if (_settled) run();
            else _handlers += run;
            return next;
        }

        public Promise<T> Then(Action<T> onResolved)
        {
            return Chain(next =>
            {
                if (_error != null) { next.Reject(_error); return; }
                try { onResolved(_value); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve(_value);
            });
        }

        public Promise<T> Catch(Action<Exception> onRejected)
        {
            return Chain(next =>
            {
                if (_error == null) { next.Resolve(_value); return; }
                try { onRejected(_error); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve(default(T));
            });
        }
    }
}
