using System;
using System.Collections.Generic;
using ErfanTools;
using ObvoTra;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneParts;

/// <summary>
/// The Menu scene (its rooms, options, credits, store links, offline worker, promotion and ads), the
/// game's persistent objects under MainManager (message box, music, store, gifts, offline worker, coin
/// panel, currency shop, validation, transactions, analytics, ads, flying coins), and the TestCafe
/// and TestCoin scenes. Open the scenes after the start, which makes the persistent objects.
/// </summary>
public static class MenuScenes
{
    /// <summary>How long a coin panel's +N label shows before its animation's OnEnd.</summary>
    public const float AddNumberTime = 1f;

    [StartScenePart]
    public static void MenuParts()
    {
        var root = new GameObject("MainManager", typeof(RectTransform));
        var main = root.AddComponent<MainManager>();
        main.Mixer = new AudioMixer { name = "MainMixer" };
        main.CafeStoreURL = "bazaar://details?id=com.example.aPoliceStory";
        main.MyketStoreURL = "myket://details?id=com.example.aPoliceStory";

        var messageBox = Child<MessageBox>(root);
        messageBox.MyGameObject = Page(messageBox.gameObject, "MessageBoxPage");
        messageBox.UpLineText = UI<Text>(messageBox.MyGameObject, "UpLine");
        messageBox.CenterLineText = UI<Text>(messageBox.MyGameObject, "CenterLine");
        messageBox.DownLineText = UI<Text>(messageBox.MyGameObject, "DownLine");
        messageBox.OkButtonObj = Btn(messageBox.MyGameObject, "Ok", messageBox.OnOkClick).gameObject;
        messageBox.YesButtonObj = Btn(messageBox.MyGameObject, "Yes", messageBox.OnYesClick).gameObject;
        messageBox.NoButtonObj = Btn(messageBox.MyGameObject, "No", messageBox.OnNoClick).gameObject;

        var music = Child<MainMusic>(root);
        music.ClickSource = music.gameObject.AddComponent<AudioSource>();
        music.ClickSource.playOnAwake = false;
        music.ClickSource.clip = EngineHost.Clip("Click", 0.1f);

        Child<InAppPurchases>(root).Store = InAppPurchases.Stores.CafeBazaar;
        var validation = Child<ErfanValidation>(root);
        validation.ValidationURL = StartScene.ServerURL + "validation/";
        validation.CafeKey = "YOUR_API_KEY";
        Child<TransactionHelper>(root);
        Child<EventCollector>(root);
        var ads = Child<NewAdiveryHelper>(root);
        ads.AppId = "adivery-app";
        ads.RewardAd_ID = "reward-placement";
        ads.Force_ID = "interstitial-placement";

        var gifts = Child<FetchGifts>(root);
        gifts.Page = Page(gifts.gameObject, "GiftsPage");
        gifts.CodeInput = UI<InputField>(gifts.Page, "GiftCode");
        gifts.ResultText = UI<Text>(gifts.Page, "GiftResult");
        Btn(gifts.Page, "Collect", gifts.OnSubmitClick);
        Btn(gifts.Page, "CloseGifts", gifts.Deactivate);

        var worker = Child<OfflineWorker>(root);
        worker.InComeInHour = new[] { 120, 300 };
        worker.MaxInCome = new[] { 1000, 3000 };
        worker.StoreItemId = new[] { "ps_bahador_1", "ps_bahador_2" };
        worker.BuyPage = Page(worker.gameObject, "OfflineWorkerPage");
        Btn(worker.BuyPage, "BuyWorker0", () => worker.OnShop_BuyClick(0));
        Btn(worker.BuyPage, "BuyWorker1", () => worker.OnShop_BuyClick(1));
        Btn(worker.BuyPage, "CloseWorker", worker.OnShop_CloseClick);

        CoinPanel(root);

        var shop = Child<CurrencyShop>(root);
        shop.Page = Page(shop.gameObject, "ShopPage");
        shop.TabText = UI<Text>(shop.Page, "ShopTab");
        Btn(shop.Page, "CoinTab", () => shop.ShowTab(CurrencyShop.Tab.Coin));
        Btn(shop.Page, "GemTab", () => shop.ShowTab(CurrencyShop.Tab.Gem));
        Btn(shop.Page, "OffersTab", () => shop.ShowTab(CurrencyShop.Tab.SpecialOffer));
        Btn(shop.Page, "CloseShop", shop.OnCloseClick);
        const int rows = 6;
        shop.PackObjs = new GameObject[rows];
        shop.PackValueTexts = new Text[rows];
        shop.PackPriceTexts = new Text[rows];
        for (int i = 0; i < rows; i++)
        {
            int index = i;
            shop.PackObjs[i] = UI<RectTransform>(shop.Page, "Pack" + i).gameObject;
            shop.PackValueTexts[i] = UI<Text>(shop.PackObjs[i], "PackValue" + i);
            shop.PackPriceTexts[i] = UI<Text>(shop.PackObjs[i], "PackPrice" + i);
            Btn(shop.PackObjs[i], "Buy" + i, () => shop.OnBuyClick(index));
        }

        var visualizer = Child<CoinVisualizer>(root);
        visualizer.MyCanvas = visualizer.gameObject.AddComponent<Canvas>();
        visualizer.CurveDepth = 50;
        visualizer.SpawnDelay = 0.05f;
        visualizer.MoveDuration = 0.5f;
        visualizer.Coins = new CoinVisualizer_Coin[8];
        for (int i = 0; i < visualizer.Coins.Length; i++)
        {
            var coin = visualizer.Coins[i] = UI<CoinVisualizer_Coin>(visualizer.gameObject, "FlyingCoin" + i);
            coin.MyGameObject = coin.gameObject;
            coin.MyRectTransform = (RectTransform)coin.transform;
            coin.MyAudio = coin.gameObject.AddComponent<AudioSource>();
            coin.MyAudio.playOnAwake = false;
            coin.MyAudio.clip = EngineHost.Clip("CoinFly", 0.2f);
            coin.gameObject.SetActive(false);
        }
    }

