/*
 * Calls the ObvoTra client against the in-process server after starting the game as a named player
 * whose data folder acts as its own device. Player restarts the engine with that folder and waits
 * for a connected session, so calling it again with another name switches accounts and calling it
 * with an earlier name returns to that account. Call wraps each callback-style method, runs it
 * inside the engine and waits for the first answer. The tests cover currencies, stored data and
 * values, chests, friends, leaderboards, phone numbers, shop and HTTP helpers, bans and an
 * unreachable server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvoTra;
using UnityEngine;
using Xunit;
using ZalteMex;
using Data = ObvoTra.UserData;
using Friends = System.Collections.Generic.List<ZalteMex.Responses.SocialRelGetFriendsResponse.User>;

/// <summary>The ObvoTra client's calls, made from the game's start against the server stand-in in-process.</summary>
public class SdkTests : EngineTestBase
{
    /// <summary>
    /// Every client that Player starts reads this URL.
    /// </summary>
    public SdkTests() => Environment.SetEnvironmentVariable("OBVOTRA_SERVER_URL", ServerUrl);

    /// <summary>Starts the game as that player (its own data folder, so its own device) until the session is connected.</summary>
    string Player(string name)
    {
        // The folder is set before NewRun, so the restarted game uses that player's saved data.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(DataPath, name));
        NewRun();
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => Session.Instance.IsConnected, 20));
        return ObvoTra.Core.Instance.ID;
    }

    static T Call<T>(Action<Action<T>> call)
    {
        bool done = false;
        T answer = default;
        // Only the first callback is kept; later ones are ignored so an answer cannot be replaced.
        EngineHost.Run(() => call(a => { if (!done) { answer = a; done = true; } }));
        // Fails after a limit of 10 with no answer; the answer is returned only after done is set.
        Assert.True(EngineHost.RunUntil(() => done, 10));
        return answer;
    }

    [Fact]
    public void Currencies_GoThroughTheServer_AndARefusedSpendKeepsTheBalance()
    {
        Player("A");
        var u = Data.Instance;
        // A refused spend of 150 from 100 keeps both the reported and local balance at 100.
        Assert.Equal((true, 100), Call<(bool, int)>(d => u.AddCoin(100, (ok, b) => d((ok, b)))));
        Assert.Equal((false, 100), Call<(bool, int)>(d => u.UseCoin(150, false, (ok, b) => d((ok, b)))));
        Assert.Equal(100, u.Coin.Get());
        // With the second argument true, the same 150 spend is accepted and the balance ends at 0,
        // not below.
        Assert.Equal((true, 0), Call<(bool, int)>(d => u.UseCoin(150, true, (ok, b) => d((ok, b)))));
        Assert.Equal((true, 0), Call<(bool, int)>(d => u.GetServerCoin((ok, b) => d((ok, b)))));
        Assert.Equal((true, 10), Call<(bool, int)>(d => u.AddGem(10, (ok, b) => d((ok, b)))));
        Assert.Equal((false, 10), Call<(bool, int)>(d => u.UseGem(11, false, (ok, b) => d((ok, b)))));
        Assert.Equal((true, 6), Call<(bool, int)>(d => u.UseGem(4, false, (ok, b) => d((ok, b)))));
        Assert.Equal((true, 6), Call<(bool, int)>(d => u.GetServerGem((ok, b) => d((ok, b)))));
        // GetServerCurrencies returns the gem count first, so (6, 0) means 6 gems and 0 coins.
        Assert.Equal((6, 0), Call<(int, int)>(d => u.GetServerCurrencies((gem, coin) => d((gem, coin)))));
    }

    [Fact]
    public void DataAndValues_AreKeptOnTheServer()
    {
        Player("A");
        var u = Data.Instance;
        Assert.Equal("red", Call<string>(d => u.AddData("hat", "red", (ok, id, v) => d(v))));
        Assert.Equal("red", Call<string>(d => u.GetData("hat", (ok, id, v) => d(v))));
        // SetValue takes the value as the string "3" and returns 3; UpdateValue adds 2, giving 5.
        Assert.Equal(3, Call<int>(d => u.SetValue("level", "3", (ok, id, v) => d(v))));
        Assert.Equal(5, Call<int>(d => u.UpdateValue("level", 2, (ok, id, v) => d(v))));
        Assert.True(Call<bool>(d => u.SetValues(new List<Data.ValueData> { new Data.ValueData("car", 2) }, d)));
        Assert.Equal(5, Call<int>(d => u.GetValue("level", (ok, id, v, text) => d(v))));
        var all = Call<List<Data.ValueData>>(d => u.GetAllValues((ok, values) => d(values)));
        Assert.Equal(2, all.Single(v => v.Id == "car").Value);
    }

    [Fact]
    public void Chests_OpenOnlyOnceTheirTimeHasRun_ElseTheErrorPageShows()
    {
        Player("A");
        var u = Data.Instance;
        // Slot 0 gets a gold chest with a one-hour unlock time, and slot 1 a wooden chest with
        // none.
        Assert.True(Call<bool>(d => u.AddChest(0, new Chest { Type = "Gold", UnlockSeconds = 3600 }, d)));
        Assert.True(Call<bool>(d => u.AddChest(1, new Chest { Type = "Wood" }, d)));
        Assert.True(Call<bool>(d => u.PreprareChest(0, d)));
        Assert.True(Call<bool>(d => u.PreprareChest(1, d)));
        var chests = Call<ICollection<Chest>>(d => u.GetChests((ok, now, c) => d(c)));
        Assert.Equal(new[] { "Gold", "Wood" }, chests.Select(c => c.Type));
        Assert.True(Call<bool>(d => u.OpenChest(1, d)));
        Assert.DoesNotContain("[Retry]", Show());
        // The locked gold chest must refuse to open and show the error page with Retry, while the
        // wooden one opened without it.
        Assert.False(Call<bool>(d => u.OpenChest(0, d)));
        Assert.Contains("[Retry]", Show());
        // Slot 0 still holds the gold chest, so adding there fails, and the opened wooden chest no
        // longer appears in the list.
        Assert.False(Call<bool>(d => u.AddChest(0, new Chest(), d)));
        Assert.Equal("Gold", Call<ICollection<Chest>>(d => u.GetChests((ok, now, c) => d(c))).Single().Type);
    }

    [Fact]
    public void FriendRequest_WaitsUntilTheOtherSideAddsBack()
    {
        // A random suffix gives a name that earlier runs on the same server cannot match.
        var name = "Ben" + Guid.NewGuid().ToString("N").Substring(0, 6);
        var b = Player("B");
        Call<bool>(d => UserInfo.Instance.SetPlayerName(name, () => d(true)));
        var a = Player("A");
        Assert.Equal(b, Call<List<ZalteMex.Responses.SocialRelFindUserResponse.UserInfo>>(d => SocialRel.Instance.FindUsers(name, d.Invoke, null)).Single().Id);
        Assert.Equal(name, Call<string>(d => UserInfo.Instance.GetPlayerName(b, (ok, name) => d(name))));
        Assert.True(Call<bool>(d => SocialRel.Instance.AddFriend(b, () => d(true), () => d(false))));
        // A one-sided request leaves A's friend list empty.
        Assert.Empty(Call<Friends>(d => SocialRel.Instance.GetFriends(d.Invoke, null)));

        Player("B");
        Assert.Equal(a, Call<Friends>(d => SocialRel.Instance.GetFriendRequests(d.Invoke, null)).Single().Id);
        Assert.True(Call<bool>(d => SocialRel.Instance.RemoveFriendRequest(a, () => d(true), () => d(false))));
        // Removing the same request a second time must fail.
        Assert.False(Call<bool>(d => SocialRel.Instance.RemoveFriendRequest(a, () => d(true), () => d(false))));
        // B sends its own request to A after removing A's request, and A's second request then
        // completes the friendship.
        Assert.True(Call<bool>(d => SocialRel.Instance.AddFriend(a, () => d(true), () => d(false))));

        Player("A");
        Assert.True(Call<bool>(d => SocialRel.Instance.AddFriend(b, () => d(true), () => d(false))));
        Assert.Equal(name, Call<Friends>(d => SocialRel.Instance.GetFriends(d.Invoke, null)).Single().Name);
        Assert.True(Call<bool>(d => SocialRel.Instance.RemoveFriend(b, () => d(true), () => d(false))));
        Assert.Empty(Call<Friends>(d => SocialRel.Instance.GetFriends(d.Invoke, null)));
    }

    [Fact]
    public void Leaderboard_ListsTheTopByScore_AndRanksFromOne()
    {
        // A fresh board name starts the leaderboard empty.
        var board = Guid.NewGuid().ToString("N");
        var b = Player("B");
        Assert.True(Call<bool>(d => UserInfo.Instance.SubmitScoreLeaderboard(board, 40, r => d(r.Success), () => d(false))));
        var a = Player("A");
        // A player with no score on the board gets rank 0; after scoring 30 below B's 40, A is
        // second.
        Assert.Equal(0, Call<int>(d => UserInfo.Instance.GetPositionLeaderboard(board, r => d(r.Rank), () => d(-1))));
        Assert.True(Call<bool>(d => UserInfo.Instance.SubmitScoreLeaderboard(board, 30, r => d(r.Success), () => d(false))));
        Assert.Equal(2, Call<int>(d => UserInfo.Instance.GetPositionLeaderboard(board, r => d(r.Rank), () => d(-1))));
        // Asking for the top 1 must list only B.
        Assert.Equal(new[] { b }, Call<List<Leaderboard>>(d => UserInfo.Instance.GetLeaderboard(board, 1, r => d(r.Leaderboard), null)).Select(l => l.UserId));
    }

    [Fact]
    public void PhoneNumber_HeldByAnotherAccountIsRefused_AndRegisteringWithItGivesThatAccount()
    {
        // Guid hash codes can be negative, so the number may contain a minus sign; it only needs
        // to be unique.
        var phone = "0912" + Guid.NewGuid().GetHashCode();
        var a = Player("A");
        Assert.True(Call<bool>(d => UserInfo.Instance.AddPhoneToAccount(phone, () => d(true), () => d(false))));
        Assert.Equal(phone, Call<string>(d => UserInfo.Instance.GetPhoneNumber((ok, n) => d(n))));
        // Checking the player's own number returns true; for account B, the same number returns
        // false.
        Assert.True(Call<bool>(d => UserInfo.Instance.CheckPhoneNumber(phone, d)));

        Player("B");
        Assert.False(Call<bool>(d => UserInfo.Instance.CheckPhoneNumber(phone, d)));
        Assert.False(Call<bool>(d => UserInfo.Instance.AddPhoneToAccount(phone, () => d(true), () => d(false))));
        // Registering with the number is expected to switch this device to A's id, and a reconnect
        // must fire OnLoggedIn.
        Assert.True(Call<bool>(d => ObvoTra.Core.Instance.RegisterWithPhone(phone, d)));
        Assert.Equal(a, ObvoTra.Core.Instance.ID);
        Assert.True(Call<bool>(d => { ObvoTra.Core.Instance.OnLoggedIn += () => d(true); Session.Instance.Reconnect(); }));
    }

    [Fact]
    public void Shop_XpLevels_AndHttpClient()
    {
        Player("A");
        Assert.True(Call<bool>(d => Shop.Instance.Load(() => d(true))));
        Assert.All(Shop.Instance.CoinPacks, p => Assert.Equal(CurrencyPack.CurrencyType.Coin, p.ValueType));
        // 130 XP is expected to give the tuple (2, 250, 0.2).
        Assert.Equal((2, 250, 0.2f), XpLevels.GetLevel(130));
        // Server time must be within one minute of the local UTC time.
        Assert.Equal(DateTime.UtcNow, Call<DateTime>(d => HttpClient.Get<DateTime>(ServerUrl + "time/getTime").ContinueWith(t => d(t.Result))), TimeSpan.FromMinutes(1));
        var answer = Call<Dictionary<string, string>>(d => HttpClient.Post<Dictionary<string, string>>(ServerUrl + "validation/cafe",
            new ClientExample.Purchase { Token = "unpaid" }).ContinueWith(t => d(t.Result)));
        Assert.Equal("1", answer["purchaseState"]);
    }

    [Fact]
    public void SetBan_BansTheAccountAtItsNextLogin_AndTheDeviceForItsDays()
    {
        Player("A");
        // A two-day ban; the device check must report between 172740 and 172800 seconds left.
        Assert.True(Call<bool>(d => Data.Instance.SetBan("cheat", "test", 2, d)));
        var (ban, seconds) = Call<(bool, int)>(d => UserInfo.Instance.CheckDeviceBan((b, s) => d((b, s))));
        Assert.True(ban);
        Assert.InRange(seconds, 2 * 86400 - 60, 2 * 86400);
        // Account bans take effect on the next login, so a reconnect must show the ban page with
        // this id.
        EngineHost.Run(() => Session.Instance.Reconnect());
        Assert.True(EngineHost.RunUntil(() => Show().Contains("BanId: " + ObvoTra.Core.Instance.ID)));
    }

    [Fact]
    public void ServerFailure_ReachesOnErrorAndTheErrorPage_AndKeepsTheBalance()
    {
        Player("A");
        Call<(bool, int)>(d => Data.Instance.AddCoin(50, (ok, b) => d((ok, b))));
        // The test expects no server to answer on port 1, so every later call fails.
        ObvoTra.Core.Instance.base_Url = "http://127.0.0.1:1/";
        // A failed spend reports (false, 0), but the local balance stays at the 50 added before.
        Assert.Equal((false, 0), Call<(bool, int)>(d => Data.Instance.UseCoin(10, false, (ok, b) => d((ok, b)))));
        Assert.Equal(50, Data.Instance.Coin.Get());
        // Shop.Load must still complete.
        Assert.True(Call<bool>(d => Shop.Instance.Load(() => d(true))));
        // A failed friend request reaches its error callback without opening the error page.
        Assert.False(Call<bool>(d => SocialRel.Instance.AddFriend("x", () => d(true), () => d(false))));
        Assert.DoesNotContain("[Retry]", Show());
        // GetValue is expected to open the error page with Retry and report ok as false.
        Assert.Equal(0, Call<int>(d => Data.Instance.GetValue("level", (ok, id, v, text) => d(ok ? 1 : 0))));
        Assert.Contains("[Retry]", Show());
    }
}
