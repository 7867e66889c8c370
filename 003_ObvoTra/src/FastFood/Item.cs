using System;

namespace FastFood
{
    /// <summary>
    /// One thing on the menu of a Category.
    /// </summary>
    [Serializable]
    public class Item
    {
        public string Name;
        public int Price;
    }
}
