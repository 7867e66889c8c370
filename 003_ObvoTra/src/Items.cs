/*
 * Asset listing the orderable items. Order weights its picks by spawnRate and rolls coins between
 * five times minCoinAmount and five times maxCoinAmount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameItems", menuName = "Items")]
public class Items : ScriptableObject
{
    public ItemProperties[] itemProperties;

    [System.Serializable]
    public class ItemProperties
    {
        public Sprite itemIcon;
        public ItemType type;
        public int spawnRate;
        public int minCoinAmount;
        public int maxCoinAmount;
    }

}
