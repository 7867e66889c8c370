/*
 * Drives the connection screen: Connect shows the connecting indicator and asks ServerSystem to
 * connect. Success hides both panels and loads the menu scene. Failure shows the error page with a
 * message chosen by the error kind.
 */
using ObvoTra.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionServerScene : SceneController
{
    public Text ErrorText;
    public GameObject ConnectingObj;
    public GameObject ErrorPage;
    protected override void Start()
    {
        base.Start();
    }

    public void Connect()
    {
        ConnectingObj.SetActive(true);
        ErrorPage.SetActive(false);
        ServerSystem.Instance.Connect(onSucces, onError);
    }

    public void onSucces()
    {
        ConnectingObj.SetActive(false);
        ErrorPage.SetActive(false);
        Scenes.Load(SceneEnum.Menu, true);
    }

    /// <summary>
    /// Error kinds other than the two handled cases leave ErrorText holding its previous text.
    /// </summary>
    private void onError(ServerSystem.Error obj)
    {
        ConnectingObj.SetActive(false);
        ErrorPage.SetActive(true);
        switch (obj)
        {
            case ServerSystem.Error.NoInternet:
                ErrorText.text = "ﺖﺴﯿﻧ ﻞﺼﺘﻣ ﺖﻧﺮﺘﻨﯾﺍ ﻪﺑ ﻩﺎﮕﺘﺳﺩ";
                break;
            case ServerSystem.Error.FailedToConnect:
                ErrorText.text = "ﺪﻣﺁ ﺶﯿﭘ ﯽﻠﻜﺸﻣ ﺭﻭﺮﺳ ﺎﺑ ﻁﺎﺒﺗﺭﺍ ﺭﺩ";
                break;

        }
    }
}
