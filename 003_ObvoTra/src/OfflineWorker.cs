/*
 * Pays an idle income for the time the game was closed. LastTimeInGame is a minute timestamp kept
 * in UserData. Update refreshes it every SaveTimeStep seconds while no reward is pending, and
 * Start turns the gap between it and now into coin once. Hourly income and cap come from the
 * arrays at the purchased WorkerIndex. The buy page sends a store id to InAppPurchases; on success
 * it stores the worker index, marks the purchase and resets the coin and the timestamp.
 */
using System;
using UnityEngine;

public class OfflineWorker : MonoBehaviour
{
    public float SaveTimeStep = 120;
    private static OfflineWorker _refrence;
    public static OfflineWorker Instance { get { return _refrence; } }
    /// <summary>
    /// fakeMinutes is added to the current time only in checkReward, so it lengthens or shortens
    /// the measured absence.
    /// </summary>
    public int fakeMinutes;
    private float lastTimeSave;

    /// <summary>
    /// InComeInHour, MaxInCome and StoreItemId are all indexed by the same worker index, so they
    /// need matching lengths.
    /// </summary>
    public int[] InComeInHour;
    public int[] MaxInCome;

    private int coin;

    public int Price;

    public string[] StoreItemId;

    private void Awake()
    {
        _refrence = this;
    }

    public int GetInComeInHour()
    {
        return InComeInHour[WorkerIndex];
    }

    public int GetMaxInCome()
    {
        return MaxInCome[WorkerIndex];
    }

    public GameObject BuyPage;

    private void Start()
    {
        BuyPage.SetActive(false);
        checkReward();
    }

    public int Coin { get { return coin; } }
    public bool IsCoinAvailble { get { return coin > 0; } }

    public int LastTimeInGame
    {
        get
        {
            return UserData.GetInt("OWLs", 0);
        }
        set
        {
            UserData.SetInt("OWLs", value);
        }
    }

    public bool IsPurchased
    {
        get
        {
            return UserData.GetBool("Bahador_Purchased", false);
        }
        set
        {
            UserData.SetBool("Bahador_Purchased", value);
        }
    }

    public int WorkerIndex
    {
        get
        {
            return UserData.GetInt("OWLs_WorkerIndex", 0);
        }
        set
        {
            UserData.SetInt("OWLs_WorkerIndex", value);
        }
    }

    private void checkReward()
    {
        int reward = 0;

        // Whole minutes counted from DateTime's zero tick, in local time.
        int nowTime = GetNowTime_InMinutes() + fakeMinutes;
        int timeOut = nowTime - LastTimeInGame;
        Debug.Log("TimeOut: " + timeOut);
        if (timeOut > 0)
        {
            // Absences under 10 minutes earn at half rate. At 120 per hour, 5 minutes gives 120 /
            // 60 * 5 / 2 = 5 coins, while 30 minutes gives 60; both are capped by MaxInCome. A gap
            // of 0 or less earns nothing.
            if (timeOut < 10)
            {
                int get = Mathf.RoundToInt(InComeInHour[WorkerIndex] / 60f * timeOut / 2f);
                get = Mathf.Min(MaxInCome[WorkerIndex], get);
                reward += get;
            }
            else
            {
                int get = Mathf.RoundToInt(InComeInHour[WorkerIndex] / 60f * timeOut);
                get = Mathf.Min(MaxInCome[WorkerIndex], get);
                reward += get;
            }
        }

        if (reward > 0)
        {
            "ﺖﺷﺍﺩ ﺪﻣﺁﺭﺩ ﻪﮑﺳ * ﺎﻤﺷ ﺩﻮﺒﻧ ﺭﺩ ﻼﺴﺗ ﻦﯿﺷﺎﻣ".Replace("*",coin.ToString());
        }
        // coin replaces any previous value. It stays until ResetCoin, and while it is positive
        // Update stops moving the timestamp.
        coin = reward;
        Debug.Log("Coin: " + coin);
    }

    public void ResetCoin()
    {
        coin = 0;
        lastTimeSave = Time.time;
        LastTimeInGame = GetNowTime_InMinutes();
    }

    private void Update()
    {
        // Because the timestamp is saved only when no reward is waiting, an uncollected reward is
        // measured from the same start on the next launch.
        if (!IsCoinAvailble && Time.time > lastTimeSave + SaveTimeStep)
        {
            lastTimeSave = Time.time;
            LastTimeInGame = GetNowTime_InMinutes();
        }
    }

    public int GetNowTime_InHour()
    {
        return (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond / 60 / 60);
    }

    public int GetNowTime_InMinutes()
    {
        return (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond / 60);
    }

    Action<bool> _shopResult;
    /// <summary>
    /// The callback receives true after a successful purchase and false when the page is closed. A
    /// failed purchase shows a message and leaves the page open.
    /// </summary>
    public void ShowPage(Action<bool> result)
    {
        _shopResult = result;
        BuyPage.SetActive(true);
    }

    public void OnShop_BuyClick(int i)
    {
        // i selects the store id and, on success, also the worker index.
        InAppPurchases.Instance.Buy(Instance.StoreItemId[i], (index, successful, desc) =>
        {
            if (successful)
            {
                OnSuccesfullBuy(i);
                _shopResult?.Invoke(true);
            }
            else
            {
                MessageBox.Instance.ShowMessage("ﺪﺷ ﻪﺟﺍﻮﻣ ﻞﻜﺸﻣ ﺎﺑ ﺎﻤﺷ ﺪﯾﺮﺧ", ".ﺪﯿﻨﻛ ﺵﻼﺗ ﻩﺭﺎﺑﻭﺩ ﺎﻔﻄﻟ", null);
            }
        });
    }

    public void OnSuccesfullBuy(int index)
    {
        // Buying sets the tier and starts a fresh absence count from now, dropping any pending
        // coin.
        WorkerIndex = index;
        Instance.IsPurchased = true;
        Instance.ResetCoin();
        BuyPage.SetActive(false);
    }

    public void OnShop_CloseClick()
    {
        BuyPage.SetActive(false);
        _shopResult?.Invoke(false);
    }
}
