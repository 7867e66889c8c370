using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The laundry order's shirt: the actions still to do on it.
/// </summary>
public class LaundryGameItem : GameItem
{
    public List<LaundryActionType> laundryActionsTypes = new List<LaundryActionType>();
    [SerializeField] Sprite[] shirtSprites;
    [SerializeField] GameObject dialogueBubble;

    public void SetShirtSprite(int index)
    {
        GetComponent<SpriteRenderer>().sprite = shirtSprites[index];
    }

    /// <summary>
    /// Makes it a fresh order item again: shown, no type, no actions, no finished-item bubble.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(true);
        Type = ItemType.none;
        laundryActionsTypes.Clear();
        dialogueBubble.SetActive(false);
    }
}
