/*
 * Offers awaitable GET and POST helpers that take a full endpoint URL and return the response text
 * deserialized into T by Newtonsoft. CreateRequest sets up each UnityWebRequest with a buffer
 * download handler and a JSON Content-Type. Get and Post then add the caller's headers, poll
 * isDone every 10 ms, and dispose the request on return through the using declaration.
 */
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace ObvoTra
{
    public static class HttpClient
    {
        [System.Serializable]
        public class HeaderRequest
        {
            public string Key;
            public string Value;
        }
        /// <summary>
        /// No result check is made, so an error response body is deserialized the same way as a
        /// successful one.
        /// </summary>
        public static async Task<T> Get<T>(string endpoint, params HeaderRequest[] headers)
        {
            using var getRequest = CreateRequest(endpoint);
            for (int i = 0; i < headers.Length; i++)
            {
                getRequest.SetRequestHeader(headers[i].Key, headers[i].Value);
            }
            getRequest.SendWebRequest();
            while (!getRequest.isDone)
            {
                await Task.Delay(10);
            }
            return JsonConvert.DeserializeObject<T>(getRequest.downloadHandler.text);
        }
        public static async Task<T> Post<T>(string endpoint, object payload, params HeaderRequest[] headers)
        {
            // The payload goes through Unity's JsonUtility, not Newtonsoft, so only fields
            // JsonUtility serializes, not properties, reach the body.
            using var postRequest = CreateRequest(endpoint, RequestType.POST, payload);
            for (int i = 0; i < headers.Length; i++)
            {
                postRequest.SetRequestHeader(headers[i].Key, headers[i].Value);
            }
            postRequest.SendWebRequest();
            while (!postRequest.isDone)
            {
                await Task.Delay(10);
            }
            return JsonConvert.DeserializeObject<T>(postRequest.downloadHandler.text);
        }
        private static UnityWebRequest CreateRequest(string path, RequestType type = RequestType.GET, object data = null)
        {
            // The enum name becomes the HTTP verb; for example, RequestType.POST gives "POST".
            var request = new UnityWebRequest(path, type.ToString());

            if (data != null)
            {
                var rData = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
                request.uploadHandler = new UploadHandlerRaw(rData);
            }

            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            return request;
        }

        private static void AttachHeader(UnityWebRequest request, string key, string value)
        {
            request.SetRequestHeader(key, value);
        }


    }
}
