// Does Unity's part: builds the scene as Unity would load it, runs the frames and delivers taps and keys
// typed on standard input, one command a line. It holds no game logic.
using System;
using System.Linq;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Roots of the built scene. Program.Tap reads SdkPanel to reach the FairyGUI buttons, and Load
    /// hands SplashView and GameView to the GameManager.
    /// </summary>
    public static GameObject GameView, SplashView, SdkPanel, Background;

    /// <summary>
    /// Parents the new object only when a parent is given (roots pass null), then sets its active
    /// state; popups and hidden marks pass false so they start hidden.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// With a sprite path the sprite is loaded from Resources; without one the Image keeps no
    /// sprite.
    /// </summary>
    static Image Picture(GameObject go, string sprite = null)
    {
        var image = go.AddComponent<Image>();
        if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    /// <summary>
    /// Builds a node with an Image (sprite optional) and a Button, and returns the Button so
    /// callers can store it or wire it up.
    /// </summary>
    static Button Tap(string name, Transform parent, string sprite = null, bool active = true)
    {
        var go = Node(name, parent, active);
        Picture(go, sprite);
        return go.AddComponent<Button>();
    }

    /// A popup of the game screen: "Bg" and "Get" holding its children, with a close button.
    static GameObject Popup(string name, Transform parent, out Transform get, out Button close)
    {
        // The root starts inactive, so the whole popup stays hidden until the game shows it. The
        // caller fills the returned Get node and adds the close button to the back-button list.
        var ui = Node(name, parent, false);
        Picture(Node("Bg", ui.transform));
        get = Node("Get", ui.transform).transform;
        close = Tap("Btn_Close", get, "Sprite/UI/Close");
        return ui;
    }

    /// Empties the engine and the game's loaded model, builds the scene and loads it (Awake runs).
    public static void Load()
    {
        // Resetting the player and clearing the cached model makes the next
        // GamePlayerDataModel.Instance read the save file again, or use the defaults, so every
        // Load starts from the saved state.
        Player.Reset();
        GamePlayerDataModel.instance = null;

        // Each MonoSingleton subclass sets its static Instance in Awake; other components then
        // reach them through Instance, as Gold does with GameManager.
        Node("Init", null).AddComponent<Init>();
        Node("SaveManager", null).AddComponent<SaveManager>();
        var managers = Node("GameManager", null);
        var gameManager = managers.AddComponent<GameManager>();
        managers.AddComponent<LanguageManager>();
        managers.AddComponent<TeachController>();
        // PlaySound plays through Source, so it gets an AudioSource on the same object.
        managers.AddComponent<AudioController>().Source = managers.AddComponent<AudioSource>();
        Node("ShopListener", null).AddComponent<ShopListener>();

        BuildBackground();
        BuildSplash();
        BuildGameView();
        BuildSdkPanel();

        // AnimationController copies Uncle under UncleContent once per entry of the model's
        // uncles. The Uncle object built here goes through Player.Asset, and the returned object
        // becomes that template.
        var miners = Node("Miners", null);
        var animation = miners.AddComponent<AnimationController>();
        animation.UncleContent = Node("UncleContent", miners.transform).transform;
        var uncle = Node("Uncle", null);
        Picture(uncle, "Sprite/Uncle");
        animation.Uncle = Player.Asset(uncle);

        // GameManager.Start builds its mediators from these two views, so they must be assigned
        // before the frames run.
        gameManager.SplashView = SplashView;
        gameManager.GameView = GameView;
        Player.EndLoading();
    }

    static void BuildBackground()
    {
        Background = Node("Background", null);
        var bg = Background.AddComponent<SpwanBg>();
        bg.col = 11;
        bg.row = 24;
        var star = Node("Star", null);
        Picture(star);
        bg.prefab = Player.Asset(star);
        bg.bgImage = Node("BgImage", Background.transform);
    }

    static void BuildSplash()
    {
        SplashView = Node("Splash", null);
        SplashView.AddComponent<CanvasScaler>();
        SplashView.AddComponent<CanvasGroup>();
        var splash = SplashView.AddComponent<UISplashView>();
        splash.titleText = Label("Title", SplashView.transform, "挖矿大亨");
        splash.Btn_Start = Tap("Btn_Start", SplashView.transform, "Sprite/UI/Start");
    }

    static void BuildGameView()
    {
        GameView = Node("Game", null);
        var t = GameView.transform;
        var view = GameView.AddComponent<UIGameView>();

        view.Text_Level = Label("Text_Level", t);
        view.Slider_Level = Node("Slider_Level", t).AddComponent<Slider>();
        view.Text_Money = Label("Text_Money", t);
        view.Text_MoneyCollection = Label("Text_MoneyCollection", t);
        view.Text_MPS = Label("Text_MPS", t);
        view.Timer = Label("Timer", t);

        view.Btn_Pause = Tap("Btn_Pause", t, "Sprite/UI/Pause");
        view.Btn_Store = Tap("Btn_Store", t, "Sprite/UI/Store");
        view.Btn_Create = Tap("Btn_Create", t, "Sprite/UI/Create");
        Label("Text", view.Btn_Create.transform);
        // The ad mark on the create button starts hidden, while the one on the speed-up button
        // starts shown.
        Picture(Node("Ad", view.Btn_Create.transform, false), "Sprite/UI/Ad");
        view.Btn_Gather = Tap("Btn_Gather", t, "Sprite/UI/Gather");
        view.Btn_Ad_SpeedUp = Tap("Btn_Ad_SpeedUp", t, "Sprite/UI/SpeedUp");
        Picture(Node("Ad", view.Btn_Ad_SpeedUp.transform), "Sprite/UI/Ad");

        view.UI_Mission = Node("UI_Mission", t);
        // Text_Mission sits under an Unfinished node and Btn_Complete under a Finished node, both
        // inside UI_Mission.
        view.Text_Mission = Label("Text_Mission", Node("Unfinished", view.UI_Mission.transform).transform);
        view.Btn_Complete = Tap("Btn_Complete", Node("Finished", view.UI_Mission.transform).transform, "Sprite/UI/Complete");

        view.GridContent = Node("GridContent", t).transform;
        view.GridContent.gameObject.AddComponent<GridLayoutGroup>().constraintCount = 2;
        view.GoldContent = Node("GoldContent", t).transform;
        view.ItemContent = Node("ItemContent", t).transform;

        view.UI_Store = Node("UI_Store", t, false);
        Picture(Node("Bg", view.UI_Store.transform));
        var storePanel = Node("Panel", view.UI_Store.transform).transform;
        Label("Text_Money", storePanel);
        view.StoreContent = Node("StoreContent", storePanel).transform;
        // The store and pause back buttons are kept in locals and later join the popup close
        // buttons in Btn_Back.
        var storeBack = Tap("Btn_Back", view.UI_Store.transform, "Sprite/UI/Back");

        view.UI_Pause = Node("UI_Pause", t, false);
        var pause = view.UI_Pause.AddComponent<UIPause>();
        Picture(Node("Bg", view.UI_Pause.transform));
        var pausePanel = Node("Panel", view.UI_Pause.transform).transform;
        pause.Panel = (RectTransform)pausePanel;
        pause.title = (RectTransform)Label("Title", pausePanel, "Pause").transform;
        view.Btn_Mute = Tap("Btn_Mute", pausePanel);
        Picture(Node("Image", view.Btn_Mute.transform));
        pause.Mute = (RectTransform)view.Btn_Mute.transform;
        view.Btn_Rank = Tap("Btn_Rank", pausePanel, "Sprite/UI/Rank");
        pause.Rank = (RectTransform)view.Btn_Rank.transform;
        view.Btn_Collect = Tap("Btn_Collect", pausePanel, "Sprite/UI/Collect");
        pause.Collect = (RectTransform)view.Btn_Collect.transform;
        pause.privacyBtn = (RectTransform)Tap("Btn_Privacy", pausePanel, "Sprite/UI/Privacy").transform;
        var pauseBack = Tap("Btn_Back", view.UI_Pause.transform, "Sprite/UI/Back");
        // Index 0 is the sound-on sprite and index 1 the sound-off sprite, the order Sprite_Mute
        // documents.
        view.Sprite_Mute = new[] { Resources.Load<Sprite>("Sprite/UI/SoundOn"), Resources.Load<Sprite>("Sprite/UI/SoundOff") };

        // get is reused: each Popup call overwrites it, so the children added next go into that
        // popup's Get node.
        view.UI_GetNew = Popup("UI_GetNew", t, out var get, out var closeNew);
        Picture(Node("Icon", get));
        Label("Name", get);
        view.UI_GetMoney = Popup("UI_GetMoney", t, out get, out var closeMoney);
        Label("Text", get);
        Label("Offline", get);
        view.Btn_Ad_Double = Tap("Btn_Ad_Double", get, "Sprite/UI/Double");
        view.UI_GetReward = Popup("UI_GetReward", t, out get, out var closeReward);
        Label("Text", get);
        view.Btn_Ad_Quintuple = Tap("Btn_Ad_Quintuple", get, "Sprite/UI/Quintuple");
        view.UI_GetStuff = Popup("UI_GetStuff", t, out get, out var closeStuff);
        Label("Text", get);
        // UIGameView.Start gives every entry the same back callback, so the order here changes
        // nothing; a close button left out of this list does nothing when tapped.
        view.Btn_Back = new[] { storeBack, pauseBack, closeNew, closeMoney, closeReward, closeStuff };

        view.UI_Tips = Node("UI_Tips", t, false);
        Label("Text", view.UI_Tips.transform);
        view.UI_GetWorkingPos = Node("UI_GetWorkingPos", t, false);
        Picture(view.UI_GetWorkingPos, "Sprite/UI/GetWorkingPos");

        // ShovelGrid finds its Icon and Fog children by these exact names, so renaming them breaks
        // the slot view.
        var grid = Node("Grid", null);
        grid.AddComponent<ShovelGrid>();
        Picture(Node("Icon", grid.transform));
        Picture(Node("Fog", grid.transform, false), "Sprite/UI/Fog");
        view.Grid = Player.Asset(grid);

        var item = Node("StoreItem", null);
        Picture(Node("Icon", item.transform));
        Label("Name", item.transform);
        Label("Text", Node("Level", item.transform).transform);
        Label("Text", Tap("Btn_Buy", item.transform, "Sprite/UI/Buy").transform);
        Tap("Btn_Lock", item.transform, "Sprite/UI/Lock");
        view.StoreItem = Player.Asset(item);

        // Gold's Start adds the pending money and destroys the object, so each copy of this
        // template collects once.
        var gold = Node("Gold", null);
        gold.AddComponent<Gold>();
        Picture(gold, "Sprite/UI/Gold");
        view.Gold = Player.Asset(gold);

        // The gift and fog templates are stored in no field; unlike the templates above, they go
        // to Player.Asset with a second string argument.
        var gift = Node("GiftBox", null);
        gift.AddComponent<GiftBox>();
        Picture(gift, "Sprite/UI/GiftBox");
        gift.AddComponent<Button>();
        Player.Asset(gift, "Prefabs/Gift/GiftBox");

        var fog = Node("GridFog", null);
        Picture(fog, "Sprite/UI/Fog");
        Player.Asset(fog, "Prefabs/Grid/GridFog");
    }

    static void BuildSdkPanel()
    {
        SdkPanel = Node("SDKPanel", null);
        var panel = SdkPanel.AddComponent<UIPanel>();
        // Each name becomes a FairyGUI button on the panel; Program.Tap looks these up by name
        // when no scene button matches.
        foreach (var name in new[] { "PlayVideoAd", "Pay", "ResumeTransition", "Share", "RateApp", "CrossPromotion", "Weibo", "Twitter", "FaceBook", "Banner", "StaticAd", "GetPermission", "Umeng" })
            panel.ui.AddChild(new GButton { name = name });
        // n18 is a text field, not a button, so a tap on that name finds nothing.
        panel.ui.AddChild(new GTextField { name = "n18" });
        var tapped = SdkPanel.AddComponent<UIButtonTapped>();

        var canvas = Node("CrossPromoCanvas", null);
        var dialog = Node("LJCrossPromoPanel", canvas.transform);
        var promo = dialog.AddComponent<LJCrossPromoPanel>();
        var background = Node("Background", dialog.transform);
        Picture(background);
        promo.background = background.AddComponent<CanvasGroup>();
        promo.window = Node("Window", dialog.transform).transform;
        Label("Text", promo.window, "More games");
        // The two input fields are added to inputList in this order: name first, then mail.
        promo.inputList.Add(Node("Input_Name", promo.window).AddComponent<InputField>());
        promo.inputList.Add(Node("Input_Mail", promo.window).AddComponent<InputField>());
        promo.confirmButton = Tap("Btn_Confirm", promo.window, "Sprite/UI/Confirm");
        promo.closeButton = Tap("Btn_ClosePromo", promo.window, "Sprite/UI/Close");
        tapped.canvas = Player.Asset(canvas);
    }
}

