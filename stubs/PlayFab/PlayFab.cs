// Stands in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFab.ClientModels,
// PlayFab.Json): a login by custom id, the title data read from a local JSON file and the "getUTC"
// cloud script. Callbacks come on a later frame, as the SDK's do.
//   Title data: the file named by the PLAYFAB_TITLE_DATA environment variable, else
//   title-data.json next to the program; one JSON object of string values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using Proyecto26;

namespace PlayFab
{
    public class PlayFabApiSettings
    {
        public string TitleId;
    }

    public static class PlayFabSettings
    {
        public static PlayFabApiSettings staticSettings = new PlayFabApiSettings();
    }

    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return "PlayFab error: " + ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        private static string _loggedInTitle;

        /// <summary>
        /// CreateAccount is ignored here. The login always succeeds, and the same title and custom
        /// id always give the same PlayFabId: the first 8 bytes of SHA-256 of "titleId/customId" as
        /// 16 upper-case hex digits. The service instead answers an unknown id with an error when
        /// CreateAccount is not true.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string titleId = PlayFabSettings.staticSettings.TitleId;
            // A missing TitleId reaches errorCallback on a later frame here, unlike the SDK, which
            // throws a PlayFabException from the call itself.
            if (string.IsNullOrEmpty(titleId))
            {
                Fail(errorCallback, "Must have PlayFabSettings.staticSettings.TitleId set to call this method");
                return;
            }
            if (string.IsNullOrEmpty(request.CustomId))
            {
                Fail(errorCallback, "CustomId is required");
                return;
            }
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(titleId + "/" + request.CustomId));
            string playFabId = Convert.ToHexString(hash, 0, 8);
            StaticCoroutine.Later(() =>
            {
                _loggedInTitle = titleId;
                resultCallback?.Invoke(new LoginResult { PlayFabId = playFabId });
            });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!LoggedIn(errorCallback))
                return;
            string path = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DATA");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppContext.BaseDirectory, "title-data.json");
            if (!File.Exists(path))
            {
                Fail(errorCallback, "No title data at " + path);
                return;
            }
            var all = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
            var data = request.Keys == null || request.Keys.Count == 0
                ? all
                : all.Where(p => request.Keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
            StaticCoroutine.Later(() => resultCallback?.Invoke(new GetTitleDataResult { Data = data }));
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!LoggedIn(errorCallback))
                return;
            if (request.FunctionName != "getUTC")
            {
                Fail(errorCallback, "No cloud script function " + request.FunctionName);
                return;
            }
            var answer = new Json.JsonObject { { "messageValue", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } };
            StaticCoroutine.Later(() => resultCallback?.Invoke(new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = answer }));
        }

        private static bool LoggedIn(Action<PlayFabError> errorCallback)
        {
            // Calling before a login (or after TitleId has changed) reaches errorCallback on a
            // later frame here, whereas the SDK throws a PlayFabException at once when the client
            // is not logged in.
            if (_loggedInTitle != null && _loggedInTitle == PlayFabSettings.staticSettings.TitleId)
                return true;
            Fail(errorCallback, "Must be logged in to call this method");
            return false;
        }

        private static void Fail(Action<PlayFabError> errorCallback, string message)
        {
            StaticCoroutine.Later(() => errorCallback?.Invoke(new PlayFabError { ErrorMessage = message }));
        }
    }
}

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
    }
}
