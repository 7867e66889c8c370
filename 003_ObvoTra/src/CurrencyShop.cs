using System.Collections.Generic;
using ZalteMex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The currency shop page: the server's coin and gem packs, one tab each, and both on the special
/// offer tab. Cash packs are bought in the store and credited once the validation server says paid;
/// coin and gem packs are paid from the balance.
/// </summary>
public class CurrencyShop : MonoBehaviour
{
    public enum Tab
    {
        Coin,
        Gem,
        SpecialOffer
    }

    static CurrencyShop _refrence;
    public static CurrencyShop Instance { get { return _refrence; } }

    public GameObject Page;
    public Text TabText;
    /// <summary>
    /// One row a pack: the row, its value and price texts; row i's buy button calls OnBuyClick(i).
    /// </summary>
    public GameObject[] PackObjs;
    public Text[] PackValueTexts, PackPriceTexts;

    private Tab _tab;
    private List<CurrencyPack> _packs = new List<CurrencyPack>();

    private void Awake()
    {
        _refrence = this;
    }

    private void Start()
    {
        Page.SetActive(false);
    }

    /// <summary>
    /// Opens the page on the tab; the packs are loaded from the server the first time.
    /// </summary>
    public void ShowTab(Tab tab)
    {
        _tab = tab;
        TabText.text = tab.ToString();
        Page.SetActive(true);
        refresh();
        if (!ObvoTra.Shop.Instance.IsSynced.Get())
            ObvoTra.Shop.Instance.Load(refresh);
    }

    public void OnCloseClick()
    {
        Page.SetActive(false);
    }

    void refresh()
    {
        _packs.Clear();
        if (_tab != Tab.Gem && ObvoTra.Shop.Instance.CoinPacks != null)
            _packs.AddRange(ObvoTra.Shop.Instance.CoinPacks);
        if (_tab != Tab.Coin && ObvoTra.Shop.Instance.GemPacks != null)
            _packs.AddRange(ObvoTra.Shop.Instance.GemPacks);

        for (int i = 0; i < PackObjs.Length; i++)
        {
            PackObjs[i].SetActive(i < _packs.Count);
            if (i < _packs.Count)
            {
                PackValueTexts[i].text = MathHelper.GetStringWithComma(_packs[i].Value) + " " + _packs[i].ValueType;
                PackPriceTexts[i].text = MathHelper.GetStringWithComma(_packs[i].Price) + " " + (_packs[i].PriceType == CurrencyPack.CurrencyType.Cash ? "IRR" : _packs[i].PriceType.ToString());
            }
        }
    }

    public void OnBuyClick(int index)
    {
        CurrencyPack pack = _packs[index];
        if (pack.PriceType != CurrencyPack.CurrencyType.Cash)
        {
            System.Action<bool> paid = ok => { if (ok) grant(pack); };
            if (pack.PriceType == CurrencyPack.CurrencyType.Coin)
                CoinSystem.Instance.UseCoin(pack.Price, true, paid);
            else
                CoinSystem.Instance.UseGem(pack.Price, true, paid);
            return;
        }
        InAppPurchases.Instance.Buy(pack.MarketPack, (state, paid, token) =>
        {
            if (!paid)
            {
                MessageBox.Instance.ShowMessage("The purchase was not completed.", "Please try again.");
                return;
            }
            var market = InAppPurchases.Instance.Store == InAppPurchases.Stores.Myket
                ? EltaRen.Request.Request.Market.Myket
                : EltaRen.Request.Request.Market.Cafe;
            ErfanTools.ErfanValidation.Instance.CheckPurchase(market, pack.MarketPack, token, valid =>
            {
                if (!valid)
                {
                    MessageBox.Instance.ShowMessage("The purchase could not be confirmed.", "");
                    return;
                }
                EventCollector.Instance.SpendCash(pack.Name, "CurrencyShop", pack.Price, pack.MarketPack);
                grant(pack);
            });
        });
    }

    /// <summary>
    /// Grants a bought pack's Value of its ValueType, with its transaction.
    /// </summary>
    void grant(CurrencyPack pack)
    {
        ObvoTra.TransactionHelper.Instance.AddTransaction_Phone(pack.Value, pack.ValueType.ToString(), "Shop-" + pack.MarketPack, r => { });
        if (pack.ValueType == CurrencyPack.CurrencyType.Gem)
            CoinSystem.Instance.AddGem(pack.Value);
        else
            CoinSystem.Instance.AddCoin(pack.Value);
    }
}
