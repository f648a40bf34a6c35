/*
 * Shows one nitro core at a time with its level, stars, attributes and skill, and lets the player
 * upgrade, evolve or buy it, collect its chips and open related screens. On open, ImplentOnRender
 * turns the UI parameter into curTreasureSpaceType. Init then picks a core id, builds the core
 * list and draws it through RefreshDetail, and SetAv brings the avatar and core model into view.
 * currentInfo is the shared state. RefreshDetail sets it, and every button handler reads it.
 * OnUpdata and ChooseCoreItem re-read the controller's chosen core and redraw. FixedUpdate spins
 * the model while modelRotation is set.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoreView : UIScriptBase
{
    [SerializeField]
    public Vector3 ModelQuaternion; //模型角度
    public Sprite YellowFGSprit;
    public Sprite RedFGSprit;
    public CoreTypeIcon CoreTypeIcon;
    public Text Name;
    public Text Lv;         //等级
    public CoreUprgadeItem[] UpgradeItem;
    public CoreUpStarItem[] UpstarItem;
    public GameObject EvoEffect; //进化特效
    public Image[] AttSkillIcon;
    public Text[] AttSkillDetail;
    public Toggle TabUpgrade;
    public Toggle TabEvocute;
    public Toggle TabSkill;
    public ScrollRect scrollrect;
    public Text SplitText;
    public Slider SplitSlider;
    public Text SplitMax, PiecesNum;
    public Image PiecesCoreIcon;
    public SingleUIResponse AddBtn;

    public SingleUIResponse StrenthBtn;
    public SingleUIResponse EvoBtn;
    public GameObject LightCircle;
    public Text StrenthText, EvoText;
    public Image EvoIcon;
    public GameObject StrenthMaxBtn, EvoMaxBtn;
    public SingleUIResponse DevBtn;
    public GameObject GoldIcon, DiamondIcon, MaxEvo;
    public Text Cost;
    public SingleUIResponse TreeBtn;
    public SingleUIResponse BlackTecBtn;
    public Image GreenLoadImage;
    public Image YellowLoadImage;
    public GameObject LevelSliderParticlesys;
    public GameObject StarSliderParticlesys;

    public uGUICommonIcon SkillImg;
    public Text UpText;
    public GameObject CoreItem;
    public GameObject StarPrefab;
    /// <summary>
    /// Indexed by star number in SyncStarEvo. Entry i is the (i+1)th star of the current row, and
    /// StarNext is the matching preview row.
    /// </summary>
    public GameObject[] StarNow;
    public GameObject[] StarNext;
    //Attribute
    public GameObject AttUpgrade;
    public GameObject AttEvo;
    public GameObject AttSkill;
    public Transform AvPoint;
    public Transform RideAvPoint;
    public ImageExtensionAni UpgrateAni;
    public ImageExtensionAni EvoAni;
    public ImageExtensionAni DevAni;
    /// <summary>
    /// The core on display. Written by RefreshDetail and read by every handler, so a handler acts
    /// on whichever core was drawn last.
    /// </summary>
    private NitroCoreInfo currentInfo;
    private List<CoreListItem> items = new List<CoreListItem>();
    /// <summary>
    /// Transform of the model shown by ModelObjectController. It is cached in SetAv and turned in
    /// FixedUpdate.
    /// </summary>
    private Transform model3d;
    private bool modelRotation = false;
    [HideInInspector]
    public TreasureSpaceType curTreasureSpaceType;
    /// <summary>
    /// Pool of star objects cloned from StarPrefab. It only grows, and spare entries stay hidden.
    /// </summary>
    private List<GameObject> starList = new List<GameObject>();

    protected override void ImplentOnRender()
    {
        var para = GetUIPara();
        // A nonzero int parameter becomes the treasure space type, and anything else gives None.
        // Init later casts the same parameter to CoreViewType to pick a tab.
        if ((para is int) && (int)para != 0)
        {
            curTreasureSpaceType = (TreasureSpaceType)(int)para;
        }
        else
        {
            curTreasureSpaceType = TreasureSpaceType.None;
        }
        GuideEventSender.SendCanvasOpenEvt( UIRootType.Core);
        MainScene.getInstance().ChangeToUp();
        Init();
        base.ImplentOnRender();
        // SetAv sets this flag to true again when its slide-in tween ends.
        modelRotation = true;
        SetAv();
    }

    protected override void CloseOnRender()
    {
        // Resets the click type, stops the current nitro model and halts the spin before the close
        // event is sent.
        NitroCoreInfoController.Instance.RestCoreClickType();
        ModelObjectController.Instance.StartCurNitro(false);
        modelRotation = false;
        GuideEventSender.SendCanvasCloseEvt(  UIRootType.Core);
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        var info = NitroCoreInfoController.Instance.GetChoosenInfo();
        // A null choice keeps the previous currentInfo, so the redraw shows the core drawn last.
        if (info != null)
        {
            currentInfo = info;
        }
        RefreshCurrent();
        CreateCoreList();
        base.OnUpdata(0);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 切换核心
    /// </summary>
    public void ChooseCoreItem()
    {
        var info = NitroCoreInfoController.Instance.GetChoosenInfo();
        if (info != null)
        {
            currentInfo = info;
        }
        RefreshCurrent();
        CreateCoreList();
        // In both branches the 3D model switches to the newly chosen core's id.
        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            ModelObjectController.Instance.SetCurNitro(info.Id);
        }
        else
        {
            ModelObjectController.Instance.SetCurNitro(info.Id);
        }

    }

    private void FixedUpdate()
    {
        if (modelRotation && model3d)
        {
            var euler = model3d.transform.eulerAngles;
            // Turns 10 degrees per second about Y. Scaling by fixedDeltaTime keeps the rate
            // independent of the fixed step; for example, a 0.02 s step turns 0.2 degrees.
            model3d.transform.eulerAngles = new Vector3(euler.x, euler.y - 10 * Time.fixedDeltaTime, euler.z);
        }
    }

    private void Start()
    {
        // Rows 0 to 2 of UpgradeItem and UpstarItem carry the labels for max nitro, emission speed
        // and score addition. This is the same order RefreshDetail fills them in.
        UpgradeItem[0].SetAttText(ExtensionFunction.GetLanguage("attr_1007"), ExtensionFunction.GetLanguage("attr_desc_001"));
        UpgradeItem[1].SetAttText(ExtensionFunction.GetLanguage("attr_1023"), ExtensionFunction.GetLanguage("attr_desc_002"));
        UpgradeItem[2].SetAttText(ExtensionFunction.GetLanguage("attr_1018"), ExtensionFunction.GetLanguage("attr_desc_003"));
        UpstarItem[0].SetEvoText(ExtensionFunction.GetLanguage("attr_1007"));
        UpstarItem[1].SetEvoText(ExtensionFunction.GetLanguage("attr_1023"));
        UpstarItem[2].SetEvoText(ExtensionFunction.GetLanguage("attr_1018"));
        // Row 3 shows the core's reward name instead of an attribute. RefreshDetail rewrites it
        // each time a core is drawn.
        UpstarItem[3].SetEvoText(BpUtil.ReplaceRichText(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(
            ResourceManager.PackRewardBasePara(currentInfo).namePath)));
        // Wires each button to its handler.
        AddBtn.AddEvent(AddSplit);
        StrenthBtn.AddEvent(OnUpgrade);
        EvoBtn.AddEvent(OnEvo);
        TreeBtn.AddEvent(OnTreeBtn);
        BlackTecBtn.AddEvent(OnBlackTecBtn);
        DevBtn.AddEvent(OnBuy);
    }


    private void Init()
    {
        int id = 0;
        // Treasure-space modes start on the core last used there, and other modes start on the
        // worn core.
        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            id = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().lastCoreId;
        }
        else
        {
            id = NitroCoreInfoController.Instance.OnWearedCore;
        }        
        
        // The controller is told the chosen id before the list is built and the detail is drawn.
        NitroCoreInfoController.Instance.ChooseWear(id);
        CreateCoreList();
        var info = NitroCoreInfoController.Instance.GetCoreInfo(id);
        NitroCoreInfoController.Instance.GetBlackTecItems(info);
        RefreshDetail(info);

        var param = GetUIPara();
        // Only OnUpgrade and OnUpstar change tabs. Other values, and a null parameter, leave the
        // tabs as they are.
        if (param != null)
        {
            switch ((CoreViewType)(int)param)
            {
                case CoreViewType.OnUpgrade:
                    ShowUpgrade();
                    break;
                case CoreViewType.OnUpstar:
                    ShowEvo();
                    break;
            }
        }
    }

    private void CreateCoreList()
    {
        var list = NitroCoreInfoController.Instance.GetCoreListInfo();
        // The same items list is passed on every call, together with CoreItem as the template and
        // the controller's current core list.
        SingletonBase<ItemsCreater>.getInstance().Create<CoreListItem, NitroCoreInfo>("CoreList", items, list, CoreItem);
    }

    private void SetAv()
    {
        // Treasure-space modes show the avatar of the last rabbit used there and load the last
        // core by id. Other modes show the race avatar and start the current nitro model.
        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            var avId = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().lastRabbitId;
            MainScene.getInstance().ChangeRabbit4Up(GameManager._Player.GetRabbit(avId).NowAvId);
            ModelObjectController.Instance.SetCurNitro(SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().lastCoreId);
        }
        else
        {
            MainScene.getInstance().ChangeRabbit4Up(GameManager._Player.GetOnRaceAv());
            ModelObjectController.Instance.StartCurNitro(true);
        }
        // Cached so FixedUpdate can spin it.
        model3d = ModelObjectController.Instance.GetCurrent().transform;
        var pos = model3d.position;
        // The model is pushed 10 units backward, then after a 1 s delay it tweens back to its
        // first position over 0.5 s. For example, a model at (0,0,0) facing +Z starts at
        // (0,0,-10).
        model3d.position += model3d.forward * -10;
        model3d.DOMove(pos, 0.5f).SetDelay(1).OnComplete(() =>
        {
            modelRotation = true;
        });
    }

    private void RefreshCurrent()
    {
        // Does nothing until a core has been drawn once.
        if (currentInfo != null)
        {
            NitroCoreInfoController.Instance.GetBlackTecItems(currentInfo);
            RefreshDetail(currentInfo);
        }
    }

    private void RefreshDetail(NitroCoreInfo info)
    {
        // Set first because SetDevBtn and the UpstarItem[3] line read currentInfo rather than the
        // info parameter.
        this.currentInfo = info;
        SplitText.text = info.GetSplitProcessStr();
        PiecesNum.text = info.GetSplitProcessStr();
        // Both fill amounts come from the controller, with the flag true for the yellow bar and
        // false for the green bar.
        YellowLoadImage.fillAmount = NitroCoreInfoController.Instance.SetBlackTecIconValue(info, true);
        GreenLoadImage.fillAmount = NitroCoreInfoController.Instance.SetBlackTecIconValue(info, false);
        // At max star the split progress text gives way to SplitMax.
        ExtensionFunction.Visible(SplitText, !info.IsMaxStar);
        ExtensionFunction.Visible(SplitMax, info.IsMaxStar);
        string icon = info.BaseInfo.coreIcon;
        uGUIPlayTool.LoadTextruePrefab(icon, PiecesCoreIcon, true);
        uGUIPlayTool.LoadTextruePrefab(icon, EvoIcon, true);
        uGUIPlayTool.LoadTextruePrefab(icon, EvoAni._imgAfter, true);
        EvoText.text = info.GetEvoBtnText().ToString();

        for (int i = 0; i < UpstarItem.Length; i++)
        {
            // The flag is true only for the last row, which shows the skill rather than a numeric
            // attribute.
            UpstarItem[i].SetNowProperty(info, UpstarItem.Length - 1 == i);
            UpstarItem[i].SetNextProperty(info, UpstarItem.Length - 1 == i);
        }
        UpstarItem[3].SetEvoText(BpUtil.ReplaceRichText(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(
            ResourceManager.PackRewardBasePara(currentInfo).namePath)));
        SplitSlider.value = info.GetSplitProcess();
        Name.text = GetLangConstant(info.BaseInfo.coreName);
        // Formats the localized level title with the current level, then appends "/" and the cap.
        // At level 5 of 30 the label ends in "/30".
        this.Lv.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), info.NowLevel) + "/" + info.Maxlevel;

        SkillImg.ShowIcon(info.GetSkilLocalBase());
        SkillImg.ShowLv(info);

        SyncStarList(info.NowStar, info.MaxStarNum);
        SyncStarEvo(info.NowStar, info.MaxStarNum, info.IsMaxStar);
        // Grey material used only when the core is not owned. Owned cores clear the material to
        // show normal colors.
        var unGray = SingletonBase<GameAssetManager>.getInstance()
            .LoadPrefab("iShader/UIGrayScale", true) as Material;
        StrenthText.text = info.UpgradeCost.ToString();

        RefreshUpgrade();

        // Owned cores get skill frame 2 and the upgrade and evolve buttons, with the buy button
        // hidden. Unowned cores get frame 1, hide all four upgrade and evolve buttons and show the
        // buy button.
        if (info.IsHas)
        {
            SkillImg._icon.material = null;
            SkillImg._bg.material = null;
            uGUIPlayTool.LoadTextruePrefab("Frame/Skill/skill_frame2", SkillImg._frame, true);
            ExtensionFunction.Visible(DevBtn, false);
            RefreshSkill();
            RefreshEvo();
        }
        else
        {
            SkillImg._icon.material = unGray;
            SkillImg._bg.material = unGray;
            uGUIPlayTool.LoadTextruePrefab("Frame/Skill/skill_frame1", SkillImg._frame, true);
            ExtensionFunction.Visible(EvoBtn, false);
            ExtensionFunction.Visible(EvoMaxBtn, false);
            ExtensionFunction.Visible(StrenthBtn, false);
            ExtensionFunction.Visible(StrenthMaxBtn, false);
            SetDevBtn();
        }

        // Before unlock, the base default property stands in for the current values shown.
        var property = info.IsUnlocked ? info.NowProperty : info.BaseInfo.defaultPropertyl;
        var maxNitro = property.maxNitro;
        var emissionSpeed = property.GetEmission();
        var scoreAddition = property.GetScoreAddition();

        AttSkillDetail[0].text = BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("title_mall_skillinfo") + ":", 18) + BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage(info.GetSkillDescId()));

        // Each row gets its fill percent, the shown value, whether the current value equals the
        // max, and the max value as text.
        UpgradeItem[0].Upgrade(info.GetMaxNitroPer(), maxNitro.ToString(),
                                                      info.NowProperty.maxNitro == info.MaxProperty.maxNitro, info.MaxProperty.maxNitro.ToString());
        // The max emission is stored in hundredths of a percent, so 1250 is shown as "12.5%".
        UpgradeItem[1].Upgrade(info.GetCustomSpeedPer(), emissionSpeed,
                                                       info.NowProperty.emissionSpeed == info.MaxProperty.emissionSpeed, (info.MaxProperty.emissionSpeed / 100f).ToString("##.#") + "%");
        // Divided by 100 without a format, so 1200 shows "12%" and 1250 shows "12.5%".
        UpgradeItem[2].Upgrade(info.GetScoreAddtionPer(), scoreAddition,
                                                       info.NowProperty.scoreAddition == info.MaxProperty.scoreAddition, (info.MaxProperty.scoreAddition / 100f) + "%");

        // A CoreType of None hides the type icon, and any other type sets its content from the
        // enum's int value.
        if (info.BaseInfo.CoreType != CoreType.None)
        {
            ExtensionFunction.Visible(CoreTypeIcon, true);
            CoreTypeIcon.SetContent((int)info.BaseInfo.CoreType);
        }
        else
        {
            ExtensionFunction.Visible(CoreTypeIcon, false);
        }
    }

    private void SetDevBtn()
    {
        //购买模式
        if (!currentInfo.IsHas)
        {
            // Only CoreBuyType.Gold counts as a gold purchase. Any other buy type shows the
            // diamond icon and diamond cost.
            var buyByGold = currentInfo.BuyType == CoreBuyType.Gold;
            ExtensionFunction.Visible(DevBtn, true);
            ExtensionFunction.Visible(GoldIcon, buyByGold);
            ExtensionFunction.Visible(DiamondIcon, !buyByGold);
            Cost.text = buyByGold ? currentInfo.BaseInfo.goldCost.ToString() : currentInfo.BaseInfo.diamonCost.ToString();
            // The amount the buy animation shows being spent, for example "-500" for a cost of
            // 500.
            DevAni._txtAfter.text = "-" + Cost.text;
        }
    }

    private void SyncStarEvo(int nowStar, int maxStarNum, bool isMaxStar)
    {
        ExtensionFunction.Visible(MaxEvo, false);
        // StarNow and StarNext must hold at least maxStarNum entries. All of them are reset:
        // current stars off, preview parents on, preview stars off.
        for (int i = 0; i < maxStarNum; i++)
        {
            ExtensionFunction.Visible(StarNow[i], false);
            ExtensionFunction.Visible(StarNext[i].transform.parent, true);
            ExtensionFunction.Visible(StarNext[i], false);
        }

        // Lights the first nowStar stars in both rows.
        for (int i = 0; i < nowStar; i++)
        {
            ExtensionFunction.Visible(StarNow[i], true);
            ExtensionFunction.Visible(StarNext[i], true);
        }
        // At max star the whole preview row is hidden and MaxEvo is shown. Otherwise one more
        // preview star is lit, so nowStar 2 of 5 shows 2 current stars and 3 preview stars.
        if (isMaxStar)
        {
            for (int i = 0; i < maxStarNum; i++)
            {
                ExtensionFunction.Visible(StarNext[i].transform.parent, false);
            }
            ExtensionFunction.Visible(MaxEvo, true);
        }
        else
        {
            ExtensionFunction.Visible(StarNext[nowStar], true);
        }
    }

    private void SyncStarList(int nowLv, int MaxLv)
    {
        // Hides every pooled star first, so stars beyond MaxLv stay hidden when a core with fewer
        // stars is drawn.
        for (int i = 0; i < starList.Count; i++)
        {
            ExtensionFunction.Visible(starList[i], false);
        }
        for (int i = 0; i < MaxLv; i++)
        {
            if (i >= starList.Count)
            {
                // Clones are placed under the prefab's parent with its scale, a zero local
                // rotation and position, and the layout is left to the parent.
                var newItem = UnityEngine.Object.Instantiate(StarPrefab) as GameObject;
                newItem.transform.SetParent(StarPrefab.transform.parent);
                newItem.transform.localScale = StarPrefab.transform.localScale;
                newItem.transform.localEulerAngles = Vector3.zero;
                newItem.transform.localPosition = Vector3.zero;
                starList.Add(newItem);
            }
            // Child 0 is the filled mark, so nowLv 3 and MaxLv 5 give five stars with the first
            // three filled.
            ExtensionFunction.Visible(starList[i].transform.GetChild(0), i < nowLv);
            ExtensionFunction.Visible(starList[i], true);
        }

    }

    private void AddSplit()
    {
        // Unowned cores only get a tip, and owned cores open the chip guide for this core's chip
        // id.
        if (!currentInfo.IsHas)
        {
            GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("10050"));
            return;
        }
        LuaCavManager.PushCavNode(UIRootType.PopGuide, currentInfo.BaseInfo.coreChipId);
    }

    private void ShowUpgrade()
    {
        // Only the tab toggles are set, and their own handlers switch the shown panel.
        TabUpgrade.isOn = true;
        TabEvocute.isOn = false;
        TabSkill.isOn = false;
    }

    private void RefreshUpgrade()
    {
        for (int i = 0; i < UpgradeItem.Length; i++)
        {
            // Clears every row's particle effect before the button state is decided.
            ExtensionFunction.Visible(UpgradeItem[i].particleSys, false);
        }
        // Fetches the core by id from the controller instead of trusting currentInfo, so ownership
        // and level are current.
        var info = NitroCoreInfoController.Instance.GetCoreInfo(currentInfo.Id);
        if (info.IsHas)
        {
            // At max level the upgrade button is swapped for the max marker.
            if (info.IsMaxLevel)
            {
                ExtensionFunction.Visible(StrenthBtn, false);
                ExtensionFunction.Visible(StrenthMaxBtn, true);
            }
            else
            {
                ExtensionFunction.Visible(StrenthBtn, true);
                ExtensionFunction.Visible(StrenthMaxBtn, false);
            }
        }
        else
        {
            // Unowned cores hide both upgrade buttons and show the buy button.
            ExtensionFunction.Visible(StrenthBtn, false);
            ExtensionFunction.Visible(StrenthMaxBtn, false);
            SetDevBtn();
        }
    }

    private void ShowEvo()
    {
        TabUpgrade.isOn = false;
        TabEvocute.isOn = true;
        TabSkill.isOn = false;
    }

    private void RefreshEvo()
    {
        ExtensionFunction.Visible(EvoEffect, false);
        // Same pattern as RefreshUpgrade, but keyed on max star and the evolve buttons.
        var info = NitroCoreInfoController.Instance.GetCoreInfo(currentInfo.Id);
        if (info.IsHas)
        {
            if (info.IsMaxStar)
            {
                ExtensionFunction.Visible(EvoBtn, false);
                ExtensionFunction.Visible(EvoMaxBtn, true);
            }
            else
            {
                ExtensionFunction.Visible(EvoBtn, true);
                ExtensionFunction.Visible(EvoMaxBtn, false);
            }
        }
        else
        {
            ExtensionFunction.Visible(EvoBtn, false);
            ExtensionFunction.Visible(EvoMaxBtn, false);
            SetDevBtn();
        }
    }

    private void RefreshSkill()
    {
    }


    private void ParticleSysShow(bool islevel)
    {
        // Each effect is toggled off and then on, so it replays on every click even if it is still
        // visible.
        ExtensionFunction.Visible(LightCircle, false);
        ExtensionFunction.Visible(LightCircle, true);
        // True plays the level slider effect. False plays the star slider effect and the evolve
        // effect.
        switch (islevel)
        {
            case false:
                ExtensionFunction.Visible(StarSliderParticlesys, false);
                ExtensionFunction.Visible(StarSliderParticlesys, true);
                ExtensionFunction.Visible(EvoEffect, false);
                ExtensionFunction.Visible(EvoEffect, true);
                break;
            case true:
                ExtensionFunction.Visible(LevelSliderParticlesys, false);
                ExtensionFunction.Visible(LevelSliderParticlesys, true);
                break;
        }
    }

    private void OnUpgrade()
    {
        var info = NitroCoreInfoController.Instance.GetCoreInfo(currentInfo.Id);
        // The cost label and the "-cost" animation text are refreshed from the controller before
        // the energy check.
        StrenthText.text = info.UpgradeCost.ToString();
        UpgrateAni._txtAfter.text = "-" + info.UpgradeCost;
        // With too little core energy nothing is sent or animated.
        if (ResourceManager.HaveEnoughRes(ResType.CoreEnergy, info.UpgradeCost))
        {
            //强化 
            Message_Core.SendNitroUpgradeMessage(currentInfo.Id);
            UpgrateAni.TextImasgeFade(0.4f);
            UpgrateAni.NumberUpAni(1.2f, 0.2f, 1.1f, 0.8f, 30, 0.7f, 0.4f, 1.0f);
            UpgrateAni.ImageTurnBig(1.2f, 0.2f, 1.1f, 0.8f, 0.6f);
            ParticleSysShow(true);
            for (int i = 0; i < UpgradeItem.Length; i++)
            {
                // Every attribute row plays its own effect on a successful send.
                UpgradeItem[i].ParticeSysPerform();
            }
        }
    }

    private void OnEvo()
    {
        var info = NitroCoreInfoController.Instance.GetCoreInfo(currentInfo.Id);
        // No resource check is made here. The animation plays, then the evolve request is sent
        // with RefreshCurrent as its callback.
        EvoAni._txtAfter.text = "-" + info.GetEvoBtnText().ToString();
        EvoAni.TextImasgeFade(0.4f);
        EvoAni.NumberUpAni(1.2f, 0.2f, 1.1f, 0.8f, 30, 0.7f, 0.4f, 1.0f);
        EvoAni.ImageTurnBig(1.2f, 0.2f, 1.1f, 0.8f, 0.6f);
        Message_Core.SendNitroEvoluteMessage(currentInfo.Id, RefreshCurrent);
        ParticleSysShow(false);
    }

    private void OnTreeBtn()
    {
        // Opens the tree screen for the core on display.
        LuaCavManager.PushCavNode(UIRootType.CoreTree, currentInfo.Id);
    }

    private void OnBlackTecBtn()
    {
        LuaCavManager.PushCavNode(UIRootType.CoreBlackTec);
    }

    /// <summary>
    /// The pending purchase coroutine, kept so a new tap can replace it.
    /// </summary>
    private Coroutine coroutine;
    private void OnBuy()
    {
        var buyByGold = currentInfo.BuyType == CoreBuyType.Gold;
        // The resource and amount both follow the buy type, so gold purchases check goldCost and
        // others check diamonCost.
        if (ResourceManager.HaveEnoughRes((buyByGold ? ResType.Gold : ResType.Diamond),
                                                                         buyByGold ? currentInfo.BaseInfo.goldCost : currentInfo.BaseInfo.diamonCost))
        {
            ExtensionFunction.Visible(LightCircle, false);
            ExtensionFunction.Visible(LightCircle, true);
            DevAni.NumberUpAni(1.2f, 0.2f, 1.1f, 0.8f, 30, 0.7f, 0.4f, 1.0f);
            if (buyByGold)
            {
                // Gold purchases copy Img's sprite into the before and after images of the
                // animation.
                DevAni.ImgAfter.sprite = DevAni.ImgBefore.sprite = DevAni.Img.sprite;
            }
            DevAni.ImageTurnBig(0.64f, 0.2f, 1.35f, 0.3f, 0.6f);
            DevAni.TextImasgeFade(0.4f);
            // The previous coroutine is handed to StopCor before the new one replaces it in
            // coroutine.
            ExtensionFunction.StopCor(coroutine, this);
            coroutine = StartCoroutine(waitEnumerator());
        }
    }

    IEnumerator waitEnumerator()
    {
        // Waits the same 0.4 s passed to TextImasgeFade in OnBuy. currentInfo is read after the
        // wait, not when the button was pressed.
        yield return new WaitForSeconds(0.4f);
        Message_Core.SendBuyCore(currentInfo.Id);
    }
}
