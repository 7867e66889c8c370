/*
 * Wraps the player-account server calls: reading and setting the display name, checking for a
 * device ban, checking and linking phone numbers, and leaderboard reads and score submission. Each
 * call builds a request object and posts it, either directly through RestClient with headers
 * assembled from Core, or through the generic Connection helper. Results come back only through
 * callbacks, never as return values. Awake registers the component as Instance, then Start creates
 * PlayerName and subscribes to Core's login event, so the local name is fetched after every login.
 */
using System;
using System.Collections.Generic;
using ZalteMex.Requests;
using ZalteMex.Responses;
using Proyecto26;
using Newtonsoft.Json;
using UnityEngine;
using System.Text;

namespace ObvoTra
{
	public class UserInfo : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake by whichever component awoke last, and read by other code through Instance.
		/// </summary>
		private static UserInfo _refrence;

		public static UserInfo Instance
		{
			get
			{
				return _refrence;
			}
		}

		public Data<string> PlayerName;
		private void Awake()
		{
			_refrence = this;
		}

		/// <summary>
		/// Runs after Awake, so PlayerName exists only from this point on. The login handler writes
		/// into it, which is why it is created before the subscription.
		/// </summary>
		private void Start()
		{
			PlayerName = new Data<string>();
			Core.Instance.OnLoggedIn += Instance_OnLoggedIn;
		}

		private void Instance_OnLoggedIn()
		{
			GetPlayerName();
		}


