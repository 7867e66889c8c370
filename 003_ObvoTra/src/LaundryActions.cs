using UnityEngine;

/// <summary>
/// The actions a laundry order can ask for, with their icons and coin ranges.
/// </summary>
public class LaundryActions : ScriptableObject
{
    public ActionProperties[] actionProperties;

    [System.Serializable]
    public class ActionProperties
    {
        public LaundryActionType actionType;
        public Sprite actionIcon;
        public int minCoinAmount;
        public int maxCoinAmount;
    }
}
