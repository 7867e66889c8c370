/*
 * Modal message box with two modes. ShowMessage shows only OK and stores a no-argument callback;
 * AskMeessage shows Yes and No and stores a bool callback. A non-empty second line splits the text
 * across the upper and lower fields; otherwise the first line is centered. Each click plays a
 * click sound, hides the box, then runs the stored callback for its mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    static MessageBox _refrence;
    public static MessageBox Instance
    {
        get
        {
            return _refrence;
        }
    }

    public GameObject MyGameObject;
    public Text UpLineText, CenterLineText, DownLineText;
    public GameObject OkButtonObj;
    public GameObject YesButtonObj, NoButtonObj;

    /// <summary>
    /// Each Show or Ask call overwrites its own field, null included, and clicks leave the fields
    /// set.
    /// </summary>
    Action _ShowMessageEnd;
    Action<bool> _AskMessageEnd;

    private void Awake()
    {
        _refrence = this;
    }

    private void Start()
    {
        Deactive();
    }

    public void Deactive()
    {
        MyGameObject.SetActive(false);
    }

    public void ShowMessage(string line1, string line2, Action onEnd = null)
    {
        MainMusic.Instance.Click();
        MyGameObject.SetActive(true);
        _ShowMessageEnd = onEnd;

        // ("Saved", null) centers "Saved", while ("Saved", "Coins: 5") fills the up and down lines
        // and empties the center.
        if (string.IsNullOrEmpty(line2))
        {
            CenterLineText.text = line1;

            UpLineText.text = "";
            DownLineText.text = "";
        }
        else
        {
            CenterLineText.text = "";

            UpLineText.text = line1;
            DownLineText.text = line2;
        }
        
        OkButtonObj.SetActive(true);
        YesButtonObj.SetActive(false);
        NoButtonObj.SetActive(false);
    }

    public void AskMeessage(string line1, string line2, Action<bool> onResult)
    {
        MainMusic.Instance.Click();
        MyGameObject.SetActive(true);
        _AskMessageEnd = onResult;

        if (string.IsNullOrEmpty(line2))
        {
            CenterLineText.text = line1;

            UpLineText.text = "";
            DownLineText.text = "";
        }
        else
        {
            CenterLineText.text = "";

            UpLineText.text = line1;
            DownLineText.text = line2;
        }

        OkButtonObj.SetActive(false);
        YesButtonObj.SetActive(true);
        NoButtonObj.SetActive(true);
    }

    public void OnOkClick()
    {
        MainMusic.Instance.Click();
        // Hiding comes before the callback, so a callback that opens a new message leaves it
        // visible.
        Deactive();
        if (_ShowMessageEnd != null)
        {
            _ShowMessageEnd();
        }
    }
    public void OnYesClick()
    {
        MainMusic.Instance.Click();
        Deactive();
        if (_AskMessageEnd != null)
        {
            _AskMessageEnd(true);
        }
    }
    public void OnNoClick()
    {
        MainMusic.Instance.Click();
        Deactive();
        if (_AskMessageEnd != null)
        {
            _AskMessageEnd(false);
        }
    }
}