		/// <summary>
		/// An empty id means the local player: the id is taken from Core and the reply is also
		/// stored in PlayerName. For any other id only onDone sees the name, so GetPlayerName("42",
		/// cb) leaves PlayerName untouched. onDone receives (true, name) on success and (false, "")
		/// on failure.
		/// </summary>
		public void GetPlayerName(string id = "", Action <bool, string> onDone = null)
		{
			bool isLocal = false;
			if (string.IsNullOrEmpty(id))
			{
				isLocal = true;
				id = Core.Instance.ID;
			}

			UserInfoGetPlayerNameRequest request = new UserInfoGetPlayerNameRequest();
			request.Id = id;

			var options = new RequestHelper
			{
				Uri = Core.Instance.base_Url + "userInfo/getName",
				BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request)),
				EnableDebug = true
			};

			// A fresh header dictionary is built for each request, and AddAppKey, AddToken and
			// AddDementor each add to it in place through ref.
			Dictionary<string, string> postHeader = Core.Instance.GetNewHeader();
			Core.Instance.AddAppKey(ref postHeader);
			Core.Instance.AddToken(ref postHeader);
			Core.Instance.AddDementor(ref postHeader);

			options.Headers = postHeader;

			RestClient.Post(options)
					.Then(result =>
					{
						UserInfoGetPlayerNameResponse response = JsonConvert.DeserializeObject<UserInfoGetPlayerNameResponse>(result.Text);
						// isLocal was fixed before the request went out, so this branch follows
						// the id the caller passed and not any later state.
						if (isLocal)
						{
							PlayerName.Set(response.Name);
						}
						
						onDone?.Invoke(true, response.Name);

					}).Catch(reject =>
					{
						Debug.LogError("Failed: " + reject.Message + " , " + reject.Data);
						onDone?.Invoke(false, "");
					});
		}
		/// <summary>
		/// Posts this device's unique identifier and hands (IsBan, TimeToEnd) to the callback. Both
		/// failure paths report (false, -1), so a time of -1 means the check did not complete.
		/// </summary>
		public void CheckDeviceBan(Action<bool, int> isBan)
		{
			Debug.Log("CheckDeviceBan...");
			Connection<UserInfoCheckDeviceBanRequest, UserInfoCheckDeviceBanResponse> connection = new Connection<UserInfoCheckDeviceBanRequest, UserInfoCheckDeviceBanResponse>();
			UserInfoCheckDeviceBanRequest request = new UserInfoCheckDeviceBanRequest();
			request.DeviceId = SystemInfo.deviceUniqueIdentifier;
			connection.Post("auth/checkDeviceBan", request, (bool success, UserInfoCheckDeviceBanResponse result, string message) =>
			{
				if (success)
				{
					isBan?.Invoke(result.IsBan, result.TimeToEnd);
				}
				else
				{
					Debug.LogError("PreprareChest failed: " + message);
					isBan?.Invoke(false, -1);
				}
			}, (string message) =>
			{
				Debug.LogError("PreprareChest failed: " + message);
				isBan?.Invoke(false, -1);
			}, false, false);
		}
		/// <summary>
		/// PlayerName is updated only after the server accepts the new name, and onDone runs only
		/// on success, so a caller waiting on onDone gets no call if the request fails.
		/// </summary>
		public void SetPlayerName(string namePlayer, Action onDone = null)
		{
			UserInfoSetPlayerNameRequest request = new UserInfoSetPlayerNameRequest();
			request.Id = Core.Instance.ID;
			request.Name = namePlayer;

			var options = new RequestHelper
			{
				Uri = Core.Instance.base_Url + "userInfo/setName",
				BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request)),
				EnableDebug = true
			};

			Dictionary<string, string> postHeader = Core.Instance.GetNewHeader();
			Core.Instance.AddAppKey(ref postHeader);
			Core.Instance.AddToken(ref postHeader);
			Core.Instance.AddDementor(ref postHeader);

			options.Headers = postHeader;
			// The please-wait flag is raised before posting and lowered in both the Then and Catch
			// branches. Without either reset it would stay raised.
			Session.SetPleaseWait(true);
			RestClient.Post(options)
					.Then(result =>
					{
						
						PlayerName.Set(namePlayer);
						Session.SetPleaseWait(false);
						onDone?.Invoke();

					}).Catch(reject =>
					{
						Debug.Log("Failed: " + reject.Message + " , " + reject.Data);
						Session.SetPleaseWait(false);
					});
		}

		/// <summary>
		/// Reports (true, number) on success. Both failure paths report false, and each path clears
		/// the please-wait state before calling back.
		/// </summary>
		public void GetPhoneNumber(Action<bool, string> onResult)
		{
			Session.SetPleaseWait(true);
			UserInfoGetPlayerPhoneNumberRequest request = new UserInfoGetPlayerPhoneNumberRequest();
			request.Id = Core.Instance.ID;
			Connection<UserInfoGetPlayerPhoneNumberRequest, UserInfoGetPlayerPhoneNumberResponse> push = new Connection<UserInfoGetPlayerPhoneNumberRequest, UserInfoGetPlayerPhoneNumberResponse>();
			push.Post("userInfo/getPhoneNumber", request, (success, result, message) =>
			{
				Session.SetPleaseWait(false);
				if (success)
				{
					onResult.Invoke(true, result.PhoneNumber);
				}
				else
				{
					onResult.Invoke(false, result.PhoneNumber);
				}

			}, (error) =>
			{
				Session.SetPleaseWait(false);
				Debug.Log("Failed: " + error);
				onResult.Invoke(false, "");
			}, true, true);
		}

		public void CheckPhoneNumber(string phoneNumber, Action<bool> isFree)
		{
			Session.SetPleaseWait(true);
			CheckPhoneNumberRequest request = new CheckPhoneNumberRequest();
			request.PhoneNumber = phoneNumber;
			Connection<CheckPhoneNumberRequest, CheckPhoneNumberResponse> push = new Connection<CheckPhoneNumberRequest, CheckPhoneNumberResponse>();
			push.Post("auth/checkPhoneNumber", request, (success, result, message) =>
			{
				Session.SetPleaseWait(false);
				if (success)
				{
					// A number counts as free when no account holds it or when the current player
					// holds it, so checking your own number passes.
					if (string.IsNullOrEmpty(result.UserId) || result.UserId == Core.Instance.ID)
					{
						isFree.Invoke(true);
					}
					else
					{
						isFree.Invoke(false);
					}
				}
				else
				{
					isFree.Invoke(false);
				}
			}, (error) =>
			{
				Session.SetPleaseWait(false);
				isFree.Invoke(false);
			}, true, true);
		}


		/// <summary>
		/// Because this is async void, callers cannot await it or catch its exceptions. The outcome
		/// arrives only through onSuccess or onError, and either may be null.
		/// </summary>
		public async void GetLeaderboard(string leaderboard, int count, Action<UserInfoGetLeaderboardResponse> onSuccess, Action onError)
		{
			UserInfoGetLeaderboardRequest request = new UserInfoGetLeaderboardRequest();
			request.Count = count;
			request.LeaderboardName = leaderboard;
			Connection<UserInfoGetLeaderboardRequest, UserInfoGetLeaderboardResponse> push = new Connection<UserInfoGetLeaderboardRequest, UserInfoGetLeaderboardResponse>();
			await push.AsyncPost("userInfo/getLeaderboard", request, (success, result, message) =>
			{
				if (success)
				{
					onSuccess?.Invoke(result);
				}
				else
				{
					onError?.Invoke();
				}
			}, (error) =>
			{
				Debug.Log("GetLeaderboard error: " + error);
				onError?.Invoke();
			}, true, true);
		}

		/// <summary>
		/// Submits the current player's score under the named leaderboard, with the same
		/// callback-only contract as GetLeaderboard.
		/// </summary>
		public async void SubmitScoreLeaderboard(string leaderboard, int score, Action<UserInfoUpdateScoreLeaderboardResponse> onSuccess, Action onError)
		{
			UserInfoUpdateScoreLeaderboardRequest request = new UserInfoUpdateScoreLeaderboardRequest();
			request.LeaderBoardName = leaderboard;
			request.Score = score;
			request.UserId = Core.Instance.ID;
			Connection<UserInfoUpdateScoreLeaderboardRequest, UserInfoUpdateScoreLeaderboardResponse> push = new Connection<UserInfoUpdateScoreLeaderboardRequest, UserInfoUpdateScoreLeaderboardResponse>();
			await push.AsyncPost("userInfo/updateScoreLeaderboard", request, (success, result, message) =>
			{
				if (success)
				{
					onSuccess?.Invoke(result);
				}
				else
				{
					onError?.Invoke();
				}
			}, (error) =>
			{
				Debug.Log("SumbitScoreLeaderboard error!!!!: " + error);
				onError?.Invoke();
			}, true, true);
		}
	
		/// <summary>
		/// Requests the current player's rank on the named leaderboard. The result arrives only
		/// through the callbacks.
		/// </summary>
		public async void GetPositionLeaderboard(string leaderboard, Action<UserInfoGetUserRankLeaderboardResponse> onSuccess, Action onError)
		{
			UserInfoGetUserRankLeaderboardRequest request = new UserInfoGetUserRankLeaderboardRequest();
			request.LeaderBoardName = leaderboard;
			request.UserId = Core.Instance.ID;
			Connection<UserInfoGetUserRankLeaderboardRequest, UserInfoGetUserRankLeaderboardResponse> push = new Connection<UserInfoGetUserRankLeaderboardRequest, UserInfoGetUserRankLeaderboardResponse>();
			await push.AsyncPost("userInfo/getUserRankLeaderboard", request, (success, result, message) =>
			{
				if (success)
				{
					onSuccess?.Invoke(result);
				}
				else
				{
					onError?.Invoke();
				}
			}, (error) =>
			{
				Debug.Log("GetPositionLeaderboard error!!!!: " + error);
				onError?.Invoke();
			}, true, true);
			
		}

		/// <summary>
		/// Success needs both a completed request and result.Success being true. Any other outcome,
		/// including a transport error, calls onError after the please-wait state is cleared.
		/// </summary>
		public void AddPhoneToAccount(string phoneNumber, Action onSuccess,Action onError)
		{
			Session.SetPleaseWait(true);
			AuthAddPhoneNumberRequest request = new AuthAddPhoneNumberRequest();
			request.PhoneNumber = phoneNumber;
			request.Id = Core.Instance.ID;
			Connection<AuthAddPhoneNumberRequest, AuthAddPhoneNumberResponse> push = new Connection<AuthAddPhoneNumberRequest, AuthAddPhoneNumberResponse>();
			push.Post("auth/addPhoneNumberToAccount", request, (success, result, message) =>
			{
				Session.SetPleaseWait(false);
				if (success)
				{
					if (result.Success)
					{
						onSuccess?.Invoke();
					}
					else
					{
						onError?.Invoke();
					}
				}
				else
				{
					onError?.Invoke();
				}
			}, (error) =>
			{
				Debug.Log("addPhoneNumberToAccount error!!!!: " + error);
				Session.SetPleaseWait(false);
				onError?.Invoke();
			}, false, false);
		}
	}
}
