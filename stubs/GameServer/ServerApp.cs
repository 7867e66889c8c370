// Stand-in for the game's server (the ObvoTra backend and its purchase-validation endpoints):
// an ASP.NET Core minimal API, in memory, answering each call from its request with the ZalteMex models.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EltaRen.Request;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ZalteMex;
using ZalteMex.ObvoTra;
using ZalteMex.Requests;
using ZalteMex.Requests.UserChests;
using ZalteMex.Responses;
using ZalteMex.Responses.UserChests;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = ServerApp.Build(null, args);
            app.Start();
            Console.WriteLine("Game server stand-in on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }

    public static class ServerApp
    {
        public const string DefaultUrl = "http://127.0.0.1:7229";
        // The values the client's ObvoTra.Core sends.
        public const string AppKey = "YOUR_APP_KEY";
        public const string DementorKey = "YOUR_DEMENTOR_KEY";

        enum Access { Open, App, User }

        static readonly object Gate = new object();
        static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        static readonly Dictionary<string, (string UserId, int Dementor)> Sessions = new Dictionary<string, (string, int)>();
        static readonly Dictionary<string, List<Chest>> Chests = new Dictionary<string, List<Chest>>();
        static readonly List<Ban> Bans = new List<Ban>();
        static readonly HashSet<string> BannedModels = new HashSet<string>();
        static readonly HashSet<string> PaidTokens = new HashSet<string>();
        static CurrencyPack[] packs;

        /// <summary>Marks a store purchase token paid; only a test calls this.</summary>
        public static void MarkPaid(string token) { lock (Gate) PaidTokens.Add(token); }

        /// <summary>Adds a phone model to the banned-model list that auth/checkBanPhone reads.</summary>
        public static void BanModel(string model) { lock (Gate) BannedModels.Add(model); }

        /// <summary>Builds the server; url null takes the "urls" setting (--urls, ASPNETCORE_URLS) or DefaultUrl.</summary>
        public static WebApplication Build(string url = null, string[] args = null)
        {
            var builder = WebApplication.CreateBuilder(args ?? new string[0]);
            builder.WebHost.UseUrls(url ?? builder.Configuration["urls"] ?? DefaultUrl);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            // --BannedModels A,B: the phone models auth/checkBanPhone refuses.
            foreach (var model in (builder.Configuration["BannedModels"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                BanModel(model);
            var app = builder.Build();
            Map(app);
            return app;
        }

        /// <summary>Builds and starts the server; stop it with StopAsync or DisposeAsync.</summary>
        public static WebApplication Start(string url = DefaultUrl)
        {
            var app = Build(url);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static DateTime Now => DateTime.UtcNow;

        static void Map(WebApplication app)
        {
            app.MapGet("time/getTime", () => Json(Now));

            // auth
            Post<AuthRegisterRequest>(app, "auth/register", Access.App, (r, me) =>
            {
                var user = r.RecoverOldAccount ? Users.Values.LastOrDefault(u => u.DeviceId == r.DeviceId) : null;
                return new AuthRegisterResponse { User = user ?? NewUser(r.Key, r.DeviceId, r.AppBundle, null) };
            });
            Post<AuthLoginRequest>(app, "auth/login", Access.App, (r, me) =>
            {
                var user = Find(r.Id);
                if (user == null) return Results.Unauthorized();
                if (user.DeviceId != r.DeviceId) return new AuthLoginResponse { Token = "", DeviceChanged = true };
                if (user.Key != r.Key) return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                var dementor = Random.Shared.Next(1, int.MaxValue);
                Sessions[token] = (user.Id, dementor);
                return new AuthLoginResponse { Token = token, Dementor = dementor, IsBan = user.IsBan };
            });
            Post<UserInfoCheckDeviceBanRequest>(app, "auth/checkDeviceBan", Access.App, (r, me) =>
            {
                var end = Bans.Where(b => b.DeviceId == r.DeviceId && b.EndTime > Now).Select(b => b.EndTime).DefaultIfEmpty().Max();
                return end > Now
                    ? new UserInfoCheckDeviceBanResponse { IsBan = true, TimeToEnd = (int)(end - Now).TotalSeconds }
                    : new UserInfoCheckDeviceBanResponse();
            });
            // DeviceId holds the phone model here.
            Post<UserInfoCheckDeviceBanRequest>(app, "auth/checkBanPhone", Access.App, (r, me) =>
                new UserInfoCheckDeviceBanResponse { IsBan = BannedModels.Contains(r.DeviceId ?? "") });
            Post<CheckPhoneNumberRequest>(app, "auth/checkPhoneNumber", Access.User, (r, me) =>
                new CheckPhoneNumberResponse { UserId = HolderOf(r.PhoneNumber)?.Id });
            Post<AuthAddPhoneNumberRequest>(app, "auth/addPhoneNumberToAccount", Access.App, (r, me) =>
            {
                var user = Find(r.Id);
                if (user == null || string.IsNullOrEmpty(r.PhoneNumber)) return Results.NotFound();
                var holder = HolderOf(r.PhoneNumber);
                if (holder != null && holder != user) return new AuthAddPhoneNumberResponse { IsUsed = true };
                user.PhoneNumber = r.PhoneNumber;
                return new AuthAddPhoneNumberResponse { Success = true };
            });
            // The account of a phone number moves to the device that asks; a new number makes a new account.
            Post<AuthPhonNumberRequest>(app, "auth/getPhoneNumberAccount", Access.App, (r, me) =>
            {
                if (string.IsNullOrEmpty(r.PhoneNumber)) return Results.BadRequest("no phone number");
                var user = HolderOf(r.PhoneNumber);
                if (user == null) return new AuthRegisterResponse { User = NewUser(r.Key, r.DeviceId, r.AppBundle, r.PhoneNumber) };
                user.Key = r.Key;
                user.DeviceId = r.DeviceId;
                return new AuthRegisterResponse { User = user };
            });

            // userData: currencies
            Post<UserDataGetCurrenciesRequest>(app, "userData/getCurrencies", Access.User, (r, me) =>
                new UserDataGetCurrenciesResponse { Coin = me.Coin, Gem = me.Gem });
            Post<UserDataCurrencyRequest>(app, "userData/addCoin", Access.User, (r, me) => Change(me, r, true, false));
            Post<UserDataCurrencyRequest>(app, "userData/useCoin", Access.User, (r, me) => Change(me, r, true, true));
            Post<UserDataCurrencyRequest>(app, "userData/coin", Access.User, (r, me) =>
                new UserDataCurrencyResponse { Balance = me.Coin, Success = true });
            Post<UserDataCurrencyRequest>(app, "userData/addGem", Access.User, (r, me) => Change(me, r, false, false));
            Post<UserDataCurrencyRequest>(app, "userData/useGem", Access.User, (r, me) => Change(me, r, false, true));
            Post<UserDataCurrencyRequest>(app, "userData/gem", Access.User, (r, me) =>
                new UserDataCurrencyResponse { Balance = me.Gem, Success = true });
            Post<UserDataBanUserRequest>(app, "userData/banUser", Access.User, (r, me) =>
            {
                var user = Find(r.UserId);
                if (user == null) return Results.NotFound();
                user.IsBan = true;
                Bans.Add(new Ban
                {
                    Id = Guid.NewGuid().ToString("N"), UserId = user.Id, Reason = r.Reason, Info = r.Info,
                    DeviceId = r.DeviceId, ActionTime = Now, EndTime = Now.AddDays(r.DeviceBanDays)
                });
                return new UserDataBanUserResponse { Success = true };
            });
            Post<UserDataAddTransactionRequest>(app, "userData/addTransaction", Access.User, (r, me) =>
            {
                var user = Find(r.UserId);
                if (user == null || r.Transaction == null) return Results.NotFound();
                if (r.Transaction.Date == default) r.Transaction.Date = Now;
                user.Transactions.Add(r.Transaction);
                return new UserDataAddTransactionResponse { Success = true };
            });

            // userData: data and values
            Post<UserDataAddDataRequest>(app, "userData/addData", Access.User, (r, me) =>
            {
                (me.Datas ??= new Dictionary<string, string>())[r.Id] = r.Value;
                return new UserDataAddDataResponse { Value = r.Value };
            });
            Post<UserDataGetDataRequest>(app, "userData/getData", Access.User, (r, me) =>
                new UserDataGetDataResponse { Value = me.Datas?.GetValueOrDefault(r.Id) });
            Post<UserDataUpgradeValueRequest>(app, "userData/updateValue", Access.User, (r, me) =>
            {
                int.TryParse(me.Values.GetValueOrDefault(r.Id), out var value);
                value += r.Difference;
                me.Values[r.Id] = value.ToString();
                return new UserDataUpgradeValueResponse { NewBalance = value };
            });
            Post<UserDataSetValueRequest>(app, "userData/setValue", Access.User, (r, me) =>
            {
                me.Values[r.Id] = r.Value;
                int.TryParse(r.Value, out var value);
                return new UserDataSetValueResponse { NewBalance = value };
            });
            Post<UserDataSetValuesRequest>(app, "userData/setMultipleValue", Access.User, (r, me) =>
            {
                foreach (var pair in r.Datas ?? new Dictionary<string, string>()) me.Values[pair.Key] = pair.Value;
                return Results.Ok();
            });
            Post<UserDataGetValueRequest>(app, "userData/getValue", Access.User, (r, me) =>
                new UserDataGetValueResponse { Value = me.Values.GetValueOrDefault(r.Id) });
            Post<UserDataGetAllValuesRequest>(app, "userData/getAllValues", Access.User, (r, me) =>
                new UserDataGetAllValuesResponse { Values = me.Values });

            // userData: chests, one per slot; a prepared chest opens once NowTime passes StartTime + UnlockSeconds.
            Post<UserDataAddChestRequest>(app, "userData/addChest", Access.User, (r, me) =>
            {
                var chests = ChestsOf(me);
                if (r.Chest == null || chests.Any(c => c.SlotIndex == r.Chest.SlotIndex)) return Results.Conflict("slot taken");
                r.Chest.StartTime = null;
                chests.Add(r.Chest);
                return new UserDataAddChestResponse();
            });
            Post<UserDataGetChestsRequest>(app, "userData/getChests", Access.User, (r, me) =>
                new UserDataGetChestsResponse { Chests = ChestsOf(me).OrderBy(c => c.SlotIndex).ToList(), NowTime = Now });
            Post<UserDataOpenChestRequest>(app, "userData/prepareChest", Access.User, (r, me) =>
            {
                var chest = ChestsOf(me).FirstOrDefault(c => c.SlotIndex == r.SlotIndex);
                if (chest == null) return Results.NotFound("no chest in slot");
                chest.StartTime ??= Now;
                return new UserDataAddChestResponse();
            });
            Post<UserDataOpenChestRequest>(app, "userData/openChest", Access.User, (r, me) =>
            {
                var chest = ChestsOf(me).FirstOrDefault(c => c.SlotIndex == r.SlotIndex);
                if (chest == null) return Results.NotFound("no chest in slot");
                if (chest.StartTime == null || Now < chest.StartTime.Value.AddSeconds(chest.UnlockSeconds))
                    return Results.BadRequest("chest is locked");
                ChestsOf(me).Remove(chest);
                return new UserDataAddChestResponse();
            });

            // userInfo
            Post<UserInfoGetPlayerNameRequest>(app, "userInfo/getName", Access.User, (r, me) =>
                Find(r.Id) is User user ? (object)new UserInfoGetPlayerNameResponse { Name = user.Name } : Results.NotFound());
            Post<UserInfoSetPlayerNameRequest>(app, "userInfo/setName", Access.User, (r, me) =>
            {
                if (string.IsNullOrWhiteSpace(r.Name)) return Results.BadRequest("empty name");
                me.Name = r.Name;
                return new UserInfoGetPlayerNameResponse { Name = me.Name };
            });
            Post<UserInfoGetPlayerPhoneNumberRequest>(app, "userInfo/getPhoneNumber", Access.User, (r, me) =>
                Find(r.Id) is User user ? (object)new UserInfoGetPlayerPhoneNumberResponse { PhoneNumber = user.PhoneNumber } : Results.NotFound());
            Post<UserInfoGetLeaderboardRequest>(app, "userInfo/getLeaderboard", Access.User, (r, me) =>
                new UserInfoGetLeaderboardResponse { Leaderboard = Board(r.LeaderboardName).Take(r.Count).ToList() });
            Post<UserInfoUpdateScoreLeaderboardRequest>(app, "userInfo/updateScoreLeaderboard", Access.User, (r, me) =>
            {
                if (string.IsNullOrEmpty(r.LeaderBoardName)) return new UserInfoUpdateScoreLeaderboardResponse();
                var entry = me.Leaderboards.FirstOrDefault(l => l.Name == r.LeaderBoardName);
                if (entry == null) me.Leaderboards.Add(entry = new Leaderboard { Name = r.LeaderBoardName, UserId = me.Id });
                entry.Score = r.Score;
                return new UserInfoUpdateScoreLeaderboardResponse { Success = true };
            });
            // Rank counts from 1; 0 when the player has no score on that board.
            Post<UserInfoGetUserRankLeaderboardRequest>(app, "userInfo/getUserRankLeaderboard", Access.User, (r, me) =>
            {
                var entry = Find(r.UserId)?.Leaderboards.FirstOrDefault(l => l.Name == r.LeaderBoardName);
                return new UserInfoGetUserRankLeaderboardResponse
                { Rank = entry == null ? 0 : 1 + Board(r.LeaderBoardName).Count(l => l.Score > entry.Score) };
            });

            // socialRel: a request waits in the other side's FriendRequests until that side adds back.
            Post<SocialRelGetFriendsRequest>(app, "socialRel/getFriends", Access.User, (r, me) =>
                new SocialRelGetFriendsResponse { Friends = Names(me.FriendsList) });
            Post<SocialRelGetFriendsRequest>(app, "socialRel/getFriendRequest", Access.User, (r, me) =>
                new SocialRelGetFriendsResponse { Friends = Names(me.FriendRequests) });
            Post<SocialRelAddFriendRequest>(app, "socialRel/addFriend", Access.User, (r, me) =>
            {
                var other = Find(r.FriendId);
                if (other == null || other == me) return new SocialRelAddFriendResponse();
                if (me.FriendRequests.Remove(other.Id))
                {
                    me.FriendsList.Add(other.Id);
                    other.FriendsList.Add(me.Id);
                }
                else if (!me.FriendsList.Contains(other.Id) && !other.FriendRequests.Contains(me.Id))
                    other.FriendRequests.Add(me.Id);
                return new SocialRelAddFriendResponse { Succes = true };
            });
            Post<SocialRelAddFriendRequest>(app, "socialRel/removeFriendRequest", Access.User, (r, me) =>
                new SocialRelAddFriendResponse { Succes = me.FriendRequests.Remove(r.FriendId ?? "") });
            Post<SocialRelAddFriendRequest>(app, "socialRel/removeFriend", Access.User, (r, me) =>
            {
                Find(r.FriendId)?.FriendsList.Remove(me.Id);
                return new SocialRelAddFriendResponse { Succes = me.FriendsList.Remove(r.FriendId ?? "") };
            });
            Post<SocialRelFindUserRequest>(app, "socialRel/findUser", Access.User, (r, me) =>
            {
                var text = r.Name ?? r.Id;
                var found = string.IsNullOrEmpty(text) ? new List<User>() : Users.Values.Where(u => u != me &&
                    (u.Id == text || (u.Name ?? "").Contains(text, StringComparison.OrdinalIgnoreCase))).ToList();
                return new SocialRelFindUserResponse
                {
                    Users = found.Select(u => new SocialRelFindUserResponse.UserInfo
                    { Id = u.Id, Name = u.Name, IsFriend = me.FriendsList.Contains(u.Id) }).ToList()
                };
            });

            // Albus: the currency packs of packs.json, split by what they grant.
            Post<string>(app, "Albus/getGemPacks", Access.User, (r, me) => Packs(CurrencyPack.CurrencyType.Gem));
            Post<string>(app, "Albus/getCoinPacks", Access.User, (r, me) => Packs(CurrencyPack.CurrencyType.Coin));

            // Purchase validation: a flat object of strings; purchaseState "0" (paid) only for a token a test marked paid.
            Post<CafeRequest>(app, "validation/cafe", Access.Open, (r, me) => Validate(r.Package, r.Pack, r.Token));
            Post<MyketRequest>(app, "validation/myket", Access.Open, (r, me) => Validate(r.Package, r.Pack, r.Token));
        }

        static void Post<T>(WebApplication app, string path, Access access, Func<T, User, object> handle)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                T request;
                try { request = JsonConvert.DeserializeObject<T>(await new StreamReader(context.Request.Body).ReadToEndAsync()); }
                catch (JsonException e) { return Results.BadRequest(e.Message); }
                if (request == null && typeof(T) != typeof(string)) return Results.BadRequest("no body");
                lock (Gate)
                {
                    if (!Authorize(context.Request, access, out var me)) return Results.Unauthorized();
                    var result = handle(request, me);
                    return result as IResult ?? Json(result);
                }
            });
        }

        /// <summary>
        /// Checks the headers ObvoTra.Core adds: AppKey on every call, and for a player's own calls
        /// "Authorization: bearer token" and the Dementor header, the DementorKey encrypted with the
        /// number given at login.
        /// </summary>
        static bool Authorize(HttpRequest request, Access access, out User me)
        {
            me = null;
            if (access == Access.Open) return true;
            var headers = request.Headers;
            if (headers["AppKey"] != AppKey) return false;
            if (access == Access.App) return true;
            string auth = headers.Authorization;
            if (auth == null || !auth.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase)
                || !Sessions.TryGetValue(auth.Substring(7), out var session)) return false;
            try
            {
                if (Dementor.Decrypt(headers["Dementor"].ToString(), session.Dementor) != DementorKey) return false;
            }
            catch (FormatException) { return false; }
            me = Users[session.UserId];
            return true;
        }

        static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

        static User Find(string id) => id != null && Users.TryGetValue(id, out var user) ? user : null;

        static User HolderOf(string phone) =>
            string.IsNullOrEmpty(phone) ? null : Users.Values.FirstOrDefault(u => u.PhoneNumber == phone);

        static User NewUser(string key, string deviceId, string bundle, string phone)
        {
            var user = new User
            {
                Id = Guid.NewGuid().ToString("N").Substring(0, 10), Key = key, DeviceId = deviceId, AppBundle = bundle,
                PhoneNumber = phone, Role = "Player", Name = "Guest", RegisterDate = Now
            };
            user.CheckNulls();
            Users[user.Id] = user;
            return user;
        }

        /// <summary>A spend past the balance is refused unless forced; a forced one empties the balance at most.</summary>
        static UserDataCurrencyResponse Change(User me, UserDataCurrencyRequest r, bool coin, bool spend)
        {
            int balance = coin ? me.Coin : me.Gem;
            if (r.Value < 0 || (spend && r.Value > balance && !r.Force))
                return new UserDataCurrencyResponse { Balance = balance };
            balance = spend ? Math.Max(0, balance - r.Value) : balance + r.Value;
            if (coin) me.Coin = balance; else me.Gem = balance;
            return new UserDataCurrencyResponse { Balance = balance, Success = true };
        }

        static List<Chest> ChestsOf(User user)
        {
            if (!Chests.TryGetValue(user.Id, out var chests)) Chests[user.Id] = chests = new List<Chest>();
            return chests;
        }

        static IEnumerable<Leaderboard> Board(string name) =>
            Users.Values.SelectMany(u => u.Leaderboards).Where(l => l.Name == name).OrderByDescending(l => l.Score);

        static List<SocialRelGetFriendsResponse.User> Names(List<string> ids) =>
            ids.Select(id => new SocialRelGetFriendsResponse.User { Id = id, Name = Find(id)?.Name }).ToList();

        static CurrencyPack[] Packs(CurrencyPack.CurrencyType type)
        {
            packs ??= JsonConvert.DeserializeObject<CurrencyPack[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "packs.json")));
            return packs.Where(p => p.ValueType == type).OrderBy(p => p.Order).ToArray();
        }

        static Dictionary<string, string> Validate(string package, string pack, string token) => new Dictionary<string, string>
        {
            ["packageName"] = package, ["productId"] = pack, ["purchaseToken"] = token,
            ["purchaseState"] = token != null && PaidTokens.Contains(token) ? "0" : "1"
        };
    }
}
