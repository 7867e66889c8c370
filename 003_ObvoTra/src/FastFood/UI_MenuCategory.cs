/*
 * Shows one category's menu and turns a click on any item button into OnClickItem with that
 * category and item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FastFood
{
    /// <summary>
    /// The menu page of one category: a button for each item, named after it, with its price.
    /// </summary>
    public class UI_MenuCategory : MonoBehaviour
    {
        [SerializeField] private GameObject m_obj = default;
        [SerializeField] private Transform m_content = default;
        [SerializeField] private Button m_itemPrefab = default;

        public event Action<Category, Item> OnClickItem;
        private Category category;

        public void Active(Category category)
        {
            m_obj.SetActive(true);
            // Reopening the same category only shows the page again, so its buttons are not built
            // a second time.
            if (this.category == category) return;
            this.category = category;
            foreach (var item in category.m_items)
            {
                var b = Instantiate(m_itemPrefab, m_content);
                b.name = item.Name;
                b.GetComponentInChildren<Text>().text = item.Name + " " + item.Price;
                // this.category is read at click time, so the click reports whichever category is
                // set then; each button keeps its own item.
                b.onClick.AddListener(() => OnClickItem?.Invoke(this.category, item));
            }
        }

        public void Deactive()
        {
            m_obj.SetActive(false);
        }
    }
}
