/*
 * Runs customers one at a time: each new Customer gets a random number of random items from Core,
 * and those items are shown as the order text. DoneItem strikes served items off until the order
 * is empty, and then Core is told. DoneCheck sends the customer off and brings the next one after
 * a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FastFood
{
    /// <summary>
    /// One customer's order: the items still wanted.
    /// </summary>
    public class Customer
    {
        public List<Item> Wanted = new List<Item>();

        /// <summary>
        /// True for an item still wanted; an item already served or never ordered is wrong.
        /// </summary>
        public bool IsOkItem(Item item)
        {
            // Contains compares with Equals, which Item does not override, so only the very same
            // Item instance counts as wanted.
            return Wanted.Contains(item);
        }
    }

    /// <summary>
    /// The queue of customers: each orders a few random items, complains at a wrong one, and
    /// leaves after the check, when the next one comes.
    /// </summary>
    public class Customers : MonoBehaviour
    {
        private static Customers _refrence;
        public static Customers Instance { get { return _refrence; } }

        [SerializeField] private CustomerVoice m_voice = default;
        [SerializeField] private Text m_orderText = default;
        [SerializeField] private GameObject m_complainObj = default;
        [SerializeField] private int m_minItems = 1;
        [SerializeField] private int m_maxItems = 3;
        [SerializeField] private float m_nextDelay = 1;
        private Customer current;

        private void Awake()
        {
            _refrence = this;
        }

        void Start()
        {
            m_complainObj.SetActive(false);
            NewCustomer();
        }

        public Customer GetCurrent()
        {
            return current;
        }

        void NewCustomer()
        {
            current = new Customer();
            // Random.Range with ints leaves out the upper bound, hence the +1: with 1 and 3 the
            // count is 1, 2 or 3.
            int count = Random.Range(m_minItems, m_maxItems + 1);
            for (int i = 0; i < count; i++)
            {
                current.Wanted.Add(Core.Instance.GetRandom());
            }
            refreshOrder();
            m_voice.PlayPart(CustomerVoice.Type.Start);
            Core.Instance.OnNewCustomer();
        }

        public void DoneItem(Item item)
        {
            // Remove drops only the first matching entry, so an item ordered twice must be served
            // twice.
            current.Wanted.Remove(item);
            refreshOrder();
            if (current.Wanted.Count == 0)
            {
                m_voice.PlayPart(CustomerVoice.Type.EndOfOrder);
                Core.Instance.OnCustmerFull();
            }
        }

        public void WrongItem()
        {
            m_complainObj.SetActive(true);
            // Cancelling first restarts the one-second timer, so each new wrong item keeps the
            // complaint shown a full second.
            CancelInvoke(nameof(hideComplain));
            Invoke(nameof(hideComplain), 1);
        }

        void hideComplain()
        {
            m_complainObj.SetActive(false);
        }

        public void DoneCheck()
        {
            m_voice.PlayPart(CustomerVoice.Type.Leave);
            // Current is replaced only after m_nextDelay seconds, and until then GetCurrent still
            // returns the leaving customer.
            Invoke(nameof(NewCustomer), m_nextDelay);
        }

        void refreshOrder()
        {
            var names = new List<string>();
            foreach (var item in current.Wanted) names.Add(item.Name);
            m_orderText.text = string.Join(", ", names);
        }
    }
}
