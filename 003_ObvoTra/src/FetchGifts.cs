using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's gift page: a code typed in is looked up in the title data under "Gift_" + code,
/// whose value is "category,item" (category -1 pays item coins), and is collected once on a device.
/// </summary>
public class FetchGifts : MonoBehaviour
{
    static FetchGifts _refrence;
    public static FetchGifts Instance { get { return _refrence; } }

    /// <summary>
    /// (categoryIndex, item, inputCode) of a collected code.
    /// </summary>
    public static event Action<int, int, string> OnCollected;

    public GameObject Page;
    public InputField CodeInput;
    public Text ResultText;

    private void Awake()
    {
        _refrence = this;
    }

    private void Start()
    {
        Page.SetActive(false);
    }

    public void Activate()
    {
        CodeInput.text = "";
        ResultText.text = "";
        Page.SetActive(true);
    }

    public void Deactivate()
    {
        Page.SetActive(false);
    }

    public void OnSubmitClick()
    {
        string code = CodeInput.text.Trim();
        string key = "Gift_" + code;
        if (code == "")
            return;
        if (UserData.GetBool(key, false))
        {
            ResultText.text = "This code has already been used.";
            return;
        }
        ResultText.text = "...";
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = new List<string> { key } }, result =>
        {
            string value;
            if (result.Data == null || !result.Data.TryGetValue(key, out value))
            {
                ResultText.text = "This code is not valid.";
                return;
            }
            string[] parts = value.Split(',');
            UserData.SetBool(key, true);
            ResultText.text = "Gift collected!";
            OnCollected?.Invoke(int.Parse(parts[0]), int.Parse(parts[1]), code);
        }, error =>
        {
            ResultText.text = "Could not reach the server.";
        });
    }
}
