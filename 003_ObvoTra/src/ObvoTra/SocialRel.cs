/*
 * Wraps the backend's "socialRel" endpoints for friends, friend requests and user search as a
 * Unity component reached through the static Instance. Each public method fills a request object,
 * mostly with the current player ID from Core.Instance, serializes it to JSON and sends it as
 * UTF-8 bytes by RestClient POST to Core.Instance.base_Url plus a "socialRel/..." path. Headers
 * are built fresh on each call from Core, and debug logging follows Info.Instance.DebugInfoLog.
 * Results come back asynchronously: the promise's Then handler deserializes the reply and calls
 * the success callback, and Catch calls the error callback.
 */
using ZalteMex.Requests;
using ZalteMex.Responses;
using Newtonsoft.Json;
using Proyecto26;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;



namespace ObvoTra
{
    public class SocialRel : MonoBehaviour
    {
        /// <summary>
        /// Set only in Awake, so it is null until a SocialRel's Awake has run, and the last
        /// instance to wake replaces any earlier one.
        /// </summary>
        private static SocialRel _refrence;
        public static SocialRel Instance => _refrence;

        /// <summary>
        /// Receives the deserialized Friends list; GetFriends and GetFriendRequests both use it.
        /// </summary>
        public delegate void OnFriendResult(List<SocialRelGetFriendsResponse.User> friends);
        /// <summary>
        /// Despite the parameter name, the list holds the users matched by a search.
        /// </summary>
        public delegate void OnFindUserResult(List<SocialRelFindUserResponse.UserInfo> friends);
        private void Awake()
        {
            _refrence = this;
        }

        /// <summary>
        /// The body carries only the player ID; on success the please-wait state is cleared and
        /// response.Friends is handed to onResult, and on a rejected request the state is cleared
        /// before onError runs.
        /// </summary>
        public void GetFriends(OnFriendResult onResult,Action onError)
        {
            var request = new SocialRelGetFriendsRequest();
            request.Id = ObvoTra.Core.Instance.ID;
            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/getFriends",
            };
            // The JSON text is encoded to UTF-8 bytes and set as the raw body, so no form encoding
            // is applied.
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            // Headers start from a new set from Core, then get the app key, the token and
            // AddDementor in that order; each call passes its local set by ref so Core can add
            // entries.
            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                Session.SetPleaseWait(false);
                var response = JsonConvert.DeserializeObject<SocialRelGetFriendsResponse>(result.Text);
                onResult.Invoke(response.Friends);
            }).Catch(reject =>
            {
                Session.SetPleaseWait(false);
                onError();
            });
        }

        /// <summary>
        /// Sends the same body as GetFriends to a different path and reads the reply with the
        /// GetFriends response type, passing on its Friends field.
        /// </summary>
        public void GetFriendRequests(OnFriendResult onResult, Action onError)
        {
            var request = new SocialRelGetFriendsRequest();
            request.Id = ObvoTra.Core.Instance.ID;
            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/getFriendRequest",
            };
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                Session.SetPleaseWait(false);
                var response = JsonConvert.DeserializeObject<SocialRelGetFriendsResponse>(result.Text);
                onResult.Invoke(response.Friends);
            }).Catch(reject =>
            {
                Session.SetPleaseWait(false);
                onError();
            });
        }

        /// <summary>
        /// A reply that arrives but has Succes false also goes to onError, so onError covers both a
        /// failed request and a refused one; both callbacks may be null.
        /// </summary>
        public void AddFriend(string friendID,Action onSuccess,Action onError)
        {
            var request = new SocialRelAddFriendRequest();
            request.Id = ObvoTra.Core.Instance.ID;
            request.FriendId = friendID;
            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/addFriend",
            };
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                Session.SetPleaseWait(false);
                var response = JsonConvert.DeserializeObject<SocialRelAddFriendResponse>(result.Text);
                if (response.Succes)
                    onSuccess?.Invoke();
                else
                    onError?.Invoke();
            }).Catch(reject =>
            {
                Session.SetPleaseWait(false);
                onError?.Invoke();
            });
        }

        /// <summary>
        /// Reuses the add-friend request shape, with the request ID carried in FriendId rather than
        /// a friend's ID.
        /// </summary>
        public void RemoveFriendRequest(string requestID,Action onSuccess,Action onError)
        {
            var request = new SocialRelAddFriendRequest();
            request.Id = ObvoTra.Core.Instance.ID;
            request.FriendId = requestID;
            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/removeFriendRequest",
            };
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                Session.SetPleaseWait(false);
                var response = JsonConvert.DeserializeObject<SocialRelAddFriendResponse>(result.Text);
                if (response.Succes)
                    onSuccess?.Invoke();
                else
                    onError?.Invoke();
            }).Catch(reject =>
            {
                Session.SetPleaseWait(false);
                onError?.Invoke();
            });
        }

        /// <summary>
        /// The same search text fills both Name and Id, e.g. "abc" gives Name "abc" and Id "abc",
        /// while PlayerID carries the caller's own ID; the matches in response.Users go to
        /// onSuccess.
        /// </summary>
        public void FindUsers(string text,OnFindUserResult onSuccess,Action onError)
        {
            var request = new SocialRelFindUserRequest();
            request.Name = text;
            request.Id = text;
            request.PlayerID = Core.Instance.ID;

            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/findUser",
            };
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                var response = JsonConvert.DeserializeObject<SocialRelFindUserResponse>(result.Text);
                onSuccess?.Invoke(response.Users);
            }).Catch(reject =>
            {
                onError?.Invoke();
            });
        }

        /// <summary>
        /// Same request shape and Succes check as AddFriend, posted to the removeFriend path;
        /// onSuccess runs only when Succes is true, and any other reply or a failed request calls
        /// onError.
        /// </summary>
        public void RemoveFriend(string friendId, Action onSuccess, Action onError)
        {
            var request = new SocialRelAddFriendRequest();
            request.Id = ObvoTra.Core.Instance.ID;
            request.FriendId = friendId;
            RequestHelper r = new RequestHelper
            {
                Uri = Core.Instance.base_Url + "socialRel/removeFriend",
            };
            var prams = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(request));
            r.BodyRaw = prams;
            r.EnableDebug = Info.Instance.DebugInfoLog;

            var headers = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref headers);
            Core.Instance.AddToken(ref headers);
            Core.Instance.AddDementor(ref headers);
            r.Headers = headers;

            RestClient.Post(r).Then(result =>
            {
                var response = JsonConvert.DeserializeObject<SocialRelAddFriendResponse>(result.Text);
                if (response.Succes)
                    onSuccess?.Invoke();
                else
                    onError?.Invoke();
            }).Catch(reject =>
            {
                onError?.Invoke();
            });
        }
    }

}
