/*
 * Shows the register page and hands back the player's choice. Awake wires Guest to send an empty
 * string and Phone to send the typed number. Active stores the callback, which select calls after
 * hiding the page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ObvoTra
{
    /// <summary>
    /// Page that lets the player register as a guest or with a phone number.
    /// </summary>
    public class RegisterMethod : MonoBehaviour
    {
        public enum Method
        {
            Guest,
            Phone
        }

        [SerializeField] private GameObject m_obj;
        [SerializeField] private Button m_guestButton;
        [SerializeField] private Button m_phoneButton;
        [SerializeField] private InputField m_phoneInput;

        private Action<Method, string> onSelect;

        private void Awake()
        {
            m_guestButton.onClick.AddListener(() => select(Method.Guest, ""));
            // The input's text is read when the button is clicked, not when the listener is added.
            m_phoneButton.onClick.AddListener(() => select(Method.Phone, m_phoneInput.text));
        }

        public void Active(Action<Method, string> onSelect)
        {
            // Each Active call replaces the stored callback, so only the latest caller hears the
            // choice.
            this.onSelect = onSelect;
            m_obj.SetActive(true);
        }

        public void Deactive()
        {
            m_obj.SetActive(false);
        }

        void select(Method method, string data)
        {
            Deactive();
            onSelect?.Invoke(method, data);
        }
    }
}
