// Stand-in for the Unity engine: UnityWebRequest, WWW and WWWForm over real HTTP (System.Net.Http).
// The send runs on a background task; the frame loop marks the request done and sets its results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<UnityWebRequest> requests = new List<UnityWebRequest>();
        internal static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        internal static void Track(UnityWebRequest r) => requests.Add(r);

        static void CompleteRequests()
        {
            foreach (var r in requests.Where(r => r.task.IsCompleted).ToList())
            {
                requests.Remove(r);
                r.Finish();
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    /// <summary>The old WWW: a GET (or a form POST) whose text and error are set once it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url) { request = UnityWebRequest.Get(url); request.SendWebRequest(); }
        public bool isDone => request.isDone;
        public override bool keepWaiting => !isDone;
        public string error => !isDone || request.result == UnityWebRequest.Result.Success ? null
            : request.result == UnityWebRequest.Result.ProtocolError ? $"{request.responseCode} {request.reason}" : request.error;
        public string text => isDone ? request.downloadHandler.text : "";
        public void Dispose() => request.Dispose();
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        internal string contentType;
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        UnityWebRequestAsyncOperation operation;
        internal Task<(long code, string reason, byte[] body)> task;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        internal string reason;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" });
        /// <summary>The string is URL-encoded and sent as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" });

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation();
            var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (uploadHandler?.data != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers)
            {
                if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (msg.Content == null) continue;
                    msg.Content.Headers.Remove(h.Key);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            var seconds = timeout;
            task = Task.Run(async () =>
            {
                using var cts = seconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(seconds)) : new CancellationTokenSource();
                using var resp = await EngineHost.http.SendAsync(msg, cts.Token);
                var body = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                return ((long)resp.StatusCode, resp.ReasonPhrase, body);
            });
            EngineHost.Track(this);
            return operation;
        }

        internal void Finish()
        {
            if (task.IsCompletedSuccessfully)
            {
                var (code, why, body) = task.Result;
                responseCode = code; reason = why;
                if (downloadHandler != null) downloadHandler.data = body;
                if (code >= 400) { result = Result.ProtocolError; error = $"HTTP/1.1 {code} {why}"; }
                else result = Result.Success;
            }
            else
            {
                var e = task.Exception?.GetBaseException();
                result = Result.ConnectionError;
                error = task.IsCanceled || e is OperationCanceledException || e is TimeoutException ? "Request timeout" : "Cannot connect to destination host";
            }
            isDone = true;
            operation.isDone = true;
        }

        /// <summary>
        /// Dispose does nothing in this stub, so the request and both handlers stay readable
        /// afterwards; Unity's Dispose also disposes the download and upload handlers by default.
        /// </summary>
        public void Dispose() { }
    }
}
