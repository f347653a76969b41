/*
 * Registers the player data proxy and the splash and game mediators with the PureMVC facade on
 * Start. It then credits the money earned since the model's LeftTime and starts two coroutines.
 * Produce adds MoneyPerSec, doubled during a speed-up, to the money waiting to be collected every
 * second. Timer sends the seconds left of a speed-up each second and clears the speed-up when its
 * time is up. SplashView and GameView must be set before Start, because the mediators are built
 * from them.
 */
using PureMVC.Patterns;
using System;
using System.Collections;
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
    // 免费铲子广告的冷却秒数
    public float freeShovelInterval = 60;
    public bool isActiveGather = true;
    public bool AD_gatherOn = true;
    public bool AD_freeShovelOn = true;
    public AdCallbackType CallbackType;
    public GameViewMediator Mediator;
    // 离线秒数
    public float offlineTimeDur;

    public GameObject SplashView;
    public GameObject GameView;

    /// <summary>
    /// Set while a Timer coroutine runs, so StartTimer starts at most one at a time.
    /// </summary>
    bool isTiming = false;

    void Start()
    {
        Facade.Instance.RegisterProxy(new GamePlayerDataProxy());
        Facade.Instance.RegisterMediator(new SplashViewMediator("SplashViewMediator", SplashView));
        Mediator = new GameViewMediator("GameViewMediator", GameView);
        Facade.Instance.RegisterMediator(Mediator);

        //离线收益
        var model = GamePlayerDataModel.Instance;
        // Seconds since LeftTime, floored at 0 so a LeftTime later than now credits nothing
        // instead of a negative sum.
        offlineTimeDur = (float)Math.Max(0, DateTime.Now.Subtract(model.LeftTime).TotalSeconds);
        // The (int) cast drops the fraction: 90.7 offline seconds at 5 per second give 5 × 90 =
        // 450, which is kept in GetMoneyLastTime and passed to UpdateMoney with Add.
        model.GetMoneyLastTime = model.MoneyPerSec * (int)offlineTimeDur;
        Mediator.UpdateMoney(model.GetMoneyLastTime, OperationMode.Add);
        Facade.Instance.SendNotification("GetMoney");

        // Produce runs for the object's lifetime. StartTimer resumes a saved speed-up that has not
        // ended; with none, Timer finishes at once and calls ShowSpeedUp(true).
        StartCoroutine(Produce());
        StartTimer();
    }

    //每秒把产出放进待收集的钱里，加速时翻倍
    IEnumerator Produce()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            var model = GamePlayerDataModel.Instance;
            // A nonzero SpeedUpTotalTime marks a running speed-up; once Timer zeroes it, the next
            // tick adds the plain rate again.
            var mt = model.SpeedUpTotalTime != 0 ? 2 : 1;
            Mediator.UpdateMoneyCollection(model.MoneyPerSec * mt, OperationMode.Add);
            Facade.Instance.SendNotification("UpdateMoneyPerSec");
        }
    }

    public void StartTimer()
    {
        // 正在倒计时的协程每秒重新读取结束时间，延长加速不需要再开一个
        if (isTiming) return;
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        // In Unity a coroutine runs up to its first yield inside StartCoroutine, so the flag is
        // already set when StartTimer returns.
        isTiming = true;
        var model = GamePlayerDataModel.Instance;
        // The end time is read again on every pass: with a start at 10:00:00 and a total of 120,
        // the run ends at 10:02:00, and at 10:01:00.5 it sends (int)59.5 = 59.
        while (model.SpeedUpTotalTime != 0 && model.SpeedUpStartTime.AddSeconds(model.SpeedUpTotalTime) > DateTime.Now)
        {
            var left = model.SpeedUpStartTime.AddSeconds(model.SpeedUpTotalTime) - DateTime.Now;
            Facade.Instance.SendNotification("UpdateTimer", (int)left.TotalSeconds);
            yield return new WaitForSeconds(1);
        }
        // Reached when the end time has passed or the total was already 0. isTiming is cleared so
        // a later StartTimer can begin a new run.
        model.SpeedUpTotalTime = 0;
        isTiming = false;
        Mediator.ShowSpeedUp(true);
    }
}
