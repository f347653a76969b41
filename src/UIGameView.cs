/*
 * Holds the game screen's widgets and exposes one callback field per action. Start wires each
 * button to call its callback only when one is set, so the buttons do nothing until a controller
 * assigns delegates. All three ad buttons share CallBackOnClickAd, and every back or close button
 * shares CallbackOnClickBack. ShowGetWorkingPos animates the working-position banner with DOTween
 * scale tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGameView : UIBasePanel
{
    public Button Btn_Store;
    public Button Btn_Create;
    public Button Btn_Gather;
    public Button Btn_Mute;
    public Button Btn_Ad_SpeedUp;
    public Button Btn_Ad_Double;
    public Button Btn_Ad_Quintuple;
    public Button Btn_Pause;
    public Button Btn_Rank;
    public Button Btn_Collect;
    public Button Btn_Complete;
    // 商店、暂停面板的返回键和各弹窗的关闭键
    public Button[] Btn_Back;

    public Text Text_MPS;
    public Text Text_Money;
    public Text Text_MoneyCollection;
    public Text Text_Level;
    public Text Text_Mission;
    public Text Timer;
    public Slider Slider_Level;

    public GameObject UI_Store;
    public GameObject UI_Pause;
    public GameObject UI_GetNew;
    public GameObject UI_GetMoney;
    public GameObject UI_GetReward;
    public GameObject UI_GetStuff;
    public GameObject UI_Tips;
    public GameObject UI_Mission;
    public GameObject UI_GetWorkingPos;

    public Transform GridContent;
    public Transform GoldContent;
    public Transform StoreContent;
    public Transform ItemContent;

    public GameObject Grid;
    public GameObject StoreItem;
    public GameObject Gold;

    // 0 有声，1 静音
    public Sprite[] Sprite_Mute;

    /// <summary>
    /// The listeners read these fields at click time, not when Start runs, so a delegate assigned
    /// or replaced later still takes effect.
    /// </summary>
    public DelegateOnClick CallBackOnClickAd;
    public DelegateOnClick CallbackOnClickBack;
    public DelegateOnClick CallBackOnClickMute;
    public DelegateOnClick CallBackOnClickPause;
    public DelegateOnClick CallBackOnClickStore;
    public DelegateOnClick CallBackOnClickRank;
    public DelegateOnClick CallBackOnClickCreate;
    public DelegateOnClick CallbackOnClickGather;
    public DelegateOnClick CallbackOnClickComplete;
    public DelegateOnClick CallbackOnClickCollect;

    void Start()
    {
        Btn_Store.onClick.AddListener(() => { if (CallBackOnClickStore != null) CallBackOnClickStore(); });
        Btn_Create.onClick.AddListener(() => { if (CallBackOnClickCreate != null) CallBackOnClickCreate(); });
        Btn_Gather.onClick.AddListener(() => { if (CallbackOnClickGather != null) CallbackOnClickGather(); });
        Btn_Mute.onClick.AddListener(() => { if (CallBackOnClickMute != null) CallBackOnClickMute(); });
        // The three ad buttons reach the same callback, which cannot tell which button was tapped.
        Btn_Ad_SpeedUp.onClick.AddListener(OnClickAd);
        Btn_Ad_Double.onClick.AddListener(OnClickAd);
        Btn_Ad_Quintuple.onClick.AddListener(OnClickAd);
        Btn_Pause.onClick.AddListener(() => { if (CallBackOnClickPause != null) CallBackOnClickPause(); });
        Btn_Rank.onClick.AddListener(() => { if (CallBackOnClickRank != null) CallBackOnClickRank(); });
        Btn_Collect.onClick.AddListener(() => { if (CallbackOnClickCollect != null) CallbackOnClickCollect(); });
        Btn_Complete.onClick.AddListener(() => { if (CallbackOnClickComplete != null) CallbackOnClickComplete(); });
        // Each entry gets its own listener, and all of them call the same back callback; a null
        // entry would make Start throw.
        foreach (var btn in Btn_Back)
        {
            btn.onClick.AddListener(() => { if (CallbackOnClickBack != null) CallbackOnClickBack(); });
        }
    }

    void OnClickAd()
    {
        if (CallBackOnClickAd != null) CallBackOnClickAd();
    }

    // 弹出“新工位”提示，约 1.5 秒后缩回隐藏。用补间而不是协程，因为 ShowTips 会停掉本界面的所有协程
    public void ShowGetWorkingPos()
    {
        var ui = UI_GetWorkingPos.transform;
        // Stops a show or hide still running on this transform, so a second call starts over from
        // zero instead of letting an old hide deactivate the new banner.
        ui.DOKill();
        UI_GetWorkingPos.SetActive(true);
        // ChangeStartValue sets the scale to 0 at once. The banner then grows to 1 in 0.2 s with
        // OutBack overshoot, waits 1.3 s and shrinks back in 0.2 s: 1.7 s from call to hide.
        ui.DOScale(1, 0.2f).ChangeStartValue(Vector3.zero).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The hide tween is created only when the show finishes and targets the same
            // transform, so DOKill on it stops either stage.
            ui.DOScale(0, 0.2f).SetDelay(1.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                // Deactivated only after the shrink, so the banner does not vanish at full size.
                UI_GetWorkingPos.SetActive(false);
            });
        });
    }
}
