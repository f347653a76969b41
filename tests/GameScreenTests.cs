/*
 * Drives the main game screen end to end. Each test starts the scene on a save shaped by
 * Game.Start, then clicks buttons, sends PureMVC notifications or edits the model directly. It
 * checks the text screen, the player model, the view's widgets and the console log. Later steps in
 * a test build on the state that earlier steps left.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PureMVC.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameScreenTests
{
    static GamePlayerDataModel M => Game.Model;
    static UIGameView V => Game.View;
    static Number N(double value) => new Number { Value = value };
    static void Send(string name, object body = null) => Facade.Instance.SendNotification(name, body);
    /// <summary>
    /// Counts literal matches of text in everything logged since the last Game.Start. The text is
    /// escaped so that brackets and dots in log tags match as written.
    /// </summary>
    static int Logged(string text) => Regex.Matches(Game.Log.ToString(), Regex.Escape(text)).Count;
    static string Sprite(Component c, string child) => c.transform.Find(child).GetComponent<Image>().sprite.name;

    /// <summary>
    /// Taps the named button and fails with its name when none is active. It then runs the scene
    /// for the given seconds so tweens and popups settle; pass 0 to check the state the instant the
    /// tap lands.
    /// </summary>
    static void Click(string name, float seconds = 0.3f)
    {
        Assert.True(Player.Click(Player.FindButton(name)), "no active button " + name);
        Player.RunFor(seconds);
    }

    /// <summary>
    /// Each line must appear somewhere on the text screen. A button or image entry ends in a
    /// bracket holding its sprite name, so a line ending in " [" only checks that the entry is
    /// shown.
    /// </summary>
    static void Shows(params string[] lines)
    {
        foreach (var line in lines) Assert.Contains(line, Game.Screen);
    }

    [Fact]
    public void StartShowsTheSavedProgress()
    {
        Game.Start(m =>
        {
            (m.Level, m.Exp, m.Money, m.MoneyCollection, m.MaxShovelLevel, m.MissionLevel) = (3, 50, N(1500), N(20), 5, 4);
            (m.IsMute, m.shovels[2].Level) = (true, 5);
            // Cells 4 and 5 join the default cells 0 to 3, giving six icons: the level 1 shovel,
            // an empty cell, the level 5 shovel, then three empty cells.
            m.shovels.Add(4, new ShovelContainer());
            m.shovels.Add(5, new ShovelContainer());
        });
        // Money of 1500 is shown shortened to 1.50K, and mission 4 already counts as finished with
        // MaxShovelLevel 5.
        Shows("Game/Text_Level: Lv.3", "Game/Text_Money: 1.50K", "Game/Text_MoneyCollection: 20", "Game/Btn_Gather [",
            "Game/Btn_Store [", "UI_Mission/Finished/Btn_Complete [", "Game/Btn_Ad_SpeedUp/Ad [");
        Assert.DoesNotContain("Unfinished", Game.Screen);
        // Level 3 has a 180 exp bar filled to the saved 50, and the grid has three columns. The
        // store's first text repeats the shortened money, and the mute icon follows IsMute.
        Assert.Equal((180f, 50f, 3, "1.50K", "Sprite/UI/SoundOff"), (V.Slider_Level.maxValue, V.Slider_Level.value,
            V.GridContent.GetComponent<GridLayoutGroup>().constraintCount, V.UI_Store.GetComponentInChildren<Text>(true).text, Sprite(V.Btn_Mute, "Image")));
        Assert.Equal(new[] { "Sprite/Shovels/1", "", "Sprite/Shovels/5", "", "", "" }, V.GridContent.Cast<Transform>()
            .Select(t => t.Find("Icon").GetComponent<Image>()).Select(i => i.enabled ? i.sprite.name : ""));
        // The store lists twenty items, levels 2 to 21, in order.
        Assert.Equal(Enumerable.Range(2, 20).Select(l => "Sprite/Shovels/" + l), V.StoreContent.Cast<Transform>().Select(t => Sprite(t, "Icon")));

        // A save left at its defaults hides the gather, store and complete buttons and shows an
        // unfinished mission asking for a level 3 shovel.
        Game.Start(m => { });
        Assert.DoesNotMatch("Game/Btn_Gather|Game/Btn_Store|Finished/Btn_Complete", Game.Screen);
        Shows("Unfinished/Text_Mission: Get a level 3 shovel");
        Assert.Equal("Sprite/UI/SoundOn", Sprite(V.Btn_Mute, "Image"));
    }

    [Fact]
    public void CreateBuysALevel1ShovelOrOffersAFreeOneByAd()
    {
        Game.Start(m => m.Money = N(250));
        // With the interval at zero, the free-shovel ad is offered at the first shortfall below.
        GameManager.Instance.freeShovelInterval = 0;
        // The gift box takes cell 1, so the bought shovel lands in cell 2 and the free one later
        // lands in cell 3.
        Send("CreateGift");
        Click("Btn_Create");
        Assert.Equal(new[] { 1, 0, 1, 0 }, M.shovels.Values.Select(c => c.Level));
        // The first shovel costs 100, taking 250 down to 150, and counts one purchase. The next
        // price doubles to 200, which is more than is left.
        Assert.Equal((N(150), 1), (M.Money, M.BuyTimes[0]));
        Shows("Game/Btn_Create/Text: 200");
        Click("Btn_Create");
        Shows("UI_Tips/Text: Not enough money", "Game/Btn_Create/Ad [");
        // With the badge shown, the tap plays the ad for block 3. It gives a level 1 shovel
        // without charging money or counting a purchase.
        Click("Btn_Create");
        Assert.Equal((1, 1, N(150), 1), (Logged("] ShowAd YOUR_VIDEO_AD_BLOCK_ID_3"), M.shovels[3].Level, M.Money, M.BuyTimes[0]));
        Assert.DoesNotContain("Btn_Create/Ad", Game.Screen);
        M.Money = N(1000);
        // Cells 0 to 3 are all taken, so the buy is refused before any money is spent.
        Click("Btn_Create");
        Shows("UI_Tips/Text: No free cell");
        Assert.Equal(N(1000), M.Money);
    }

    [Fact]
    public void IncomeCollectsEverySecondAndGatherBanksIt()
    {
        // Cell 0's level 1 shovel earns 1 and cell 1's level 2 shovel earns 3, so one second adds
        // 4.
        Game.Start(m => m.shovels[1].Level = 2);
        Game.Do("wait 1");
        Shows("Game/Text_MoneyCollection: 4", "Game/Text_MPS: 4");
        // The speed-up doubles the rate to 8, so the next second takes the collection from 4 to
        // 12.
        Click("Btn_Ad_SpeedUp", 0);
        Game.Do("wait 1");
        Shows("Game/Text_MoneyCollection: 12", "Game/Text_MPS: 8");
        // Gathering adds the 12 to the default 100 money and empties the collection, which hides
        // the button.
        Click("Btn_Gather");
        Assert.Equal((N(112), N(0)), (M.Money, M.MoneyCollection));
        Assert.DoesNotContain("Game/Btn_Gather", Game.Screen);
        // No ad for block 0 plays on the first three gathers; the fourth gather plays one.
        for (int i = 2; i <= 4; i++)
        {
            Assert.Equal(0, Logged("] ShowAd YOUR_VIDEO_AD_BLOCK_ID_0"));
            Game.Do("wait 1");
            Click("Btn_Gather", 0.1f);
        }
        Assert.Equal(1, Logged("] ShowAd YOUR_VIDEO_AD_BLOCK_ID_0"));
    }

    [Fact]
    public void StoreTeachesFirstThenSellsTheOpenShovels()
    {
        Game.Start(m => (m.StoreTeach, m.MaxShovelLevel, m.Money) = (true, 5, N(1000)));
        Click("Btn_Store");
        // While StoreTeach is set, the first tap only clears it and leaves the store closed. The
        // second tap opens the store.
        Assert.False(V.UI_Store.activeSelf || M.StoreTeach);
        Click("Btn_Store");
        // Store items start at level 2, so a level's item is child number level - 2.
        Transform Item(int level, string part) => V.StoreContent.GetChild(level - 2).Find(part);
        string Shown(int level) => Item(level, "Name").GetComponent<Text>().text + (Item(level, "Btn_Buy").gameObject.activeSelf ? " buy" : "")
            + (Item(level, "Btn_Lock").gameObject.activeSelf ? " lock" : "") + (Item(level, "Icon").GetComponent<Image>().color == Color.black ? " black" : "");
        // With MaxShovelLevel 5, only level 2 is for sale. Levels 3 to 5 show a lock and a hidden
        // name; level 6, past the best shovel, also gets a black icon.
        Assert.Equal(new[] { "Stone Shovel buy", "????? lock", "????? lock", "????? lock black" }, new[] { 2, 3, 5, 6 }.Select(Shown));
        Click("Btn_Buy");
        // Buying puts a level 2 shovel in free cell 1 for 300, leaving 700, and the price then
        // doubles to 600.
        Assert.Equal((2, N(700)), (M.shovels[1].Level, M.Money));
        Shows("StoreItem(Clone)/Btn_Buy/Text: 600", "UI_Store/Panel/Text_Money: 700");
        // The first lock belongs to level 3, whose message names level 6.
        Click("Btn_Lock");
        Shows("UI_Tips/Text: Unlocks when your best shovel reaches level 6");
        Click("UI_Store/Btn_Back");
        Assert.False(V.UI_Store.activeSelf);
    }

    [Fact]
    public void PauseOpensAndClosesAndFitsChineseSystems()
    {
        Game.Start(m => { });
        Click("Btn_Pause");
        Shows("UI_Pause/Panel/Btn_Privacy [");
        Click("UI_Pause/Btn_Back");
        Assert.False(V.UI_Pause.activeSelf);

        // A Chinese system hides the privacy button, moves the remaining pause items and scales
        // the panel to 0.9.
        Game.Start(m => { }, SystemLanguage.ChineseSimplified);
        Click("Btn_Pause");
        var panel = V.UI_Pause.transform.Find("Panel");
        Assert.DoesNotContain("Btn_Privacy", Game.Screen);
        Assert.Equal(new[] { -98f, -70f, -70f, -60f }, new[] { "Btn_Mute", "Btn_Rank", "Btn_Collect", "Title" }.Select(n => panel.Find(n).localPosition.y));
        Assert.Equal(new Vector3(0.9f, 0.9f, 1), panel.localScale);
    }

    [Fact]
    public void RewardedAdsSpeedUpAndMultiplyTheMoney()
    {
        // Being away 100 s pays offline money before the first check. With AdTeach set, the first
        // speed-up tap only ends that lesson and adds no time.
        Game.Start(m => (m.AdTeach, m.LeftTime) = (true, DateTime.Now.AddSeconds(-100)));
        Click("Btn_Ad_SpeedUp", 0);
        Assert.Equal((false, 0), (M.AdTeach, M.SpeedUpTotalTime));

        // money already includes that offline income. Doubling adds the same 100 again and closes
        // the popup.
        var money = M.Money;
        Click("Btn_Ad_Double");
        Assert.Equal((money + N(100), false), (M.Money, V.UI_GetMoney.activeSelf));
        Shows("UI_Tips/Text: You get 100 more coins!");
        // The reward pays 150 when it arrives, and the quintuple ad adds 600 more, five times 150
        // in all, before closing the popup.
        Send("GetReward");
        Click("Btn_Ad_Quintuple");
        Assert.Equal((money + N(100 + 150 * 5), false), (M.Money, V.UI_GetReward.activeSelf));

        // A granted speed-up gives 20 s, which shows as 00:19 after 0.3 s have run. While it runs
        // the button is greyed, and taps on it do nothing.
        Click("Btn_Ad_SpeedUp");
        var start = M.SpeedUpStartTime;
        Shows("Game/Timer: 00:19");
        Click("Btn_Ad_SpeedUp", 0); // greyed: ignored
        // Firing the ad report by hand adds another 20 s without moving the start time, and the
        // doubled rate of 1 shows as 2.
        GameManager.Instance.CallbackType = AdCallbackType.SpeedUp;
        Together.TGSDK.ShowAd(AdsManager.blockids[2]);
        Game.Do("wait 1");
        Assert.Equal((40, start), (M.SpeedUpTotalTime, M.SpeedUpStartTime)); // the tap's 20 s, then the reward's
        Shows("Game/Text_MPS: 2");
        Assert.Matches("Game/Timer: 00:3[89]", Game.Screen);
        // Moving the start 40 s back uses up all 40 s, so the next second ends the boost and
        // restores the button colour.
        M.SpeedUpStartTime = DateTime.Now.AddSeconds(-40);
        Game.Do("wait 1");
        Assert.Equal((0, Color.white), (M.SpeedUpTotalTime, V.Btn_Ad_SpeedUp.GetComponent<Image>().color));

        // A failed ad shows a tip, logs one failure event and grants no time. Without a network,
        // the tap is refused with its own tip.
        Together.TGSDK.FailBlock(AdsManager.blockids[2]);
        Click("Btn_Ad_SpeedUp", 0);
        Shows("UI_Tips/Text: The ad failed to play");
        Assert.Equal((1, 0), (Logged("[Umeng] Event SpeedUp AdPlayFailed"), M.SpeedUpTotalTime));
        Application.internetReachability = NetworkReachability.NotReachable;
        Click("Btn_Ad_SpeedUp", 0);
        Shows("UI_Tips/Text: No network connection");
    }

    [Fact]
    public void NotificationsShowTheirResultsOnePopupAtATime()
    {
        Game.Start(m => (m.MoneyCollection, m.MaxShovelLevel) = (N(30), 5));
        // Each notification is sent once. 125 s shows as 02:05, the body 10 takes the collection
        // from 30 to 20, and UpdateLevel 5 adds 5 exp.
        foreach (var (name, body) in new (string, object)[] { ("UpdateTimer", 125), ("ShowTips", "Hi"), ("UpdateMoneyPerSec", null),
            ("UpdateMoneyCollection", N(10)), ("UpdateMission", null), ("UpdateLevel", 5), ("GetGrid", null), ("GetNewShovel", DataManager.ShovelDatas[4]) })
            Send(name, body);
        Shows("Game/Timer: 02:05", "UI_Tips/Text: Hi", "Game/Text_MPS: 1", "Game/Text_MoneyCollection: 20", "Finished/Btn_Complete [",
            "Game/UI_GetWorkingPos [", "UI_GetNew/Get/Icon [Sprite/Shovels/5]", "UI_GetNew/Get/Name: Steel Shovel", "Game/Btn_Store [");
        Assert.Equal(5, M.Exp);

        var popups = new[] { V.UI_GetNew, V.UI_GetMoney, V.UI_GetReward, V.UI_GetStuff };
        var money = M.Money;
        // The new-shovel popup from above is still open, so the three sends open nothing more.
        // Only the reward's 150 reaches the money.
        M.GetMoneyLastTime = N(80);
        foreach (var name in new[] { "GetReward", "GetStuff", "GetMoney" }) Send(name);
        Assert.Equal((money + N(150), 1), (M.Money, popups.Count(p => p.activeSelf))); // the reward is kept, its popup dropped
        // Closing that popup lets the next reward show, and two rewards of 150 make 300.
        Click("Btn_Close");
        Send("GetReward");
        Shows("UI_GetReward/Get/Text: 150");
        Assert.Equal(money + N(300), M.Money);
        // With all four open, each Close shuts one in list order: new shovel first, stuff last.
        foreach (var p in popups) p.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            Click("Btn_Close");
            Assert.Equal(popups.Select((p, j) => j > i), popups.Select(p => p.activeSelf));
        }
        Send("GetStuff");
        Shows("UI_GetStuff/Get/Text: New miner");

        // A gift box appears in the empty cell 1. Tapping it opens a level 1 shovel there and
        // clears HasGift.
        Send("CreateGift");
        Player.RunFor(0.1f);
        Click("Grid(Clone)/GiftBox(Clone)");
        Assert.Equal((1, false), (M.shovels[1].Level, M.shovels[1].Grid.HasGift));
        Assert.DoesNotContain("GiftBox", Game.Screen);
    }

    [Fact]
    public void LevelUpKeepsTheLeftoverAndAddsCellsAndMiners()
    {
        Game.Start(m => (m.Level, m.Exp) = (3, 170));
        // 185 exp passes level 3's 180, so the level rises to 4 keeping 5 exp, and the bar grows
        // to 320. One fogged cell is added and one miner joins.
        Send("UpdateLevel", 15);
        Player.RunFor(0.2f);
        Assert.Equal((4, 5, 320f, 5f), (M.Level, M.Exp, V.Slider_Level.maxValue, V.Slider_Level.value));
        Shows("Game/Text_Level: Lv.4", "UI_GetStuff/Get/Text: New work position");
        var grid = V.GridContent;
        Assert.Equal(("GridFog(Clone)", 5, 3), (grid.GetChild(4).gameObject.name, grid.childCount, grid.GetComponent<GridLayoutGroup>().constraintCount));
        Assert.Equal((1, 1), (M.uncles.Count, AnimationController.Instance.UncleContent.childCount));

        // Exp is one short of the level 7 threshold, with 25 cells and 10 miners already owned.
        Game.Start(m =>
        {
            (m.Level, m.Exp) = (7, DataManager.LevelDatas[6].Exp - 1);
            for (int i = 4; i < 25; i++) m.shovels.Add(i, new());
            for (int i = 0; i < 10; i++) m.uncles.Add(i, new());
        });
        // The level rises and exp resets to 0, but no cell is added past 25 and no miner past 10.
        Send("UpdateLevel", 1);
        Assert.Equal((8, 0, 25, 10), (M.Level, M.Exp, V.GridContent.childCount, M.uncles.Count));
    }

    [Fact]
    public void MissionPaysFiveAngelRewardsAndEndsAfter25()
    {
        Game.Start(m => (m.Level, m.MaxShovelLevel, m.MissionLevel) = (2, 5, 5));
        // Mission 5 pays 450 on top of the default 100 and moves to mission 6, which asks for a
        // level 6 shovel.
        Click("Btn_Complete");
        Assert.Equal((6, N(550)), (M.MissionLevel, M.Money));
        Shows("UI_GetReward/Get/Text: 450", "Unfinished/Text_Mission: Get a level 6 shovel");
        Assert.DoesNotContain("Btn_Complete", Game.Screen);
        M.MaxShovelLevel = 6;
        Send("GetNewShovel", DataManager.ShovelDatas[5]);
        Shows("Finished/Btn_Complete [");
        Assert.DoesNotContain("Unfinished", Game.Screen);
        // Completing mission 25 hides the mission panel.
        M.MissionLevel = 25; // missions 6 to 24 done
        Click("Btn_Complete");
        Assert.False(V.UI_Mission.activeSelf);
    }

    [Fact]
    public void MuteSilencesTheSoundsAndIsSaved()
    {
        Game.Start(m => { });
        Click("Btn_Pause", 0);
        // Muting saves IsMute and swaps the icon, and the sound for closing the pause panel is
        // then not played.
        Click("Btn_Mute", 0);
        Assert.True(M.IsMute);
        Shows("Btn_Mute/Image [Sprite/UI/SoundOff]");
        Click("UI_Pause/Btn_Back", 0);
        Assert.Equal(0, Logged("[Audio] Audio/Change2"));

        // Quitting and reloading reads the saved mute back. Unmuting then lets the same close
        // sound play once.
        Game.Do("quit");
        Scene.Load();
        Player.RunFor(0.1f);
        Click("Btn_Pause", 0);
        Shows("Btn_Mute/Image [Sprite/UI/SoundOff]");
        Click("Btn_Mute", 0);
        Shows("Btn_Mute/Image [Sprite/UI/SoundOn]");
        Click("UI_Pause/Btn_Back", 0);
        Assert.Equal(1, Logged("[Audio] Audio/Change2"));
    }

    [Fact]
    public void RankAndCollectCallThePlatform()
    {
        Game.Start(m => { });
        Click("Btn_Pause", 0);
        // Rank asks for the level leaderboard, and Collect opens the game's store page.
        Click("Btn_Rank", 0);
        Click("Btn_Collect", 0);
        Assert.Equal(1, Logged("[ExternalManager] ShowLeadboard leaderboard_level"));
        Assert.Equal(1, Logged("[OpenURL] https://play.google.com/store/apps/details?id=com.elrivik.miner"));
    }

    [Fact]
    public void TutorialRunsCreateThenGatherThenLetsTipsAndPopupsShow()
    {
        // With no save, the game starts its tutorial at step 0 with a level 1 shovel in cell 0.
        Game.Start();
        Assert.Equal((true, 0, 1), (M.IsFirstPlay, M.TeachStep, M.shovels[0].Level));
        // Step 1 puts a shovel in cell 1. Tips and reward popups stay hidden until the tutorial
        // ends.
        Game.Do("tap Btn_Create");
        Assert.Equal((1, 1), (M.TeachStep, M.shovels[1].Level));
        Send("ShowTips", "Hello");
        Send("GetReward");
        Assert.False(V.UI_Tips.activeSelf || V.UI_GetReward.activeSelf);
        // Gathering ends the tutorial at step 2, after which both show; the reward here is 250.
        Click("Btn_Gather");
        Assert.Equal((2, false), (M.TeachStep, M.IsFirstPlay));
        Send("ShowTips", "Hello");
        Send("GetReward");
        Shows("UI_Tips/Text: Hello", "UI_GetReward/Get/Text: 250");
    }

    [Fact]
    public void MoreThan50EarnedAwayShowsTheOfflinePopupOnRestart()
    {
        // 50 s away earns too little for the popup. 3725 s at 1 per second earns 3725 on top of
        // the default 100; it is shown cut to 3.72K, with the time given as 1h2m5s.
        Game.Start(m => m.LeftTime = DateTime.Now.AddSeconds(-50));
        Assert.False(V.UI_GetMoney.activeSelf);
        Game.Start(m => m.LeftTime = DateTime.Now.AddSeconds(-3725));
        Assert.Equal(N(3825), M.Money);
        Shows("UI_GetMoney/Get/Text: 3.72K", "UI_GetMoney/Get/Offline: You left for 1h2m5s. Get offline income:");
        Game.Start(m => m.LeftTime = DateTime.Now.AddSeconds(-3725), SystemLanguage.ChineseSimplified);
        Shows("UI_GetMoney/Get/Offline: 你离开了1小时2分钟5秒,获得了离线收益");
    }

    [Fact]
    public void TheTopShovelFinishesTheLastMissionWhichThenStaysHidden()
    {
        // Reaching a level 25 shovel finishes mission 25. A save already past it, at mission 26,
        // hides the panel.
        Game.Start(m => (m.MaxShovelLevel, m.MissionLevel) = (24, 25));
        M.MaxShovelLevel = 25;
        Send("GetNewShovel", DataManager.ShovelDatas[24]);
        Shows("UI_Mission/Finished/Btn_Complete [");
        Assert.DoesNotContain("Unfinished", Game.Screen);

        Game.Start(m => (m.MaxShovelLevel, m.MissionLevel) = (25, 26));
        Assert.False(V.UI_Mission.activeSelf);
    }

    [Fact]
    public void AFailedFreeShovelAdDoesNotMakeTheNextShovelFree()
    {
        // At 50 money, the first tap falls short of 100 and raises the ad badge. The second tap
        // plays the block 3 ad, which fails.
        Game.Start(m => m.Money = N(50));
        GameManager.Instance.freeShovelInterval = 0;
        Together.TGSDK.FailBlock(AdsManager.blockids[3]);
        Click("Btn_Create", 0);
        Click("Btn_Create", 0);
        Shows("UI_Tips/Text: The ad failed to play");
        Assert.Equal(1, Logged("[Umeng] Event CreateShovel AdPlayFailed"));
        Send("GetReward"); // +150: the shovel is affordable again and the badge goes
        // The failed ad left no free shovel pending, so this tap is an ordinary purchase: 200 down
        // to 100, with one purchase counted.
        Click("Btn_Create", 0);
        Assert.Equal((N(100), 1, 1), (M.Money, M.BuyTimes[0], M.shovels[1].Level));
    }

    [Fact]
    public void ExpPastTheNextThresholdRaisesTheLevelOnRestartByTheTable()
    {
        Game.Start(m => { });
        Send("UpdateLevel", 200); // one level a call: 20 to level 2, 180 kept
        Assert.Equal((2, 180), (M.Level, M.Exp));
        // Pausing saves the game. On reload, the 180 exp passes level 2's 80, so the level becomes
        // 3 with 100 left against a 180 bar.
        Game.Do("pause");
        Scene.Load();
        Player.RunFor(0.1f);
        Assert.Equal((3, 100, 180f), (M.Level, M.Exp, V.Slider_Level.maxValue));
    }
}
