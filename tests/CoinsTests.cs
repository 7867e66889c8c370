/*
 * Drives the coin and gem economy through player commands and EngineHost.Run: CoinSystem balances
 * and their panel labels, CurrencyShop tabs and purchases, transactions kept by the server, flying
 * coins, EventCollector's GameAnalytics lines, the Adivery ad helper and MathHelper's formatting.
 * Each test acts after StartGame, either through Do (clicks, keys, scene loads) or by running a
 * call on the engine. It then checks Show's text, the console kept in Log, UserData, or
 * ServerTransactions. Results that arrive later, such as server replies, are polled with Until
 * before asserting. A NewRun in the middle of a test restarts the game on the same data folder, so
 * the StartGame that follows shows only what was persisted.
 */
using System;
using System.IO;
using System.Linq;
using AdiveryUnity;
using GameServer;
using UnityEngine;
using Xunit;

public class CoinsTests : GameTestBase
{
    [Fact]
    public void CoinPanel_AddCountsUpWithALabel_RefusedSpendOpensTheShop_BalanceFollowsTheServer_DiscountBoardBelowOne()
    {
        // A DiscountPrice of 0.75 is below one, so the discount board is expected to appear, with
        // its text ending in "%25", the 25 from 1 - 0.75.
        var titleData = Path.Combine(DataPath, "title.json");
        File.WriteAllText(titleData, "{\"DiscountPrice\":\"0.75\"}");
        Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", titleData);
        StartGame();
        Assert.True(Until(() => CoinSystem.Instance.DiscountBoard.activeSelf));
        Assert.EndsWith("%25", CoinSystem.Instance.DiscountBoardText.text);
        Do("click FirstScreen");
        // The coin balance follows the server, so it is polled with Until rather than read as soon
        // as Run returns.
        EngineHost.Run(() => CoinSystem.Instance.AddCoin(100));
        Assert.True(Until(() => CoinSystem.Instance.Coin == 100));
        Assert.Contains("Audio: CoinSound", Log.ToString());
        // The +100 label shows right after the add and is gone once MenuScenes.AddNumberTime plus
        // a 0.2 second margin has run.
        Assert.Contains("AddNumberText0: +100", Show());
        EngineHost.RunSeconds(MenuScenes.AddNumberTime + 0.2f);
        Assert.DoesNotContain("AddNumberText0", Show());
        Assert.Equal("100", CoinSystem.Instance.CoinText.text);

        // spent stays null until the callback answers, which lets the test tell a refusal (false)
        // apart from no answer yet.
        bool? spent = null;
        // 500 is more than the 100 held; with true passed, the refused spend is expected to open
        // the shop on its Coin tab.
        EngineHost.Run(() => CoinSystem.Instance.UseCoin(500, true, r => spent = r));
        Assert.True(Until(() => spent != null));
        Assert.False(spent);
        Assert.Equal(100, CoinSystem.Instance.Coin);
        Assert.Equal("Coin", CurrencyShop.Instance.TabText.text);
        Assert.True(CurrencyShop.Instance.Page.activeSelf);
        spent = null;
        EngineHost.Run(() => CoinSystem.Instance.UseCoin(40, false, r => spent = r));
        Assert.True(Until(() => spent == true));

        // After the restart the balance reads 100 - 40 = 60, so the spend of 40 must have been
        // kept past the run.
        NewRun();
        StartGame();
        Assert.Equal(60, CoinSystem.Instance.Coin);
    }

    [Fact]
    public void Gems_ChangeLocally_RefusedPastTheBalance()
    {
        StartGame();
        // Gems change at once: the balance is read right after Run with no Until, and the
        // callbacks below have answered by the time Run returns.
        EngineHost.Run(() => CoinSystem.Instance.AddGem(10));
        Assert.Equal(10, CoinSystem.Instance.Gem);
        Assert.Contains("GameAnalytics resource event: Source:Diamond:10:Reward:none", Log.ToString());
        bool? used = null;
        // 11 is one more than the 10 held, the smallest amount that must be refused.
        EngineHost.Run(() => CoinSystem.Instance.UseGem(11, true, r => used = r));
        Assert.False(used);
        Assert.Equal(10, CoinSystem.Instance.Gem);
        Assert.Equal("Gem", CurrencyShop.Instance.TabText.text);
        EngineHost.Run(() => CoinSystem.Instance.UseGem(10, false, r => used = r));
        Assert.True(used);
        // Spending exactly the balance is allowed and leaves the stored gem value at 0; the -1
        // default would show a missing key.
        Assert.Equal(0, UserData.GetInt(CoinSystem.GEM_PREFS_NAME, -1));
    }

