/*
 * Drives the ObvoTra client from a console. Each Player call restarts the engine on one player's
 * data folder and waits for its session, and each Call runs one request on the frame loop and
 * prints its answer. B and A take turns, so friend requests, scores and bans made by one can be
 * seen by the other. Engine output is shown only if something throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvoTra;
using UnityEngine;
using ZalteMex;

/// <summary>
/// The short example of the ObvoTra client's calls (`dotnet run --project example -- client-example`, with the
/// server stand-in running): the game's start brings up the ObvoTra objects for player A or B (each its own data
/// folder, so its own device), and each call is made once, printing what comes back.
/// </summary>
public static class ClientExample
{
    /// <summary>
    /// Both players submit to this one board, B with 40 and A with 55, before A reads the board and
    /// its rank.
    /// </summary>
    const string Board = "Main";

    public static int Run()
    {
        var log = new StringWriter();
        // Engine output goes to log rather than the console and is printed only in the catch, so a
        // run that completes shows just the lines printed here.
        EngineHost.Out = log;
        var folder = Path.Combine(Path.GetTempPath(), "obvotra-client-example");
        // Wiping the folder gives both players empty data folders on every run.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        try
        {
            // B is started first so its id is known for A's GetPlayerName, AddFriend and
            // RemoveFriend calls.
            var b = Player(folder, "B");
            Call("SetPlayerName(Ben)", done => UserInfo.Instance.SetPlayerName("Ben", () => done(UserInfo.Instance.PlayerName.Get())));
            Call("SubmitScoreLeaderboard(40)", done => UserInfo.Instance.SubmitScoreLeaderboard(Board, 40, r => done("Success " + r.Success), () => done("error")));

            // Starting A resets the engine and loads Start again, so from here UserInfo, Core and
            // UserData answer for A's session.
            var a = Player(folder, "A");
            Call("SetPlayerName(Ava)", done => UserInfo.Instance.SetPlayerName("Ava", () => done(UserInfo.Instance.PlayerName.Get())));
            Call("GetPlayerName(B)", done => UserInfo.Instance.GetPlayerName(b, (ok, name) => done(ok + ", " + name)));
            Call("AddCoin(100)", done => ObvoTra.UserData.Instance.AddCoin(100, (ok, balance) => done(ok + ", balance " + balance)));
            // UseCoin asks for 150 after only 100 was added this run, then for 30, then for 150
            // with the force flag true. The printed balances show how each request was handled.
            Call("UseCoin(150)", done => ObvoTra.UserData.Instance.UseCoin(150, false, (ok, balance) => done(ok + ", balance " + balance)));
            Call("UseCoin(30)", done => ObvoTra.UserData.Instance.UseCoin(30, false, (ok, balance) => done(ok + ", balance " + balance)));
            Call("UseCoin(150, forced)", done => ObvoTra.UserData.Instance.UseCoin(150, true, (ok, balance) => done(ok + ", balance " + balance)));
            Call("GetServerCoin", done => ObvoTra.UserData.Instance.GetServerCoin((ok, balance) => done(ok + ", balance " + balance)));
            Call("AddGem(10)", done => ObvoTra.UserData.Instance.AddGem(10, (ok, balance) => done(ok + ", balance " + balance)));
            Call("UseGem(4)", done => ObvoTra.UserData.Instance.UseGem(4, false, (ok, balance) => done(ok + ", balance " + balance)));
            Call("GetServerGem", done => ObvoTra.UserData.Instance.GetServerGem((ok, balance) => done(ok + ", balance " + balance)));
            Call("GetServerCurrencies", done => ObvoTra.UserData.Instance.GetServerCurrencies((gem, coin) => done("gem " + gem + ", coin " + coin)));
            Call("AddData(bio)", done => ObvoTra.UserData.Instance.AddData("bio", "likes puzzles", (ok, id, value) => done(ok + ", " + value)));
            Call("GetData(bio)", done => ObvoTra.UserData.Instance.GetData("bio", (ok, id, value) => done(ok + ", " + value)));
            Call("SetValue(level, 3)", done => ObvoTra.UserData.Instance.SetValue("level", "3", (ok, id, value) => done(ok + ", " + value)));
            Call("UpdateValue(level, +2)", done => ObvoTra.UserData.Instance.UpdateValue("level", 2, (ok, id, value) => done(ok + ", " + value)));
            Call("SetValues(hat, car)", done => ObvoTra.UserData.Instance.SetValues(new List<ObvoTra.UserData.ValueData>
                { new ObvoTra.UserData.ValueData("hat", "red"), new ObvoTra.UserData.ValueData("car", 2) }, ok => done(ok.ToString())));
            Call("GetValue(level)", done => ObvoTra.UserData.Instance.GetValue("level", (ok, id, value, text) => done(ok + ", " + value)));
            // Ids starting with EPrefs_ are filtered out, so only the other stored values are
            // printed.
            Call("GetAllValues", done => ObvoTra.UserData.Instance.GetAllValues((ok, values) =>
                done(ok + ", " + string.Join(" ", values.Where(v => !v.Id.StartsWith("EPrefs_")).Select(v => v.Id + "=" + v.Data)))));
            Call("AddChest(slot 0, 0 s)", done => ObvoTra.UserData.Instance.AddChest(0, new Chest { Type = "Wood" }, ok => done(ok.ToString())));
            Call("PreprareChest(0)", done => ObvoTra.UserData.Instance.PreprareChest(0, ok => done(ok.ToString())));
            Call("GetChests", done => ObvoTra.UserData.Instance.GetChests((ok, now, chests) =>
                done(ok + ", now " + now.ToString("u") + ", " + string.Join(" ", chests.Select(c => c.SlotIndex + ":" + c.Type + " started " + c.StartTime?.ToString("u"))))));
            Call("OpenChest(0)", done => ObvoTra.UserData.Instance.OpenChest(0, ok => done(ok.ToString())));
            // These steps run on the frame loop with no callback to wait for. The Xp set to 130 is
            // read back through XpLevels.GetLevel.
            EngineHost.Run(() =>
            {
                ObvoTra.UserData.Instance.Xp = 130;
                ObvoTra.UserData.Instance.ChangeCup(12);
                var (level, next, percent) = XpLevels.GetLevel(ObvoTra.UserData.Instance.Xp);
                Console.WriteLine($"Xp {ObvoTra.UserData.Instance.Xp}: level {level}, next at {next}, {percent:P0}");
                Console.WriteLine($"ChangeCup(+12): Cup {ObvoTra.UserData.Instance.Cup}, MaxCup {ObvoTra.UserData.Instance.MaxCup}");
            });
            Call("Shop.Load", done => Shop.Instance.Load(() =>
                done(string.Join(", ", Shop.Instance.CoinPacks.Concat(Shop.Instance.GemPacks).Select(p => p.Name + " " + p.Value + " for " + p.Price)))));

            // A fresh random number each run: 0912 followed by seven digits from 1000000 to
            // 9999998, since Next excludes its upper bound.
            var phone = "0912" + new System.Random().Next(1000000, 9999999);
            Call("CheckPhoneNumber (free?)", done => UserInfo.Instance.CheckPhoneNumber(phone, free => done(free.ToString())));
            Call("AddPhoneToAccount", done => UserInfo.Instance.AddPhoneToAccount(phone, () => done("added"), () => done("error")));
            Call("GetPhoneNumber", done => UserInfo.Instance.GetPhoneNumber((ok, number) => done(ok + ", " + number)));
            // The ID comparison prints whether registering with the phone just added to A leaves
            // A's account id in place.
            Call("RegisterWithPhone (same account?)", done => ObvoTra.Core.Instance.RegisterWithPhone(phone, ok => done(ok + ", " + (ObvoTra.Core.Instance.ID == a))));
            Call("RegisterWithMethod (phone typed)", done =>
            {
                // RegisterWithMethod is started before the page is driven, so it is already
                // waiting for the choice when the Phone button is pressed.
                ObvoTra.Core.Instance.RegisterWithMethod(ok => done(ok + ", " + (ObvoTra.Core.Instance.ID == a)));
                // What a person does on the register page: types the number and presses Phone.
                var page = UnityEngine.Object.FindObjectOfType<RegisterMethod>();
                // The text must be set before the click, because the Phone button's listener reads
                // the input field's text at click time.
                page.GetComponentInChildren<UnityEngine.UI.InputField>().text = phone;
                // First throws if no button is named Phone, which ends the run through the catch
                // with exit code 1.
                page.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "Phone").onClick.Invoke();
            });
            // The OnLoggedIn handler is added before Reconnect so the login cannot be missed. If
            // it fires again, ??= in Call keeps only the first answer.
            Call("Session.Reconnect", done => { ObvoTra.Core.Instance.OnLoggedIn += () => done("logged in " + ObvoTra.Core.Instance.IsOnline); Session.Instance.Reconnect(); });

            Call("FindUsers(Ben)", done => SocialRel.Instance.FindUsers("Ben", users => done(string.Join(" ", users.Select(u => u.Name + " " + u.Id + " friend " + u.IsFriend))), () => done("error")));
            Call("AddFriend(B)", done => SocialRel.Instance.AddFriend(b, () => done("sent"), () => done("error")));
            Call("SubmitScoreLeaderboard(55)", done => UserInfo.Instance.SubmitScoreLeaderboard(Board, 55, r => done("Success " + r.Success), () => done("error")));

            // Back as B, the request A sent is read and removed, and then B sends its own request
            // to A.
            Player(folder, "B");
            Call("GetFriendRequests", done => SocialRel.Instance.GetFriendRequests(f => done(Names(f)), () => done("error")));
            Call("RemoveFriendRequest(A)", done => SocialRel.Instance.RemoveFriendRequest(a, () => done("removed"), () => done("error")));
            Call("AddFriend(A)", done => SocialRel.Instance.AddFriend(a, () => done("sent"), () => done("error")));

            // As A again, B's request is read, and A answers it by adding B back.
            Player(folder, "A");
            Call("GetFriendRequests", done => SocialRel.Instance.GetFriendRequests(f => done(Names(f)), () => done("error")));
            Call("AddFriend(B) back", done => SocialRel.Instance.AddFriend(b, () => done("friends"), () => done("error")));
            Call("GetFriends", done => SocialRel.Instance.GetFriends(f => done(Names(f)), () => done("error")));
            Call("GetLeaderboard", done => UserInfo.Instance.GetLeaderboard(Board, 10, r => done(string.Join(", ", r.Leaderboard.Select(l => l.UserId + " " + l.Score))), () => done("error")));
            Call("GetPositionLeaderboard", done => UserInfo.Instance.GetPositionLeaderboard(Board, r => done("rank " + r.Rank), () => done("error")));
            Call("RemoveFriend(B)", done => SocialRel.Instance.RemoveFriend(b, () => done("removed"), () => done("error")));
            // HttpClient is called directly on Core's base_Url, outside the wrappers. Await passes
            // the task's result to done.
            Call("HttpClient.Get time/getTime", done => Await(HttpClient.Get<DateTime>(ObvoTra.Core.Instance.base_Url + "time/getTime"), t => done(t.ToString("u"))));
            Call("HttpClient.Post validation/myket", done => Await(HttpClient.Post<Dictionary<string, string>>(ObvoTra.Core.Instance.base_Url + "validation/myket",
                new Purchase { Package = Application.identifier, Pack = "ps_coinpack_1", Token = "example-token" }), r => done("purchaseState " + r["purchaseState"])));
            // A's ban is set with 1 as its last argument, then checked for this device through
            // CheckDeviceBan.
            Call("SetBan(1 day)", done => ObvoTra.UserData.Instance.SetBan("example", "banned by the client example", 1, ok => done(ok.ToString())));
            Call("CheckDeviceBan", done => UserInfo.Instance.CheckDeviceBan((ban, seconds) => done(ban + ", " + seconds + " s left")));

            Player(folder, "B");
            // B's ban uses 0 as its last argument, labelled account only.
            Call("SetBan(account only)", done => ObvoTra.UserData.Instance.SetBan("example", "banned by the client example", 0, ok => done(ok.ToString())));
            // Reaching here returns 0 even if some calls printed error or no answer. Only an
            // exception returns 1.
            return 0;
        }
        catch (Exception e)
        {
            Console.WriteLine(log);
            Console.WriteLine(e.Message);
            return 1;
        }
        finally
        {
            // Runs on both paths, so the engine is left reset and EngineHost.Out points at the
            // console again.
            EngineHost.Reset();
            EngineHost.Out = Console.Out;
        }
    }

    /// <summary>A JsonUtility payload (public fields), as ObvoTra.HttpClient.Post sends it.</summary>
    [Serializable]
    public class Purchase
    {
        /// <summary>
        /// These are public fields, not properties, because JsonUtility serializes only fields.
        /// </summary>
        public string Package;
        public string Pack;
        public string Token;
    }

    /// <summary>Starts the game as that player (its own data folder) until the ObvoTra session is connected.</summary>
    static string Player(string folder, string name)
    {
        // The player's data folder is chosen through this variable before the engine restarts, so
        // A and B keep separate saved data, like two devices.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(folder, name));
        EngineHost.Reset();
        ExampleScenes.RegisterAll();
        EngineHost.LoadScene("Start");
        // If the session does not connect within the limit of 20, the exception ends the run with
        // exit code 1.
        if (!EngineHost.RunUntil(() => Session.Instance.IsConnected, 20))
            throw new Exception("Player " + name + " could not connect (is the server stand-in running?)");
        Console.WriteLine($"-- player {name}: {ObvoTra.Core.Instance.ID}, coin {ObvoTra.UserData.Instance.Coin.Get()}, gem {ObvoTra.UserData.Instance.Gem.Get()}");
        return ObvoTra.Core.Instance.ID;
    }

    /// <summary>Makes one call on the frame loop and runs frames until its callback answers, then prints the answer.</summary>
    static void Call(string what, Action<Action<string>> call)
    {
        string answer = null;
        // ??= keeps the first answer, so any later callback for the same call is ignored.
        EngineHost.Run(() => call(a => answer ??= a));
        // A call that gives no answer within the limit is printed as no answer, and the run goes
        // on.
        if (!EngineHost.RunUntil(() => answer != null, 10)) answer = "no answer";
        Console.WriteLine(what + ": " + answer);
    }

    /// <summary>
    /// If the task faults, t.Result throws inside the continuation and done is never called, so
    /// Call prints no answer.
    /// </summary>
    static void Await<T>(System.Threading.Tasks.Task<T> task, Action<T> done) => task.ContinueWith(t => done(t.Result));

    /// <summary>
    /// An empty list prints none rather than an empty string.
    /// </summary>
    static string Names(List<ZalteMex.Responses.SocialRelGetFriendsResponse.User> users) =>
        users.Count == 0 ? "none" : string.Join(" ", users.Select(u => u.Name + " " + u.Id));
}
