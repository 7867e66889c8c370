/*
 * Carries one order item's type and coin value; whenever the object is disabled, it jumps back to
 * its serialized starting position.
 */
using UnityEngine;

public class GameItem : MonoBehaviour
{
    private ItemType type = ItemType.none;
    [SerializeField] private Vector3 firstPos;
    private int coinAmount;
    public ItemType Type 
    {
        get { return type; }
        set { type = value; }
    }
    public int CoinAmount 
    {
        get { return coinAmount; }
        set { coinAmount = value; }
    }
    protected void OnDisable()
    {
        transform.position = firstPos;
    }
}
