/*
 * Shows the coin and gem balances on two resizable boards and animates changes to them. Coin
 * changes go through asynchronous ObvoTra.UserData requests whose callbacks update the panel, and
 * _coin is refreshed from that object's change and connect events. Gem changes are applied
 * synchronously to the local UserData value. While the panel is shown, a change adds an entry to
 * Lerps, which Update counts from the old value to the new one, and a pooled CoinSystem_AddNumber
 * popup shows the difference; while hidden, the text is simply redrawn. Each text refresh sets a
 * target board width that Update eases toward, and CurrentState drives the Animator's IsShowen
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton panel for coin and gem balances. Coins come from ObvoTra.UserData, which is synced with
/// the server; gems are read and written locally through UserData under GEM_PREFS_NAME.
/// </summary>
public class CoinSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null until then and refers to the last instance that woke.
    /// </summary>
    private static CoinSystem _refrence;


    /// <summary>
    /// Written only by Coin_OnChange; Coin reads it back as an int, and until the first change or
    /// connect event it holds no server value.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _coin;

    /// <summary>
    /// Returned by GetWorldCoinPos as the destination for flying coins.
    /// </summary>
    public RectTransform CoinPos;

    public AudioSource Sfx;

    public RectTransform CoinBoardTransform;
    public RectTransform GemBoardTransform;
    public float BoardMinSize;
    public float BoardMaxSize;
    /// <summary>
    /// Board width per character of displayed text; the product is clamped between BoardMinSize and
    /// BoardMaxSize.
    /// </summary>
    public float EechLetterSize;
    public Text CoinText;
    public Text GemText;
    public const string COIN_PREFS_NAME = "Coin";
    public const string GEM_PREFS_NAME = "Gem";

    /// <summary>
    /// Anchors where AddNumber popups appear for coin and gem changes respectively.
    /// </summary>
    public RectTransform CoinBoardEndTransform;
    public RectTransform GemBoardEndTransform;

    public GameObject DiscountBoard;
    public Text DiscountBoardText;
    private float _discount = 1;
    /// <summary>
    /// Pool searched by GetFree. AN_AC, AN_UC, AN_AG and AN_UG hold the popup in use by AddCoin,
    /// UseCoin, AddGem and UseGem, so repeated changes of one kind accumulate on one popup until
    /// its end callback clears the field.
    /// </summary>
    public CoinSystem_AddNumber[] AddNumbers;
    public CoinSystem_AddNumber AN_AC, AN_UC, AN_AG, AN_UG;

    private VisibilityState _currentState;

    public Animator BaseAnimator;

    /// <summary>
    /// Inspector context-menu entry that recomputes both board target widths from the current
    /// balances.
    /// </summary>
    [ContextMenu("RefreshSizes")]
    void RefreshSizes()
    {
        RefreshCoinText();
        RefreshGemText();
    }

    public static CoinSystem Instance
    {
        get { return _refrence; }
    }

    private void Awake()
    {
        _refrence = this;


        RefreshCoinText();
        RefreshGemText();

        // _currentState starts at IsShowen, the enum's first member, so this counts as a change
        // and plays MainMusic's click if that instance already exists.
        SetState(VisibilityState.IsHidden);

        enabled = true;
    }

    private void Start()
    {
        enabled = true;

        // Requires ServerSystem.Instance to exist by Start; the board stays hidden until a
        // discount below 1 arrives.
        DiscountBoard.SetActive(false);
        ServerSystem.Instance.OnDiscountPrice += Instance_OnDiscountPrice;

        // Re-enables the component after one second through the active method.
        Invoke("active", 1);

        // Seeds VibrationValue once, while it still holds the -1 default, with AddComma(Coin) - 1:
        // Coin 1234 gives 10 - 1 = 9, while Coin 0 gives -1 and leaves it unseeded.
        if (VibrationValue == -1 && Coin < 9999999)
            VibrationValue = AddComma(Coin) - 1;

        // Keeps _coin and the coin text in step with ObvoTra.UserData; a connect event re-reads
        // the whole balance.
        ObvoTra.Session.Instance.OnConnectedEvent += Instance_OnConnectedEvent;
        ObvoTra.UserData.Instance.Coin.OnChange += Coin_OnChange;
    }

    private void Instance_OnConnectedEvent()
    {
        Coin_OnChange(ObvoTra.UserData.Instance.Coin.Get());
    }

    private void Coin_OnChange(int obj)
    {
        _coin = obj;
        RefreshCoinText();
    }

    void active()
    {
        enabled = true;
    }

    private void Instance_OnDiscountPrice(float obj)
    {
        _discount = obj;
        // A multiplier below 1 shows the percentage off, e.g. 0.75 gives (1 - 0.75) * 100 = 25; 1
        // or more hides the board.
        if (obj < 1)
        {
            DiscountBoard.SetActive(true);
            DiscountBoardText.text = "ﻒﯿﻔﺨﺗ %" + ((1 - obj) * 100);
        }
        else
        {
            DiscountBoard.SetActive(false);
        }
    }

    public RectTransform GetWorldCoinPos()
    {
        return CoinPos;
    }

    /// <summary>
    /// Returns the first pooled popup whose GameObject is inactive, or null when all are busy, in
    /// which case callers show no popup.
    /// </summary>
    public CoinSystem_AddNumber GetFree()
    {
        for (int a = 0; a < AddNumbers.Length; a++)
            if (!AddNumbers[a].MyGameObject.activeSelf)
                return AddNumbers[a];

        return null;
    }



    /// <summary>
    /// Assignments are ignored; the balance changes only through ObvoTra.UserData events.
    /// </summary>
    public int Coin
    {
        get { return _coin; }
        set { }
    }

    /// <summary>
    /// Stored in UserData under "VibrationValue"; -1 means not yet seeded.
    /// </summary>
    public int VibrationValue
    {
        get { return UserData.GetInt("VibrationValue", -1); }
        set { UserData.SetInt("VibrationValue", value); }
    }

    public int ScreenSize
    {
        get { return UserData.GetInt("ScreenSize", 0); }
        set { UserData.SetInt("ScreenSize", value); }
    }

    /// <summary>
    /// Gems live only in UserData under GEM_PREFS_NAME, defaulting to 0; every read and write goes
    /// through it.
    /// </summary>
    public int Gem
    {
        get { return UserData.GetInt(GEM_PREFS_NAME, 0); }
        set { UserData.SetInt(GEM_PREFS_NAME, value); }
    }

    /// <summary>
    /// A click sounds only on an actual change, but the Animator bool is set on every assignment,
    /// so repeating a state re-applies it.
    /// </summary>
    public VisibilityState CurrentState { get => _currentState; set
        {
            if (_currentState != value)
                if (MainMusic.Instance)
                    MainMusic.Instance.Click();
            _currentState = value;
            switch (_currentState)
            {
                case VisibilityState.IsShowen:
                    BaseAnimator.SetBool("IsShowen", true);
                    break;
                case VisibilityState.IsHidden:
                    BaseAnimator.SetBool("IsShowen", false);
                    break;
            }
        } }
    public void SetState(VisibilityState state)
    {
        CurrentState = state;
    }

    public bool IsVisible()
    {
        return CurrentState == VisibilityState.IsShowen;
    }
    public enum VisibilityState
    {
        IsShowen, IsHidden
    }

    /// <summary>
    /// Returns the sum of the decimal digits, not a formatted string: 1234 gives 10, 0 gives 0, and
    /// a negative input gives a negative sum because % keeps the sign, e.g. -123 gives -6.
    /// </summary>
    public int AddComma(int number)
    {
        int a = number;
        int temp = 0;
        while (a != 0)
        {
            temp += a % 10;
            a = a / 10;
        }
        return temp;
    }

    /// <summary>
    /// Captures the balance before the request as the animation start. On success it records the
    /// reward with EventCollector; a shown panel plays Sfx unless mute, counts from last to Coin
    /// and pops up Coin - last, while a hidden panel just redraws. A failed request changes nothing
    /// on screen.
    /// </summary>
    public void AddCoin(int value, bool mute = false)
    {
        int last = Coin;
        ObvoTra.UserData.Instance.AddCoin(value, (success, balance) =>
        {
            if (success)
            {
                EventCollector.Instance.AddCurrency(CurrencyDB.CurrencyType.Coin, EventCollector.ResourceItem.Reward, value, "none");
                if (CurrentState == VisibilityState.IsShowen)
                {
                    if (!mute)
                        Sfx.Play();
                    goLerp(0, last, Coin);
                    // Reuses a popup from an earlier gain still on screen so the amounts add up;
                    // its end callback frees the slot.
                    if (AN_AC == null)
                        AN_AC = GetFree();
                    if (AN_AC != null)
                        AN_AC.Active(Coin - last, CoinBoardEndTransform, () =>
                        {
                            AN_AC = null;
                        });
                }
                else
                {
                    RefreshCoinText();
                }
            }
        });
    }

    /// <summary>
    /// Applies the change locally at once and reports it as a reward; the display follows the same
    /// shown/hidden split as AddCoin, with sound whenever shown.
    /// </summary>
    public void AddGem(int value)
    {
        int a = Gem;
        Gem += value;
        EventCollector.Instance.AddCurrency(CurrencyDB.CurrencyType.Diamond, EventCollector.ResourceItem.Reward, value, "none");

        if (CurrentState == VisibilityState.IsShowen)
        {
            Sfx.Play();

            goLerp(1, a, Gem);
            if (AN_AG == null)
                AN_AG = GetFree();
            if (AN_AG != null)
                AN_AG.Active(Gem - a, GemBoardEndTransform, () =>
                {
                    AN_AG = null;
                });
        }
        else
        {
            RefreshGemText();
        }
    }

    /// <summary>
    /// Animates toward the balance the callback returns, and the popup gets balance - last,
    /// negative for a spend. On success onResult runs after the display update; on failure it runs
    /// before the coin tab opens when showStoreNotEnough is set.
    /// </summary>
    public void UseCoin(int value, bool showStoreNotEnough, System.Action<bool> onResult = null)
    {
        int last = Coin;
        ObvoTra.UserData.Instance.UseCoin(value, false, (succes, balance) =>
        {
            if (succes)
            {
                if (CurrentState == VisibilityState.IsShowen)
                {
                    Sfx.Play();
                    goLerp(0, last, balance);
                    if (AN_UC == null)
                        AN_UC = GetFree();
                    if (AN_UC != null)
                        AN_UC.Active(balance - last, CoinBoardEndTransform, () =>
                        {
                            AN_UC = null;
                        });
                }
                else
                {
                    RefreshCoinText();
                }
                if (onResult != null)
                    onResult(true);
            }
            else
            {
                if (onResult != null)
                    onResult(false);
                if (showStoreNotEnough)
                    CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Coin);
            }
        });
    }

    public void UseGem(int value, bool showStoreNotEnough, System.Action<bool> onResult = null)
    {
        // Spends only if the balance stays non-negative: with 50 gems, spending 60 gives -10 and
        // fails, while spending 50 leaves 0 and succeeds.
        if (Gem - value >= 0)
        {
            int a = Gem;
            Gem -= value;

            if (CurrentState == VisibilityState.IsShowen)
            {
                Sfx.Play();

                goLerp(1, a, Gem);
                if (AN_UG == null)
                    AN_UG = GetFree();
                if (AN_UG != null)
                    AN_UG.Active(Gem - a, GemBoardEndTransform, () =>
                    {
                        AN_UG = null;
                    });
            }
            else
            {
                RefreshGemText();
            }

            if (onResult != null)
                onResult(true);
        }
        else
        {
            if (onResult != null)
                onResult(false);
            if (showStoreNotEnough)
                CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Gem);
        }
    }

    /// <summary>
    /// Index 0 animates the coin text and 1 the gem text. While timeScale is 0, Update would not
    /// advance the count, so the final value is drawn at once and result is not called.
    /// </summary>
    private void goLerp(int index, int start, int end, System.Action result = null)
    {
        // check for pausation
        if (Time.timeScale == 0)
        {
            if (index == 0)
                RefreshCoinText(end);
            else
                RefreshGemText(end);
            return;
        }
        // Drops a running animation for the same text so the new one alone drives it.
        for (int x = 0; x < Lerps.Count; x++)
            if (Lerps[x].index == index)
                Lerps.RemoveAt(x);

        var a = new lerpClass();
        a.index = index;
        a.goLerp_result = result;
        a.lerpStart = start;
        a.lerpTarget = end;
        a.lerpT = 0;
        a.isDone = false;
        Lerps.Add(a);
    }
    public float LerpDuration = 1f;
    /// <summary>
    /// One running count: lerpT is elapsed time, lerpF the fraction of LerpDuration, lerpCurrent
    /// the value drawn this frame, and isDone marks that goLerp_result has run.
    /// </summary>
    [System.Serializable]
    public class lerpClass
    {
        public int index;
        public int lerpStart, lerpTarget, lerpCurrent;
        public float lerpT;
        public float lerpF;
        public bool isDone;
        public System.Action goLerp_result;
    }
    public List<lerpClass> Lerps;
    private bool isLerp;

    private void Update()
    {
        // Time.deltaTime times 1 / timeScale recovers real time, so counts run at the same speed
        // in slow motion: at timeScale 0.5 a 0.01 s scaled frame counts as 0.02 s.
        if (Time.timeScale > 0)
            timeScaleRatio = 1f / Time.timeScale;
        else
            timeScaleRatio = 1f;
        for (int x = 0; x < Lerps.Count; x++)
        {
            Lerps[x].lerpT += Time.deltaTime * timeScaleRatio;
            Lerps[x].lerpF = Lerps[x].lerpT / LerpDuration;
            // At the end the value snaps to the target and the callback fires once; the entry is
            // drawn a last time and removed by the loop below.
            if (Lerps[x].lerpF >= 1)
            {
                if (Lerps[x].isDone)
                    continue;
                Lerps[x].lerpCurrent = Lerps[x].lerpTarget;
                isLerp = false;
                if (Lerps[x].goLerp_result != null)
                    Lerps[x].goLerp_result();
                Lerps[x].isDone = true;
            }
            else
            {
                // From 100 to 200 with LerpDuration 1, after 0.25 s lerpF is 0.25 and 125 is
                // drawn.
                Lerps[x].lerpCurrent = Mathf.RoundToInt(Mathf.Lerp(Lerps[x].lerpStart, Lerps[x].lerpTarget, Lerps[x].lerpF));
            }

            if (Lerps[x].index == 0)
            {
                RefreshCoinText(Lerps[x].lerpCurrent);
            }
            else
            {
                RefreshGemText(Lerps[x].lerpCurrent);
            }
        }
        for (int x = 0; x < Lerps.Count; x++)
            if (Lerps[x].isDone)
                Lerps.RemoveAt(x);

        // Each frame closes a fraction 5 * deltaTime of the gap to the width set by the refresh
        // methods, stopping within 1 unit.
        if (Mathf.Abs(CoinBoardTransform.sizeDelta.x - coinBoardTargetX) > 1)
        {
            Vector2 temp = CoinBoardTransform.sizeDelta;
            temp.x = Mathf.Lerp(temp.x, coinBoardTargetX, Time.deltaTime * 5);
            CoinBoardTransform.sizeDelta = temp;
        }

        if (Mathf.Abs(GemBoardTransform.sizeDelta.x - gemBoardTargetX) > 1)
        {
            Vector2 temp = GemBoardTransform.sizeDelta;
            temp.x = Mathf.Lerp(temp.x, gemBoardTargetX, Time.deltaTime * 5);
            GemBoardTransform.sizeDelta = temp;
        }

        // Debug builds only: LeftAlt adds 1000 coins through the server path and RightControl adds
        // 1000 gems.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.LeftAlt))
                AddCoin(1000);
            if (Input.GetKeyDown(KeyCode.RightControl))
                AddGem(1000);
        }
    }
    private float timeScaleRatio;
    private float coinBoardTargetX, gemBoardTargetX;



    /// <summary>
    /// -1 means "show Coin", so an explicit -1 shows the stored balance. The text length times
    /// EechLetterSize, clamped, becomes the target width: 5 characters, EechLetterSize 20, minimum
    /// 80 and maximum 300 give 100.
    /// </summary>
    private void RefreshCoinText(int coin = -1)
    {
        if (coin == -1)
        {
            CoinText.text = MathHelper.GetStringWithComma(Coin);
        }
        else
        {
            CoinText.text = MathHelper.GetStringWithComma(coin);
        }

        Vector2 temp = CoinBoardTransform.sizeDelta;
        temp.x = CoinText.text.Length * EechLetterSize;
        if (BoardMinSize > temp.x)
            temp.x = BoardMinSize;
        if (temp.x > BoardMaxSize)
            temp.x = BoardMaxSize;
        coinBoardTargetX = temp.x;
    }

    /// <summary>
    /// Same as RefreshCoinText, for the gem board and Gem.
    /// </summary>
    private void RefreshGemText(int gem = -1)
    {
        if (gem == -1)
        {
            GemText.text = MathHelper.GetStringWithComma(Gem);
        }
        else
        {
            GemText.text = MathHelper.GetStringWithComma(gem);
        }

        Vector2 temp = GemBoardTransform.sizeDelta;
        temp.x = GemText.text.Length * EechLetterSize;
        if (BoardMinSize > temp.x)
            temp.x = BoardMinSize;
        if (temp.x > BoardMaxSize)
            temp.x = BoardMaxSize;
        gemBoardTargetX = temp.x;
    }

    /// <summary>
    /// Board click handlers; each opens the matching CurrencyShop tab.
    /// </summary>
    public void OnClickCoinBoard()
    {
        CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Coin);
    }

    public void OnClickGemBoard()
    {
        CurrencyShop.Instance.ShowTab(CurrencyShop.Tab.Gem);
    }
}
