using System;
using System.Linq;
using System.Reflection;
using ObvoTra;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

/// <summary>
/// The first scene: global Core holds the game's persistent objects under its own object (Core keeps that
/// object across scenes): the loading screen, the server setting, the ObvoTra client (Session with its
/// please-wait and error pages, Core with its ban and register pages, the data singletons), ServerSystem
/// with ServerTime, and whatever every [StartScenePart] adds. Also the ConnectionServer scene.
/// </summary>
public static class StartScene
{
    /// <summary>The game's server: the OBVOTRA_SERVER_URL environment variable, else the stand-in's address.</summary>
    public static string ServerURL
    {
        get
        {
            var url = Environment.GetEnvironmentVariable("OBVOTRA_SERVER_URL");
            return string.IsNullOrEmpty(url) ? "http://127.0.0.1:7229/" : url;
        }
    }

    [Scene("Start")]
    public static void Build()
    {
        var root = new GameObject("Core");
        var core = root.AddComponent<global::Core>();
        core.BlackPageRefrence = Story_City.BlackPage(root.transform, "BlackText");
        core.BlackPageRefrence.Page.SetActive(false);
        Child<CorotineHelper>(root);

        var loading = Child<LoadingScreen>(root);
        var loadingPage = Page(loading.gameObject);
        Set(loading, "m_obj", loadingPage);
        Set(loading, "m_progress", UI<Slider>(loadingPage, "LoadingProgress"));
        Set(loading, "m_text", UI<Text>(loadingPage, "LoadingText"));

        Child<ServerConfig>(root).ObvoTra_ServerURL = ServerURL;

        var session = Child<Session>(root);
        var pleaseWait = Page(session.gameObject);
        UI<Text>(pleaseWait, "PleaseWait").text = "Please wait...";
        Set(session, "_pleasewaitPage", pleaseWait);
        var error = Child<ErrorPage>(session.gameObject);
        var errorPage = Page(error.gameObject);
        Set(error, "_obj", errorPage);
        Set(error, "_desc", UI<Text>(errorPage, "ErrorText")).text = "Connection failed";
        UI<Button>(errorPage, "Retry").onClick.AddListener(error.OnRetryClick);
        Set(session, "_errorClass", error);
        // The phone-ban check: on when OBVOTRA_CHECK_BAN_PHONE is 1.
        Set(session, "checkBanPhone", Environment.GetEnvironmentVariable("OBVOTRA_CHECK_BAN_PHONE") == "1");

        var obvoTra = Child<ObvoTra.Core>(root);
        obvoTra.base_Url = obvoTra.Defualt_Url = ServerURL;
        var ban = Child<BanPage>(obvoTra.gameObject);
        var banPage = Page(ban.gameObject);
        Set(ban, "m_obj", banPage);
        Set(ban, "m_idText", UI<Text>(banPage, "BanId"));
        Set(obvoTra, "_banPage", ban);
        var banDevice = Child<BanDevicePage>(obvoTra.gameObject);
        var banDevicePage = Page(banDevice.gameObject);
        Set(banDevice, "m_obj", banDevicePage);
        Set(banDevice, "m_idText", UI<Text>(banDevicePage, "BanDeviceId"));
        Set(banDevice, "m_timeText", UI<Text>(banDevicePage, "BanDeviceTime"));
        Set(obvoTra, "_banDevicePage", banDevice);
        var register = Child<RegisterMethod>(obvoTra.gameObject);
        var registerPage = Page(register.gameObject);
        Set(register, "m_obj", registerPage);
        Set(register, "m_guestButton", UI<Button>(registerPage, "Guest"));
        Set(register, "m_phoneButton", UI<Button>(registerPage, "Phone"));
        Set(register, "m_phoneInput", UI<InputField>(registerPage, "PhoneNumber"));
        Set(obvoTra, "_registerMethodPage", register);

        Child<ObvoTra.UserData>(root);
        Child<UserInfo>(root);
        Child<UserPrefs>(root);
        Child<SocialRel>(root);
        Child<Shop>(root);
        Child<XpLevels>(root).Levels = new[] { 100, 250, 500, 1000, 2000, 4000 };
        Child<Info>(root);
        Child<ObvoTra_Time>(root);
        Child<BanPhone>(root);

        var serverSystem = Child<ServerSystem>(root);
        serverSystem.MyServerTime = serverSystem.gameObject.AddComponent<ServerTime>();
        // The time web service is a setting: here the server stand-in, which does not serve it, so ServerTime goes on to getUTC.
        serverSystem.MyServerTime.TimeServiceURL = ServerURL + "_webservices/currenttime.php";
        serverSystem.BackUpTitleID = "ObvoTraBackUp";

        // The other areas' persistent objects go under Core too.
        var before = Roots();
        foreach (var part in typeof(StartScene).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                     .Where(m => m.GetCustomAttribute<StartScenePartAttribute>() != null))
            part.Invoke(null, null);
        foreach (var g in Roots().Except(before))
            g.transform.SetParent(root.transform, false);
    }

    /// <summary>ServerSystem's connect page: Connect opens the Menu or shows why it cannot. Open it after Start.</summary>
    [Scene("ConnectionServer")]
    public static void ConnectionServer()
    {
        var scene = new GameObject("ConnectionServer").AddComponent<ConnectionServerScene>();
        scene.ConnectingObj = new GameObject("Connecting", typeof(RectTransform));
        scene.ConnectingObj.transform.SetParent(scene.transform, false);
        UI<Text>(scene.ConnectingObj, "ConnectingText").text = "Connecting...";
        scene.ConnectingObj.SetActive(false);
        scene.ErrorPage = Page(scene.gameObject);
        scene.ErrorText = UI<Text>(scene.ErrorPage, "ErrorText");
        UI<Button>(scene.gameObject, "Connect").onClick.AddListener(scene.Connect);
    }

    static GameObject[] Roots() =>
        EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.scene.name == "Start").ToArray();
}
