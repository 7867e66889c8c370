using UnityEngine;

public class Menu : SceneController
{
    static Menu _refrence;
    [SerializeField] Menu_Options _options;
    [SerializeField] CreditsWindow _credits;
    [SerializeField] Animator baseAnimator;
    [SerializeField] GameObject _offlineWorkerButton;
    [SerializeField] GameObject _odButton;
    [SerializeField] Menu_SelectEpisode _selectEpisode;

    [SerializeField] string _taxi3_link_cafe, _manDozdNistam_link_cafe;
    [SerializeField] string _taxi3_link_myket, _manDozdNistam_link_myket;
    [SerializeField] GameObject _soldatroAdButtonObj;
    public static Menu Instance
    {
        get
        {
            return _refrence;
        }
    }

    private void Awake()
    {
        _refrence = this;
    }
    public void OnPlayClick()
    {
        MainManager.Instance.PlayStory();
    }
    protected override void Start()
    {
        base.Start();

        _options.Deactive();
        _credits.Deactivate();
        _selectEpisode.Deactive();

        if (MainManager.Instance.GoToEpisodes)
        {
            setRoom(true);

            OnPlayClick();

            MainManager.Instance.GoToEpisodes = false;
        }
        else
        {
            setRoom(false);
        }

        FetchGifts.OnCollected += FetchGifts_OnCollected;
        RefreshBahadorButton();

        _soldatroAdButtonObj.SetActive(false);

        if (SolveliaPT.PromoteSystem.Instance.IsReady)
        {
            solveliaAd();
        }
        else
        {
            SolveliaPT.PromoteSystem.Instance.OnReady += Instance_OnReady;
        }

        SolveliaPT.PromoteSystem.Instance.OnRewardCoin += Instance_OnRewardCoin;
    }

    private void Instance_OnRewardCoin(int obj)
    {
        ObvoTra.TransactionHelper.Instance.AddTransaction_Phone(obj, "Coin", "SolveliaPT", r=> { });
        CoinSystem.Instance.AddCoin(obj);
    }

    private void Instance_OnReady()
    {
        SolveliaPT.PromoteSystem.Instance.OnReady -= Instance_OnReady;
        solveliaAd();
    }

    void solveliaAd()
    {
        _soldatroAdButtonObj.SetActive(true);

#if UNITY_EDITOR
        SolveliaPT.PromoteSystem.Instance.ShowBanner();
#else
        SolveliaPT.PromoteSystem.Instance.ShowBanner();
#endif
    }

    public void OnSoldatroAdClick()
    {
        SolveliaPT.PromoteSystem.Instance.ShowStore();
    }

    private void FetchGifts_OnCollected(int categoryIndex, int item, string inputCode)
    {
        switch (categoryIndex)
        {
            case -1:
                ObvoTra.TransactionHelper.Instance.AddTransaction_Phone(item,
                "Coin",
                "Phone-" + inputCode,
                r => { });
                CoinSystem.Instance.AddCoin(item);
                break;

            case 702:

                OfflineWorker.Instance.OnSuccesfullBuy(0);
                _offlineWorkerButton.SetActive(false);
                break;

            case 703:

                OfflineWorker.Instance.OnSuccesfullBuy(1);
                _offlineWorkerButton.SetActive(false);
                break;

            default:
                break;
        }

    }
    void setRoom(bool second)
    {
        if (second)
        {
            CoinSystem.Instance.SetState(CoinSystem.VisibilityState.IsShowen);
        }
        else
        {
            CoinSystem.Instance.SetState(CoinSystem.VisibilityState.IsHidden);
        }

        baseAnimator.SetBool("Go", second);
    }
    public void OnFirstScreenClick()
    {
        setRoom(true);
    }
    public void OnPhoneClick()
    {
        FetchGifts.Instance.Activate();
    }
    public void OnOptionClick()
    {
        _options.Active();
    }
    public void ShowCredits()
    {
        _credits.Activate();
    }
    public void AddCoin()
    {
        CoinSystem.Instance.AddCoin(9999999);
    }
    public void OnBackToFirstScreenClick()
    {
        setRoom(false);
    }
    private void OnDestroy()
    {
        FetchGifts.OnCollected -= FetchGifts_OnCollected;
        SolveliaPT.PromoteSystem.Instance.OnRewardCoin -= Instance_OnRewardCoin;
        _refrence = null;
    }

    public void OnStoreClick()
    {
        CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Coin);
    }
    public void OnPackClick()
    {
        CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.SpecialOffer);
    }

    public void RefreshBahadorButton()
    {
        if (OfflineWorker.Instance.IsPurchased)
        {
            _offlineWorkerButton.SetActive(false);
        }
        else
        {
            _offlineWorkerButton.SetActive(true);
        }
    }

    public void OnClickOfflineWorker()
    {
        OfflineWorker.Instance.ShowPage(r =>
        {
            if (r)
            {
                MessageBox.Instance.ShowMessage("ىﺯﺎﺑ ﻞﺧﺍﺩ ىﺪﻣﻭﺍ ﻪﻛ ﺭﺎﺑ ﺮﻫ !ﻪﺗﺩﺮﮔﺎﺷ ﻪﮕﯾﺩ !ﻚﯾﺮﺒﺗ",
                    ".ﺮﯿﮕﺑ ﻮﺗﺪﻣﺁﺭﺩ ﺵﺯﺍ ىﺩﻮﺒﻧ ﻪﻛ ىﺍ ﻩﺯﺍﺪﻧﺍ ﻪﺑ ﻭ ﺕﺯﺎﻐﻣ ﺭﺎﻨﻛ ﻭﺮﺑ");
            }
        });
    }

    public void OnTaxi3Click()
    {
        if (InAppPurchases.Instance.Store == InAppPurchases.Stores.CafeBazaar)
        {
            Application.OpenURL(_taxi3_link_cafe);
        }
        else
        {
            Application.OpenURL(_taxi3_link_myket);
        }
    }
    public void OnManDozdNistamClick()
    {
        if (InAppPurchases.Instance.Store == InAppPurchases.Stores.CafeBazaar)
        {
            Application.OpenURL(_manDozdNistam_link_cafe);
        }
        else
        {
            Application.OpenURL(_manDozdNistam_link_myket);
        }
    }
}