    [Fact]
    public void CurrencyShop_EachTabListsItsPacks_AnUnpaidBuyIsRefused()
    {
        StartGame();
        Do("click Store");
        // The Store opens on the Coin tab, whose rows are named PackValueN and PackPriceN and
        // whose buttons are named BuyN by index.
        Assert.True(Until(() => Show().Contains("PackValue0: 500 Coin")));
        Assert.Contains("PackPrice0: 10,000 IRR", Show());
        // Buy3 is absent here, so the coin tab has no fourth pack; Buy2 is absent on the gem tab,
        // so it has at most two.
        Assert.DoesNotContain("Buy3", Show());
        Do("click GemTab");
        Assert.Contains("PackValue1: 30 Gem", Show());
        Assert.DoesNotContain("Buy2", Show());
        Do("click OffersTab");
        Assert.Contains("PackValue4: 30 Gem", Show());

        // Buy0 with no paid purchase set up is refused with a "not completed" message and credits
        // nothing.
        Do("click Buy0");
        Assert.True(Until(() => MessageBox.Instance.MyGameObject.activeSelf));
        Assert.Contains("not completed", MessageLines());
        Assert.Equal(0, CoinSystem.Instance.Coin);
    }

    [Fact]
    public void CurrencyShop_APaidPurchaseIsCreditedWithATransactionOnlyOnceValidated()
    {
        StartGame();
        // The store reports the gem pack as paid with a token the server has not marked, so
        // validation fails and no gems arrive.
        Billing.StoreBilling.SetPaid("ps_gempack_1", "unknown-token");
        EngineHost.Run(() => CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Gem));
        Assert.True(Until(() => Show().Contains("PackValue0: 10 Gem")));
        Do("click Buy0");
        Assert.True(Until(() => MessageBox.Instance.MyGameObject.activeSelf));
        Assert.Contains("could not be confirmed", MessageLines());
        Assert.Equal(0, CoinSystem.Instance.Gem);

