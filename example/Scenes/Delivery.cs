using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The delivery scene: the Player walks (arrow keys) from the order counter at x 4 to the counters of
/// the item types at x 8 (type2) and x 12 (type3). Also the parts the Laundry scene shares: the
/// player with its wallet, interaction and audio, the camera, the tutorial and the counters.
/// </summary>
public static class Delivery
{
    [Scene("Delivery")]
    public static void Build()
    {
        var ui = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        var player = Player<Player>(ui.transform);
        Tutorial(ui.transform, "Delivery",
            "Walk right to the order counter and take the order",
            "Bring the package to the counter of its type",
            "Hand it over",
            "Take the next order to its counter",
            "Hand it over");

        var package = Thing("Package", new Vector3(4, 0.5f)).gameObject.AddComponent<GameItem>();
        Set(package, "firstPos", new Vector3(4, 0.5f));
        var order = Thing("OrderCounter", new Vector3(4, 0)).gameObject.AddComponent<Order>();
        Collider(order);
        Set(order, "dialogueType", AudioDialogueType.order, "player", player, "item", package, "myDialogueIndex", 0,
            "tutItems", Items(Item(ItemType.type2, 1, 1, 3), Item(ItemType.type3, 1, 2, 4)),
            "items", Items(Item(ItemType.type2, 3, 1, 3), Item(ItemType.type3, 1, 2, 4)),
            "orderItemSprite", Thing("OrderBubble", new Vector3(4, 1.5f), order.transform));

        Set(Counter("Counter2", 8, ItemType.type2, player), "myDialogueIndex", 2, "mySecondDialogueIndex", 1);
        Counter("Counter3", 12, ItemType.type3, player);
    }

    /// <summary>Sets the serialized fields of a component or an asset: name, value, name, value...</summary>
    internal static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            SceneParts.Set(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    /// <summary>A blank sprite at that place.</summary>
    internal static SpriteRenderer Thing(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = EngineHost.Sprite(name);
        return renderer;
    }

    internal static void Collider(Component c) => c.gameObject.AddComponent<BoxCollider2D>();

    internal static Text Label(Transform parent, string name, string text)
    {
        var label = new GameObject(name, typeof(RectTransform)).AddComponent<Text>();
        label.transform.SetParent(parent, false);
        label.text = text;
        return label;
    }

    internal static Items.ItemProperties Item(ItemType type, int spawnRate, int minCoins, int maxCoins) => new Items.ItemProperties
    {
        itemIcon = EngineHost.Sprite(type.ToString()), type = type, spawnRate = spawnRate, minCoinAmount = minCoins, maxCoinAmount = maxCoins
    };

    internal static Items Items(params Items.ItemProperties[] properties)
    {
        var items = ScriptableObject.CreateInstance<Items>();
        items.itemProperties = properties;
        return items;
    }

    /// <summary>
    /// The player at x 0 with its trigger, Mover, PlayerWallet (Coins text), PlayerAudio and the
    /// InteractionManager with the Interact button; the camera follows it between x -10 and 26.
    /// </summary>
    internal static T Player<T>(Transform ui) where T : Player
    {
        var go = new GameObject("Player");
        go.AddComponent<SpriteRenderer>().sprite = EngineHost.Sprite("Player");
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<Mover>();
        Set(go.AddComponent<PlayerWallet>(), "coinsText", Label(ui, "Coins", ""));
        var source = go.AddComponent<AudioSource>();
        var audio = Set(go.AddComponent<PlayerAudio>(), "audioSource", source, "dialouges", new[]
        {
            Dialogue(AudioDialogueType.order), Dialogue(AudioDialogueType.station), Dialogue(AudioDialogueType.deliver)
        });
        var player = Set(go.AddComponent<T>(), "playerAudio", audio);

        var button = new GameObject("Interact", typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        button.transform.SetParent(ui, false);
        var interaction = Set(go.AddComponent<InteractionManager>(), "interactButton", button);
        button.onClick.AddListener(interaction.Interact);

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Set(camera.AddComponent<CameraFollow>(), "player", go.transform, "minX", -10f, "maxX", 26f);
        return player;
    }

    static PlayerAudio.DialogueAudio Dialogue(AudioDialogueType type) => new PlayerAudio.DialogueAudio
    {
        dialogueType = type, dialogueClips = new[] { EngineHost.Clip(type.ToString(), 1) }, dialogueChance = 100
    };

    internal static void Tutorial(Transform ui, string sceneName, params string[] texts)
    {
        var tut = new GameObject("TutManager").AddComponent<TutManager>();
        tut.sceneName = sceneName;
        Set(tut, "tutText", Label(ui, "Tutorial", ""), "texts", texts);
    }

    /// <summary>A counter that takes items of one type, with its label window and its hidden Error.</summary>
    internal static ItemReciever Counter(string name, float x, ItemType type, Player player)
    {
        var counter = Thing(name, new Vector3(x, 0)).gameObject.AddComponent<ItemReciever>();
        Collider(counter);
        var error = Label(counter.transform, "Error", "Wrong counter!").gameObject;
        error.SetActive(false);
        return Set(counter, "dialogueType", AudioDialogueType.deliver, "recieveItemType", type, "player", player,
            "labelWindow", Thing(name + "Label", new Vector3(x, 1), counter.transform), "errorSprite", error);
    }
}
