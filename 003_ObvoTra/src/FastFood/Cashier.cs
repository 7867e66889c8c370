/*
 * Keeps the order total for the current customer and shows it as a six-digit counter that counts
 * toward each new value over half a second. Clear hands the total to Core.OnDoneCheck and counts
 * the display back to zero.
 */
using ObvoTra.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace FastFood
{
    public class Cashier : MonoBehaviour
    {
        #region EDITABLE
        [SerializeField] private Text m_balanceText = default;
        [SerializeField] private Button m_doneButton = default;
        [SerializeField] private GameObject m_glowObj = default;
        #endregion
        /// <summary>
        /// balance is the real total; visualBalance is what the counter shows while it catches up.
        /// </summary>
        int balance;
        int visualBalance;
        [SerializeField] private AudioSource _sfx = default;


        // Use this for initialization
        void Start()
        {
            showBalance();
        }

        public void Add(int coin)
        {
            balance += coin;
            lerp();
        }

        float lt, lf, ld;
        bool isLerp;
        int startLerp;
        /// <summary>
        /// Restarts the animation from the value on screen, so a coin added mid-animation continues
        /// from there instead of jumping.
        /// </summary>
        void lerp()
        {
            _sfx.Play();
            startLerp = visualBalance;
            lt = 0;
            ld = 0.5f;
            isLerp = true;
        }

        void showBalance()
        {
            // Pads to six digits: 150 shows as 000150.
            m_balanceText.text = visualBalance.ToString("000000");
        }


        public void Clear()
        {
            var t = balance;
            balance = 0;
            lerp();
            Core.Instance.OnDoneCheck(t);
        }

        public void SetActivity(bool active)
        {
            m_doneButton.interactable = active;
            m_glowObj.SetActive(active);
        }

        private void Update()
        {

            if (isLerp)
            {
                lt += Time.deltaTime;
                lf = lt / (ld);
                if (lf >= 1)
                {
                    isLerp = false;
                    visualBalance = balance;
                }
                else
                {
                    // Counting from 100 toward 150, the counter shows 125 halfway through, at 0.25
                    // seconds.
                    visualBalance = Mathf.RoundToInt(Mathf.Lerp(startLerp, balance, lf));
                }
                showBalance();
            }

        }
    }
}
