/*
 * Builds the laundry scene from the Delivery helpers: the player, tutorial and final counter, a
 * shirt with its bubble at the order counter, and one station per action. The order counter gets
 * three action icons, each with a hidden check mark, and three hidden panels holding one, two and
 * three positions. The same icons, shirt renderer, bubble and player are handed to every station,
 * so all stations work on the one shirt.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The laundry scene: the LaundryPlayer walks (arrow keys) from the order counter at x 4 past the
/// Wash, Dry and Iron stations (x 8, 12, 16) to the counter at x 20 that takes the clean shirt (type2).
/// </summary>
public static class Laundry
{
    [Scene("Laundry")]
    public static void Build()
    {
        var ui = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        var player = Delivery.Player<LaundryPlayer>(ui.transform);
        // GameObject.Find returns an active object by name, and the Interact button only exists
        // once Delivery.Player has made it on the line above.
        var interactImage = GameObject.Find("Interact").GetComponent<Image>();
        Delivery.Tutorial(ui.transform, "Laundry",
            "Walk right to the order counter and take the order",
            "Take the shirt to the station its order shows",
            "Bring the clean shirt to the counter",
            "Hand it over");

        var actions = ScriptableObject.CreateInstance<LaundryActions>();
        // Coin ranges per action: wash 1 to 2, dry 1 to 2, iron 2 to 3.
        actions.actionProperties = new[] { Action(LaundryActionType.wash, 1, 2), Action(LaundryActionType.dry, 1, 2), Action(LaundryActionType.iron, 2, 3) };
        // One type2 entry, the type the counter at x 20 takes; every station gets this same asset.
        var cleanShirt = Delivery.Items(Delivery.Item(ItemType.type2, 1, 2, 4));

        var shirtRenderer = Delivery.Thing("Shirt", new Vector3(4, 0.5f));
        var bubble = Delivery.Thing("ShirtBubble", new Vector3(4, 1.5f), shirtRenderer.transform);
        Delivery.Thing("Icon", new Vector3(4, 1.5f), bubble.transform);
        var shirt = Delivery.Set(shirtRenderer.gameObject.AddComponent<LaundryGameItem>(), "firstPos", new Vector3(4, 0.5f),
            "shirtSprites", new[] { EngineHost.Sprite("ShirtA"), EngineHost.Sprite("ShirtB") }, "dialogueBubble", bubble.gameObject);

        var order = Delivery.Thing("OrderCounter", new Vector3(4, 0)).gameObject.AddComponent<LaundryOrder>();
        Delivery.Collider(order);
        // Icons 0 to 2 all sit at (4, 2). The array goes to the order as it is, and to every
        // station as its OrderSprite components.
        var orderSprites = Enumerable.Range(0, 3).Select(i =>
        {
            var icon = Delivery.Thing("ActionIcon" + i, new Vector3(4, 2), order.transform);
            var check = Delivery.Thing("Check" + i, new Vector3(4, 2), icon.transform).gameObject;
            check.SetActive(false);
            Delivery.Set(icon.gameObject.AddComponent<OrderSprite>(), "checkMark", check);
            return icon;
        }).ToArray();
        // Panel count holds count positions at x 3 + i: Panel1 at 3, Panel2 at 3 and 4, Panel3 at
        // 3, 4 and 5, all at y 2.
        var panels = Enumerable.Range(1, 3).Select(count =>
        {
            var panel = Delivery.Thing("Panel" + count, new Vector3(4, 2), order.transform).gameObject.AddComponent<DialougePanel>();
            panel.spriteOrderPositions = Enumerable.Range(0, count).Select(i =>
            {
                var position = new GameObject("Position" + i).transform;
                position.SetParent(panel.transform, false);
                position.position = new Vector3(3 + i, 2);
                return position;
            }).ToArray();
            panel.gameObject.SetActive(false);
            return panel;
        }).ToArray();
        Delivery.Set(order, "myDialogueIndex", 0, "dialogueType", AudioDialogueType.order, "player", player, "actions", actions,
            "item", shirt, "orderItemSprites", orderSprites, "dialoguePanels", panels);

        foreach (var (action, x) in new[] { (LaundryActionType.wash, 8f), (LaundryActionType.dry, 12f), (LaundryActionType.iron, 16f) })
        {
            // Capitalizes the enum name, so wash gives Wash. That name then names the object, its
            // clip and its sprites: Wash, WashWorking, WashAction, WashFillBar and WashCheckPos.
            var name = char.ToUpper(action.ToString()[0]) + action.ToString().Substring(1);
            var station = Delivery.Thing(name, new Vector3(x, 0)).gameObject.AddComponent<LaundryItemActor>();
            Delivery.Collider(station);
            var source = station.gameObject.AddComponent<AudioSource>();
            source.clip = EngineHost.Clip(name, 1);
            // Keeps the station's clip silent until something plays it.
            source.playOnAwake = false;
            var fillBar = Delivery.Thing(name + "FillBar", new Vector3(x, 1), station.transform).gameObject;
            fillBar.SetActive(false);
            Delivery.Set(station, "myDialogueIndex", 1, "dialogueType", AudioDialogueType.station, "audioSource", source,
                "allOrderSprites", orderSprites.Select(s => s.GetComponent<OrderSprite>()).ToArray(), "actionType", action,
                "actorItems", cleanShirt, "player", player, "fillBar", fillBar, "idleSprite", EngineHost.Sprite(name),
                "workSprite", EngineHost.Sprite(name + "Working"), "itemSpriteRenderer", shirtRenderer,
                "itemDialogueBubble", bubble.transform, "itemCheckPos", Delivery.Thing(name + "CheckPos", new Vector3(x, 0.5f), station.transform).transform,
                "interactionButtonImage", interactImage, "actionIcon", EngineHost.Sprite(name + "Action"),
                "interactIcon", EngineHost.Sprite("Interact"));
        }

        // Dialogue indexes run 0 at the order and 1 at each station; this counter takes 3, with 2
        // as its second.
        Delivery.Set(Delivery.Counter("Counter", 20, ItemType.type2, player), "myDialogueIndex", 3, "mySecondDialogueIndex", 2);
    }

    /// <summary>
    /// The action icon is looked up by the lowercase enum name, such as wash, while the station's
    /// own sprites use the capitalized one.
    /// </summary>
    static LaundryActions.ActionProperties Action(LaundryActionType type, int minCoins, int maxCoins) => new LaundryActions.ActionProperties
    {
        actionType = type, actionIcon = EngineHost.Sprite(type.ToString()), minCoinAmount = minCoins, maxCoinAmount = maxCoins
    };
}
