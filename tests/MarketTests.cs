/*
 * Serves fast-food customers by clicking the items they want. It then checks the order, complain,
 * glow, balance and coin labels, the pause and exit dialogs, and that the day is paid with a
 * single GamePlay transaction on the server. Click opens an item's category tab only when that
 * tab's button is shown, then clicks the item by name; ServeCurrent does this for every wanted
 * item and returns the sum of their prices. OpenFromStory sets the story checkpoint to 3, plays,
 * and taps through two story lines until the Market scene has its FastFood.Core.
 */
using System.Linq;
using FastFood;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The fast-food market: customers served from the menu (opened by name), and the day's end, its pay
/// and the pages around it (opened from the story, after the game's start).
/// </summary>
public class MarketTests : GameTestBase
{
    static Customer Current => Customers.Instance.GetCurrent();

    static string TextOf(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>Opens the item's category unless it is open, then clicks the item.</summary>
    static void Click(Item item)
    {
        // The tab name is the m_type of the first category whose items contain this item.
        var tab = FastFood.Core.Instance.Categories.First(c => c.Category.m_items.Contains(item)).Category.m_type.ToString();
        if (Show().Contains("[" + tab + "]")) Do("click " + tab);
        Do("click " + item.Name);
    }

    static int ServeCurrent()
    {
        int total = 0;
        // Iterates over a copy, so a change to Wanted while items are served cannot break the
        // loop.
        foreach (var item in Current.Wanted.ToList())
        {
            Click(item);
            total += item.Price;
        }
        return total;
    }

    static void OpenFromStory()
    {
        PlayerPrefs.SetInt("Story_CheckPoint", 3);
        StartGame();
        Do("click Play");
        Assert.True(Until(() => !string.IsNullOrEmpty(TextOf("LineRight"))));
        Do("click Tap");
        Do("click Tap");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Market" && FastFood.Core.Instance != null));
        EngineHost.Step();
    }

    static ZalteMex.Transaction[] GamePlayPay() => ServerTransactions().Where(t => t.Source == "GamePlay").ToArray();

    [Fact]
    public void Customer_Orders_WrongItemComplains_FullOrderLightsTheCashier_DoneCountsTheCoins_NextComes()
    {
        EngineHost.LoadScene("Market");
        EngineHost.Step();
        var customer = Current;
        Assert.NotEmpty(TextOf("Order"));
        Assert.DoesNotContain("[Done]", Show());

        var items = FastFood.Core.Instance.Categories.SelectMany(c => c.Category.m_items);
        // An item the customer did not order brings up the Complain text, which is gone again
        // after 1.1 seconds.
        Click(items.First(i => !customer.Wanted.Contains(i)));
        Assert.NotNull(TextOf("Complain"));
        EngineHost.RunSeconds(1.1f);
        Assert.Null(TextOf("Complain"));

        var total = ServeCurrent();
        Assert.Contains("[Done]", Show());
        Assert.NotNull(TextOf("Glow"));
        EngineHost.RunSeconds(0.6f);
        // After 0.6 second the Balance label shows the total as six digits, so 45 would read
        // 000045.
        Assert.Equal(total.ToString("000000"), TextOf("Balance"));

        Do("click Done");
        Assert.Equal(total.ToString(), TextOf("Coins"));
        Assert.DoesNotContain("[Done]", Show());
        EngineHost.RunSeconds(1.1f);
        Assert.NotSame(customer, Current);
        Assert.NotEmpty(TextOf("Order"));
    }

    [Fact]
    public void IsOkItem_TrueAsOftenAsOrdered_FalseOnceServed_AndForAnItemNotOrdered()
    {
        EngineHost.LoadScene("Market");
        EngineHost.Step();
        var customer = Current;
        var wanted = customer.Wanted[0];
        // IsOkItem is true once for each copy of the item in the order: with times copies it is
        // true before every click and false after the last one.
        var times = customer.Wanted.Count(i => i == wanted);
        for (int i = 0; i < times; i++)
        {
            Assert.True(customer.IsOkItem(wanted));
            Click(wanted);
        }
        Assert.False(customer.IsOkItem(wanted));
        var items = FastFood.Core.Instance.Categories.SelectMany(c => c.Category.m_items);
        // The item picked here is neither ordered nor the served one.
        Assert.False(customer.IsOkItem(items.First(i => !customer.Wanted.Contains(i) && i != wanted)));
    }

    [Fact]
    public void DayEnds_PaysTheDaysCoinsOnceWithAGamePlayTransaction_ExitThenOpensTheCity()
    {
        OpenFromStory();
        var coinsBefore = ObvoTra.UserData.Instance.Coin.Get();
        var total = ServeCurrent();
        Do("click Done");
        EngineHost.RunSeconds(1.1f);
        total += ServeCurrent();
        Do("click Done");

        // While paused the Timer text stays the same for 2 seconds.
        Do("click Pause");
        var timer = TextOf("Timer");
        EngineHost.RunSeconds(2);
        Assert.Equal(timer, TextOf("Timer"));
        // The exit question stays open while the day runs out; a yes then pays nothing more.
        Do("click Exit");
        Do("click Resume");

        // Running DayTime ends the day while the exit question is still open, and the pay is
        // credited once as coinsBefore + total.
        EngineHost.RunSeconds(MarketScene.DayTime);
        Assert.Equal(total.ToString(), TextOf("EndCoins"));
        Assert.True(Until(() => GamePlayPay().Length == 1 && ObvoTra.UserData.Instance.Coin.Get() == coinsBefore + total));
        Assert.Equal(total, GamePlayPay()[0].Amount);
        Do("click Yes");

        Do("click Pause");
        Do("click Exit");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Story_City"));
        EngineHost.RunSeconds(1);
        // A second later there is still one GamePlay transaction, and after leaving through the
        // pause menu the game speed is back to 1.
        Assert.Single(GamePlayPay());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ExitDuringTheDay_AsksFirst_YesEndsTheDayAndPaysOnce_RestartReloads_CityOpensStoryCity()
    {
        OpenFromStory();
        var total = ServeCurrent();
        Do("click Done");
        Do("click Pause");
        Do("click Exit");
        Assert.Contains("[Yes]", Show());
        // No closes the question without ending the day, so no EndCoins label exists.
        Do("click No");
        Assert.Null(TextOf("EndCoins"));

        Do("click Exit");
        Do("click Yes");
        // Yes ends the day at once and puts the game speed back to 1.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(total.ToString(), TextOf("EndCoins"));
        EngineHost.RunSeconds(MarketScene.DayTime);
        Assert.True(Until(() => GamePlayPay().Length == 1));
        // Running the full DayTime and one more second adds no second payment.
        EngineHost.RunSeconds(1);
        Assert.Single(GamePlayPay());

        var day = FastFood.Core.Instance;
        Do("click Restart");
        Assert.True(Until(() => FastFood.Core.Instance != day && FastFood.Core.Instance != null));
        EngineHost.Step();
        Assert.Equal("0", TextOf("Coins"));
        // The reloaded day starts at 0 coins with the timer at 01:30.
        Assert.Equal("01:30", TextOf("Timer"));

        Do("click Pause");
        Do("click Exit");
        Do("click Yes");
        Do("click City");
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Story_City"));
    }
}
