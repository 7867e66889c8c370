/*
 * Exercises purchase validation. Start calls the validation singleton's CheckPurchase for one
 * market product and logs the result. Upload posts a form to a validation endpoint and logs the
 * response fields. Start2 posts a JSON body to another endpoint through CorotineHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class TestCafe : MonoBehaviour
{
    [Multiline]
    public String Data;
    IEnumerator Upload()
    {
        WWWForm form = new WWWForm();
        form.AddField("package", "com.example.aPoliceStory");
        form.AddField("pack", "ps_coinpack_1");
        form.AddField("token", "22339953");
        // The using block disposes the request once the response has been read.
        using (UnityWebRequest www = UnityWebRequest.Post("https://validation.example/validation/myket.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError(www.error);
                Debug.LogError(www.downloadHandler.text);
                Debug.LogError(www.downloadHandler.data);
            }
            else
            {
                Debug.Log("Form upload complete!");
                Debug.Log(www.downloadHandler.text);
                JsonUtility.FromJson<WWWForm>(www.downloadHandler.text);
                
                // The body is read as a flat string-to-string JSON object, and each pair is
                // logged.
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.downloadHandler.text);
                Debug.Log(dic.Values);

                foreach (var kvp in dic)
                {
                    Debug.Log($"{kvp.Key} - {kvp.Value}");
                }
            }
        }
    }

    void Start()
    {
        ErfanTools.ErfanValidation.Instance.CheckPurchase(EltaRen.Request.Request.Market.Myket, "ps_coinpack_1", "22319722", (r) => {
            Debug.Log("Result: "+r);
        });
    }

    /// <summary>
    /// JsonConvert serializes the property names as they are, giving the JSON keys package, pack,
    /// token and key.
    /// </summary>
    public class Request
    {
        public string package { get; set; }
        public string pack { get; set; }
        public string token { get; set; }
        public string key { get; set; }
    }
    void Start2()
    {
        string url = "https://validation.example/validation/cafe.php";

        string jsonData = JsonConvert.SerializeObject(new Request { package = "package=com.example.aPoliceStory", pack = "ps_coinpack_1", token = "1,24274094205916", key = "YOUR_API_KEY" });
        Debug.Log("Request to: " + url);

        UnityWebRequest request = UnityWebRequest.Post(url, jsonData);

        request.url = url;
        request.method = UnityWebRequest.kHttpVerbPOST;
        // The timeout is in seconds, so the request aborts after one minute without a reply.
        request.timeout = 60;
        // Sending is handed to CorotineHelper, so the request lives on after this method returns,
        // and connect owns its disposal.
        CorotineHelper.Instance.Run(connect(request));
    }

    IEnumerator connect(UnityWebRequest requst)
    {
        Debug.Log("Before send: " + requst.url);
        yield return requst.SendWebRequest();
        Debug.Log("requst.result: " + requst.result);
        if (requst.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError(requst.error);
            Debug.LogError("Response: " + requst.downloadHandler.text);
        }
        else
        {
            Debug.Log("Success: " + requst.downloadHandler.text);
        }
        // Disposed here because this request is not wrapped in a using block.
        requst.Dispose();
    }
    public delegate void PostResultDelegate(bool success);

}