public static class Program
{
    /// Runs one command; false when the game has quit.
    public static bool Command(string line)
    {
        // Splits into at most two parts, the command and everything after it. For "tap
        // Btn_Start" the second part keeps its leading spaces, which the Trim below removes.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line does nothing and keeps the input loop going.
        if (words.Length == 0) return true;
        var arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                // One second of game time passes after every tap, even when no button matched, so
                // the game reacts before the next command is read.
                if (!Tap(arg)) Console.WriteLine("no active button " + arg);
                Player.RunFor(1);
                break;
            case "key":
                // Key names match ignoring case ("space" gives KeyCode.Space). A name that is not
                // a KeyCode throws from Enum.Parse, and Command does not catch it. Unlike tap, no
                // time passes.
                Player.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so "wait 2.5" works under any
                // system locale and "wait 2,5" throws.
                Player.RunFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "pause":
                Player.SendPause(true);
                break;
            case "resume":
                Player.SendPause(false);
                break;
            case "look":
                Console.WriteLine(Player.TextScreen());
                break;
            case "quit":
                // Returning false makes Main stop reading input.
                Player.SendQuit();
                return false;
            default:
                Console.WriteLine("commands: tap NAME, key KEYCODE, wait SECONDS, pause, resume, look, quit");
                break;
        }
        return true;
    }

    /// A button of the scene, else a visible button of the FairyGUI panel.
    static bool Tap(string name)
    {
        // Scene buttons are tried first; the FairyGUI panel is searched only when Player.Click
        // returns false.
        if (Player.Click(Player.FindButton(name))) return true;
        // The as cast gives null both for a missing child and for a child that is not a button,
        // such as n18.
        var button = Scene.SdkPanel.GetComponent<UIPanel>().ui.GetChild(name) as GButton;
        // A hidden panel button counts as absent.
        if (button == null || !button.visible) return false;
        button.onClick.Call();
        return true;
    }

    public static void Main()
    {
        Scene.Load();
        // Half a second of frames runs before the first command is read.
        Player.RunFor(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Command(line)) return;
        // When standard input ends, quit is still sent, so the game gets its quit event whether or
        // not the input ended with a quit command.
        Command("quit");
    }
}