    static void CoinPanel(GameObject root)
    {
        var coins = Child<CoinSystem>(root);
        coins.BaseAnimator = coins.gameObject.AddComponent<Animator>();
        coins.Sfx = coins.gameObject.AddComponent<AudioSource>();
        coins.Sfx.playOnAwake = false;
        coins.Sfx.clip = EngineHost.Clip("CoinSound", 0.5f);
        coins.BoardMinSize = 100;
        coins.BoardMaxSize = 300;
        coins.EechLetterSize = 20;
        coins.Lerps = new List<CoinSystem.lerpClass>();
        coins.CoinBoardTransform = UI<RectTransform>(coins.gameObject, "CoinBoardRect");
        coins.GemBoardTransform = UI<RectTransform>(coins.gameObject, "GemBoardRect");
        coins.CoinText = UI<Text>(coins.CoinBoardTransform.gameObject, "CoinText");
        coins.GemText = UI<Text>(coins.GemBoardTransform.gameObject, "GemText");
        Btn(coins.CoinBoardTransform.gameObject, "CoinBoard", coins.OnClickCoinBoard);
        Btn(coins.GemBoardTransform.gameObject, "GemBoard", coins.OnClickGemBoard);
        coins.CoinPos = UI<RectTransform>(coins.CoinBoardTransform.gameObject, "CoinPos");
        coins.CoinBoardEndTransform = UI<RectTransform>(coins.CoinBoardTransform.gameObject, "CoinBoardEnd");
        coins.GemBoardEndTransform = UI<RectTransform>(coins.GemBoardTransform.gameObject, "GemBoardEnd");
        coins.DiscountBoard = UI<RectTransform>(coins.gameObject, "DiscountBoard").gameObject;
        coins.DiscountBoardText = UI<Text>(coins.DiscountBoard, "DiscountText");
        coins.AddNumbers = new CoinSystem_AddNumber[3];
        for (int i = 0; i < coins.AddNumbers.Length; i++)
        {
            var number = coins.AddNumbers[i] = UI<CoinSystem_AddNumber>(coins.gameObject, "AddNumber" + i);
            number.MyGameObject = number.gameObject;
            number.MyRect = (RectTransform)number.transform;
            number.MyText = UI<Text>(number.gameObject, "AddNumberText" + i);
            EngineHost.OnAnimation(number.gameObject.AddComponent<Animator>(), null, AddNumberTime, number.OnEnd);
            number.gameObject.SetActive(false);
        }
    }

    [Scene("Menu")]
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var root = new GameObject("Menu", typeof(RectTransform));
        var menu = root.AddComponent<Menu>();
        Set(menu, "baseAnimator", root.AddComponent<Animator>());
        Set(menu, "_taxi3_link_cafe", "bazaar://details?id=com.example.taxi3");
        Set(menu, "_taxi3_link_myket", "myket://details?id=com.example.taxi3");
        Set(menu, "_manDozdNistam_link_cafe", "bazaar://details?id=com.example.mandozdnistam");
        Set(menu, "_manDozdNistam_link_myket", "myket://details?id=com.example.mandozdnistam");

