/*
 * Mediates between the game screen and the shared player data model, turning button clicks and
 * notifications into money, level, shovel and mission updates and the popups that show them. The
 * constructor wires the view's click callbacks, reads the model singleton and builds the grid and
 * store through InitUI. HandleNotification routes named notifications to the update and popup
 * methods. Rewarded-ad clicks record a pending AdCallbackType on GameManager, which AdCallback or
 * AdFailedCallback reads to choose the effect and then resets to None. The four reward popups
 * share one rule: JudgeTipsOpened blocks a new one while any is visible, and OnClickBack closes
 * it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameViewMediator : PureMVC.Patterns.Mediator
{
    public UIGameView View;
    public GamePlayerDataModel dataModel;
    /// <summary>
    /// Maps each store item's buy button to the shovel it sells; CreateNewShovel looks up the
    /// clicked button here, and UpdateStore walks it to refresh prices and lock states.
    /// </summary>
    public Dictionary<Button, ShovelData> shovelDic = new Dictionary<Button, ShovelData>();
    /// <summary>
    /// Counts gather clicks made while gathering is active, so that every fourth one can show an
    /// ad.
    /// </summary>
    private int gatheringTimes = 0;

    /// <summary>
    /// Set only at the end of the constructor, so it still holds the previous value, or null, while
    /// InitUI runs.
    /// </summary>
    public static GameViewMediator instance;
    /// <summary>
    /// Mirrors the state last passed to ShowSpeedUp.
    /// </summary>
    public bool AdActive = false;
    /// <summary>
    /// Starts at construction time, so the free-shovel cooldown is measured from when the mediator
    /// is created until an ad-granted shovel resets it.
    /// </summary>
    private DateTime lastFreeShovelDate = DateTime.Now;
    public GameViewMediator(string mediatorName, object viewComponent) : base(mediatorName, viewComponent)
    {
        View = (viewComponent as GameObject).GetComponent<UIGameView>();

        View.CallBackOnClickAd = OnClickAd;
        View.CallbackOnClickBack = OnClickBack;
        View.CallBackOnClickMute = OnClickMute;
        View.CallBackOnClickPause = OpenPause;
        View.CallBackOnClickStore = OpenStore;
        View.CallBackOnClickRank = OnClickRank;
        View.CallBackOnClickCreate = OnClickCreate;

        View.CallbackOnClickGather = OnClickGather;
        View.CallbackOnClickComplete = OnClickComplete;

        View.CallbackOnClickCollect = OnClickCollect;

        dataModel = GamePlayerDataModel.Instance;

        // Must follow the dataModel assignment, because the column count is taken from the number
        // of stored shovel slots.
        ChangeGridConstraintCount(dataModel.shovels.Count);

        // InitUI relies on View and dataModel, both set above.
        InitUI();

        instance = this;
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = new List<string>();
        list.Add("CreateGift");
        list.Add("ShowTips");
        list.Add("UpdateMission");
        list.Add("UpdateMoneyPerSec");
        list.Add("GetMoney");
        list.Add("UpdateMoneyCollection");
        list.Add("UpdateTimer");
        list.Add("GetNewShovel");
        list.Add("GetReward");
        list.Add("UpdateLevel");
        list.Add("GetGrid");
        list.Add("GetStuff");
        return list;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            case "UpdateMission":
                UpdateMission();
                break;
            case "UpdateMoneyPerSec":
                UpdateMoneyPerSec();
                break;
            case "CreateGift":
                CreateGiftBox();
                break;
            case "ShowTips":
                ShowTips(notification.Body.ToString());
                break;
            case "GetMoney":
                GetMoney();
                break;
            case "UpdateMoneyCollection":
                UpdateMoneyCollection((Number)notification.Body, OperationMode.Subtract);
                break;
            case "UpdateTimer":
                UpdateTimer((int)notification.Body);
                break;
            case "GetNewShovel":
                // The store button is revealed only when the highest shovel level is exactly 5,
                // with a scale-in from zero.
                if (dataModel.MaxShovelLevel == 5)
                {
                    View.Btn_Store.gameObject.SetActive(true);
                    View.Btn_Store.transform.DOScale(1, 0.1f).ChangeStartValue(Vector3.zero);
                }
                GetNewShovel((ShovelData)notification.Body);
                UpdateMission();
                break;
            case "GetReward":
                // Reward is the current level's AngelReward plus the price of the level-1 shovel;
                // RewardDatas is indexed by Level - 1.
                GetReward(DataManager.RewardDatas[dataModel.Level - 1].AngelReward + DataCalculator.GetMoney(DataManager.ShovelDatas[0]));
                break;
            case "GetStuff":
                // Both notifications open the message popup with a localized string; only GetGrid
                // passes true, which shows the working-position view instead of that popup.
                GetStuff(MonoSingleton<LanguageManager>.Instance[28], false);
                break;
            case "UpdateLevel":
                UpdateLevel((int)notification.Body);
                break;
            case "GetGrid":
                GetStuff(MonoSingleton<LanguageManager>.Instance[27], true);
                break;

        }
    }
   
    public void UpdateMoneyPerSec()
    {
        // While any speed-up time remains the displayed rate is doubled; for example, 30 per
        // second shows as 60.
        var mt = GamePlayerDataModel.Instance.SpeedUpTotalTime != 0 ? 2 : 1;
        View.Text_MPS.text = (GamePlayerDataModel.Instance.MoneyPerSec * mt).ToString();
    }

    /// <summary>
    /// Adjusts the model's money and refreshes both money labels: the main one with a short 1.2
    /// scale pulse, and the copy inside the store panel.
    /// </summary>
    public void UpdateMoney(Number money, OperationMode mode)
    {
        switch (mode)
        {
            case OperationMode.Add:
                dataModel.Money += money; break;
            case OperationMode.Subtract:
                dataModel.Money -= money; break;
        }
        View.Text_Money.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        View.Text_Money.transform.DOScale(Vector3.one, 0.2f);
        View.Text_Money.text = dataModel.Money.ToString();
        View.UI_Store.transform.Find("Panel").Find("Text_Money").GetComponentInChildren<Text>().text = dataModel.Money.ToString();

        // Duration() makes the elapsed time non-negative even if the clock moved backwards.
        var sinceFreeShovel = DateTime.Now.Subtract(lastFreeShovelDate).Duration();
        // Hides the ad marker on the create button once the player can afford the level-1 shovel
        // or the free-shovel cooldown has not yet passed; it never turns the marker on, which
        // CreateShovel does.
        if (dataModel.Money >= DataCalculator.GetMoney(DataManager.ShovelDatas[0]) || sinceFreeShovel.TotalSeconds < GameManager.Instance.freeShovelInterval)
        {
            View.Btn_Create.transform.Find("Ad").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the pending collection total and shows the gather button only while that total is
    /// non-zero.
    /// </summary>
    public void UpdateMoneyCollection(Number money, OperationMode mode)
    {

        switch (mode)
        {
            case OperationMode.Add:
                dataModel.MoneyCollection += money; break;
            case OperationMode.Subtract:
                dataModel.MoneyCollection -= money; break;

        }
        View.Text_MoneyCollection.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        View.Text_MoneyCollection.transform.DOScale(Vector3.one, 0.2f);
        View.Text_MoneyCollection.text = dataModel.MoneyCollection.ToString();
        View.Btn_Gather.gameObject.SetActive(dataModel.MoneyCollection != Number.Zero);
    }

    public void OnClickGather()
    {
        if (GameManager.Instance.isActiveGather)
        {
            gatheringTimes++;
            // With gathering active and the ad flag on, the 4th, 8th, 12th... gather plays an ad
            // whose callbacks do nothing; CallbackType is set to None so no reward path runs.
            if (gatheringTimes % 4 == 0 && GameManager.Instance.AD_gatherOn == true)
            {
                GameManager.Instance.CallbackType = AdCallbackType.None;
                AdsManager.ShowIncentivizeAds(()=> { }, () => { }, AdsManager.blockids[0]);
                Debug.Log("播放收集广告");
            }
        }
        if (dataModel.IsFirstPlay)
        {
            MonoSingleton<TeachController>.Instance.NextStep();
        }

        // The button stays hidden until UpdateMoneyCollection sees a non-zero collection again.
        View.Btn_Gather.gameObject.SetActive(false);

        // Spawns a gold object under GoldContent and resets its scale to 1.
        var gold = GameObject.Instantiate(View.Gold, View.GoldContent);

        gold.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Adds experience and levels up at most once per call, carrying the surplus; for example, with
    /// 100 needed, Exp 90 plus 30 gives 120, so Level rises by one and Exp becomes 20. Calling with
    /// 0 only refreshes the slider and label.
    /// </summary>
    public void UpdateLevel(int exp)
    {
        dataModel.Exp += exp;
        if (dataModel.Exp >= DataManager.LevelDatas[dataModel.Level - 1].Exp)
        {
            //下一个等级，经验值重算
            var left = dataModel.Exp - DataManager.LevelDatas[dataModel.Level - 1].Exp;
            dataModel.Level++;
            dataModel.Exp = left;

            //等级增加工位
            if (dataModel.shovels.Count < 25 && dataModel.Level % 2 == 0)
            {
                GetStuff(MonoSingleton<LanguageManager>.Instance[27], false);
                var fog = Resources.Load<GameObject>("Prefabs/Grid/GridFog");
                GameObject.Instantiate(fog, View.GridContent);

                ChangeGridConstraintCount(dataModel.shovels.Count + 1);
            }

            //等级增加叔叔
            if (dataModel.Level % 4 == 0 && dataModel.uncles.Count < 10)
            {
                dataModel.uncles.Add(dataModel.uncles.Count, new UncleContainer());
                MonoSingleton<AnimationController>.Instance.UpdateUncles();
                GetStuff(MonoSingleton<LanguageManager>.Instance[28], true);
            }
        }
        // Uses the requirement of the level after any level-up, so the slider maximum matches the
        // new level.
        View.Slider_Level.maxValue = DataManager.LevelDatas[dataModel.Level - 1].Exp;
        View.Slider_Level.DOValue(dataModel.Exp, 0.1f);
        View.Text_Level.text = string.Format("Lv.{0}", dataModel.Level.ToString());

    }

    /// <summary>
    /// Reports the current level as the analytics user level and as the score on the leaderboard
    /// named "leaderboard_level".
    /// </summary>
    void CommitLevelData()
    {
        Umeng.GA.SetUserLevel(dataModel.Level);

        NativeSDK.CommitScore(dataModel.Level, "leaderboard_level");
    }

    #region UI Init
    private void InitUI()
    {
        // Zero amounts and zero experience are used so each label and button is drawn from the
        // saved model without changing it.
        UpdateLevel(0);
        UpdateMoney(Number.Zero, OperationMode.Add);
        UpdateMoneyCollection(Number.Zero, OperationMode.Add);
        UpdateMission();
        UpdateMuteBtn();

        InitGrids();
        InitStore();
        InitBtn();
    }

    public void InitBtn()
    {
        ShowSpeedUp(false);
        View.Btn_Store.gameObject.SetActive(dataModel.MaxShovelLevel >= 5);
    }

    /// <summary>
    /// On a first play at teaching step 0, the first slot is seeded with the level-1 shovel. Each
    /// slot then gets a grid object, and the slot and grid are linked both ways so later code can
    /// reach either side.
    /// </summary>
    public void InitGrids()
    {
        if(dataModel.IsFirstPlay && dataModel.TeachStep==0)
        {
            dataModel.shovels[0].SetData(DataManager.ShovelDatas[0]);
        }
        foreach (var container in dataModel.shovels.Values)
        {
            var go = GameObject.Instantiate(View.Grid, View.GridContent);
            go.GetComponent<ShovelGrid>().Container = container;
            container.Grid = go.GetComponent<ShovelGrid>();
        }

        ChangeCreateText(DataManager.ShovelDatas[0]);
    }

    public void UpdateGrids()
    {
        foreach (var container in dataModel.shovels.Values)
        {
            container.Grid.InitState();
        }
    }

    /// <summary>
    /// Builds one store item for each shovel from level 2 upward. The return at the first level
    /// above 21 leaves the whole method, so UpdateStore at the end runs only if no entry exceeds
    /// level 21.
    /// </summary>
    public void InitStore()
    {
        foreach (var data in DataManager.ShovelDatas)
        {
            if (data.Level > 21) return;
            if (data.Level == 1) continue;
            var item = GameObject.Instantiate(View.StoreItem, View.StoreContent);
            item.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Shovels/" + data.Level);

            item.transform.Find("Icon").GetComponent<Image>().SetNativeSize();

            var btn_buy = item.transform.Find("Btn_Buy").GetComponent<Button>();
            var btn_lock = item.transform.Find("Btn_Lock").GetComponent<Button>();
            item.transform.Find("Name").GetComponent<Text>().text = data.ChineseName;

            item.transform.Find("Level").GetComponentInChildren<Text>().text ="Lv."+ data.Level;

            shovelDic.Add(btn_buy,data);
            btn_buy.onClick.AddListener(CreateNewShovel);
            // The lock button shows a tip naming the unlock level, which is the shovel's level
            // plus 3.
            btn_lock.onClick.AddListener(() => { ShowTips(string.Format(MonoSingleton<LanguageManager>.Instance[25], (data.Level+3).ToString())); });

        }
        UpdateStore();
    }

    /// <summary>
    /// Shows the new-shovel popup with the icon loaded by level and a Chinese or English name
    /// picked from the system language. Nothing is shown while another popup is open or during a
    /// first play.
    /// </summary>
    public void GetNewShovel(ShovelData data)
    {
        if (JudgeTipsOpened()) return;
        if (dataModel.IsFirstPlay)
        {
            return;
        }
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Box);
        var ui = View.UI_GetNew.transform;
        ui.gameObject.SetActive(true);
        var icon = ui.Find("Get").Find("Icon").GetComponent<Image>();
        icon.sprite = Resources.Load<Sprite>("Sprite/Shovels/" + data.Level);
        icon.SetNativeSize();
        ui.Find("Get").Find("Name").GetComponent<Text>().text = Application.systemLanguage.ToString() == "Chinese" || Application.systemLanguage.ToString() == "ChineseSimplified" ? data.ChineseName : data.EnglishName;
        ui.Find("Get").DOScale(1, 0.5f).ChangeStartValue(Vector3.zero, 0);
        ui.Find("Bg").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.5f), 0.5f).ChangeStartValue(Color.clear);

    }
    public void GetMoney()
    {
        if (JudgeTipsOpened()) return;
        if (dataModel.IsFirstPlay)
        {
            return;
        }
        // Offline earnings no greater than the Number parsed from "50 N" produce no popup.
        if(dataModel.GetMoneyLastTime<=new Number("50 N"))
        {
            return;
        }

        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Box);
        var ui = View.UI_GetMoney.transform;
        ui.gameObject.SetActive(true);
        ui.Find("Get").Find("Text").GetComponent<Text>().text = dataModel.GetMoneyLastTime.ToString();
        ui.Find("Get").DOScale(1, 0.1f).ChangeStartValue(Vector3.zero);
        ui.Find("Bg").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.5f), 0.1f).ChangeStartValue(Color.clear);

        // Splits the offline seconds into hours, minutes and seconds; for example, 3725 gives 1, 2
        // and 5.
        var h = (int)GameManager.Instance.offlineTimeDur / 3600;
        var m = (int)(GameManager.Instance.offlineTimeDur - h * 3600) / 60;
        var s = (int)GameManager.Instance.offlineTimeDur - h * 3600 - m * 60;
        var offline = string.Format("你离开了{0}小时{1}分钟{2}秒,获得了离线收益", h, m, s);
        if (!MonoSingleton<LanguageManager>.Instance.Chinese)
        {
            offline = string.Format("You left for {0}h{1}m{2}s. Get offline income:", h, m, s);
        }
        ui.Find("Get").Find("Offline").GetComponent<Text>().text = offline;
    }

    public void GetReward(Number money)
    {
        // The money is credited even when the popup is not shown.
        UpdateMoney(money, OperationMode.Add);
        if (JudgeTipsOpened()) return;
        if (dataModel.IsFirstPlay)
        {
            return;
        }
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Box);
        var ui = View.UI_GetReward.transform;
        ui.gameObject.SetActive(true);
        ui.Find("Get").Find("Text").GetComponent<Text>().text = money.ToString();
        ui.Find("Get").DOScale(1, 0.1f).ChangeStartValue(Vector3.zero);
        ui.Find("Bg").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.5f), 0.1f).ChangeStartValue(Color.clear);

        // Stored so QuintupleMoney can later add four more times this amount.
        dataModel.Reward = money;
    }

    /// <summary>
    /// When isAddWorkingPos is true the message is ignored and the view's working-position display
    /// is used, bypassing the open-popup check.
    /// </summary>
    public void GetStuff(string message, bool isAddWorkingPos)
    {
        if (isAddWorkingPos)
        {
            View.ShowGetWorkingPos();
            return;
        }

        if (JudgeTipsOpened()) return;
        var ui = View.UI_GetStuff.transform;
        ui.GetComponentInChildren<Text>().text = message;
        ui.gameObject.SetActive(true);
        ui.Find("Get").DOScale(1, 0.1f).ChangeStartValue(Vector3.zero);
        ui.Find("Bg").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.5f), 0.1f).ChangeStartValue(Color.clear);

        
    }
    #endregion

    /// <summary>
    /// Chooses the grid's column count from the number of slots: above 16 gives 5, 10 to 16 gives
    /// 4, 5 to 9 gives 3. At 4 or fewer the layout's current value is kept.
    /// </summary>
    public void ChangeGridConstraintCount(int count)
    {
        var layout = View.GridContent.GetComponent<GridLayoutGroup>();
        if (count > 16)
        {
            layout.constraintCount = 5;
        }
        else if (count > 9)
        {
            layout.constraintCount = 4;
        }
        else if (count > 4)
        {
            layout.constraintCount = 3;
        }
    }

    #region 按钮点击事件
    void OnClickCreate()
    {
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
        // A visible ad marker turns the create click into a rewarded ad for a free shovel;
        // otherwise the level-1 shovel is bought directly.
        if (View.Btn_Create.transform.Find("Ad").gameObject.activeSelf)
        {
            // Offline play is detected by comparing the reachability enum's name with
            // "NotReachable".
            if (Application.internetReachability.ToString() == "NotReachable")
            {
                ShowTips(MonoSingleton<LanguageManager>.Instance[24]);
                return;
            }
            // Set before the ad shows, so a failure callback can log under FreeCreate; the success
            // callback sets it again before AdCallback reads it.
            MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.FreeCreate;
            AdsManager.ShowIncentivizeAds(() =>
            {
                MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.FreeCreate;
                AdCallback();
            }, () =>
            {
                AdFailedCallback();

            }, AdsManager.blockids[3]);

        }
        else
        {
            CreateShovel(DataManager.ShovelDatas[0]);
            ChangeCreateText(DataManager.ShovelDatas[0]);
        }
    }
    /// <summary>
    /// Places a shovel of the given data in the first slot with no data and no gift box. The
    /// purchase is skipped when CallbackType is FreeCreate: no money check, no charge and no
    /// purchase count.
    /// </summary>
    public void CreateShovel(ShovelData data)
    {
        if (dataModel.IsFirstPlay)
        {
            MonoSingleton<TeachController>.Instance.NextStep();
        }
        //判断金额是否足够
        var targetMoney = DataCalculator.GetMoney(data);
        var sinceFreeShovel = DateTime.Now.Subtract(lastFreeShovelDate).Duration();
        // Lights the create button's ad marker only when all of these hold: money is short, this
        // is not a free create, the free-shovel ad flag and gathering are on, the cooldown has
        // passed, and an ad is ready.
        if (dataModel.Money < targetMoney && !(MonoSingleton<GameManager>.Instance.CallbackType == AdCallbackType.FreeCreate) && GameManager.Instance.AD_freeShovelOn &&
            GameManager.Instance.isActiveGather && sinceFreeShovel.TotalSeconds > GameManager.Instance.freeShovelInterval && AdsManager.IsReadyIncentivizeAds(AdsManager.blockids[3]))
            View.Btn_Create.transform.Find("Ad").gameObject.SetActive(true);
        if (dataModel.Money < targetMoney && !(MonoSingleton<GameManager>.Instance.CallbackType == AdCallbackType.FreeCreate))
        {
            ShowTips(MonoSingleton<LanguageManager>.Instance[18]);
            return;
        }



        // Slots are visited in the dictionary's enumeration order; the first free one is used, and
        // the method stops there.
        foreach (var container in dataModel.shovels)
        {
            if (!container.Value.HasData && !container.Value.Grid.HasGift)
            {
                container.Value.SetData(data);
                container.Value.Grid.InitState();
                container.Value.Grid.ShowFog(false);
                if (!(MonoSingleton<GameManager>.Instance.CallbackType == AdCallbackType.FreeCreate))
                {
                    // BuyTimes is indexed by shovel level minus one; together with the charge, it
                    // applies only to paid creates.
                    dataModel.BuyTimes[data.Level - 1]++;
                    UpdateMoney(targetMoney, OperationMode.Subtract);
                }

                return;
            }
        }

        // Reached only when every slot holds a shovel or a gift.
        ShowTips(MonoSingleton<LanguageManager>.Instance[21]);
    }

    private void ChangeCreateText(ShovelData data)
    {
        View.Btn_Create.transform.Find("Text").GetComponent<Text>().text = DataCalculator.GetMoney(data).ToString();
    }
    void OpenPause()
    {
        // Ignored while something is being dragged.
        if (JudgeDraging()) return;
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Change1);
        var ui = View.UI_Pause.transform;
        ui.gameObject.SetActive(true);
        var bg = ui.Find("Bg").GetComponent<Image>();
        bg.color = Color.clear;
        bg.DOColor(new Color(0, 0, 0, 0.2f), 0.5f);
        // The panel drops in from y 1300 to 0 with an overshoot ease, while the back button moves
        // from -1050 up to -674.
        ui.Find("Panel").DOLocalMoveY(0, 0.2f).ChangeStartValue(new Vector3(0, 1300, 0)).SetEase(Ease.OutBack);
        ui.Find("Btn_Back").DOLocalMoveY(-674, 0.2f).ChangeStartValue(new Vector3(0, -1050, 0)).SetEase(Ease.InBack);
    }

    /// <summary>
    /// For every store entry: writes the price on the buy button, shows buy or lock, hides the name
    /// as "?????" while locked, and tints the icon black until that level has been reached. For
    /// example, with MaxShovelLevel 8, levels up to 5 are buyable and icons up to level 8 show in
    /// white.
    /// </summary>
    private void UpdateStore()
    {
        foreach (var shovel in shovelDic)
        {
            var button = shovel.Key.gameObject;
            var lockButton = shovel.Key.transform.parent.Find("Btn_Lock").gameObject;

            shovel.Key.GetComponentInChildren<Text>().text = DataCalculator.GetMoney(shovel.Value).ToString();
            bool isOpened = shovel.Value.Level + 3 <= dataModel.MaxShovelLevel || shovel.Value.Level == 1;
            button.SetActive(isOpened);
            lockButton.SetActive(!isOpened);

            var nameText = shovel.Key.transform.parent.Find("Name").GetComponent<Text>();
            // Looks the name up again in ShovelDatas at Level - 1, which assumes that list is
            // ordered by level starting at 1.
            nameText.text = isOpened ? (Application.systemLanguage.ToString() == "Chinese" || Application.systemLanguage.ToString() == "ChineseSimplified" ? DataManager.ShovelDatas[shovel.Value.Level - 1].ChineseName : DataManager.ShovelDatas[shovel.Value.Level - 1].EnglishName) : "?????";
            shovel.Key.transform.parent.Find("Icon").GetComponent<Image>().color = shovel.Value.Level <= dataModel.MaxShovelLevel ? Color.white : Color.black;

        }
    }
    private void CreateNewShovel()
    {
        // The clicked buy button is taken from the event system's current selection and mapped
        // back to its shovel through shovelDic.
        var btn = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
        CreateShovel(shovelDic[btn]);
        UpdateStore();

    }
    void OpenStore()
    {
        if (JudgeDraging()) return;
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Change1);
        // While the store tutorial is pending, the click advances that tutorial instead of opening
        // the store.
        if (dataModel.StoreTeach)
        {
            MonoSingleton<TeachController>.Instance.NextStep(TeachType.Store);
            return;
        }
        var ui = View.UI_Store.transform;
        UpdateStore();
        ui.gameObject.SetActive(true);
        var bg = ui.Find("Bg").GetComponent<Image>();
        bg.color = Color.clear;
        bg.DOColor(new Color(0, 0, 0, 0.2f), 0.7f);
        ui.Find("Panel").DOLocalMoveY(152, 0.2f).ChangeStartValue(new Vector3(0, 1400, 0)).SetEase(Ease.OutBack);
        ui.Find("Btn_Back").DOLocalMoveY(-674, 0.2f).ChangeStartValue(new Vector3(0, -1050, 0)).SetEase(Ease.OutBack);

    }

    void OnClickAd()
    {
        var btn = EventSystem.current.currentSelectedGameObject;
        // Ad buttons dimmed by ShowSpeedUp are no longer pure white, so clicks on them are
        // ignored.
        if (btn.GetComponent<Image>().color != Color.white) return;
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
        // During the ad tutorial, a click on the speed-up button only advances the tutorial.
        if (dataModel.AdTeach && btn == View.Btn_Ad_SpeedUp.gameObject)
        {
            MonoSingleton<TeachController>.Instance.NextStep(TeachType.Ad);
            return;
        }
        if (Application.internetReachability.ToString() == "NotReachable")
        {
            ShowTips(MonoSingleton<LanguageManager>.Instance[24]);
            return;
        }
        // Picks the ad block and pending reward type from the clicked button; any other button
        // keeps block 0 and leaves CallbackType unchanged.
        string id = AdsManager.blockids[0];
        if (btn == View.Btn_Ad_SpeedUp.gameObject)
        {
            MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.SpeedUp;
            id = AdsManager.blockids[2];
        }
        else if (btn == View.Btn_Ad_Double.gameObject)
        {
            MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.DoubleMoney;
            id = AdsManager.blockids[2];
        }
        else if (btn == View.Btn_Ad_Quintuple.gameObject)
        {
            MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.QuintupleMoney;
            id = AdsManager.blockids[1];
        }

        AdsManager.ShowIncentivizeAds(() =>
        {
            AdCallback();
        }, () =>
        {
            AdFailedCallback();
        }, id);
    }
    /// <summary>
    /// Shows a failure tip, logs the failure under the pending type, then clears the type so a
    /// later callback cannot reuse it.
    /// </summary>
    public void AdFailedCallback()
    {
        ShowTips(MonoSingleton<LanguageManager>.Instance[41]);
        switch (MonoSingleton<GameManager>.Instance.CallbackType)
        {
            case AdCallbackType.FreeCreate:
                Umeng.Analytics.Event("CreateShovel", "AdPlayFailed");
                ExternalManager.TrackEvent("CreateShovel", "AdPlayFailed");
                break;
            case AdCallbackType.DoubleMoney:
                Umeng.Analytics.Event("DoubleMoney", "AdPlayFailed");
                ExternalManager.TrackEvent("DoubleMoney", "AdPlayFailed");
                break;
            case AdCallbackType.QuintupleMoney:
                Umeng.Analytics.Event("QuintupleMoney", "AdPlayFailed");
                ExternalManager.TrackEvent("QuintupleMoney", "AdPlayFailed");
                break;
            case AdCallbackType.SpeedUp:
                Umeng.Analytics.Event("SpeedUp", "AdPlayFailed");
                ExternalManager.TrackEvent("SpeedUp", "AdPlayFailed");
                break;
        }
        MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.None;
    }

    /// <summary>
    /// Applies the reward for the pending type, logs success, and resets the type to None
    /// afterwards. The reset must come last, because CreateShovel reads FreeCreate to skip the
    /// charge.
    /// </summary>
    public void AdCallback()
    {
        switch (MonoSingleton<GameManager>.Instance.CallbackType)
        {
            case AdCallbackType.FreeCreate:
                CreateShovel(DataManager.ShovelDatas[0]);
                Debug.Log("获得免费铲子");
                // Restarts the free-shovel cooldown used by UpdateMoney and CreateShovel.
                lastFreeShovelDate = DateTime.Now;
                View.Btn_Create.transform.Find("Ad").gameObject.SetActive(false);
                Umeng.Analytics.Event("CreateShovel", "AdPlaySuccess");
                ExternalManager.TrackEvent("CreateShovel", "AdPlaySuccess");

                break;
            case AdCallbackType.DoubleMoney:
                DoubleMoney();
                Umeng.Analytics.Event("DoubleMoney", "AdPlaySuccess");
                ExternalManager.TrackEvent("DoubleMoney", "AdPlaySuccess");
                break;
            case AdCallbackType.QuintupleMoney:
                QuintupleMoney();
                Umeng.Analytics.Event("QuintupleMoney", "AdPlaySuccess");
                ExternalManager.TrackEvent("QuintupleMoney", "AdPlaySuccess");
                break;
            case AdCallbackType.SpeedUp:
                SpeedUp();
                Umeng.Analytics.Event("SpeedUp", "AdPlaySuccess");
                ExternalManager.TrackEvent("SpeedUp", "AdPlaySuccess");
                break;
        }
        MonoSingleton<GameManager>.Instance.CallbackType = AdCallbackType.None;
    }
    /// <summary>
    /// Each ad adds 20 to the speed-up total; the start time is recorded only when no speed-up was
    /// running.
    /// </summary>
    void SpeedUp()
    {
        if (dataModel.SpeedUpTotalTime == 0)
        {
            dataModel.SpeedUpStartTime = DateTime.Now;
        }
        dataModel.SpeedUpTotalTime += 20;
        MonoSingleton<GameManager>.Instance.StartTimer();
        ShowSpeedUp(false);
    }

    public void ShowSpeedUp(bool state)
    {
        AdActive = state;
        var images = View.Btn_Ad_SpeedUp.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            // Inactive state draws the button's images at alpha 66/255, which OnClickAd treats as
            // disabled.
            image.color = state ? Color.white : new Color(1, 1, 1, 66f / 255f);
        }
        View.Btn_Ad_SpeedUp.transform.Find("Ad").gameObject.SetActive(state);
    }

    public void UpdateTimer(int time)
    {
        // Formats seconds as two-digit minutes and seconds; for example, 125 gives "02:05".
        View.Timer.text = string.Format("{0:d2}:{1:d2}", time / 60, time % 60);
    }

    public void DoubleMoney()
    {
        Debug.Log("s双倍奖励");
        // Adds the last offline earnings a second time through the mediator held by GameManager,
        // then closes the popup.
        MonoSingleton<GameManager>.Instance.Mediator.UpdateMoney(MonoSingleton<GameManager>.Instance.Mediator.dataModel.GetMoneyLastTime, OperationMode.Add);
        if (!MonoSingleton<LanguageManager>.Instance.Chinese)
            MonoSingleton<GameManager>.Instance.Mediator.ShowTips(string.Format("You get {0} more coins!", MonoSingleton<GameManager>.Instance.Mediator.dataModel.GetMoneyLastTime));
        else
            MonoSingleton<GameManager>.Instance.Mediator.ShowTips(string.Format("你获得了 {0} 额外的金币!", MonoSingleton<GameManager>.Instance.Mediator.dataModel.GetMoneyLastTime));
        OnClickBack();
    }

    public void QuintupleMoney()
    {
        // GetReward already credited the reward once, so adding four more times gives five in
        // total; for example, 100 becomes 500.
        UpdateMoney(dataModel.Reward * 4, OperationMode.Add);
        OnClickBack();
    }

    /// <summary>
    /// Closes the first visible reward popup, checked in the order new shovel, money, reward,
    /// message, and fades it out before deactivating it. With no popup open, it slides away the
    /// store or the pause panel instead.
    /// </summary>
    void OnClickBack()
    {
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Change2);
        if (JudgeTipsOpened())
        {
            var ui = View.UI_GetNew.activeSelf ? View.UI_GetNew.transform : View.UI_GetMoney.activeSelf ? View.UI_GetMoney.transform : View.UI_GetReward.activeSelf ? View.UI_GetReward.transform : View.UI_GetStuff.transform;
            ui.Find("Bg").GetComponent<Image>().DOColor(Color.clear, 0.1f);
            ui.Find("Get").DOScale(0, 0.1f).OnComplete(() =>
            {
                ui.gameObject.SetActive(false);
            });
            // Closing a popup at highest shovel level 5 starts the store tutorial if it is still
            // pending.
            if (dataModel.MaxShovelLevel == 5 && dataModel.StoreTeach)
            {
                MonoSingleton<TeachController>.Instance.NextStep(TeachType.Store);
            }
        }
        else if (View.UI_Store.activeSelf || View.UI_Pause.activeSelf)
        {
            var ui = View.UI_Store.activeSelf ? View.UI_Store.transform : View.UI_Pause.transform;
            ui.Find("Bg").GetComponent<Image>().DOColor(Color.clear, 0.5f);
            ui.Find("Btn_Back").DOLocalMoveY(-1050, 0.2f).SetEase(Ease.InBack);
            ui.Find("Panel").DOLocalMoveY(1400, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
            {
                ui.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Tips are suppressed during a first play. Stopping every coroutine on the view cancels the
    /// hide step of an earlier tip, so the new text restarts the timing.
    /// </summary>
    public void ShowTips(string content)
    {
        if(dataModel.IsFirstPlay)
        {
            return;
        }
        View.StopAllCoroutines();
        View.StartCoroutine(TipsMove(content));
    }
    /// <summary>
    /// Slides the tip from y 67 to -130, holds it for 1.5 seconds, then slides it back and
    /// deactivates it; DOKill first stops any tween still running on it.
    /// </summary>
    IEnumerator TipsMove(string content)
    {
        var tips = View.UI_Tips.transform;

        tips.DOKill();
        tips.gameObject.SetActive(true);
        tips.Find("Text").GetComponent<Text>().text = content;
        tips.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -130), 0.2f).ChangeStartValue(new Vector2(0, 67)).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(1.5f);

        tips.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 67), 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            View.UI_Tips.SetActive(false);
        });
    }
    /// <summary>
    /// Puts a gift box on the first slot that has no shovel and no gift, and locks that grid
    /// against dragging and pressing. Nothing happens when every slot is taken.
    /// </summary>
    public void CreateGiftBox()
    {
        ShovelGrid emptyGrid = null;
        foreach (var container in dataModel.shovels.Values)
        {
            if (!container.HasData && !container.Grid.HasGift)
            {
                emptyGrid = container.Grid;
                break;
            }
        }

        if (emptyGrid == null)
        {
            return;
        }

        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Put);
        var giftObject = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/GiftBox"), emptyGrid.transform);
        var gift = giftObject.GetComponent<GiftBox>();
        gift.grid = emptyGrid;
        emptyGrid.HasGift = true;
        emptyGrid.CannotDrag = true;
        emptyGrid.CannotPress = true;
    }

    /// <summary>
    /// 任务判定
    /// </summary>
    public void UpdateMission()
    {
        // After the last mission (25) the panel stays hidden.
        if (dataModel.MissionLevel > 25) { View.UI_Mission.SetActive(false); return; }
        // The mission counts as finished once any shovel has reached the mission's level; until
        // then the text names the target level.
        if (dataModel.MaxShovelLevel < dataModel.MissionLevel)
        {
            View.UI_Mission.transform.Find("Unfinished").gameObject.SetActive(true);
            View.UI_Mission.transform.Find("Finished").gameObject.SetActive(false);
            View.Text_Mission.text = string.Format(MonoSingleton<LanguageManager>.Instance[14], dataModel.MissionLevel);
        }
        else
        {
            View.UI_Mission.transform.Find("Unfinished").gameObject.SetActive(false);
            View.UI_Mission.transform.Find("Finished").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// During a first play this advances the tutorial instead of paying out; otherwise it pays five
    /// times the level's AngelReward through GetReward. Either way the mission level rises, and
    /// past 25 the panel is hidden.
    /// </summary>
    public void OnClickComplete()
    {
        if (dataModel.IsFirstPlay)
        {
            MonoSingleton<TeachController>.Instance.NextStep();
        }
        else
        {
            GetReward(DataManager.RewardDatas[dataModel.Level - 1].AngelReward * 5);
        }
        dataModel.MissionLevel++;
        if (dataModel.MissionLevel < 26)
        {
            UpdateMission();
        }
        else
        {
            View.UI_Mission.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shortens large ints: above 100,000,000 they become millions ("123M" for 123,456,789), and
    /// above 1,000,000 thousands ("5000K" for 5,000,000). Division truncates.
    /// </summary>
    public string MoneyFormat(int money)
    {
        if (money > 100000000)
        {
            return (money / 1000000).ToString() + "M";
        }
        if (money > 1000000)
        {
            return (money / 1000).ToString() + "K";
        }
        return money.ToString();
    }

    /// <summary>
    /// True while any of the four reward or message popups is active; used to keep them from
    /// stacking.
    /// </summary>
    public bool JudgeTipsOpened()
    {
        return View.UI_GetNew.activeSelf || View.UI_GetMoney.activeSelf || View.UI_GetReward.activeSelf || View.UI_GetStuff.activeSelf;
    }
    /// <summary>
    /// A child under ItemContent is treated as a drag in progress.
    /// </summary>
    public bool JudgeDraging()
    {
        return View.ItemContent.childCount != 0;
    }

    void OnClickRank()
    {
        Debug.Log("排行榜");
        ExternalManager.ShowLeadboard("leaderboard_level");
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
    }

    void OnClickCollect()
    {
        Debug.Log("收藏");
        NativeSDK.RateApp("https://play.google.com/store/apps/details?id=com.elrivik.miner");
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
    }

    void OnClickMute()
    {
        MonoSingleton<AudioController>.Instance.PlaySound(AudioType.Click);
        Debug.Log("关闭声音 ");
        dataModel.IsMute = !dataModel.IsMute;
        UpdateMuteBtn();
    }

    void UpdateMuteBtn()
    {
        // Index 1 of Sprite_Mute is the muted icon and index 0 the unmuted one.
        View.Btn_Mute.transform.Find("Image").GetComponent<Image>().sprite = dataModel.IsMute ? View.Sprite_Mute[1] : View.Sprite_Mute[0];
    }
    #endregion
}
