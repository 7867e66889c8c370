/*
 * Sets up the persistent game root at startup and caps the frame rate. If a session is already
 * connected, it loads the start scene at once. Otherwise it shows the loading screen and connects
 * the server config, then the session, and waits for the session's connected event to load the
 * start scene.
 */
using ObvoTra;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using ObvoTra.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Core is Main Class Of Game
/// </summary>
public class Core : SceneController
{

    private static Core _refrence;
    public BlackPage BlackPageRefrence;
    public static Core Instance
    {
        get
        {
            return _refrence;
        }
    }
    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened Core is
        // returned by Instance.
        _refrence = this;
    }
    protected override void Start()
    {
        DontDestroyOnLoad(gameObject);

        // Vsync must be off for targetFrameRate to take effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;

        if (ObvoTra.Session.Instance.IsConnected)
        {
            LoadingScreen.Instance.Deactive();
            Scenes.LoadStartScene();
        }
        else
        {
            LoadingScreen.Instance.Active();
            ServerConfig.Instance.Connect(() =>
            {
                ObvoTra.Session.Instance.Connect();
                ObvoTra.Session.Instance.OnConnectedEvent += Instance_OnConnectedEvent;
            }, () =>
            {
            });
        }
    }

    private void Instance_OnConnectedEvent()
    {
        Scenes.LoadStartScene();
        LoadingScreen.Instance.Deactive();
    }
}
