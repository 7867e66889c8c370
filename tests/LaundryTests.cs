/*
 * Plays the Laundry and Delivery scenes by walking the player with held arrow keys and clicking
 * Interact. It then checks the Interact button, the Coins label, the items' types, actions and
 * pay, the tutorial lines, and the PlayerPrefs flag named after each scene. GoTo turns a target x
 * into a hold of the arrow key at 4 units a second, and then lets that time pass, so places are
 * reached by their x positions: the order counter at 4 and the stations and counters to its right.
 * Two tests reach Order's private tutItems and GetRandomWeightIndex by reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaundryTests : EngineTestBase
{
    static Transform PlayerAt => GameObject.Find("Player").transform;

    static void Open(string scene, bool tutorialDone)
    {
        // The scene's own prefs key marks its tutorial as done (1) or not (0), and it is written
        // before the scene loads and runs its first frame.
        PlayerPrefs.SetInt(scene, tutorialDone ? 1 : 0);
        EngineHost.LoadScene(scene);
        EngineHost.Step();
    }

    /// <summary>Holds the arrow key that walks the player (4 units a second) to x.</summary>
    void GoTo(float x)
    {
        var dx = x - PlayerAt.position.x;
        // Walking from 0 to 4 gives dx = 4, so RightArrow is held for 1 second; the format keeps
        // at most three decimals.
        EngineHost.Execute($"hold {(dx > 0 ? "RightArrow" : "LeftArrow")} {System.Math.Abs(dx) / 4:0.###}", Log);
        // The hold's full time plus 0.1 second is run, so the walk has finished when GoTo returns.
        EngineHost.RunSeconds(System.Math.Abs(dx) / 4 + 0.1f);
    }

    void Interact(float wait = 0.1f)
    {
        EngineHost.Execute("click Interact", Log);
        // The wait defaults to 0.1 second; stations that work on a shirt are given 1.5.
        EngineHost.RunSeconds(wait);
    }

    static bool ButtonShown => Show().Contains("[Interact]");
    static string Coins => GameObject.Find("Coins").GetComponent<Text>().text;

    [Fact]
    public void Moving_ShowsTheButtonAtACounter_HidesItAway_CameraStaysInBounds()
    {
        Open("Delivery", true);
        Assert.False(ButtonShown);
        GoTo(4);
        Assert.True(ButtonShown);
        GoTo(0);
        Assert.False(ButtonShown);
        GoTo(24);
        EngineHost.RunSeconds(2);
        var camera = Camera.main;
        // The camera's x must lie between 17 and its right bound, which is 26 less the half width
        // (orthographicSize times aspect), with 0.01 of slack.
        Assert.InRange(camera.transform.position.x, 17f, 26 - camera.orthographicSize * camera.aspect + 0.01f);
    }

    [Fact]
    public void Laundry_WorkedShirtIsPaid_AndANewOrderIsMade()
    {
        Open("Laundry", true);
        GoTo(4);
        Interact();
        var shirt = Object.FindObjectOfType<LaundryGameItem>();
        Assert.NotEmpty(shirt.laundryActionsTypes);
        // After 1.5 seconds at each of the stations at 8, 12 and 16 no action is left and the
        // shirt has turned type2.
        foreach (var station in new[] { 8f, 12f, 16f })
        {
            GoTo(station);
            Interact(1.5f);
        }
        Assert.Empty(shirt.laundryActionsTypes);
        Assert.Equal(ItemType.type2, shirt.Type);
        var pay = shirt.CoinAmount;
        GoTo(20);
        Interact();
        // Delivering at 20 pays the shirt's CoinAmount and reuses the same shirt for a new order,
        // with fresh actions and type none.
        Assert.Equal(pay.ToString(), Coins);
        Assert.NotEmpty(shirt.laundryActionsTypes);
        Assert.Equal(ItemType.none, shirt.Type);
        Assert.True(shirt.gameObject.activeSelf);
        Assert.Null(GameObject.Find("ShirtBubble"));
    }

    [Fact]
    public void Delivery_RightCounterPays_WrongCounterShowsErrorAndCounts()
    {
        Open("Delivery", true);
        var item = Object.FindObjectOfType<GameItem>();
        GoTo(4);
        Interact();
        var pay = item.CoinAmount;
        // type2 items are paid at the counter at 8 and others at 12; the second order is then
        // taken to the other counter.
        GoTo(item.Type == ItemType.type2 ? 8 : 12);
        Interact();
        Assert.Equal(pay.ToString(), Coins);

        GoTo(4);
        Interact();
        GoTo(item.Type == ItemType.type2 ? 12 : 8);
        Interact();
        // The wrong counter leaves Coins unchanged, shows the error, and counts one wrong choice.
        Assert.Equal(pay.ToString(), Coins);
        Assert.Contains("Error: Wrong counter!", Show());
        Assert.Equal(1, Object.FindObjectOfType<Player>().WrongChoices);
    }

    [Fact]
    public void Tutorial_FixedItemsInOrder_ThenTheFlagIsSet()
    {
        PlayerPrefs.SetInt("Delivery", 0);
        EngineHost.LoadScene("Delivery");
        // The first order pays 50, more than the second ever can.
        var first = ((Items)typeof(Order).GetField("tutItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<Order>())).itemProperties[0];
        first.minCoinAmount = first.maxCoinAmount = 10;
        EngineHost.Step();
        var item = Object.FindObjectOfType<GameItem>();
        Assert.Contains("Tutorial: Walk right to the order counter", Show());
        GoTo(4);
        Interact();
        Assert.Equal(ItemType.type2, item.Type);
        // During the tutorial the wrong counter at 12 offers no button at all.
        GoTo(12);
        Assert.False(ButtonShown);
        GoTo(8);
        Interact();
        Assert.Contains("Tutorial: Take the next order", Show());
        GoTo(4);
        Interact();
        Assert.Contains("Tutorial: Take the next order", Show());
        Assert.Equal(ItemType.type3, item.Type);
        Assert.Equal("50", Coins);
        Assert.InRange(item.CoinAmount, 10, 19);
        GoTo(12);
        Interact();
        // Delivering the second tutorial order at 12 sets the flag to 1 and ends the tutorial
        // lines, and a regular order follows.
        Assert.Equal(1, PlayerPrefs.GetInt("Delivery"));
        Assert.DoesNotContain("Tutorial:", Show());
        Assert.NotEqual(ItemType.none, item.Type);
    }

    [Fact]
    public void WeightedPick_NeverPicksAZeroWeight_AndFollowsTheWeights()
    {
        Open("Delivery", true);
        var order = Object.FindObjectOfType<Order>();
        var pick = typeof(Order).GetMethod("GetRandomWeightIndex", BindingFlags.Instance | BindingFlags.NonPublic);
        // The private method takes one int array of weights and returns the chosen index.
        int Pick(params int[] weights) => (int)pick.Invoke(order, new object[] { weights });
        for (int i = 0; i < 50; i++)
        {
            // Over 50 rounds an index whose weight is zero is never chosen.
            Assert.Equal(1, Pick(0, 3, 0));
            Assert.Equal(0, Pick(2, 0));
            Assert.Equal(2, Pick(0, 0, 5));
        }
        // Weights 3 and 1 give index 0 three times in four, so about 3000 of the 4000 picks, with
        // 2800 to 3200 allowed.
        Assert.InRange(Enumerable.Range(0, 4000).Count(_ => Pick(3, 1) == 0), 2800, 3200);
    }

    [Fact]
    public void Station_ChecksOffOnlyItsAction_AndOnlyTheLastNeededOneFinishesTheShirt()
    {
        Open("Laundry", true);
        GoTo(4);
        Interact();
        var shirt = Object.FindObjectOfType<LaundryGameItem>();
        // The shirt is made to need only wash and then iron, and the three action icons are set to
        // wash, iron and none to match, so Check0 and Check1 belong to those two icons.
        shirt.laundryActionsTypes.Clear();
        shirt.laundryActionsTypes.AddRange(new[] { LaundryActionType.wash, LaundryActionType.iron });
        var marks = Enumerable.Range(0, 3).Select(i => GameObject.Find("ActionIcon" + i).GetComponent<OrderSprite>()).ToArray();
        marks[0].type = LaundryActionType.wash;
        marks[1].type = LaundryActionType.iron;
        marks[2].type = LaundryActionType.none;

        // The station at 12 serves neither needed action: the player is expected to stay near 12
        // while it works, and a second later nothing has been checked off.
        GoTo(12);
        Interact();
        GoTo(14);
        Assert.InRange(PlayerAt.position.x, 11.5f, 12.5f);
        EngineHost.RunSeconds(1);
        Assert.Equal(2, shirt.laundryActionsTypes.Count);
        GoTo(8);
        Interact(1.5f);
        Assert.Equal(new[] { LaundryActionType.iron }, shirt.laundryActionsTypes);
        Assert.NotNull(GameObject.Find("Check0"));
        Assert.Null(GameObject.Find("Check1"));
        // With iron still needed the shirt stays type none.
        Assert.Equal(ItemType.none, shirt.Type);
        var pay = shirt.CoinAmount;
        GoTo(16);
        Interact(1.5f);
        Assert.Equal(ItemType.type2, shirt.Type);
        // Finishing the last needed action makes the shirt type2 and raises its pay by at least
        // 10.
        Assert.True(shirt.CoinAmount >= pay + 10);
        GoTo(12);
        // Once the shirt is done, the station at 12 shows no button.
        Assert.False(ButtonShown);
    }

    [Fact]
    public void LaundryTutorial_OneFirstAction_OnlyItsStation_ThenTheCounter()
    {
        Open("Laundry", false);
        GoTo(4);
        Interact();
        var shirt = Object.FindObjectOfType<LaundryGameItem>();
        // In the tutorial the first shirt needs only wash, and only its station at 8 and then the
        // counter at 20 offer the button.
        Assert.Equal(new[] { LaundryActionType.wash }, shirt.laundryActionsTypes);
        GoTo(12);
        Assert.False(ButtonShown);
        GoTo(20);
        Assert.False(ButtonShown);
        GoTo(8);
        Interact(1.5f);
        Assert.Contains("Tutorial: Bring the clean shirt to the counter", Show());
        GoTo(20);
        Interact();
        Assert.Equal(1, PlayerPrefs.GetInt("Laundry"));
    }
}
