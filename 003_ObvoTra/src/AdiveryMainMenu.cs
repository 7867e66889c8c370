/*
 * Shows a native ad from the Adivery SDK as a menu button. Start hides the button and schedules
 * Init a tenth of a second later. Init creates the ad, hooks its callbacks and loads it. When the
 * ad loads, the button gets the headline text and the icon and is shown. OnHamsanClick reports the
 * click back to the ad.
 */
using System;
using AdiveryUnity;
using UnityEngine;
using UnityEngine.UI;

public class AdiveryMainMenu : MonoBehaviour
{
    public string HamsanAdID;
    public NativeAd HamsanAd;
    public GameObject HamsanButtonObj;
    public Text HamsanButtonText;
    public Image HamsanButtonImage;
    public RectTransform hamsanRect;
    public int LetterSize;
    string tempText;
    // Start is called before the first frame update
    void Start()
    {
        HamsanButtonObj.SetActive(false);
        // Init is found by its name through Invoke, so renaming the method would quietly stop the
        // delayed call.
        Invoke("Init", 0.1f);
    }
    public void Init()
    {
        Debug.Log("Start init Adivery native");
        //init hamsan ad
        HamsanAd = new NativeAd(HamsanAdID);
        HamsanAd.OnAdLoaded += HamsanAd_OnAdLoaded;
        HamsanAd.OnError += HamsanAd_OnError;
        HamsanAd.LoadAd();
    }

    private void HamsanAd_OnError(object sender, string e)
    {
        Debug.LogError("HamsanAd_OnError: " + e);
    }

    private void HamsanAd_OnAdLoaded(object sender, EventArgs e)
    {
        _hamsanActive();
    }

    void _hamsanActive()
    {
        Debug.Log("Adivery native Loaded");
        HamsanButtonObj.SetActive(true);

        var tempTitle = HamsanAd.GetHeadline();
        this.tempText = tempTitle;

        HamsanButtonText.text = PersianLang.Instance.GetText(tempTitle);
        var iconTexture = HamsanAd.GetIconTexture2D();
        // Wraps the whole icon texture in a sprite pivoted at its centre, at 100 pixels per unit.
        HamsanButtonImage.sprite = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
    }
    // Update is called once per frame
    void Update()
    {
    }

    string changeLineOrder(string text, float x)
    {
        // Counts the letters that fit in width x; for example, x 300 with LetterSize 20 gives 15
        // letters per line.
        int step = Mathf.RoundToInt(x / LetterSize);
        return PersianLang.Instance.GetText(MathHelper.BreakIntoLines(text, step));
    }

    public void OnHamsanClick()
    {
        // HamsanAd stays null until Init has run.
        if (HamsanAd != null)
        {
            HamsanAd.RecordClick();
        }
    }

}
