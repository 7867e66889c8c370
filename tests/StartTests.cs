/*
 * Drives the Start scene through the engine host against the server at ServerUrl, and checks what
 * the game ends up with. The checks cover registration or login, the Menu scene, the saved id, the
 * ban pages, the Retry page when the server is unreachable, preference sync, a fetched server URL,
 * title data and server time. Each test configures the run through environment variables, some
 * pointing at JSON files that JsonFile writes into DataPath. NewRun begins another run inside the
 * same test while the server keeps its accounts, so a second start logs into the state the first
 * one left.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using GameServer;
using ObvoTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneParts;

/// <summary>The start (issue 4): the Start scene against the server stand-in on a free port.</summary>
public class StartTests : EngineTestBase
{
    /// <summary>
    /// Points every test's game at ServerUrl before any scene loads; the ServerDown test overrides
    /// it with an unused URL.
    /// </summary>
    public StartTests()
    {
        Environment.SetEnvironmentVariable("OBVOTRA_SERVER_URL", ServerUrl);
    }

    /// <summary>
    /// Clears every variable these tests set, after the base teardown, so a ban-phone check or
    /// title data file from one test does not carry into the next.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        foreach (var v in new[] { "OBVOTRA_SERVER_URL", "OBVOTRA_CHECK_BAN_PHONE", "PLAYFAB_TITLE_DATA", "GA_REMOTE_CONFIGS" })
            Environment.SetEnvironmentVariable(v, null);
    }

    /// <summary>
    /// Loads Start and runs frames until the session connects, with a limit of 20; it returns false
    /// on timeout so callers can assert on the result.
    /// </summary>
    static bool Start()
    {
        EngineHost.LoadScene("Start");
        return EngineHost.RunUntil(() => Session.Instance.IsConnected, 20);
    }

    /// <summary>
    /// Writes the JSON into DataPath under the variable's name, for example
    /// PLAYFAB_TITLE_DATA.json, then sets the variable to that path. Dispose clears the variable
    /// but leaves the file.
    /// </summary>
    string JsonFile(string variable, string json)
    {
        var path = Path.Combine(DataPath, variable + ".json");
        File.WriteAllText(path, json);
        Environment.SetEnvironmentVariable(variable, path);
        return path;
    }

    [Fact]
    public void FirstStart_RegistersLogsInLoadsTheDataAndOpensTheMenu()
    {
        EngineHost.LoadScene("Start");
        EngineHost.Step();
        // One step after loading, the loading text is already shown, before the session has
        // connected.
        Assert.Contains("LoadingText", Show());
        Assert.True(EngineHost.RunUntil(() => Session.Instance.IsConnected, 20));
        // Two more steps let the connected session switch to Menu and drop the loading text.
        EngineHost.Step(2);

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("LoadingText", Show());
        Assert.Contains("Registering started", Log.ToString());
        // The logged-in id is also stored under "id" in Saving, which the second-start test relies
        // on.
        Assert.Equal(ObvoTra.Core.Instance.ID, Saving.GetString("id"));
        Assert.True(UserPrefs.Instance.IsInited);
        Assert.InRange(ObvoTra_Time.Instance.UtcNow, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
        // The player name arrives after the connection, so it is waited for rather than read at
        // once.
        Assert.True(EngineHost.RunUntil(() => UserInfo.Instance.PlayerName.Get() == "Guest"));
    }

    [Fact]
    public void SecondStart_LogsInWithTheSavingCopyOfTheId_WithoutRegistering()
    {
        Assert.True(Start());
        var id = ObvoTra.Core.Instance.ID;
        // Stores 50 coins on the server so the second run can show it loaded the same account's
        // data.
        ObvoTra.UserData.Instance.AddCoin(50, (ok, balance) => { });
        Assert.True(EngineHost.RunUntil(() => ObvoTra.UserData.Instance.Coin.Get() == 50));

        NewRun();
        // With PlayerPrefs wiped and the log cleared, the Saving copy is the only place the id can
        // come from, and any "Registering" text would belong to this run.
        PlayerPrefs.DeleteAll();
        Log.GetStringBuilder().Clear();
        Assert.True(Start());
        Assert.Equal(id, ObvoTra.Core.Instance.ID);
        Assert.DoesNotContain("Registering", Log.ToString());
        Assert.Equal(50, ObvoTra.UserData.Instance.Coin.Get());
    }

    string BanAndStartAgain(int deviceBanDays)
    {
        Assert.True(Start());
        // Stays null until the server answers; only true ends the wait below.
        bool? banned = null;
        // Per the two tests that call this, 0 device-ban days gives the account ban page and 2
        // gives the device ban page.
        ObvoTra.UserData.Instance.SetBan("test", "", deviceBanDays, ok => banned = ok);
        Assert.True(EngineHost.RunUntil(() => banned == true));
        NewRun();
        EngineHost.LoadScene("Start");
        // The next start stops at a ban page without connecting, and the page text is returned for
        // the caller to check.
        Assert.True(EngineHost.RunUntil(() => Show().Contains("Ban")));
        Assert.False(Session.Instance.IsConnected);
        return Show();
    }

    [Fact]
    public void BannedAccount_ShowsTheBanPageWithItsId()
    {
        var page = BanAndStartAgain(0);
        Assert.Contains("BanId: " + ObvoTra.Core.Instance.ID, page);
    }

    /// <summary>
    /// A 2-day device ban leaves 48 hours minus the moments the test has taken, so the time left
    /// reads 47:59 and some seconds.
    /// </summary>
    [Fact]
    public void BannedDevice_ShowsTheBanDevicePageWithTheTimeLeft() =>
        Assert.Contains("BanDeviceTime: 47:59:", BanAndStartAgain(2));

    [Fact]
    public void ServerDown_ShowsTheErrorPage_RetryConnectsOnceItIsUp()
    {
        // An unused URL, so the first connect fails and the Retry button appears.
        var url = FreeUrl();
        Environment.SetEnvironmentVariable("OBVOTRA_SERVER_URL", url);
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => Show().Contains("[Retry]")));
        // Starts the server on that same URL only after the error page is up, without the trailing
        // slash that HttpListener prefixes need.
        var server = ServerApp.Start(url.TrimEnd('/'));
        try
        {
            EngineHost.Execute("click Retry", Log);
            Assert.True(EngineHost.RunUntil(() => Session.Instance.IsConnected, 20));
        }
        finally
        {
            // Stops the server even when an assertion fails, so its port is freed.
            server.StopAsync().Wait();
        }
    }

    [Fact]
    public void UserPrefs_AValueSetAfterLoadingReachesTheServer_AndTheNextStartLoadsIt()
    {
        Assert.True(Start());
        Session.Instance.PlayCount = 3;
        // Setting PlayCount and waiting one SyncingTime plus 0.1 lets the periodic sync send it.
        EngineHost.RunSeconds(UserPrefs.Instance.SyncingTime + 0.1f);
        // The condition is never true, so this runs frames for the whole limit of 1, giving the
        // save time to finish.
        EngineHost.RunUntil(() => false, 1);
        string stored = null;
        // Reads the server's copy back under the key EPrefs_PlayCount; it returns as the text "3".
        ObvoTra.UserData.Instance.GetValue("EPrefs_PlayCount", (ok, id, value, text) => stored = text);
        Assert.True(EngineHost.RunUntil(() => stored != null));
        Assert.Equal("3", stored);

        // Set again while its save is on the way: the newer value follows.
        Session.Instance.PlayCount = 4;
        UserPrefs.Instance.Save();
        Session.Instance.PlayCount = 5;
        // Two sync periods give the save of 4 time to finish and a later save time to send 5.
        EngineHost.RunSeconds(2 * UserPrefs.Instance.SyncingTime + 0.1f);
        stored = null;
        ObvoTra.UserData.Instance.GetValue("EPrefs_PlayCount", (ok, id, value, text) => stored = text);
        Assert.True(EngineHost.RunUntil(() => stored != null));
        Assert.Equal("5", stored);

        NewRun();
        // The next start loads the last stored value, 5, into the session.
        Assert.True(Start());
        Assert.Equal(5, Session.Instance.PlayCount);
    }

    [Fact]
    public void FetchedServerUrl_IsTheFirstLineOfTheConfigText()
    {
        // The config listener answers a single request with ServerUrl followed by a newline.
        var configUrl = FreeUrl();
        using var config = new HttpListener();
        config.Prefixes.Add(configUrl);
        config.Start();
        config.GetContextAsync().ContinueWith(t =>
        {
            t.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes(ServerUrl + "\n"));
            t.Result.Response.Close();
        });
        EngineHost.LoadScene("Start");
        // These fields are set before the session fetches, so it takes its server URL from the
        // text at configUrl.
        Set(Session.Instance, "fetchNewUrl", true);
        Set(Session.Instance, "url", configUrl);
        Assert.True(EngineHost.RunUntil(() => Session.Instance.IsConnected, 20));
        // Only the first line is used, so the trailing newline is not part of base_Url.
        Assert.Equal(ServerUrl, ObvoTra.Core.Instance.base_Url);
    }

    [Fact]
    public void ServerSystem_LogsInToPlayFabWithTheRemoteTitleId_AndReadsTitleDataAndTime()
    {
        // Title data with a 0.8 discount and the Nowruz flag set to "1".
        JsonFile("PLAYFAB_TITLE_DATA", "{\"DiscountPrice\":\"0.8\",\"Nowruz\":\"1\"}");
        EngineHost.LoadScene("Start");
        var system = ServerSystem.Instance;
        Assert.True(EngineHost.RunUntil(() => system.GiftUpdated, 20));
        Assert.Equal("ObvoTra", system.playfabTitleID);
        // A non-empty PlayFab id shows the login with the title id "ObvoTra" went through.
        Assert.False(string.IsNullOrEmpty(system.PlayfabID));
        Assert.Equal(0.8f, system.GetDiscount);
        Assert.Equal(new[] { "Nowruz" }, system.Gifts);
        DateTime? time = null;
        system.MyServerTime.GetTime(t => time = t);
        Assert.True(EngineHost.RunUntil(() => time != null));
        // Server time is expected 12600 seconds, three and a half hours, ahead of UTC, within a
        // minute either way.
        Assert.InRange(time.Value, DateTime.UtcNow.AddSeconds(12600 - 60), DateTime.UtcNow.AddSeconds(12600 + 60));
    }

    [Fact]
    public void ConnectionServer_SaysWhyItCannotConnect_ThenOpensTheMenu()
    {
        // An empty remote config, while NotReachable makes the first Connect fail on the network
        // check.
        JsonFile("GA_REMOTE_CONFIGS", "{}");
        EngineHost.Reachability = NetworkReachability.NotReachable;
        EngineHost.LoadScene("Start");
        // An empty backup title id keeps the later reachable Connect from succeeding, so a second,
        // different error appears.
        ServerSystem.Instance.BackUpTitleID = "";
        EngineHost.RunSeconds(2);
        EngineHost.LoadScene("ConnectionServer");
        var scene = UnityEngine.Object.FindObjectOfType<ConnectionServerScene>();
        EngineHost.Execute("click Connect", Log);
        EngineHost.RunSeconds(2);
        // The no-network message is kept so the next error can be told apart from it.
        var noInternet = scene.ErrorText.text;

        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.Execute("click Connect", Log);
        Assert.True(EngineHost.RunUntil(() => scene.ErrorText.text != noInternet));
        Assert.NotEqual("", noInternet);
        // The new error also appears on the shown page.
        Assert.Contains("ErrorText: " + scene.ErrorText.text, Show());

        // With the title id restored, Connect goes through to Menu.
        ServerSystem.Instance.BackUpTitleID = "ObvoTra";
        EngineHost.Execute("click Connect", Log);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Menu"));
    }

    [Fact]
    public void CheckBanPhone_GoesOnForAnAllowedModel_ShowsTheBanPageForABannedOne()
    {
        // Turns the phone-model check on; the first start connects while the model is still
        // allowed.
        Environment.SetEnvironmentVariable("OBVOTRA_CHECK_BAN_PHONE", "1");
        Assert.True(Start());
        // Banning this device's model on the server makes the next start stop at the BanId page
        // without a session.
        ServerApp.BanModel(SystemInfo.deviceModel);
        NewRun();
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => Show().Contains("BanId")));
        Assert.False(Session.Instance.IsConnected);
    }

    [Fact]
    public void Login_FromAnotherDevice_ClearsTheStoredCredentials()
    {
        Assert.True(Start());
        NewRun();
        // A different device identifier in DataPath makes the start clear the id in PlayerPrefs
        // and the id and key in Saving, leaving the session unconnected.
        File.WriteAllText(Path.Combine(DataPath, "deviceUniqueIdentifier"), "another-device");
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => PlayerPrefs.GetString("obvotra-id") == ""));
        Assert.Equal("", Saving.GetString("id"));
        Assert.Equal("", Saving.GetString("key"));
        Assert.False(Session.Instance.IsConnected);
    }

    [Fact]
    public void TitleData_AFlagIsOnWhenItHoldsAOne_PostersTakeTheFirstOfOneTwoThree_NoDiscountKeepsOne()
    {
        // As asserted, "10" turns DerbyGift on, "0" leaves RamadanEvent out, and WantedPoster "32"
        // and WantedShow "12" become WantedPoster1 and WantedShow0; with no DiscountPrice the
        // discount stays 1.
        JsonFile("PLAYFAB_TITLE_DATA", "{\"DerbyGift\":\"10\",\"RamadanEvent\":\"0\",\"WantedPoster\":\"32\",\"WantedShow\":\"12\"}");
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => ServerSystem.Instance.GiftUpdated, 20));
        Assert.Equal(new[] { "DerbyGift", "WantedPoster1", "WantedShow0" }, ServerSystem.Instance.Gifts);
        Assert.Equal(1f, ServerSystem.Instance.GetDiscount);
    }

    [Fact]
    public void ServerTime_AddsLocalTimeWithinAnHour_AndSyncsAgainAfterIt()
    {
        EngineHost.LoadScene("Start");
        Assert.True(EngineHost.RunUntil(() => ServerSystem.Instance.CurrentState == ServerSystem.State.Online, 20));
        var serverTime = ServerSystem.Instance.MyServerTime;
        var noon = new DateTime(2020, 1, 1, 12, 0, 0);
        // Pins the last synced server time to noon and the sync to 20 minutes ago, which is still
        // within the hour.
        Set(serverTime, "serverTime", noon);
        Set(serverTime, "syncTime", DateTime.Now.AddMinutes(-20));
        DateTime? time = null;
        serverTime.GetTime(t => time = t);
        // GetTime answers at once, without running frames, with noon plus the 20 local minutes
        // that have passed, allowing up to a minute of slack.
        Assert.InRange(time.Value, noon.AddMinutes(20), noon.AddMinutes(21));

        // 61 minutes since the sync is past the hour, so GetTime asks the server again and the
        // answer is current UTC plus 12600 seconds.
        Set(serverTime, "syncTime", DateTime.Now.AddMinutes(-61));
        time = null;
        serverTime.GetTime(t => time = t);
        Assert.True(EngineHost.RunUntil(() => time != null));
        Assert.InRange(time.Value, DateTime.UtcNow.AddSeconds(12600 - 60), DateTime.UtcNow.AddSeconds(12600 + 60));
    }
}
