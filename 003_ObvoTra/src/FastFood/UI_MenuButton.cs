using UnityEngine;
using UnityEngine.UI;

namespace FastFood
{
    /// <summary>
    /// Tab button of one category; a click opens that category's menu through Core.
    /// </summary>
    public class UI_MenuButton : MonoBehaviour
    {
        [SerializeField] private Button m_button = default;
        [SerializeField] private Image m_icon = default;
        private int index;

        public void Active(int index, Category category)
        {
            this.index = index;
            m_icon.sprite = category.m_icon;
        }

        public void SetActivity(bool active)
        {
            m_button.interactable = active;
        }

        public void OnClick()
        {
            Core.Instance.OnClick(index);
        }
    }
}