        Btn(root, "FirstScreen", menu.OnFirstScreenClick);
        Btn(root, "Back", menu.OnBackToFirstScreenClick);
        Btn(root, "Play", menu.OnPlayClick);
        Btn(root, "Phone", menu.OnPhoneClick);
        Btn(root, "Options", menu.OnOptionClick);
        Btn(root, "Store", menu.OnStoreClick);
        Btn(root, "Pack", menu.OnPackClick);
        Btn(root, "Taxi3", menu.OnTaxi3Click);
        Btn(root, "ManDozdNistam", menu.OnManDozdNistamClick);
        Set(menu, "_offlineWorkerButton", Btn(root, "OfflineWorker", menu.OnClickOfflineWorker).gameObject);
        Set(menu, "_soldatroAdButtonObj", Btn(root, "Promotion", menu.OnSoldatroAdClick).gameObject);

        var options = UI<Menu_Options>(root, "Options");
        var optionsPage = Page(options.gameObject, "OptionsPage");
        Set(options, "_obj", optionsPage);
        Set(options, "_versionText", UI<Text>(optionsPage, "Version"));
        Set(options, "_musicToggle", UI<Toggle>(optionsPage, "Music")).onValueChanged.AddListener(on => options.OnMusicToggleClick());
        Set(options, "_dialogueToggle", UI<Toggle>(optionsPage, "Dialogues")).onValueChanged.AddListener(on => options.OnDialoguesToggleClick());
        Btn(optionsPage, "Credits", options.OnCreditsClick);
        Btn(optionsPage, "CloseOptions", options.Deactive);
        Set(menu, "_options", options);

        var credits = UI<CreditsWindow>(root, "Credits");
        credits.myGameObject = credits.gameObject;
        credits.contentTransform = UI<RectTransform>(credits.gameObject, "CreditsContent");
        UI<Text>(credits.contentTransform.gameObject, "CreditsText").text = "A Police Story";
        credits.startY = -400;
        credits.endY = 400;
        credits.speed = 100;
        Btn(credits.gameObject, "CloseCredits", credits.Deactivate);
        Set(menu, "_credits", credits);

        var episodes = UI<Menu_SelectEpisode>(root, "SelectEpisode");
        Set(episodes, "_obj", episodes.gameObject);
        Set(menu, "_selectEpisode", episodes);

        var adivery = UI<AdiveryMainMenu>(root, "AdiveryMainMenu");
        adivery.HamsanAdID = "native-menu";
        adivery.HamsanButtonObj = Btn(adivery.gameObject, "Hamsan", adivery.OnHamsanClick).gameObject;
        adivery.hamsanRect = (RectTransform)adivery.HamsanButtonObj.transform;
        adivery.HamsanButtonText = UI<Text>(adivery.HamsanButtonObj, "HamsanText");
        adivery.HamsanButtonImage = adivery.HamsanButtonObj.AddComponent<Image>();
        adivery.LetterSize = 20;

        var another = UI<AnotherGameAd>(root, "AnotherGameAd");
        var anotherPage = Page(another.gameObject, "AnotherGamePage");
        Set(another, "_obj", anotherPage);
        Set(another, "_item", Btn(another.gameObject, "AnotherGame", another.Active).gameObject);
        Set(another, "MyketLink", "myket://details?id=com.example.mandozdnistam");
        Set(another, "CafeLink", "bazaar://details?id=com.example.mandozdnistam");
        Btn(anotherPage, "Download", another.Download);
        Btn(anotherPage, "CloseAnotherGame", another.Deactive);
    }

    /// <summary>TestCafe's Start checks one Myket purchase through ErfanValidation and logs the result.</summary>
    [Scene("TestCafe")]
    public static void TestCafe()
    {
        new GameObject("TestCafe").AddComponent<TestCafe>();
    }

    /// <summary>TestCoin: M flies 25 coins to the coin panel and adds them; Z and X show and hide the panel. With the coin pool.</summary>
    [Scene("TestCoin")]
    public static void TestCoin()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var test = new GameObject("TestCoin").AddComponent<TestCoin>();
        test.StartPos = new GameObject("StartPos").transform;
        test.EndPos = new GameObject("EndPos").transform;
        test.EndPos.position = new Vector3(4, 2, 0);
        test.Point = new GameObject("Point").transform;
        test.Width = 1;
        test.TestPoint = UI<RectTransform>(test.gameObject, "TestPoint");

        var prefab = EngineHost.Prefab("Coin");
        prefab.AddComponent<SpriteRenderer>().sprite = EngineHost.Sprite("Coin");
        prefab.AddComponent<Coin>();
        var circle = new GameObject("Circle");
        circle.transform.SetParent(prefab.transform, false);
        circle.AddComponent<CoinCircleRotator>();
        var pool = new GameObject("CoinPool").AddComponent<CoinPool>();
        Set(pool, "coinPrefab", prefab);
    }

    static Button Btn(GameObject parent, string name, UnityAction onClick)
    {
        var button = UI<Button>(parent, name);
        button.onClick.AddListener(onClick);
        return button;
    }
}
