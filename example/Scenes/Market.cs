using FastFood;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fast-food market: the day's timer and coins, a tab and a menu page for each category (the menu's
/// items are buttons named after them), the customer's order, the cashier with Done, the customer's
/// voice, and the pause and game-over pages.
/// </summary>
public static class MarketScene
{
    public const float DayTime = 90;

    [Scene("Market")]
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var root = new GameObject("Market");
        var core = root.AddComponent<FastFood.Core>();
        SceneParts.Set(core, "m_gameTime", DayTime);
        SceneParts.Set(core, "m_timerText", Parts.Text("Timer", root.transform, ""));
        SceneParts.Set(core, "m_coinText", Parts.Text("Coins", root.transform, ""));
        SceneParts.Set(core, "_itemSfx", Parts.Audio(root, "Item", 0.3f));
        SceneParts.Set(core, "_wrongItemSfx", Parts.Audio(root, "WrongItem", 0.3f));
        SceneParts.Set(core, "_cashierSfx", Parts.Audio(root, "Cashier", 0.5f));
        Parts.Button("Pause", root.transform, core.OnPauseClick);

        var itemPrefab = EngineHost.Prefab("Item").AddComponent<Button>();
        itemPrefab.gameObject.AddComponent<Image>();
        Parts.Text("ItemText", itemPrefab.transform, "");
        core.Categories = new[]
        {
            Menu(root.transform, itemPrefab, Category.Type.Pizza, ("Margherita", 12), ("Pepperoni", 15)),
            Menu(root.transform, itemPrefab, Category.Type.Burger, ("Hamburger", 10), ("Cheeseburger", 12)),
            Menu(root.transform, itemPrefab, Category.Type.Drink, ("Cola", 3), ("Water", 2)),
        };

        var cashierObj = Parts.Child("Cashier", root.transform);
        var cashier = cashierObj.AddComponent<Cashier>();
        SceneParts.Set(cashier, "m_balanceText", Parts.Text("Balance", cashierObj.transform, ""));
        SceneParts.Set(cashier, "m_doneButton", Parts.Button("Done", cashierObj.transform, cashier.Clear));
        SceneParts.Set(cashier, "m_glowObj", Parts.Text("Glow", cashierObj.transform, "order complete").gameObject);
        SceneParts.Set(cashier, "_sfx", Parts.Audio(cashierObj, "Count", 0.5f));
        SceneParts.Set(core, "m_cashier", cashier);

        var customersObj = Parts.Child("Customers", root.transform);
        var customers = customersObj.AddComponent<Customers>();
        var voice = customersObj.AddComponent<CustomerVoice>();
        voice.Source = Parts.Audio(customersObj, "Voice", 1);
        voice.Parts = new[]
        {
            Voice("Hello", CustomerVoice.Type.Start),
            Voice("ThatsAll", CustomerVoice.Type.EndOfOrder),
            Voice("Bye", CustomerVoice.Type.Leave),
        };
        SceneParts.Set(customers, "m_voice", voice);
        SceneParts.Set(customers, "m_orderText", Parts.Text("Order", customersObj.transform, ""));
        SceneParts.Set(customers, "m_complainObj", Parts.Text("Complain", customersObj.transform, "That is not what I ordered!").gameObject);

        var pause = Parts.Child("PausePage", root.transform);
        Parts.Button("Resume", pause.transform, core.OnResome);
        Parts.Button("Exit", pause.transform, core.OnExitClick);
        SceneParts.Set(core, "m_pausePage", pause);

        var gameOver = Parts.Child("GameOverPage", root.transform);
        SceneParts.Set(core, "m_endCoinText", Parts.Text("EndCoins", gameOver.transform, ""));
        Parts.Button("Restart", gameOver.transform, core.OnRestart);
        Parts.Button("City", gameOver.transform, core.GoCity);
        SceneParts.Set(core, "m_gameOverPage", gameOver);
    }

    static FastFood.Core.CategoryBase Menu(Transform parent, Button itemPrefab, Category.Type type, params (string name, int price)[] items)
    {
        var category = ScriptableObject.CreateInstance<Category>();
        category.name = type.ToString();
        category.m_type = type;
        category.m_icon = EngineHost.Sprite(type.ToString());
        category.m_items = new Item[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            category.m_items[i] = new Item { Name = items[i].name, Price = items[i].price };
        }

        var menu = Parts.Child(type + "Menu", parent).AddComponent<UI_MenuCategory>();
        SceneParts.Set(menu, "m_obj", menu.gameObject);
        SceneParts.Set(menu, "m_content", menu.transform);
        SceneParts.Set(menu, "m_itemPrefab", itemPrefab);

        var tab = Parts.Child(type.ToString(), parent, typeof(Image), typeof(Button));
        var button = tab.AddComponent<UI_MenuButton>();
        tab.GetComponent<Button>().onClick.AddListener(button.OnClick);
        SceneParts.Set(button, "m_button", tab.GetComponent<Button>());
        SceneParts.Set(button, "m_icon", tab.GetComponent<Image>());
        return new FastFood.Core.CategoryBase { Menu = menu, Button = button, Category = category };
    }

    static CustomerVoice.AudioPart Voice(string name, CustomerVoice.Type type)
    {
        return new CustomerVoice.AudioPart
        {
            Name = name,
            Type = type,
            Clips = new[] { EngineHost.Clip(name + "1", 1), EngineHost.Clip(name + "2", 1) },
            Last = -1,
        };
    }
}
