/*
 * Three tests drive the game through the Game, Player and Scene helpers and check the outcome in
 * the facade, the save file and the rendered screen. A first start registers the proxy and
 * mediators and writes a default save. The splash screen reacts to the system language and the
 * screen height. Pausing stamps the save's LeftTime, and a reload credits money for the time away.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using PureMVC.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartRegistersTheScreensAndWritesTheDefaultSave()
    {
        Game.Start();
        Assert.True(Facade.Instance.HasProxy("GamePlayerDataProxy"));
        Assert.True(Facade.Instance.HasMediator("SplashViewMediator"));
        Assert.Same(GameManager.Instance.Mediator, Facade.Instance.RetrieveMediator("GameViewMediator"));
        var saved = IOHelper.GetData<GamePlayerDataModel>(GameDefines.FILENAME);
        Assert.True(saved.IsFirstPlay);
        Assert.Equal(1, saved.Level);
        Assert.Contains("[Umeng] Start YOUR_APP_KEY taptap", Game.Log.ToString());
        Assert.Contains("Game/GridContent/Grid(Clone)/Icon [Sprite/Shovels/1]", Game.Screen);
    }

    [Fact]
    public void SplashShowsItsTitleOnlyInChineseAndFadesAwayOnStart()
    {
        Game.Start(language: SystemLanguage.ChineseSimplified);
        Assert.Contains("Splash/Title", Game.Screen);
        Assert.Equal(1f, Scene.SplashView.GetComponent<CanvasScaler>().matchWidthOrHeight);
        Game.Do("tap Btn_Start");
        Assert.False(Scene.SplashView.activeSelf);

        // Setting the language and height before Scene.Load shows that the splash reads both at
        // load time: English hides the title, and a 2340 height sets the scaler to 0.
        Application.systemLanguage = SystemLanguage.English;
        UnityEngine.Screen.height = 2340;
        Scene.Load();
        Player.RunFor(0.1f);
        Assert.DoesNotContain("Splash/Title", Player.TextScreen());
        Assert.Equal(0f, Scene.SplashView.GetComponent<CanvasScaler>().matchWidthOrHeight);
    }

    [Fact]
    public void PauseSavesTheProgressAndTheNextStartCreditsTheTimeAway()
    {
        Game.Start(model => model.Money = new Number("500 N"));
        Player.SendPause(true);
        var saved = IOHelper.GetData<GamePlayerDataModel>(GameDefines.FILENAME);
        Assert.True((DateTime.Now - saved.LeftTime).TotalSeconds < 2);
        // Moving LeftTime back one hour makes the reload measure 3600 seconds away. Level 3 shows
        // the values come from the file rather than memory.
        saved.LeftTime = DateTime.Now.AddHours(-1);
        saved.Level = 3;
        IOHelper.SetData(GameDefines.FILENAME, saved);

        Scene.Load();
        Player.RunFor(0.1f);
        Assert.Contains("Game/Text_Level: Lv.3", Player.TextScreen());
        Assert.True(GameManager.Instance.offlineTimeDur >= 3600);
        // The expected money uses exactly 3600 seconds, while offlineTimeDur is only checked to be
        // at least that.
        Assert.Equal(saved.Money + saved.MoneyPerSec * 3600, Game.Model.Money);
    }
}
