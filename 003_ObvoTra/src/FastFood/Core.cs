/*
 * Runs a timed fast-food round. Start builds one menu tab per category, opens the first one and
 * starts the countdown. A picked item is checked against the current customer from Customers; a
 * right item adds its price to the Cashier, and clearing the cashier leads back to OnDoneCheck,
 * which banks the coins and closes the order. The round ends when the timer reaches zero or the
 * player confirms leaving, and its coins then go to MainManager and the transaction log.
 */
using ObvoTra.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace FastFood
{
    public class Core : SceneController
    {
        /// <summary>
        /// Set in Awake and never cleared, so Instance points to the latest Core.
        /// </summary>
        private static Core _refrence;
        public static Core Instance { get { return _refrence; } }

        #region EDITABLE
        public CategoryBase[] Categories;

        [SerializeField] private Cashier m_cashier = default;

        [SerializeField] private float m_gameTime = default;
        float timer;
        bool isOver;
        int coin;

        [SerializeField] private Text m_timerText = default;
        [SerializeField] private Text m_coinText = default;
        [SerializeField] private Text m_endCoinText = default;

        [SerializeField] private GameObject m_pausePage = default;
        [SerializeField] private GameObject m_gameOverPage = default;
        #endregion
        [SerializeField] private AudioSource _itemSfx = default;
        [SerializeField] private AudioSource _wrongItemSfx = default;
        [SerializeField] private AudioSource _cashierSfx = default;
        private void Awake()
        {
            _refrence = this;
        }

        public void RefrehsCoin()
        {
            m_coinText.text = coin.ToString();
            m_endCoinText.text = coin.ToString();
        }

        public void RefrehsTimer()
        {
            m_timerText.text = MathHelper.GetTimeString(Mathf.RoundToInt(timer));
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            for (int i = 0; i < Categories.Length; i++)
            {
                Categories[i].Button.Active(i, Categories[i].Category);
                Categories[i].Menu.OnClickItem += Menu_OnClickItem;
            }
            // Opens the first category so that one menu is showing at the start.
            OnClick(0);


            timer = m_gameTime;
            RefrehsCoin();
            RefrehsTimer();


            m_pausePage.SetActive(false);
            m_gameOverPage.SetActive(false);
        }

        /// <summary>
        /// The cashier stays disabled while a customer is still ordering; OnCustmerFull enables it.
        /// </summary>
        public void OnNewCustomer()
        {
            m_cashier.SetActivity(false);
        }

        public void OnCustmerFull()
        {
            m_cashier.SetActivity(true);
        }

        /// <summary>
        /// c is the total cleared from the Cashier; it is added to the round's coins before
        /// Customers moves on.
        /// </summary>
        public void OnDoneCheck(int c)
        {
            coin += c;
            RefrehsCoin();

            _cashierSfx.Play();
            m_cashier.SetActivity(false);
            Customers.Instance.DoneCheck();
        }

        /// <summary>
        /// A wrong item costs nothing here beyond the sound and the notice sent to Customers.
        /// </summary>
        private void Menu_OnClickItem(Category arg1, Item arg2)
        {
            if (Customers.Instance.GetCurrent().IsOkItem(arg2))
            {
                _itemSfx.Play();
                Customers.Instance.DoneItem(arg2);
                m_cashier.Add(arg2.Price);
            }
            else
            {
                _wrongItemSfx.Play();
                Customers.Instance.WrongItem();
            }

        }


        /// <summary>
        /// The chosen tab's menu opens and its button is disabled, while every other menu closes
        /// and its button is enabled.
        /// </summary>
        public void OnClick(int index)
        {
            for (int i = 0; i < Categories.Length; i++)
            {
                if (i == index)
                {
                    Categories[i].Menu.Active(Categories[i].Category);
                    Categories[i].Button.SetActivity(false);
                }
                else
                {
                    Categories[i].Menu.Deactive();
                    Categories[i].Button.SetActivity(true);
                }
            }
        }

        /// <summary>
        /// Picks a category first and then an item in it, so items in small categories come up more
        /// often: with 2 and 8 items, each of the 2 has a 1/4 chance and each of the 8 has 1/16.
        /// </summary>
        public Item GetRandom()
        {
            int r = Random.Range(0, Categories.Length);
            int i = Random.Range(0, Categories[r].Category.m_items.Length);
            return Categories[r].Category.m_items[i];
        }

        private void Update()
        {
            if (isOver == false)
            {
                // Uses scaled time, so the countdown stops while the game is paused with timeScale
                // at 0.
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = 0;
                    // isOver stops later frames from ending the round again.
                    isOver = true;
                    EndGame();
                    ShowGameOver();
                }
                RefrehsTimer();
            }
        }

        public void OnPauseClick()
        {
            Time.timeScale = 0;
            m_pausePage.SetActive(true);
        }

        public void OnResome()
        {
            Time.timeScale = 1;
            m_pausePage.SetActive(false);
        }

        public void EndOFDayForceClick()
        {
        }

        /// <summary>
        /// Pays the round's coins into the player's total and records them as a gameplay
        /// transaction; the result of that record is ignored.
        /// </summary>
        public void ShowGameOver()
        {
            m_gameOverPage.SetActive(true);
            MainManager.Instance.AddCoin(coin);
            ObvoTra.TransactionHelper.Instance.AddTransaction_GamePlay(coin, "Coin", (r) => { });
        }

        public void OnRestart()
        {
            Scenes.Load(SceneEnum.Market, true);
        }

        public void OnExitClick()
        {
            // Once the round is over, exit restores the time scale and goes to the city without
            // asking.
            if (isOver)
            {
                Time.timeScale = 1;
                EndGame();
                Scenes.Load(SceneEnum.Story_City, true);
                return;
            }
            MessageBox.Instance.AskMeessage("ﯼﺮﺑ ﯼﺍﻮﺧ ﯽﻣ", "", (r) =>
            {
                // The day may have ended while the question was open; it is paid only once.
                if (r && !isOver)
                {
                    Time.timeScale = 1;
                    isOver = true;
                    EndGame();
                    ShowGameOver();
                }
            });
        }

        public void GoCity()
        {
            Time.timeScale = 1;
            Scenes.Load(SceneEnum.Story_City, true);
        }

        public void EndGame()
        {
            MainManager.Instance.OnPlayedMarketGame();
        }

        /// <summary>
        /// Links a menu, its tab button and the category data shown in them.
        /// </summary>
        [System.Serializable]
        public class CategoryBase
        {
            public UI_MenuCategory Menu;
            public UI_MenuButton Button;
            public Category Category;
        }
    }

}
