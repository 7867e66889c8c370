/*
 * Asset listing the items of one menu category together with its type, icon and Farsi name; it is
 * created from the FastFood/Category asset menu.
 */
using UnityEngine;

namespace FastFood
{
    [CreateAssetMenu(menuName = "FastFood/Category")]
    public class Category : ScriptableObject
    {

        public enum Type
        {
            Pizza,
            Burger,
            Drink,
            Chicken,
            Sides
        }

        public Type m_type;

        public Item[] m_items;
        public string FarsiName;

        public Sprite m_icon;
    }
}
