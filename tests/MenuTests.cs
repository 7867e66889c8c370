/*
 * Drives the game through EngineHost from the Start scene to the menu, then checks menu screens,
 * saved options, credits scrolling, store links, the offline worker and its income, gift codes,
 * promotion rewards, update prompts, the message box and a native ad button. GameTestBase points
 * the client at ServerUrl in its constructor. StartGame waits until the menu exists and
 * ServerSystem is online. Do runs one typed command and rejects output containing "no ".
 * ServerTransactions reads the in-process server's per-user records by reflection. Dispose clears
 * the remote-config variables that some tests set, so later tests start without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Plays the game from its start against the server stand-in (in-process, one for these tests) up to
/// the menu, with the typed commands of the player.
/// </summary>
public abstract class GameTestBase : EngineTestBase
{
    /// <summary>
    /// Runs before any scene loads, so every client built during the test reaches this fixture's
    /// ServerUrl; Dispose does not clear this variable, but the next test's constructor overwrites
    /// it.
    /// </summary>
    protected GameTestBase()
    {
        Environment.SetEnvironmentVariable("OBVOTRA_SERVER_URL", ServerUrl);
    }

    /// <summary>Starts the game (the stored PlayFab title id skips the remote-config wait) and plays until the menu is up and ServerSystem online.</summary>
    protected static void StartGame()
    {
        PlayerPrefs.SetString("playfabTitleID", "ObvoTra");
        EngineHost.LoadScene("Start");
        // RunUntil is given a limit of 20 and must see both the menu singleton and the Online
        // state; a false result fails here rather than in a later click.
        Assert.True(EngineHost.RunUntil(() => Menu.Instance != null && ServerSystem.Instance.CurrentState == ServerSystem.State.Online, 20));
        // Five more engine steps run after both conditions hold, before any command is typed.
        EngineHost.Step(5);
    }

    protected static string Do(string command)
    {
        // Execute writes the command's reply into this writer; the same text is both checked and
        // returned.
        var w = new StringWriter();
        EngineHost.Execute(command, w);
        // Fails the test whenever the reply contains "no " (with its trailing space), whatever the
        // command was, so a command whose reply contains that text cannot pass silently.
        Assert.DoesNotContain("no ", w.ToString());
        return w.ToString();
    }

    /// <summary>
    /// Returns false instead of failing on timeout, so callers wrap it in Assert.True or
    /// Assert.False themselves.
    /// </summary>
    protected static bool Until(Func<bool> condition) => EngineHost.RunUntil(condition, 10);

    /// <summary>The transactions the server stand-in keeps for the player.</summary>
    protected static List<ZalteMex.Transaction> ServerTransactions()
    {
        // Reads the private static Users field of ServerApp, keyed by player id, so the test sees
        // what the server stored rather than what the client believes.
        var users = (Dictionary<string, ZalteMex.User>)typeof(ServerApp).GetField("Users", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Takes the dictionary's lock before reading and copies the list with ToList, so callers
        // get a snapshot; the indexer throws KeyNotFoundException if the current player has no
        // entry.
        lock (users)
            return users[ObvoTra.Core.Instance.ID].Transactions.ToList();
    }

    /// <summary>
    /// The three lines are joined without separators, so a Contains check can match text that spans
    /// two of them.
    /// </summary>
    protected static string MessageLines() => MessageBox.Instance.UpLineText.text + MessageBox.Instance.CenterLineText.text + MessageBox.Instance.DownLineText.text;

    public override void Dispose()
    {
        // Both variables may have been set by a test, for example GA_REMOTE_CONFIGS by the
        // update-check tests, and would otherwise leak into the next one.
        Environment.SetEnvironmentVariable("GA_REMOTE_CONFIGS", null);
        Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", null);
        base.Dispose();
    }
}

public class MenuTests : GameTestBase
{
    [Fact]
    public void Rooms_FirstScreenAndBack_PlayOpensTheStory_GoToEpisodesGoesStraightOn()
    {
        StartGame();
        // The Go flag on the menu's Animator is the state that FirstScreen sets and Back clears.
        var animator = Menu.Instance.GetComponent<Animator>();
        Do("click FirstScreen");
        Assert.True(CoinSystem.Instance.IsVisible());
        Assert.True(animator.GetBool("Go"));
        Do("click Back");
        Assert.False(CoinSystem.Instance.IsVisible());
        Assert.False(animator.GetBool("Go"));

        // The GoToEpisodes part begins only once the Play click has reached Story_City.
        Do("click Play");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Story_City"));
        // With this flag set, loading Menu is expected to show the menu and then continue straight
        // to Story_City, and the flag is expected to be false again afterwards.
        MainManager.Instance.GoToEpisodes = true;
        Do("scene Menu");
        Assert.True(Until(() => Menu.Instance != null));
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Story_City"));
        Assert.False(MainManager.Instance.GoToEpisodes);
    }

    [Fact]
    public void Options_ShowVersionAndId_MuteFlagsAreKeptAndApplied()
    {
        StartGame();
        Do("click Options");
        // The version line joins Application.version and the player's id with " - ".
        Assert.Contains("Version: " + Application.version + " - " + ObvoTra.Core.Instance.ID, Show());
        Do("click Music");
        Assert.True(MainManager.Instance.AudioVolume_Musics_Mute);
        Assert.False(MainManager.Instance.AudioVolume_Dialogues_Mute);

        // NewRun restarts the engine, but the saved preferences stay, so the second StartGame
        // checks that the mute flag was stored and reapplied to the mixer: -80 for music, 0 for
        // dialogues.
        NewRun();
        StartGame();
        Assert.True(MainManager.Instance.AudioVolume_Musics_Mute);
        Assert.True(MainManager.Instance.Mixer.GetFloat("MusicsVolume", out var music) && music == -80);
        Assert.True(MainManager.Instance.Mixer.GetFloat("DialoguesVolume", out var dialogues) && dialogues == 0);
        Do("click Options");
        Assert.Contains("[Music] off", Show());
    }

    [Fact]
    public void Credits_ScrollUpEachFrame_PauseWhileDragged_WrapAtEndY()
    {
        StartGame();
        Do("click Options");
        Do("click Credits");
        var credits = UnityEngine.Object.FindObjectOfType<CreditsWindow>();
        var content = credits.contentTransform;
        // Right after opening, the content sits exactly at startY; one step later it has moved up.
        Assert.Equal(credits.startY, content.anchoredPosition.y);
        EngineHost.Step();
        Assert.True(content.anchoredPosition.y > credits.startY);

        credits.DragStarted();
        float y = content.anchoredPosition.y;
        EngineHost.Step(10);
        // Ten steps while dragged must leave y unchanged.
        Assert.Equal(y, content.anchoredPosition.y);
        credits.DragEnded();
        // Runs long enough to cover the distance from y to endY at speed, plus half a second; by
        // then the content should have wrapped back to within one speed's worth above startY.
        EngineHost.RunSeconds((credits.endY - y) / credits.speed + 0.5f);
        Assert.True(content.anchoredPosition.y < credits.startY + credits.speed);
    }

    [Fact]
    public void StoreLinks_FollowTheStoreInAppPurchasesIsSetTo()
    {
        StartGame();
        Do("click Taxi3");
        Assert.Contains("OpenURL: bazaar://details?id=com.example.taxi3", Log.ToString());
        // The default store gives URLs with the first scheme; setting Store to Myket switches both
        // button links and GetStoreURL.
        Assert.StartsWith("bazaar://", MainManager.Instance.GetStoreURL());

        InAppPurchases.Instance.Store = InAppPurchases.Stores.Myket;
        Do("click ManDozdNistam");
        Assert.Contains("OpenURL: myket://details?id=com.example.mandozdnistam", Log.ToString());
        Assert.Equal("myket://details?id=com.example.aPoliceStory", MainManager.Instance.GetStoreURL());
        // Two seconds pass before the next pair of clicks.
        EngineHost.RunSeconds(2);
        Do("click AnotherGame");
        Do("click Download");
        // Split returns one more part than there are matches, so subtracting 1 counts how often
        // the link was opened: once from the ManDozdNistam button and once from AnotherGame then
        // Download.
        Assert.Equal(2, Log.ToString().Split("OpenURL: myket://details?id=com.example.mandozdnistam").Length - 1);
    }

    [Fact]
    public void OfflineWorker_UnpaidPurchaseFails_APaidOneHiresTheWorker()
    {
        StartGame();
        Do("click OfflineWorker");
        // No purchase is marked as paid yet, so this attempt is expected to fail with a message
        // box.
        Do("click BuyWorker1");
        Assert.True(Until(() => MessageBox.Instance.MyGameObject.activeSelf));
        Assert.Contains("ﺪﺷ ﻪﺟﺍﻮﻣ ﻞﻜﺸﻣ", MessageLines());
        Assert.False(OfflineWorker.Instance.IsPurchased);

        Do("click Ok");
        // Marks this product id as paid in the billing layer, so the next BuyWorker1 click
        // succeeds and sets WorkerIndex to 1.
        Billing.StoreBilling.SetPaid("ps_bahador_2");
        Do("click BuyWorker1");
        Assert.True(Until(() => OfflineWorker.Instance.IsPurchased));
        Assert.Equal(1, OfflineWorker.Instance.WorkerIndex);
        Assert.Contains("ﻚﯾﺮﺒﺗ", MessageLines());
    }

    [Theory]
    [InlineData(6, 6)]
    [InlineData(30, 60)]
    [InlineData(100000, 1000)]
    public void OfflineIncome_HalfRateUnderTenMinutes_CappedAtMaxInCome(int minutesAway, int income)
    {
        // The scene is loaded but not stepped, so the saved timestamp below is in place before the
        // first frame runs.
        EngineHost.LoadScene("Start");
        // Set just before OfflineWorker.Start reads it, so that no minute turns in between.
        PlayerPrefs.SetInt("OWLs", (int)(DateTime.Now.Ticks / TimeSpan.TicksPerMinute) - minutesAway);
        // The data ties minutes away to coins: 6 minutes give 6 coins and 30 give 60, so short
        // absences earn at half the per-minute rate of 30 minutes; 100000 minutes would give far
        // more but stop at 1000.
        EngineHost.Step();
        Assert.Equal(income, OfflineWorker.Instance.Coin);
    }

    [Fact]
    public void PhoneGift_CollectedOnceWithATransaction_UnknownCodeSaysSo()
    {
        StartGame();
        Do("click Phone");
        Do("type GiftCode WELCOME");
        Do("click Collect");
        // WELCOME is expected to add exactly 500 coins and a server transaction with Source
        // "Phone-WELCOME".
        Assert.True(Until(() => CoinSystem.Instance.Coin == 500));
        Assert.Contains(ServerTransactions(), t => t.Source == "Phone-WELCOME" && t.Amount == 500);

        // Collecting the same code again is expected to report "already been used" at once,
        // without waiting.
        Do("click Collect");
        Assert.Contains("already been used", FetchGifts.Instance.ResultText.text);
        Do("type GiftCode NOPE");
        Do("click Collect");
        // An unknown code needs a wait for the "not valid" reply, and the balance must stay at
        // 500.
        Assert.True(Until(() => FetchGifts.Instance.ResultText.text.Contains("not valid")));
        Assert.Equal(500, CoinSystem.Instance.Coin);
    }

    [Fact]
    public void Promotion_ButtonShowsWhenReady_StoreOpens_RewardPaysWithATransaction()
    {
        StartGame();
        // The Promotion button appears only after some time, so the test waits for it in the
        // screen dump.
        Assert.True(Until(() => Show().Contains("[Promotion]")));
        Do("click Promotion");
        Assert.Contains("PromoteSystem: store opened", Log.ToString());
        // RewardCoin runs inside the engine, as it would from the promotion SDK callback.
        EngineHost.Run(() => SolveliaPT.PromoteSystem.Instance.RewardCoin(70));
        // Exactly one 70-coin transaction must exist while the balance is 70.
        Assert.True(Until(() => ServerTransactions().Count(t => t.Source == "SolveliaPT" && t.Amount == 70) == 1 && CoinSystem.Instance.Coin == 70));
        // After a further second, the balance must still be 70, so the reward was not credited
        // twice.
        EngineHost.RunSeconds(1);
        Assert.Equal(70, CoinSystem.Instance.Coin);
    }

    [Fact]
    public void UpdateCheck_ForcedOpensTheStorePageAndQuits_NoneMeansTheStore()
    {
        var configs = Path.Combine(DataPath, "remote.json");
        // ForceUV is set well above the app version, and UpdateURL is " None " with spaces; the
        // test expects this to fall back to the game's own store page.
        File.WriteAllText(configs, "{\"ForceUV\":\"9.0\",\"UpdateURL\":\" None \"}");
        Environment.SetEnvironmentVariable("GA_REMOTE_CONFIGS", configs);
        StartGame();
        Assert.True(Until(() => MessageBox.Instance.OkButtonObj.activeInHierarchy));
        // Execute is expected to return false for this click, so Do, which checks only the reply
        // text, is not used here.
        Assert.False(EngineHost.Execute("click Ok", new StringWriter()));
        Assert.Contains("OpenURL: bazaar://details?id=com.example.aPoliceStory", Log.ToString());
    }

    [Fact]
    public void UpdateCheck_OptionalAsks_YesOpensTheUpdateURL()
    {
        var configs = Path.Combine(DataPath, "remote.json");
        // AvailableUV is set without ForceUV, so the test expects a Yes/No question instead of a
        // forced Ok.
        File.WriteAllText(configs, "{\"AvailableUV\":\"1.0.1\",\"UpdateURL\":\"market://update\"}");
        Environment.SetEnvironmentVariable("GA_REMOTE_CONFIGS", configs);
        StartGame();
        Assert.True(Until(() => MessageBox.Instance.YesButtonObj.activeInHierarchy));
        Do("click Yes");
        Assert.Contains("OpenURL: market://update", Log.ToString());
    }

    [Fact]
    public void UpdateVersionCompare_CountsOnlyTheServerParts()
    {
        // "1.2" against "1.2.1" counts as higher, "1.2.9" is lower than "1.3", and "1.2" is not
        // higher than "1.2.0".
        Assert.True(ServerUpdate.NewIsHigher("1.2", "1.2.1"));
        Assert.False(ServerUpdate.NewIsHigher("1.3", "1.2.9"));
        Assert.False(ServerUpdate.NewIsHigher("1.2.0", "1.2"));
    }

    [Fact]
    public void MessageBox_OneOrTwoLines_OkYesNo_EachWithAClick()
    {
        StartGame();
        // Split length is the match count plus one, and the same offset appears in the later
        // count, so only the difference matters.
        int clicks = Log.ToString().Split("Audio: Click").Length;
        bool ended = false, answer = true;
        // The null second line makes a one-line message; the third argument runs when Ok is
        // clicked.
        EngineHost.Run(() => MessageBox.Instance.ShowMessage("one line", null, () => ended = true));
        Assert.Contains("CenterLine: one line", Show());
        Do("click Ok");
        Assert.True(ended);
        EngineHost.Run(() => MessageBox.Instance.AskMeessage("up", "down", r => answer = r));
        Assert.Contains("UpLine: up", Show());
        // A question shows Yes and No but no Ok button, and clicking No must pass false and close
        // the box.
        Assert.DoesNotContain("[Ok]", Show());
        Do("click No");
        Assert.False(answer);
        Assert.False(MessageBox.Instance.MyGameObject.activeSelf);
        // After one message and one question, each answered by a click, the log must hold four
        // more click sounds than before.
        Assert.Equal(clicks + 4, Log.ToString().Split("Audio: Click").Length);
    }

    [Fact]
    public void AdiveryMainMenu_HeadlineThroughPersianLang_ClickIsRecorded()
    {
        StartGame();
        Assert.True(Until(() => Show().Contains("[Hamsan]")));
        // The button text must equal PersianLang's text for this key, not the raw headline.
        Assert.Equal(PersianLang.Instance.GetText("Adivery ad native-menu"), UnityEngine.Object.FindObjectOfType<AdiveryMainMenu>().HamsanButtonText.text);
        Do("click Hamsan");
        Assert.Contains("native ad native-menu clicked", Log.ToString());
    }
}
