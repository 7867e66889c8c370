/*
 * Client-side gateway for the player's server-held data: coin and gem balances, a ban request,
 * string data entries, named values, chest slots, plus local counters kept in UserPrefs. Requests
 * go out by one of two routes: Connection<TReq,TRes>.Post with a relative "userData/..." path, or
 * RestClient.Post with a RequestHelper built here from Core.Instance.base_Url, a JSON body and
 * headers from Core. Every call is asynchronous, and every result comes back through a callback
 * rather than a return value. Currency replies write the server balance into the shared Coin and
 * Gem fields before the caller's callback runs. Instance is only set once Awake has run, so
 * callers must wait until the component has woken.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalteMex;
using ZalteMex.Requests;
using ZalteMex.Requests.UserChests;
using ZalteMex.Responses;
using ZalteMex.Responses.UserChests;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;
using UnityEngine.Events;

namespace ObvoTra {
    public class UserData : MonoBehaviour {
        /// <summary>
        /// Holds the most recently awakened UserData; it stays null until some instance's Awake
        /// runs.
        /// </summary>
        static UserData _refrence;

        /// <summary>
        /// Global access point; it returns null if it is read before any UserData has awoken.
        /// </summary>
        public static UserData Instance {
            get { return _refrence; }
        }

        /// <summary>
        /// No duplicate check is done: if a second UserData wakes, it silently replaces the first
        /// as Instance.
        /// </summary>
        void Awake() {
            _refrence = this;
        }

        void Start() {}

        /// <summary>
        /// Startup load chain: currencies first, and only if that request succeeds, all named
        /// values. The gem and coin arguments of the first callback are ignored here because
        /// GetServerCurrencies has already stored them in Gem and Coin. Exactly one of success or
        /// error fires, and the error text tells which step failed.
        /// </summary>
        public void LoadDatas(Action success, Action<string> error) {
            GetServerCurrencies((e, e2) => {
                GetAllValues((vSucces, values) => {
                    if (vSucces) {
                        // Values reach UserPrefs only on full success; a failed GetAllValues
                        // leaves UserPrefs untouched.
                        UserPrefs.Instance.LoadData(values.ToArray());
                        success?.Invoke();
                    }
                    else error?.Invoke("Can't get all values.");
                });
            }, () => { error?.Invoke("Can't get currencies."); });
        }

        /// <summary>
        /// Adds coins through Connection, with Force fixed to false. The wait indicator is switched
        /// on before the post and switched off on every path before onResult runs. A reply with
        /// Success false still carries a balance, and Coin is updated to it; transport failures
        /// report 0 and leave Coin unchanged.
        /// </summary>
        public void AddCoin(int coin, OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = false,
                Value = coin
            };
            Session.SetPleaseWait(true);
            Connection<UserDataCurrencyRequest, UserDataCurrencyResponse> connection =
                new Connection<UserDataCurrencyRequest, UserDataCurrencyResponse>();
            connection.Post("userData/addCoin", req,
                (success, result, message) => {
                    if (success) {
                        Session.SetPleaseWait(false);
                        // Coin is set before onResult, so a callback that reads Coin already sees
                        // the server balance.
                        Coin.Set(result.Balance);
                        if (result.Success) {
                            onResult(true, result.Balance);
                        }
                        else {
                            onResult(false, result.Balance);
                        }
                    }
                    else {
                        Session.SetPleaseWait(false);
                        onResult(false, 0);
                    }
                },
                error => {
                    Session.SetPleaseWait(false);
                    onResult(false, 0);
                }, true, true);
        }

        /// <summary>
        /// Spends coins through a hand-built RestClient request instead of Connection; force is
        /// passed through to the server unchanged. Results follow the same rules as AddCoin: the
        /// balance is stored and reported even when Success is false, and any rejected promise
        /// reports 0.
        /// </summary>
        public void UseCoin(int coin, bool force, OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = force,
                Value = coin
            };
            // The full URL is base_Url followed directly by the path; no separator is added here.
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/useCoin",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            // Each Add call takes the header by ref, so it may replace the header object; the
            // finished header is only attached after all three have run.
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            Session.SetPleaseWait(true);
            currentRequest.Headers = header;
            RestClient.Post(currentRequest)
                .Then(result => {
                    Session.SetPleaseWait(false);
                    // The reply body is parsed as JSON here; Coin is updated from res.Balance
                    // whether or not res.Success is true.
                    UserDataCurrencyResponse res = JsonConvert.DeserializeObject<UserDataCurrencyResponse>(result.Text);
                    Coin.Set(res.Balance);
                    if (res.Success) {
                        onResult(true, res.Balance);
                    }
                    else onResult(false, res.Balance);
                })
                .Catch(reject => {
                    Session.SetPleaseWait(false);
                    onResult(false, 0);
                });
        }

        /// <summary>
        /// Reads the coin balance with Value 0, so nothing is spent. No wait indicator is shown,
        /// which lets this run as a background refresh. A rejection reports 0 and leaves Coin as it
        /// was.
        /// </summary>
        public void GetServerCoin(OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = false,
                Value = 0
            };
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/coin",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            currentRequest.Headers = header;
            RestClient.Post(currentRequest)
                .Then(result => {
                    UserDataCurrencyResponse res = JsonConvert.DeserializeObject<UserDataCurrencyResponse>(result.Text);
                    Coin.Set(res.Balance);
                    if (res.Success) {
                        onResult(true, res.Balance);
                    }
                    else onResult(false, res.Balance);
                })
                .Catch(reject => {
                    onResult(false, 0);
                });
        }

        /// <summary>
        /// Gem counterpart of AddCoin: same Connection path, same wait-indicator handling, and the
        /// returned balance goes into Gem instead of Coin.
        /// </summary>
        public void AddGem(int gem, OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = false,
                Value = gem
            };
            Session.SetPleaseWait(true);
            Connection<UserDataCurrencyRequest, UserDataCurrencyResponse> connection =
                new Connection<UserDataCurrencyRequest, UserDataCurrencyResponse>();
            connection.Post("userData/addGem", req,
                (success, result, message) => {
                    if (success) {
                        Session.SetPleaseWait(false);
                        Gem.Set(result.Balance);
                        if (result.Success) {
                            onResult(true, result.Balance);
                        }
                        else {
                            onResult(false, result.Balance);
                        }
                    }
                    else {
                        Session.SetPleaseWait(false);
                        onResult(false, 0);
                    }
                },
                error => {
                    Session.SetPleaseWait(false);
                    onResult(false, 0);
                }, true, true);
        }

        /// <summary>
        /// Gem counterpart of UseCoin; the returned balance, including one attached to a refusal,
        /// is written into Gem.
        /// </summary>
        public void UseGem(int gem, bool force, OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = force,
                Value = gem
            };
            RequestHelper currentRequest = new RequestHelper();
            currentRequest.Uri = Core.Instance.base_Url + "userData/useGem";
            currentRequest.BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req));
            currentRequest.EnableDebug = Info.Instance.DebugInfoLog;

            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            Session.SetPleaseWait(true);

            currentRequest.Headers = header;
            // Exceptions raised while starting the request are logged and then rethrown to the
            // caller; failures reported through the promise go to Catch instead.
            try {
                RestClient.Post(currentRequest)
                    .Then(result => {
                        Session.SetPleaseWait(false);
                        UserDataCurrencyResponse res = JsonConvert.DeserializeObject<UserDataCurrencyResponse>(result.Text);
                        Gem.Set(res.Balance);
                        if (res.Success) {
                            onResult(true, res.Balance);
                        } else {
                            onResult(false, res.Balance);
                        }
                    })
                    .Catch(reject => {
                        Session.SetPleaseWait(false);
                        onResult(false, 0);
                    });
            } catch (Exception e) {
                Debug.Log("Failed: " + e);
                throw;
            }
        }

        /// <summary>
        /// Read-only gem refresh with no wait indicator. Unlike GetServerCoin, it logs the
        /// rejection message and data before reporting 0.
        /// </summary>
        public void GetServerGem(OnCoinResult onResult) {
            UserDataCurrencyRequest req = new UserDataCurrencyRequest {
                Key = Core.Instance.Key,
                Force = false,
                Value = 0
            };
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/gem",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            currentRequest.Headers = header;
            RestClient.Post(currentRequest)
                .Then(result => {
                    UserDataCurrencyResponse res = JsonConvert.DeserializeObject<UserDataCurrencyResponse>(result.Text);
                    Gem.Set(res.Balance);
                    if (res.Success) {
                        onResult(true, res.Balance);
                    }
                    else onResult(false, res.Balance);
                })
                .Catch(reject => {
                    Debug.Log("Failed: " + reject.Message + " , " + reject.Data);
                    onResult(false, 0);
                });
        }

        /// <summary>
        /// Sends a ban request for the current user ID and this device's unique identifier; time is
        /// sent as DeviceBanDays. onResult is true only when both the transport and the server's
        /// Success flag succeed. The wait indicator is cleared before the callback on every path.
        /// </summary>
        public void SetBan(string reason, string info, int time, Action<bool> onResult) {
            Session.SetPleaseWait(true);
            UserDataBanUserRequest req = new UserDataBanUserRequest {
                UserId = Core.Instance.ID,
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                DeviceBanDays = time,
                Info = info,
                Reason = reason
            };
            Connection<UserDataBanUserRequest, UserDataBanUserResponse> connection =
                new Connection<UserDataBanUserRequest, UserDataBanUserResponse>();
            connection.Post("userData/banUser", req,
                (success, result, message) => {
                    Session.SetPleaseWait(false);
                    if (success && result.Success) {
                        onResult(true);
                    }
                    else {
                        onResult(false);
                    }
                },
                error => {
                    Session.SetPleaseWait(false);
                    Debug.Log("Failed: " + error);
                    onResult(false);
                }, true, true);
        }

        /// <summary>
        /// Fetches both balances in one call, keyed by Core.Instance.ID instead of the Key used by
        /// the other currency calls. Both callbacks are optional. On success Gem is set before
        /// Coin, and then onResult receives the same two numbers.
        /// </summary>
        public void GetServerCurrencies(OnServerCurrencies onResult = null, Action onError = null) {
            UserDataGetCurrenciesRequest req = new UserDataGetCurrenciesRequest {
                Id = Core.Instance.ID
            };
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/getCurrencies",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            currentRequest.Headers = header;
            RestClient.Post(currentRequest)
                .Then(result => {
                    UserDataGetCurrenciesResponse res = JsonConvert.DeserializeObject<UserDataGetCurrenciesResponse>(result.Text);
                    Gem.Set(res.Gem);
                    Coin.Set(res.Coin);
                    onResult?.Invoke(res.Gem, res.Coin);
                })
                .Catch(reject => {
                    Debug.LogError("Failed: " + reject.Message + " , " + reject.Data);
                    onError?.Invoke();
                });
        }

        /// <summary>
        /// Stores a string entry under id. Because value.ToString() is called, a null value throws
        /// NullReferenceException before anything is sent. The id is echoed back to the callback,
        /// so one handler can serve several calls; a failure reports an empty string.
        /// </summary>
        public void AddData(string id, string value, OnDataResult onResult) {
            UserDataAddDataRequest req = new UserDataAddDataRequest {
                Key = Core.Instance.Key,
                Id = id,
                Value = value.ToString()
            };
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/addData",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            currentRequest.Headers = header;
            Session.SetPleaseWait(true);
            RestClient.Post(currentRequest)
                .Then(result => {
                    Session.SetPleaseWait(false);
                    UserDataAddDataResponse res = JsonConvert.DeserializeObject<UserDataAddDataResponse>(result.Text);
                    // No success flag in the reply is checked: any response that is not rejected
                    // counts as success, and the stored value is taken from res.Value.
                    onResult(true, id, res.Value);
                })
                .Catch(reject => {
                    Session.SetPleaseWait(false);
                    Debug.LogError("Failed: " + reject.Message + " , " + reject.Data);
                    onResult(false, id, "");
                });
        }

        /// <summary>
        /// Reads a string entry by id with the wait indicator shown; the result follows the same
        /// rules as AddData: the id is echoed back, and an empty string is returned on failure.
        /// </summary>
        public void GetData(string id, OnDataResult onResult) {
            UserDataGetDataRequest req = new UserDataGetDataRequest {
                Key = Core.Instance.Key,
                Id = id
            };
            RequestHelper currentRequest = new RequestHelper {
                Uri = Core.Instance.base_Url + "userData/getData",
                BodyRaw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)),
                EnableDebug = Info.Instance.DebugInfoLog
            };
            var header = Core.Instance.GetNewHeader();
            Core.Instance.AddAppKey(ref header);
            Core.Instance.AddToken(ref header);
            Core.Instance.AddDementor(ref header);

            currentRequest.Headers = header;
            Session.SetPleaseWait(true);
            RestClient.Post(currentRequest)
                .Then(result => {
                    Session.SetPleaseWait(false);
                    UserDataGetDataResponse res = JsonConvert.DeserializeObject<UserDataGetDataResponse>(result.Text);
                    onResult(true, id, res.Value);
                })
                .Catch(reject => {
                    Session.SetPleaseWait(false);
                    Debug.LogError("Failed: " + reject.Message + " , " + reject.Data);
                    onResult(false, id, "");
                });
        }

        /// <summary>
        /// Changes a named value by a signed difference and reports the server's NewBalance. No
        /// wait indicator is shown. Both failure routes show the message to the user, log it, and
        /// report 0 with the id.
        /// </summary>
        public void UpdateValue(string id, int difference, OnSetValueResult onResult) {
            UserDataUpgradeValueRequest req = new UserDataUpgradeValueRequest {
                UserKey = Core.Instance.Key,
                Id = id,
                Difference = difference
            };

            Connection<UserDataUpgradeValueRequest, UserDataUpgradeValueResponse> connection =
                new Connection<UserDataUpgradeValueRequest, UserDataUpgradeValueResponse>();
            connection.Post("userData/updateValue", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true, id, result.NewBalance);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("GetValue failed: " + message);
                        onResult?.Invoke(false, id, 0);
                    }
                },
                error => {
                    Session.ShowError(error);
                    Debug.LogError("GetValue failed: " + error);
                    onResult?.Invoke(false, id, 0);
                }, true, true);
        }

        /// <summary>
        /// Overwrites a named value with a string, yet the reply is still read as an int
        /// NewBalance. Failure handling matches UpdateValue.
        /// </summary>
        public void SetValue(string id, string value, OnSetValueResult onResult) {
            UserDataSetValueRequest req = new UserDataSetValueRequest {
                UserKey = Core.Instance.Key,
                Id = id,
                Value = value
            };

            Connection<UserDataSetValueRequest, UserDataSetValueResponse> connection =
                new Connection<UserDataSetValueRequest, UserDataSetValueResponse>();
            connection.Post("userData/setValue", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true, id, result.NewBalance);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("SetValue failed: " + message);
                        onResult?.Invoke(false, id, 0);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("SetValue failed: " + message);
                    onResult?.Invoke(false, id, 0);
                }, true, true);
        }

        /// <summary>
        /// Sends many values in one request. Only each entry's Data string is sent; the int Value
        /// field is ignored. Two entries with the same Id make Dictionary.Add throw
        /// ArgumentException before any request is made. An empty list sends an empty dictionary.
        /// </summary>
        public void SetValues(List<ValueData> datas, Action<bool> onResult) {
            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int i = 0; i < datas.Count; i++) {
                values.Add(datas[i].Id, datas[i].Data);
            }

            UserDataSetValuesRequest req = new UserDataSetValuesRequest {
                UserKey = Core.Instance.Key,
                Datas = values
            };

            // The response type is plain string, so no fields of the reply are read; only the
            // success flag decides the outcome.
            Connection<UserDataSetValuesRequest, string> connection = new Connection<UserDataSetValuesRequest, string>();
            connection.Post("userData/setMultipleValue", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("SetValue failed: " + message);
                        onResult?.Invoke(false);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("SetValue failed: " + message);
                    onResult?.Invoke(false);
                }, true, true);
        }

        /// <summary>
        /// Fetches one named value and returns it both raw and as an int.
        /// </summary>
        public void GetValue(string id, OnGetValueResult onResult) {
            UserDataGetValueRequest req = new UserDataGetValueRequest {
                UserKey = Core.Instance.Key,
                Id = id
            };

            Connection<UserDataGetValueRequest, UserDataGetValueResponse> connection =
                new Connection<UserDataGetValueRequest, UserDataGetValueResponse>();
            connection.Post("userData/getValue", req,
                (success, result, message) => {
                    if (success) {
                        // int.TryParse leaves value at 0 when parsing fails: "42" gives 42, while
                        // "abc" gives 0 and the raw "abc" still reaches the callback.
                        int.TryParse(result.Value, out int value);
                        onResult?.Invoke(true, id, value, result.Value);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("GetValue failed: " + message);
                        onResult?.Invoke(false, id, 0, "");
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("GetValue failed: " + message);
                    onResult?.Invoke(false, id, 0, "");
                }, true, true);
        }

        /// <summary>
        /// Fetches every named value and turns the server dictionary into ValueData entries. A
        /// reply that came back with success false gives an empty list; a transport error gives
        /// null, so callers must check succes before using the list.
        /// </summary>
        public void GetAllValues(OnAllValuesResult onResult) {
            UserDataGetAllValuesRequest req = new UserDataGetAllValuesRequest {
                UserKey = Core.Instance.Key
            };

            Connection<UserDataGetAllValuesRequest, UserDataGetAllValuesResponse> connection =
                new Connection<UserDataGetAllValuesRequest, UserDataGetAllValuesResponse>();
            connection.Post("userData/getAllValues", req,
                (success, result, message) => {
                    List<ValueData> values = new List<ValueData>();
                    if (success) {
                        foreach (KeyValuePair<string, string> valuePair in result.Values) {
                            ValueData newValue = new ValueData {
                                Id = valuePair.Key,
                                Data = valuePair.Value
                            };
                            // newValue is a local struct variable, so its field can be passed as
                            // out. "12" gives Value 12 and Data "12"; a non-numeric "x" keeps Data
                            // "x" with Value 0.
                            int.TryParse(valuePair.Value, out newValue.Value);
                            values.Add(newValue);
                        }

                        onResult?.Invoke(true, values);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("GetAllValues failed: " + message);
                        onResult?.Invoke(false, values);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("GetAllValues failed: " + message);
                    onResult?.Invoke(false, null);
                }, true, true);
        }

        /// <summary>
        /// Loads the chest slots with the wait indicator shown, sending both ID and Key. On success
        /// the callback gets the server's NowTime with the chests. Failures pass the local
        /// DateTime.Now and null chests, so callers must check succes before reading the
        /// collection.
        /// </summary>
        public void GetChests(OnChestResult onResult) {
            Session.SetPleaseWait(true);
            UserDataGetChestsRequest req = new UserDataGetChestsRequest {
                UserId = Core.Instance.ID,
                UserKey = Core.Instance.Key
            };

            Connection<UserDataGetChestsRequest, UserDataGetChestsResponse> connection =
                new Connection<UserDataGetChestsRequest, UserDataGetChestsResponse>();
            connection.Post("userData/getChests", req,
                (success, result, message) => {
                    if (success) {
                        Session.SetPleaseWait(false);
                        onResult?.Invoke(true, result.NowTime, result.Chests);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("GetChests failed: " + message);
                        Session.SetPleaseWait(false);
                        onResult?.Invoke(false, DateTime.Now, null);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("GetChests failed: " + message);
                    Session.SetPleaseWait(false);
                    onResult?.Invoke(false, DateTime.Now, null);
                }, true, true);
        }

        /// <summary>
        /// Places a chest in a slot. The slot is written into chest.SlotIndex before sending, so
        /// the server gets it inside the chest object, not as a separate field. Only success or
        /// failure is reported.
        /// </summary>
        public void AddChest(int slot, Chest chest, Action<bool> onResult) {
            chest.SlotIndex = slot;
            UserDataAddChestRequest req = new UserDataAddChestRequest {
                UserId = Core.Instance.ID,
                UserKey = Core.Instance.Key,
                Chest = chest
            };

            Connection<UserDataAddChestRequest, UserDataAddChestResponse> connection =
                new Connection<UserDataAddChestRequest, UserDataAddChestResponse>();
            connection.Post("userData/addChest", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("AddChest failed: " + message);
                        onResult?.Invoke(false);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("AddChest failed: " + message);
                    onResult?.Invoke(false);
                }, true, true);
        }

        /// <summary>
        /// Sends the same request shape as OpenChest (ID, Key, slot index); the two differ only in
        /// endpoint. No reply fields are read.
        /// </summary>
        public void PreprareChest(int slot, Action<bool> onResult) {
            UserDataOpenChestRequest req = new UserDataOpenChestRequest {
                UserId = Core.Instance.ID,
                UserKey = Core.Instance.Key,
                SlotIndex = slot
            };

            Connection<UserDataOpenChestRequest, UserDataAddChestResponse> connection =
                new Connection<UserDataOpenChestRequest, UserDataAddChestResponse>();
            connection.Post("userData/prepareChest", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("PreprareChest failed: " + message);
                        onResult?.Invoke(false);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("PreprareChest failed: " + message);
                    onResult?.Invoke(false);
                }, true, true);
        }

        /// <summary>
        /// Open request for the chest in the given slot; error handling matches PreprareChest.
        /// </summary>
        public void OpenChest(int slot, Action<bool> onResult) {
            UserDataOpenChestRequest req = new UserDataOpenChestRequest {
                UserId = Core.Instance.ID,
                UserKey = Core.Instance.Key,
                SlotIndex = slot
            };

            Connection<UserDataOpenChestRequest, UserDataAddChestResponse> connection =
                new Connection<UserDataOpenChestRequest, UserDataAddChestResponse>();
            connection.Post("userData/openChest", req,
                (success, result, message) => {
                    if (success) {
                        onResult?.Invoke(true);
                    }
                    else {
                        Session.ShowError(message);
                        Debug.LogError("PreprareChest failed: " + message);
                        onResult?.Invoke(false);
                    }
                },
                message => {
                    Session.ShowError(message);
                    Debug.LogError("PreprareChest failed: " + message);
                    onResult?.Invoke(false);
                }, true, true);
        }

        /// <summary>
        /// Raised with the new value every time Xp is assigned.
        /// </summary>
        public event Action<int> OnXpChange;

        /// <summary>
        /// Persisted under the UserPrefs key "Xp". The setter writes first and then fires
        /// OnXpChange, even when the value has not changed.
        /// </summary>
        public int Xp {
            get => UserPrefs.Instance.GetInt("Xp");
            set {
                UserPrefs.Instance.SetInt("Xp", value);
                OnXpChange?.Invoke(value);
            }
        }

        public event Action<int> OnCupChange;

        /// <summary>
        /// Persisted under "Cup"; normally changed through ChangeCup, which also keeps MaxCup and
        /// LastCup in line.
        /// </summary>
        public int Cup {
            get => UserPrefs.Instance.GetInt("Cup");
            set {
                UserPrefs.Instance.SetInt("Cup", value);
                OnCupChange?.Invoke(value);
            }
        }

        public event Action<int> OnMaxCupChange;

        /// <summary>
        /// Persisted under "MaxCup"; each assignment is logged and then fires OnMaxCupChange.
        /// </summary>
        public int MaxCup {
            get => UserPrefs.Instance.GetInt("MaxCup");
            set {
                Debug.Log("Change max cup");
                UserPrefs.Instance.SetInt("MaxCup", value);
                OnMaxCupChange?.Invoke(value);
            }
        }

        public event Action<int> OnLastCupChange;

        /// <summary>
        /// Persisted under "LastCup"; ChangeCup fills it with the cup count from before the latest
        /// change.
        /// </summary>
        public int LastCup {
            get => UserPrefs.Instance.GetInt("LastCup");
            set {
                UserPrefs.Instance.SetInt("LastCup", value);
                OnLastCupChange?.Invoke(value);
            }
        }

        public event Action<int> OnChestCyclePosChange;

        /// <summary>
        /// Persisted under "ChestCyclePos"; the setter fires OnChestCyclePosChange after writing.
        /// </summary>
        public int ChestCyclePos {
            get => UserPrefs.Instance.GetInt("ChestCyclePos");
            set {
                UserPrefs.Instance.SetInt("ChestCyclePos", value);
                OnChestCyclePosChange?.Invoke(value);
            }
        }

        /// <summary>
        /// Applies a signed change to Cup, clamping at zero and raising MaxCup when a new high is
        /// reached. Example: Cup 10, MaxCup 12, change +5 gives 15, so MaxCup becomes 15, LastCup
        /// 10 and Cup 15. With change -15 the result, -5, is clamped to 0, MaxCup stays 12, LastCup
        /// becomes 10 and Cup 0.
        /// </summary>
        public void ChangeCup(int changeValue) {
            int lastCup = Cup;
            int oldMaxCup = MaxCup;
            int cup = lastCup + changeValue;
            // The floor of zero means a loss can never push cups negative.
            if (cup < 0) cup = 0;
            if (cup > oldMaxCup) {
                MaxCup = cup;
            }

            // The assignment order makes the events fire as MaxCup (if raised), then LastCup, then
            // Cup, so Cup listeners can read an already updated MaxCup and LastCup.
            LastCup = lastCup;
            Cup = cup;
        }

        /// <summary>
        /// Shared balances that every currency call updates from server replies; each UserData
        /// instance has its own pair.
        /// </summary>
        public Data<int> Coin = new Data<int>();
        public Data<int> Gem = new Data<int>();

        /// <summary>
        /// One named value in both forms: the raw string Data that is sent and stored, and the
        /// parsed int Value.
        /// </summary>
        public struct ValueData {
            public string Id;
            public int Value;
            public string Data;

            /// <summary>
            /// Builds an entry from a number; Data is derived from it, so (id, 7) gives Data "7".
            /// </summary>
            public ValueData(string id, int value) {
                Id = id;
                Value = value;
                Data = value.ToString();
            }

            /// <summary>
            /// Builds an entry from text; Value stays 0 here and is not parsed from data.
            /// </summary>
            public ValueData(string id, string data) {
                Id = id;
                Data = data;
                Value = 0;
            }
        }

        /// <summary>
        /// Called with both balances after GetServerCurrencies has already stored them in Gem and
        /// Coin.
        /// </summary>
        public delegate void OnServerCurrencies(int gem, int coin);


        /// <summary>
        /// Also used by the gem methods; balance is the server's figure, or 0 when the request
        /// itself failed.
        /// </summary>
        public delegate void OnCoinResult(bool succes, int balance);

        public delegate void OnGemResult(bool succes, int balance);

        public delegate void OnDataResult(bool succes, string id, string value);

        /// <summary>
        /// newBalnace is the server's NewBalance after an update or set, and 0 on any failure.
        /// </summary>
        public delegate void OnSetValueResult(bool succes, string id, int newBalnace);

        /// <summary>
        /// valueInt is the parsed form of valueString; it is 0 when parsing fails or the request
        /// fails.
        /// </summary>
        public delegate void OnGetValueResult(bool succes, string id, int valueInt, string valueString);

        /// <summary>
        /// On failure values is empty when the server replied unsuccessfully, and null after a
        /// transport error.
        /// </summary>
        public delegate void OnAllValuesResult(bool succes, List<ValueData> values);

        /// <summary>
        /// On failure now is the local clock and chests is null.
        /// </summary>
        public delegate void OnChestResult(bool succes, DateTime now, ICollection<Chest> chests);
    }
}