        // Only after the server marks this token as paid does the same buy credit 10 gems, record
        // a Shop-ps_gempack_1 transaction and log a 15000 IRR business event.
        Do("click Ok");
        Billing.StoreBilling.SetPaid("ps_gempack_1", "paid-gem-token");
        ServerApp.MarkPaid("paid-gem-token");
        Do("click Buy0");
        Assert.True(Until(() => CoinSystem.Instance.Gem == 10));
        Assert.True(Until(() => ServerTransactions().Any(t => t.Source == "Shop-ps_gempack_1" && t.Amount == 10)));
        Assert.Contains("GameAnalytics business event: IRR:15000", Log.ToString());
    }

    [Fact]
    public void CurrencyShop_AGemPricedPackIsPaidFromTheGems_WithTooFewNothingChanges()
    {
        StartGame();
        Do("click Store");
        Assert.True(Until(() => Show().Contains("PackValue0: 500 Coin")));
        // Replaces the coin tab's packs with one that costs 40 gems for 2500 coins; clicking
        // CoinTab again is expected to list it as PackPrice0: 40 Gem.
        ObvoTra.Shop.Instance.CoinPacks = new[] { new ZalteMex.CurrencyPack { Name = "Gem coins", Value = 2500, ValueType = ZalteMex.CurrencyPack.CurrencyType.Coin, Price = 40, PriceType = ZalteMex.CurrencyPack.CurrencyType.Gem, MarketPack = "gem_coins" } };
        EngineHost.Run(() => CoinSystem.Instance.AddGem(30));
        Do("click CoinTab");
        Assert.Contains("PackPrice0: 40 Gem", Show());
        // With 30 gems, 10 short of the price, the buy changes neither balance and switches the
        // shop to its Gem tab.
        Do("click Buy0");
        EngineHost.Step(10);
        Assert.Equal(30, CoinSystem.Instance.Gem);
        Assert.Equal(0, CoinSystem.Instance.Coin);
        Assert.Equal("Gem", CurrencyShop.Instance.TabText.text);

        // Adding 20 makes 50 gems, so the buy leaves 50 - 40 = 10 gems, adds 2500 coins, and shows
        // no message box.
        EngineHost.Run(() => CoinSystem.Instance.AddGem(20));
        Do("click CoinTab");
        Do("click Buy0");
        Assert.True(Until(() => CoinSystem.Instance.Coin == 2500));
        Assert.Equal(10, CoinSystem.Instance.Gem);
        Assert.False(MessageBox.Instance.MyGameObject.activeSelf);
        Assert.True(Until(() => ServerTransactions().Any(t => t.Source == "Shop-gem_coins" && t.Amount == 2500)));
    }

    [Fact]
    public void TestCafe_LogsTheValidation_FalseUnlessTheTokenIsPaid()
    {
        StartGame();
        Do("scene TestCafe");
        Assert.True(Until(() => Log.ToString().Contains("Result: False")));
        // Once the server marks this token as paid, loading the scene again logs True instead of
        // False.
        ServerApp.MarkPaid("22319722");
        Do("scene TestCafe");
        Assert.True(Until(() => Log.ToString().Contains("Result: True")));
    }

    [Fact]
    public void TransactionHelper_GamePlayTransactionIsKeptByTheServer()
    {
        StartGame();
        bool ok = false;
        // ok is polled because the callback answers only after the server has replied.
        EngineHost.Run(() => ObvoTra.TransactionHelper.Instance.AddTransaction_GamePlay(30, "Coin", r => ok = r));
        Assert.True(Until(() => ok));
        Assert.Contains(ServerTransactions(), t => t.Source == "GamePlay" && t.Description == "Coin" && t.Amount == 30);
    }

    [Fact]
    public void FlyingCoins_CallbackOnceAtTheFirstArrival_PoolCoinsMoveTurnAndComeBack()
    {
        StartGame();
        Do("scene TestCoin");
        EngineHost.Step();
        // In the TestCoin scene, Z shows the coin panel, M adds 25 coins and X hides it, as the
        // asserts after each key show.
        Do("key Z");
        EngineHost.Step();
        Assert.True(CoinSystem.Instance.IsVisible());
        Do("key M");
        Assert.True(Until(() => CoinSystem.Instance.Coin == 25));
        // Two more seconds leave the balance at 25, so the M key credited it only once.
        EngineHost.RunSeconds(2);
        Assert.Equal(25, CoinSystem.Instance.Coin);
        int arrived = 0;
        // Three coins fly from the UI to the panel, yet within 1.5 seconds the callback counts
        // exactly one arrival.
        EngineHost.Run(() => CoinVisualizer.Instance.ShowCoinFromUI("ui", Vector3.zero, CoinSystem.Instance.GetWorldCoinPos(), 3, () => arrived++));
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(1, arrived);
        Do("key X");
        EngineHost.Step();
        Assert.False(CoinSystem.Instance.IsVisible());

        GameObject coin = null;
        EngineHost.Run(() => coin = CoinPool.instance.GetObjFromPool(Vector3.zero));
        var target = new GameObject("CircleTarget").transform;
        target.position = new Vector3(1, 1, 0);
        // The coin first heads for the circle target at (1,1,0), with its final target at x = 100.
        // After three frames it lies between 0 and 1 on x; half a second later its child has
        // turned past 170 degrees and the coin is inactive again.
        coin.GetComponent<Coin>().CircleTarget = target;
        coin.GetComponent<Coin>().FinalTarget = new Vector3(100, 0, 0);
        EngineHost.Step(3);
        Assert.True(coin.transform.position.x > 0 && coin.transform.position.x < 1);
        EngineHost.RunSeconds(0.5f);
        Assert.True(coin.transform.GetChild(0).eulerAngles.z > 170);
        Assert.False(coin.activeSelf);
    }

    [Fact]
    public void EventCollector_EveryCallReachesGameAnalytics()
    {
        EngineHost.LoadScene("Start");
        EngineHost.Step();
        var events = EventCollector.Instance;
        // Each call gives one GameAnalytics line in Log: the cancelled ad becomes a FailedShow of
        // an Interstitial, the installed one gives RewardReceived, EndLevel with Quit becomes a
        // Fail progression, and ReachCheckPoint(2, 5) becomes a Start progression of 2:5.
        EngineHost.Run(() =>
        {
            events.UseCurrency(CurrencyDB.CurrencyType.Coin, EventCollector.ResourceItem.Car, 50, "car1");
            events.RequestForWatchAd("Adivery", "menu", true);
            events.WatchedAd("Adivery", "menu", false, AdShowResult.CancelledByUser);
            events.WatchedAd("Adivery", "menu", true, AdShowResult.Installed);
            events.StartLevel("City", "Rain", "Taxi");
            events.EndLevel("Quit", 90, 120);
            events.TryAgain("Ad");
            events.ReachCheckPoint(2, 5);
            events.SpendCash("Coin pack", "Shop", 10000, "ps_coinpack_1");
        });
        var log = Log.ToString();
        Assert.Contains("resource event: Sink:Coin:50:Car:car1", log);
        Assert.Contains("ad event: Request:RewardedVideo:Adivery:menu", log);
        Assert.Contains("ad event: FailedShow:Interstitial:Adivery:menu", log);
        Assert.Contains("ad event: RewardReceived:RewardedVideo:Adivery:menu", log);
        Assert.Contains("progression event: Start:City:Rain:Taxi", log);
        Assert.Contains("progression event: Fail:Quit:90:120", log);
        Assert.Contains("design event: TryAgain:Ad", log);
        Assert.Contains("progression event: Start:2:5", log);
        Assert.Contains("business event: IRR:10000:Coin pack:ps_coinpack_1:Shop", log);
    }

    [Fact]
    public void Adivery_FailedUntilLoaded_ShowedAfter_CancelledOnAnEarlyClose()
    {
        EngineHost.LoadScene("Start");
        EngineHost.Step();
        var ads = UnityEngine.Object.FindObjectOfType<NewAdiveryHelper>();
        AdShowResult? result = null;
        EngineHost.Run(() => ads.ShowAd((r, m) => result = r));
        // Right after the scene's first frame no ad is loaded yet, so ShowAd answers Failed before
        // Run returns.
        Assert.Equal(AdShowResult.Failed, result);

        // Five frames are given for an ad to load before each further show.
        EngineHost.Step(5);
        result = null;
        EngineHost.Run(() => ads.ShowAd((r, m) => result = r));
        Assert.True(Until(() => result != null));
        Assert.Equal(AdShowResult.Showed, result);

        EngineHost.Step(5);
        result = null;
        // The extra true argument still leads to Showed.
        EngineHost.Run(() => ads.ShowAd((r, m) => result = r, true));
        Assert.True(Until(() => result != null));
        Assert.Equal(AdShowResult.Showed, result);

        EngineHost.Step(5);
        result = null;
        EngineHost.Run(() =>
        {
            ads.ShowAd((r, m) => result = r);
            // Closing the rewarded placement without a reward, in the same Run as the show,
            // reports CancelledByUser.
            ads.OnRewardedClosed(null, new AdiveryReward { PlacementId = ads.RewardAd_ID, IsRewarded = false });
        });
        Assert.Equal(AdShowResult.CancelledByUser, result);
    }

    [Fact]
    public void MathHelper_AsItsCallersShowIt()
    {
        EngineHost.LoadScene("Start");
        EngineHost.Step();
        var label = CoinSystem.Instance.AddNumbers[0];
        // -1500 is shown with a thousands separator, as -1,500.
        EngineHost.Run(() => label.Active(-1500, CoinSystem.Instance.CoinBoardEndTransform));
        Assert.Equal("-1,500", label.MyText.text);
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as 01:02:05, while 65 seconds
        // gives 01:05 with no hour part.
        EngineHost.Run(() => ObvoTra.Core.Instance.ShowDeviceBanPage(3725));
        Assert.Contains("BanDeviceTime: 01:02:05", Show());
        Assert.Equal("01:05", MathHelper.GetTimeString(65));
        // The expected values match a cubic in-out curve, checked to 4 places: 4t³ below the
        // middle (0.25 gives 0.0625) and its mirror above (0.75 gives 1 - 0.0625 = 0.9375).
        Assert.Equal(0.0625f, MathHelper.GetEaseFlow(0.25f, NemoEaseMode.CubicInOut), 4);
        Assert.Equal(0.9375f, MathHelper.GetEaseFlow(0.75f, NemoEaseMode.CubicInOut), 4);
        // "aa bb" fills exactly 5 characters, so "ccc" starts a new line; "ccc dd" would be 6, so
        // "dd" starts another.
        Assert.Equal("aa bb\nccc\ndd", MathHelper.BreakIntoLines("aa bb ccc dd", 5));
    }
}
