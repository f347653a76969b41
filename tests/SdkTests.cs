/*
 * Checks how the game reaches its platform services, through the console log: ads, sign-in,
 * analytics, purchases, sharing, links, the SDK panel, the cross-promotion dialog, the moving
 * background and a few helpers. Logged isolates what one action writes, so each check sees only
 * its own output. Each test begins with Game.Start, and FailBlock makes later ads for a block id
 * fail.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Reflection;
using FairyGUI;
using PureMVC.Patterns;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Together.TGSDK;

public class SdkTests
{
    // What is logged while act runs.
    static string Logged(Action act) { var log = Game.Log.GetStringBuilder(); int n = log.Length; act(); return log.ToString(n, log.Length - n); }
    /// <summary>
    /// Runs one text command through Game.Do and returns only what it logged. A tap with no active
    /// target logs that fact, which the Btn_Confirm check below relies on.
    /// </summary>
    static string Tap(string name) => Logged(() => Game.Do("tap " + name));

    // A log noting whether every SDK callback is set whenever the preload is asked for.
    class Spy : StringWriter
    {
        public bool Set = true;
        public override void WriteLine(string line)
        {
            // Every public field of the SDK class is read as static. Once a PreloadAd line is
            // written while any of them is null, Set stays false.
            Set &= line != "[TGSDK] PreloadAd" || typeof(Together.TGSDK).GetFields().All(f => f.GetValue(null) != null);
            base.WriteLine(line);
        }
    }

    [Fact]
    public void StartInitialisesAdsThenSignsInThenStartsAnalytics()
    {
        Game.Start();
        var spy = new Spy();
        // The scene loads a second time with the spy as the console, so the whole start-up is
        // recorded.
        Console.SetOut(Game.Log = spy); // start again, watched
        Scene.Load();
        Player.RunFor(0.1f);
        Assert.True(spy.Set);
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "YOUR_VIDEO_AD_BLOCK_ID_" + i), AdsManager.blockids);
        var order = new[] { "[TGSDK] Initialize " + AdsManager.VideoAdAppkey, "[TGSDK] PreloadAd", "[ExternalManager] LoginGC", "[Umeng] Start " + Init.appkey + " taptap" }.Select(line => spy.ToString().IndexOf(line)).ToArray();
        // The indexes are sorted ascending and the first was found, so every line was found, in
        // this order: ad setup, preload, sign-in, analytics start.
        Assert.True(order[0] >= 0 && order.SequenceEqual(order.Order()));
    }

    [Fact]
    public void AdReportsReachTheGameScreen()
    {
        Game.Start(save => { });
        var ads = new AdsManager();
        // Any non-empty block id counts as ready; an empty one does not.
        Assert.True(ads.IsReadyPlayAd("b") && !ads.IsReadyPlayAd(""));
        // The banner calls write nothing.
        Assert.Empty(Logged(() => { AdsManager.ShowBannerAds(); AdsManager.HideBannerAds(); AdsManager.DestroyBanner(); }));
        Assert.Contains("[TGSDK] ShowAd " + AdsManager.InterstitialAdBlockiId, Logged(AdsManager.ShowInterstitialAds));

        FailBlock(AdsManager.blockids[2]);
        Assert.Contains("[Umeng] Event SpeedUp AdPlayFailed", Tap("Btn_Ad_SpeedUp"));
        var log = Logged(() =>
        {
            // The two failure reports each log the failure event, and the success report grants
            // the 20 s speed-up. The type is set again before each report because a failure leaves
            // no pending reward, as the last ad test shows.
            foreach (var report in new[] { AdRewardFailedCallback, PreloadAdFailedCallback, AdRewardSuccessCallback })
            {
                GameManager.Instance.CallbackType = AdCallbackType.SpeedUp;
                report("x");
            }
        });
        Assert.Equal(2, log.Split("[Umeng] Event SpeedUp AdPlayFailed").Length - 1);
        Assert.Equal(20, Game.Model.SpeedUpTotalTime);

        // Right after a reload the interstitial is not loaded yet, so asking to show it logs no
        // ShowAd.
        Scene.Load(); // not preloaded yet: the interstitial is not ready
        Assert.DoesNotContain("[TGSDK] ShowAd", Logged(AdsManager.ShowInterstitialAds));
    }

    [Fact]
    public void SdkPanelButtonsCallTheServices()
    {
        Game.Start();
        var ui = Scene.SdkPanel.GetComponent<UIPanel>().ui;
        // Both panel children start hidden and the cross-promotion canvas exists. Start-up has
        // also written a screenshot whose big-endian integers at bytes 16 and 20 equal the 1080 by
        // 1920 screen.
        Assert.False(ui.GetChild("ResumeTransition").visible || ui.GetChild("n18").visible);
        Assert.NotNull(GameObject.Find("CrossPromoCanvas(Clone)"));
        var png = File.ReadAllBytes(Application.persistentDataPath + "/screenshot.png");
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Equal((1080, 1920), (BinaryPrimitives.ReadInt32BigEndian(png[16..]), BinaryPrimitives.ReadInt32BigEndian(png[20..])));

        // PlayVideoAd asks about an empty block id, so no ad is shown and the failure message is
        // logged instead.
        var log = Tap("PlayVideoAd");
        Assert.Contains("[TGSDK] CouldShowAd " + Environment.NewLine, log);
        Assert.DoesNotContain("[TGSDK] ShowAd", log);
        Assert.Contains("kai 广告播放失败", log); // no ad ready: the caller hears of it
        // Each Banner tap flips isShowBanner: false after the first tap, true again after the
        // second.
        foreach (var shown in new[] { false, true }) { Tap("Banner"); Assert.Equal(shown, Scene.SdkPanel.GetComponent<UIButtonTapped>().isShowBanner); }

        var permission = "[ExternalManager] GetPermision android.permission.WRITE_EXTERNAL_STORAGE ";
        var play = "https://play.google.com/store/apps/details?id=com.example.";
        // Each panel button logs its service call. The permission prompt is in English while the
        // system language is English, and Share includes the screenshot path.
        foreach (var (tap, line) in new[] {
            ("StaticAd", "[TGSDK] ShowAd " + AdsManager.InterstitialAdBlockiId),
            ("GetPermission", permission + "Please enable Write to External Storage permission to make the game function properly."),
            ("Pay", "[ExternalManager] BuyProduct 商品的id"),
            ("Share", "[ExternalManager] ShareApp " + play + "summation Share Summation " + Application.persistentDataPath + "/screenshot.png"),
            ("RateApp", "[OpenURL] " + play + "puzzleblocks"),
            ("Weibo", "[OpenURL] http://weibo.com/1234567890"),
            ("Twitter", "[OpenURL] https://twitter.com/samplegamestudio"),
            ("FaceBook", "[OpenURL] https://www.facebook.com/samplegamestudio"),
            ("Umeng", "[Umeng] Event UmengTaptap") })
            Assert.Contains(line, Tap(tap));
        // The purchase started by Pay reports failure back through the log.
        Assert.Contains("alex 购买失败！商品的id", Game.Log.ToString());
        var simplified = "需要读写外部设备权限才能正常使用游戏功能! 是否开启？";
        // Chinese and ChineseSimplified share the simplified prompt, and ChineseTraditional gets
        // its own.
        foreach (var (language, message) in new[] {
            (SystemLanguage.Chinese, simplified), (SystemLanguage.ChineseSimplified, simplified),
            (SystemLanguage.ChineseTraditional, "需要讀寫外部設備許可權才能正常使用遊戲功能！是否開啟？") })
        {
            Application.systemLanguage = language;
            Assert.Contains(permission + message, Logged(ui.GetChild("GetPermission").onClick.Call));
        }

        // CrossPromotion opens the dialog and shows its window.
        Tap("CrossPromotion");
        Assert.True(LJCrossPromoPanel.instance.isShow && LJCrossPromoPanel.instance.window.gameObject.activeSelf);
    }

    [Fact]
    public void CrossPromoDialogFadesInTakesTabAndClosesEveryWay()
    {
        Game.Start();
        var dialog = LJCrossPromoPanel.instance;
        var window = dialog.window.GetComponent<CanvasGroup>();
        var x = () => ((RectTransform)dialog.window).anchoredPosition.x;
        // Show starts the background and window fully transparent, with the window 20 px left of
        // where it comes to rest.
        dialog.Show();
        Assert.Equal((0f, 0f, -20f), (dialog.background.alpha, window.alpha, x()));
        Player.RunFor(0.1f);
        // After 0.1 s all three values are part way, since 1 + x / 20 maps the slide from -20 to 0
        // onto 0 to 1. By the next check the fade has ended at full alpha and x 0.
        Assert.All(new[] { dialog.background.alpha, window.alpha, 1 + x() / 20 }, v => Assert.InRange(v, 0.1f, 0.9f));
        Assert.Contains("no active button Btn_Confirm", Tap("Btn_Confirm"));
        Assert.Equal((1f, 1f, 0f), (dialog.background.alpha, window.alpha, x()));

        foreach (var i in new[] { 0, 1, 0 }) // Tab goes through the fields and wraps
        {
            Game.Do("key Tab");
            Assert.Same(dialog.inputList[i].gameObject, EventSystem.current.currentSelectedGameObject);
        }

        // Confirm, the close button and Escape each hide the dialog, and Confirm also hides the
        // background.
        Game.Do("tap Btn_Confirm");
        Assert.False(dialog.isShow || window.gameObject.activeSelf || dialog.background.gameObject.activeSelf);
        dialog.Show();
        Game.Do("wait 0.3", "tap Btn_ClosePromo");
        Assert.False(dialog.isShow || window.gameObject.activeSelf);

        // With showWithPause set, the time scale drops to 0 while the dialog is open and returns
        // to 1 once Escape closes it.
        dialog.showWithPause = true;
        dialog.Show();
        Game.Do("wait 0.3");
        Assert.Equal(0f, Time.timeScale);
        Game.Do("key Escape", "wait 0.3");
        Assert.False(dialog.isShow || window.gameObject.activeSelf || dialog.background.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ReopeningTheDialogWhileItClosesKeepsItsBackground()
    {
        Game.Start();
        var dialog = LJCrossPromoPanel.instance;
        dialog.Show();
        // Escape starts the hide fade, and the tap reopens the dialog before that fade ends.
        Game.Do("wait 0.3", "key Escape", "tap CrossPromotion");
        Assert.True(dialog.isShow && dialog.window.gameObject.activeSelf);
        Assert.True(dialog.background.gameObject.activeSelf, "the earlier Hide's fade-out hid the background");
    }

    [Fact]
    public void AFailedAdLeavesNoRewardForTheNextAdReport()
    {
        Game.Start(save => { });
        FailBlock(AdsManager.blockids[2]);
        // The speed-up ad fails, then the interstitial plays and reports success. That report must
        // add no speed-up time.
        Game.Do("tap Btn_Ad_SpeedUp", "tap StaticAd");
        Assert.Equal(0, Game.Model.SpeedUpTotalTime);
    }

    [Fact]
    public void BackgroundIsACheckerboardThatDriftsAndTurns()
    {
        Game.Start();
        var bg = Scene.Background.GetComponent<SpwanBg>().bgImage.transform;
        // An 11 by 24 grid keeps the 132 cells whose i + j is even, with x from -1210 to 990 in
        // steps of 220 and y from -2300 to 2300 in steps of 200.
        var expected = from i in Enumerable.Range(0, 11) from j in Enumerable.Range(0, 24) where (i + j) % 2 == 0 select (i * 220f - 1210, j * 200f - 2300);
        Assert.Equal(expected.Order(), bg.Cast<Transform>().Select(t => (t.localPosition.x, t.localPosition.y)).Order());

        foreach (var x in new[] { 0f, 500f, -500f }) // drifts up, turns down at 500, up again at -500
        {
            // From x 0 or -500, the tiles move by (5, 10) in half a second, which is 10 and 20 px
            // per second; from 500, both directions turn to give (-5, -10). y starts at 0 each
            // time, and rounding to three places absorbs float error.
            bg.localPosition = new Vector3(x, 0, 0);
            Game.Do("wait 0.5");
            var sign = x > 0 ? -1 : 1;
            Assert.Equal((sign * 5f, sign * 10f), (MathF.Round(bg.localPosition.x - x, 3), MathF.Round(bg.localPosition.y, 3)));
        }
    }

    [Fact]
    public void ScoreReachesTheLeaderboardMoneyIsShortenedAndTheProxyHoldsTheModel()
    {
        Game.Start();
        // CommitScore logs the score and the board name.
        Assert.Contains("[ExternalManager] Leaderboard 7 board", Logged(() => NativeSDK.CommitScore(7, "board")));
        var mediator = GameViewMediator.instance;
        // 250,000,000 shortens to 250M, but 5,000,000 stays in thousands as 5000K.
        Assert.Equal(("250M", "5000K"), (mediator.MoneyFormat(250_000_000), mediator.MoneyFormat(5_000_000)));
        var proxy = Facade.Instance.RetrieveProxy("GamePlayerDataProxy");
        // The proxy's private Model field, read by reflection, holds the same model instance that
        // Game.Model returns.
        Assert.Same(Game.Model, typeof(GamePlayerDataProxy).GetField("Model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy));
    }
}
