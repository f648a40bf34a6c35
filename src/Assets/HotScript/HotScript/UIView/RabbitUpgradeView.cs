/*
 * Drives one screen that shows either a rabbit or a nitro core for buying, free claiming,
 * upgrading and choosing, depending on the render parameter. ImplentOnRender reads the type and an
 * id, then RabbitInit or CoreInit sets exactly one of rabbitInfo and CoreInfo and clears the
 * other. Every refresh, button handler and close step branches on which of the two is non-null.
 * The Refresh overloads fill texts, icons and extra-resource badges, and they call SetBuyBtn,
 * SetGetBtn or SetUpgradeBtn to pick which button group is shown. Purchase and upgrade handlers
 * send messages and play effects, some of them through a callback registered with
 * ResourceManager.SetAct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One view serves both modes: rbtPanel and corePanel toggle the mode-specific UI, and the shared
/// widgets are refilled by whichever Refresh overload runs.
/// </summary>
public class RabbitUpgradeView : UIScriptBase
{
    /// <summary>
    /// Shown in core mode with the core's emission speed and its max-property percent.
    /// </summary>
    public UIAttributeItem SpeedItem;

    public Text NameText;
    public Text LvText;
    public Text AvNameText;
    public Text AttributeListNameText;
    public Text AttributeListValueText;

    public toggleBtnView BtnView;

    public GameObject DiscountView;
    public Text DiscountMoneyView;
    public Text AfterMoneyView;

    public GameObject AvFinger;

    public GameObject LeftFinger;
    public GameObject RightFinger;
    public SingleUIResponse LeftBtn;
    public SingleUIResponse RightBtn;

    public SingleUIResponse ChooseBtn;

    public SingleUIResponse UpgradeBtn;

    public SingleUIResponse OneClickUpgradeBtn;

    public SingleUIResponse DiamondBuyBtn;

    public SingleUIResponse MoneyBuyBtn;
    public SingleUIResponse GetFreeBtn;

    public Text MoneyShowText;

    public Text FreeGetDayResText;

    /// <summary>
    /// Badges on the one-click upgrade button; Refresh sets them to the same content as
    /// OneUpgraderExtraDiamondResouce and OneUpgraderExtraGoldResouce inside OneKeyPanel.
    /// </summary>
    public ExtraResourceShow OneUpgraderExtraDiamondResouceBtn;
    public ExtraResourceShow OneUpgraderExtraGoldResouceBtn;

    /// <summary>
    /// Shown when GameManager.OneClickUpgradePop is false and hidden when it is true, in both
    /// Refresh overloads.
    /// </summary>
    public GameObject OneUpgradeNotText;

    /// <summary>
    /// Filled with the same localized template as OnekeyMoneyText, but with default ToString
    /// instead of "F2"; the two names differ only by letter case.
    /// </summary>
    public Text OneKeyMoneyText;

    public ImageExtensionAni UpgrateAni;
    public ImageExtensionAni BuyAni; 
    public GameObject MaxItem;
    public GameObject ChoosenItem;

    /// <summary>
    /// Every image in this array gets the same texture, chosen from the current item's buy price
    /// type.
    /// </summary>
    public UnityEngine.UI.Image[] BuytypeIcon;
    public UnityEngine.UI.Image[] CostTypeIcon;
    public Text UpgradeText;
    public Text DiamondText;

    public UIAttributeItem RabbitLifeItem;
    public UIAttributeItem NitroItem;
    public UIAttributeItem ScoreItem;

    /// <summary>
    /// rbtPanel objects are shown in rabbit mode and corePanel objects in core mode; each Init call
    /// flips both arrays.
    /// </summary>
    public GameObject[] rbtPanel;
    public GameObject[] corePanel;

    /// <summary>
    /// After RabbitInit, CoreInfo is null; after CoreInit, rabbitInfo is null. Handlers such as
    /// OnUpgrade and OneClick treat "rabbitInfo is null" as core mode, so one of them must be set
    /// before any button is pressed.
    /// </summary>
    private NitroCoreInfo CoreInfo;
    private RabbitInfo rabbitInfo;

    /// <summary>
    /// Set by SetAv in core mode, spun by FixedUpdate while modelRotation is true, and paused with
    /// DOPause on close.
    /// </summary>
    private Transform model3d;

    public ItemsGrid AvItemsGrid;

    public EffectLightControl effectLight;
    public Text EndelssScoreText;
    public Text FinalMutipleScore;
    public Text CoreTotalLevel;
    public Text RabbitTotalLevel;

    public UnityEngine.GameObject OneKeyPanel;
    public SingleUIResponse OneKeyMoneyToResponse;
    public Text OnekeyMoneyText;
    public ExtraResourceShow OneUpgraderExtraDiamondResouce;
    public ExtraResourceShow OneUpgraderExtraGoldResouce;

    public ExtraResourceShow MoneyExtraDiamondResource;
    public ExtraResourceShow MoneyExtraGoldResource;

    public GameObject MoneyBuyIcon;

    public GameObject OneUpdateIcon;

    /// <summary>
    /// Their handlers are replaced on every Init; each one hides OneKeyPanel and restores the top
    /// bar back button hidden by the one-click button.
    /// </summary>
    public SingleUIResponse[] CloseResponse;

    /// <summary>
    /// Gate for the per-step spin in FixedUpdate; it is set in core mode and cleared on close.
    /// </summary>
    bool modelRotation;

    /// <summary>
    /// Holds the running ShowLightingStuck routine so a second upgrade can stop the first before
    /// starting a new one.
    /// </summary>
    Coroutine coroutine;
    Coroutine MultipleCoroutine;

    /// <summary>
    /// Gold only when the UI parameter is a boxed int equal to 0; any other int, or a parameter
    /// that is not an int, gives None.
    /// </summary>
    [HideInInspector]
    public TreasureSpaceType curTreasureSpaceType;

    protected override void ImplentOnRender()
    {
        object obj = GetPara ();
        // The render parameter is unboxed to int and then cast to the mode enum.
        RabbitOrCoreType type = (RabbitOrCoreType)(int)obj;
        object objUi = GetUIPara ();
        // A parameter that is not an int falls back to id 0, so the view still opens on index 0
        // but with curTreasureSpaceType None.
        int id = objUi is int ? (int)objUi : 0;
        if(objUi is int && id == 0)
        {
            curTreasureSpaceType = TreasureSpaceType.Gold;
        }
        else
        {
            curTreasureSpaceType = TreasureSpaceType.None;
        }

        // Only the Rabbit and Core cases act; any other type changes no mode state before
        // base.ImplentOnRender runs.
        switch(type)
        {
        case RabbitOrCoreType.Rabbit:
            LuaCavManager.type = RabbitOrCoreType.Rabbit;

            // The scene switch gets the same id that RabbitInit then uses as its Av config index.
            MainScene.getInstance ().ChangeToLeft (id);

            RabbitInit (id);
            // "0.#" keeps at most one decimal, so a multiple of 2.0 shows "x2" and 1.46 shows
            // "x1.5".
            FinalMutipleScore.text = "x" + GameManager._Player.GetGlobalMultiple().ToString("0.#");
            // Must run after RabbitInit, because CreatAVlist and SetDefaultAvItemBtn read
            // rabbitInfo.
            CreatAVlist();
            SetDefaultAvItemBtn();
            break;
        case RabbitOrCoreType.Core:
            MainScene.getInstance ().ChangeToUp ();
            LuaCavManager.type = RabbitOrCoreType.Core;
            CoreInit (id);
            // SetAv reads CoreInfo.Id, so CoreInit has to run first.
            SetAv();
            FinalMutipleScore.text ="x" +  GameManager._Player.GetGlobalMultiple().ToString("0.#");
            // Rotation starts at once here, even though SetAv's move tween also sets the flag when
            // it completes.
            modelRotation = true;
            break;
        }
        base.ImplentOnRender ();
    }

    /// <summary>
    /// After a data update, the current item is redrawn; in rabbit mode the Av grid and the Av
    /// detail area are also rebuilt, since ownership or the dressed Av may have changed.
    /// </summary>
    protected override void OnUpdata (int param = 0)
    {
        RefreshCurrent ();
        if (rabbitInfo != null) {
            CreatAVlist ();
            SetDefaultAvItemBtn ();
        }
        base.OnUpdata (param);
    }

    /// <summary>
    /// Core mode pauses the model tweens and resets the core click type; otherwise rabbit mode is
    /// assumed and its Av state is reset.
    /// </summary>
    protected override void CloseOnRender ()
    {
        if (CoreInfo != null) {
            model3d.DOPause ();
            NitroCoreInfoController.Instance.RestCoreClickType ();
        } else {
            rabbitInfo.ResetAvState ();
        }
        // The nitro model is stopped in both modes, and the shared LuaCavManager.type is cleared
        // so other code no longer sees this view's mode.
        ModelObjectController.Instance.StartCurNitro(false);
        LuaCavManager.type = RabbitOrCoreType.None;
        modelRotation = false;
        base.CloseOnRender ();
    }

    /// <summary>
    /// Turns the model about its Y axis at 10 degrees per second; with a fixed step of 0.02 s, that
    /// is 0.2 degrees per call. The bool test on model3d also skips a destroyed Transform.
    /// </summary>
    void FixedUpdate(){
        if (modelRotation && model3d) {
            Vector3 rotate = model3d.transform.eulerAngles;
            model3d.transform.eulerAngles = new Vector3 (rotate.x, rotate.y - 10 * Time.fixedDeltaTime, rotate.z);
        }
    }

    /// <summary>
    /// Handlers are bound once with AddEvent and fire on pointer down. They read rabbitInfo and
    /// CoreInfo when pressed, so they follow whichever mode is current.
    /// </summary>
    void Start()
    {
        LeftBtn.AddEvent (ShowLastOne, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        RightBtn.AddEvent (ShowNextOne, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        ChooseBtn.AddEvent (ChooseOnRace, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        UpgradeBtn.AddEvent (OnUpgrade, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        DiamondBuyBtn.AddEvent (OnDiamondBuy, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        // The back button is hidden before the one-click flow starts; the CloseResponse handlers
        // or a max-level Refresh show it again.
        OneClickUpgradeBtn.AddEvent (()=>{
            LuaCavManager.TopBar.HideBtnBack();
            MoneyOneClick();
        }, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        OneKeyMoneyToResponse.AddEvent(OneClick,UnityEngine.EventSystems.EventTriggerType.PointerDown);
        MoneyBuyBtn.AddEvent (OnMoneyBuy, UnityEngine.EventSystems.EventTriggerType.PointerDown);
    }

    /// <summary>
    /// Id is an Av config index: the rabbit is found through that Av's rabbitId, not by a position
    /// in the rabbit list.
    /// </summary>
    private void RabbitInit(int Id)
    {
        CoreInfo = null;
        int index = Id;
        RabbitInfo info = GameManager._Player.GetRabbit(SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(index).rabbitId);
        rabbitInfo = info;
        for (int i = 0; i < rbtPanel.Length; i++){
            rbtPanel[i].Visible(true);
        }
        for (int i = 0; i < corePanel.Length; i++) {
            corePanel[i].Visible(false);
        }
        AvItemsGrid.Visible(true);
        // This uses ResetEvent, unlike the AddEvent calls in Start, because Init runs on every
        // render of the view.
        for (int i = 0; i < CloseResponse.Length; i++) {
            CloseResponse[i].ResetEvent(() => {
                OneKeyPanel.Visible(false);
                LuaCavManager.TopBar.ShowBtnBack();
            }, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        }
        Refresh(rabbitInfo);
    }

    /// <summary>
    /// Id is passed straight to GetCoreInfo as a core index. Clearing rabbitInfo first puts every
    /// handler into core mode.
    /// </summary>
    private void CoreInit(int Id)
    {
        rabbitInfo = null;
        int index = Id;
        NitroCoreInfo info1 = NitroCoreInfoController.Instance.GetCoreInfo(index);
        CoreInfo = info1;
        for (int i = 0; i < rbtPanel.Length; i++)
        {
            rbtPanel[i].Visible(false);
        }
        for (int i = 0; i < corePanel.Length; i++)
        {
            corePanel[i].Visible(true);
        }
        AvItemsGrid.Visible(false);
        for (int i = 0; i < CloseResponse.Length; i++)
        {
            CloseResponse[i].ResetEvent(() => {
                OneKeyPanel.Visible(false);
                LuaCavManager.TopBar.ShowBtnBack();
            }, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        }
        Refresh(CoreInfo);
    }

    /// <summary>
    /// Rebuilds the Av grid from the current rabbit's Av list, with one AvlistItem per
    /// RabbitAvInfo.
    /// </summary>
    private void CreatAVlist()
    {
        List<RabbitAvInfo> list = rabbitInfo.GetAvInfoList();
        AvItemsGrid.Create<AvlistItem, RabbitAvInfo>(list);
    }

    /// <summary>
    /// Shows the on-race Av in the scene, starts the current nitro model, and slides it in. For
    /// example, at (0,0,0) facing (0,0,1), the model jumps to (0,0,-10), waits 1 s, then returns to
    /// (0,0,0) over 0.5 s.
    /// </summary>
    private void SetAv()
    {
        MainScene.getInstance().ChangeRabbit4Up(GameManager._Player.GetOnRaceAv());
        ModelObjectController.Instance.StartCurNitro(true,CoreInfo.Id);
        model3d = ModelObjectController.Instance.GetCurrent().transform;
        Transform transPos = model3d;
        // DOKill(false) stops earlier tweens on the model without completing them, so the start
        // position is read from a model that is no longer moving.
        transPos.transform.DOKill(false);
        Vector3 pos = model3d.position;
        model3d.position = model3d.position + model3d.forward * -10;
        model3d.DOMove(pos, 0.5f).SetDelay(1).OnComplete(()=>{ modelRotation = true;});
    }

    private void GlobalProperty()
    {
        //endless score
        EndelssScoreText.text = GameManager._Player.EndlessScore.ToString();
    }

    /// <summary>
    /// Rabbit mode wins when both are set; when both are null, nothing is redrawn.
    /// </summary>
    private void RefreshCurrent()
    {
        if(rabbitInfo != null)
        {
            Refresh(rabbitInfo);
        }
        else if(CoreInfo != null)
        {
            Refresh(CoreInfo);
        }
    }

    /// <summary>
    /// The core list index feeds the arrow buttons, and IsMaxIndex picks which guide finger to
    /// show.
    /// </summary>
    public void Refresh(NitroCoreInfo coreInfo)
    {
        int index = NitroCoreInfoController.Instance.GetCoreIndex(coreInfo);
        GlobalProperty();
        SetLeftRightBtn(index,RabbitOrCoreType.Core);
        AvFinger.Visible(false);
        bool isMaxIndex = NitroCoreInfoController.Instance.IsMaxIndex(coreInfo);
        // While the core left/right guide is active, the finger points left on the last core and
        // right otherwise. ShowLastOne and ShowNextOne clear the flag after the first browse.
        if (GameManager.isCoreRightLeft)
        {
            LeftFinger.Visible(isMaxIndex);
            RightFinger.Visible(!isMaxIndex);
        }
        else
        {
            LeftFinger.Visible(false);
            RightFinger.Visible(false);
        }
        
        RabbitLifeItem.Visible(false);
        NitroItem.Visible(true);
        if(GameManager.OneClickUpgradePop)
        {
            OneUpgradeNotText.Visible(false);
        }
        else
        {
            OneUpgradeNotText.Visible(true);
        }

        // An unowned core gets the buy group; an owned one gets the upgrade group.
        if(!coreInfo.IsHas)
        {
            SetBuyBtn();
        }
        else
        {
            SetUpgradeBtn();
        }
        // At max level the one-click panel is closed and the back button is restored, matching
        // SetUpgradeBtn hiding the upgrade buttons.
        if(coreInfo.IsMaxLevel)
        {
            LuaCavManager.TopBar.ShowBtnBack();
            OneKeyPanel.Visible(false);
        }
        NameText.text = ExtensionFunction.GetLanguage(coreInfo.BaseInfo.coreName);
        LvText.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), coreInfo.NowLevel);
        NitroItem.SetContent(ExtensionFunction.GetLanguage("attr_1007"), GameManager._Player.GetGlobalCoreInfo(BpAttributeType.MaxNitroFinal), GameManager._Player.BlackNowTecProperty[BpAttributeType.MaxNitroFinal].ToString("0.#"));
        CoreTotalLevel.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), GameManager._Player.CoreTotalLvl);
        // emissionSpeed is stored in hundredths of a percent: 1250 shows as "12.5%".
        SpeedItem.SetContent(ExtensionFunction.GetLanguage("attr_1023"), coreInfo.GetNowMaxPropertyPercent(BpAttributeType.NitroEmissionSpeed), (coreInfo.NowProperty.emissionSpeed/100f) + "%");

        // The free-claim countdown exists only for rabbits, so it is always hidden here.
        FreeGetDayResText.transform.parent.Visible(false);

        UpgradeText.text = coreInfo.UpgradeCost.ToString();
        // The switch does not depend on i, so each icon gets the same texture. DiamondText is
        // written only inside the loop, so an empty BuytypeIcon array leaves its old text, and any
        // other buy type leaves both unchanged.
        for (int i = 0; i < BuytypeIcon.Length; i++)
        {
            switch ((CoreBuyType)coreInfo.BuyType)
            {
                case CoreBuyType.Diamond:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),BuytypeIcon[i],true);
                    DiamondText.text = coreInfo.BaseInfo.diamonCost.ToString ();
                    break;
                case CoreBuyType.Gold:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),BuytypeIcon[i],true);
                    DiamondText.text = coreInfo.BaseInfo.goldCost.ToString ();
                    break;
            }
        }

        for (int i = 0; i < CostTypeIcon.Length; i++)
        {
            // CostType values other than Diamond, Gold and DalsarexBadge leave the icons showing
            // their previous texture.
            switch ((ResType)coreInfo.CostType)
            {
                case ResType.Diamond:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),CostTypeIcon [i], true);
                    break;
                case ResType.Gold:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),CostTypeIcon [i], true);
                    break;
                case ResType.DalsarexBadge:
                    uGUIPlayTool.LoadTextruePrefab (ResType.DalsarexBadge.ToString (),CostTypeIcon [i], true);
                    break;
            }

        }

        // A Money of 0 means no paid option, so the icon is hidden; otherwise the price is
        // formatted with two decimals, so 6 shows as "6.00".
        if(coreInfo.Money == 0)
        {
            MoneyBuyIcon.Visible(false);
        }
        else
        {
            MoneyShowText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_8"), coreInfo.Money.ToString("F2"));
            MoneyBuyIcon.Visible(true);
            // The extra-resource badges are shown only for keys present in MoneyExtraResource; a
            // missing key hides its badge.
            if(coreInfo.MoneyExtraResource.ContainsKey(ResType.Diamond))
            {
                MoneyExtraDiamondResource.Visible(true);
                MoneyExtraDiamondResource.SetContent(coreInfo.MoneyExtraResource[ResType.Diamond]);
            }
            else
            {
                MoneyExtraDiamondResource.Visible(false);
            }

            if(coreInfo.MoneyExtraResource.ContainsKey(ResType.Gold))
            {
                MoneyExtraGoldResource.Visible(true);
                MoneyExtraGoldResource.SetContent(coreInfo.MoneyExtraResource[ResType.Gold]);
            }
            else
            {
                MoneyExtraGoldResource.Visible(false);
            }
        }

        // Skipped at max level, when OneKeyPanel is already hidden, so these texts keep their last
        // values.
        if(!coreInfo.IsMaxLevel)
        {
            OnekeyMoneyText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_5"), coreInfo.MoneyUpdate.ToString("F2"));
            OneKeyMoneyText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_5"), coreInfo.MoneyUpdate.ToString());
            if(coreInfo.OneExtraResource.ContainsKey(ResType.Diamond))
            {
                OneUpgraderExtraDiamondResouce.Visible(true);
                OneUpgraderExtraDiamondResouceBtn.Visible(true);
                OneUpgraderExtraDiamondResouce.SetContent(coreInfo.OneExtraResource[ResType.Diamond]);
                OneUpgraderExtraDiamondResouceBtn.SetContent(coreInfo.OneExtraResource[ResType.Diamond]);
            }
            else
            {
                OneUpgraderExtraDiamondResouce.Visible(false);
                OneUpgraderExtraDiamondResouceBtn.Visible(false);
            }
            if(coreInfo.OneExtraResource.ContainsKey(ResType.Gold))
            {
                OneUpgraderExtraGoldResouce.Visible(true);
                OneUpgraderExtraGoldResouce.SetContent(coreInfo.OneExtraResource[ResType.Gold]);
                OneUpgraderExtraGoldResouceBtn.Visible(true);
                OneUpgraderExtraGoldResouceBtn.SetContent(coreInfo.OneExtraResource[ResType.Gold]);
            }
            else
            {
                OneUpgraderExtraGoldResouce.Visible(false);
                OneUpgraderExtraGoldResouceBtn.Visible(false);
            }
        }
    }

    /// <summary>
    /// Same layout job as the core overload, plus ownership and free-claim states, hearts and the
    /// score multiplier. The arrows use the rabbit's index in the player's rabbit list.
    /// </summary>
    private void Refresh(RabbitInfo rbtInfo)
    {
        int index = GameManager._Player.GetRabbitIndex(rbtInfo);

        GlobalProperty();

        SetLeftRightBtn(index,RabbitOrCoreType.Rabbit);
        LeftFinger.Visible(false);
        RightFinger.Visible(false);

        // The Av guide finger follows GameManager.isAvClick; the core left/right fingers are
        // always hidden in rabbit mode.
        if (GameManager.isAvClick)
        {
            AvFinger.Visible(true);
        }
        else
        {
            AvFinger.Visible(false);
        }

        RabbitLifeItem.Visible(true);
        NitroItem.Visible(false);

        if(GameManager.OneClickUpgradePop)
        {
            OneUpgradeNotText.Visible(false);
        }
        else
        {
            OneUpgradeNotText.Visible(true);
        }

        if(rbtInfo.IsMaxLv)
        {
            LuaCavManager.TopBar.ShowBtnBack();
            OneKeyPanel.Visible(false);
        }
        // There are three states: not owned and not claimable shows buy, not owned but claimable
        // shows claim, and owned shows upgrade. The countdown line appears only in the first
        // state, and only when FreeGetAfterDay is above 0; a value of 3 fills the template with
        // "3".
        if (!rbtInfo.IsOwn && !rbtInfo.CanFreeGet)
        {
            SetBuyBtn();
            FreeGetDayResText.transform.parent.Visible(false);
            if (rbtInfo.FreeGetAfterDay > 0)
            {
                FreeGetDayResText.transform.parent.Visible(true);
                FreeGetDayResText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_9"), rabbitInfo.FreeGetAfterDay.ToString());
            }
        }
        else if (!rbtInfo.IsOwn && rbtInfo.CanFreeGet)
        {
            SetGetBtn();
            FreeGetDayResText.transform.parent.Visible(false);
        }
        else if (rbtInfo.IsOwn)
        {
            SetUpgradeBtn();
            FreeGetDayResText.transform.parent.Visible(false);
        }

        NameText.text = ExtensionFunction.GetLanguage(rbtInfo.BaseProp.rabbitName);
        LvText.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), rbtInfo.NowLv);
        RabbitTotalLevel.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), GameManager._Player.NowTotalLvl);
        // The current and max MaxHpFinal values are each turned into a heart count by GetHpNum,
        // then SyncHeart draws filled hearts out of the total.
        int num1 = rabbitInfo.GetHpNum((int)GameManager._Player.BestwishNowDic[BpAttributeType.MaxHpFinal]);
        int num2 = rabbitInfo.GetHpNum((int)GameManager._Player.BestwishMaxDic[BpAttributeType.MaxHpFinal]);
        RabbitLifeItem.SyncHeart(num1, num2);
        // RaceResultGoldAddtion is stored in ten-thousandths: 5000 gives 5000/10000 + 1 = 1.5,
        // shown as "x1.5".
        ScoreItem.SetContent(ExtensionFunction.GetLanguage("tip_rbtcore_new_13"), "x" + ((GameManager._Player.BestwishNowDic[BpAttributeType.RaceResultGoldAddtion]/10000f)+1f).ToString("0.#"));
        // Price ids 1002, 1001 and 1019 load the Diamond, Gold and DalsarexBadge icons; any other
        // id leaves the icons and DiamondText unchanged.
        for (int i = 0; i < BuytypeIcon.Length; i++)
        {
            int type = rabbitInfo.BaseProp.afterPrice.id;
            switch (type)
            {
                case 1002:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),BuytypeIcon [i], true);
                    DiamondText.text = rabbitInfo.BaseProp.afterPrice.para.ToString ();
                    break;
                case 1001:
                    uGUIPlayTool.LoadTextruePrefab ("Gold", BuytypeIcon [i], true);
                    DiamondText.text = rabbitInfo.BaseProp.afterPrice.para.ToString ();
                    break;
                case 1019:
                    uGUIPlayTool.LoadTextruePrefab ("DalsarexBadge",BuytypeIcon [i], true);
                    DiamondText.text = rabbitInfo.BaseProp.afterPrice.para.ToString ();
                    break;
            }
        }
        UpgradeText.text = rabbitInfo.CostNum.ToString();
        for (int i = 0; i < CostTypeIcon.Length; i++)
        {
            switch ((ResType)rabbitInfo.CostType)
            {
                case ResType.Diamond:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),CostTypeIcon[i], true);
                    break;
                case ResType.Gold:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),CostTypeIcon[i], true);
                    break;
                case ResType.DalsarexBadge:
                    uGUIPlayTool.LoadTextruePrefab (ResType.DalsarexBadge.ToString (),CostTypeIcon[i], true);
                    break;
            }
        }

        // Same rule as the core overload: a Money of 0 hides the money-buy icon, and the extra
        // badges come from MoneyPackDic.
        if(rabbitInfo.Money == 0)
        {
            MoneyBuyIcon.Visible(false);
        }
        else
        {
            MoneyShowText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_8"), rbtInfo.Money.ToString("F2"));
            MoneyBuyIcon.Visible(true);
            if(rabbitInfo.MoneyPackDic.ContainsKey(ResType.Diamond))
            {
                MoneyExtraDiamondResource.Visible(true);
                MoneyExtraDiamondResource.SetContent(rabbitInfo.MoneyPackDic[ResType.Diamond]);
            }
            else
            {
                MoneyExtraDiamondResource.Visible(false);
            }
            if(rabbitInfo.MoneyPackDic.ContainsKey(ResType.Gold))
            {
                MoneyExtraGoldResource.Visible(true);
                MoneyExtraGoldResource.SetContent(rabbitInfo.MoneyPackDic[ResType.Gold]);
            }
            else
            {
                MoneyExtraGoldResource.Visible(false);
            }
        }

        // The one-click price and its extra badges come from OneKeyMoney and OneKeyUpgradPackDic,
        // and they are only refreshed below max level.
        if(!rabbitInfo.IsMaxLv)
        {
            OnekeyMoneyText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_5"), rabbitInfo.OneKeyMoney.ToString("F2"));
            OneKeyMoneyText.text = string.Format(ExtensionFunction.GetLanguage("tip_rbtcore_new_5"), rabbitInfo.OneKeyMoney.ToString());
            if(rabbitInfo.OneKeyUpgradPackDic.ContainsKey(ResType.Diamond))
            {
                OneUpgraderExtraDiamondResouce.Visible(true);
                OneUpgraderExtraDiamondResouceBtn.Visible(true);
                OneUpgraderExtraDiamondResouce.SetContent(rabbitInfo.OneKeyUpgradPackDic[ResType.Diamond]);
                OneUpgraderExtraDiamondResouceBtn.SetContent(rabbitInfo.OneKeyUpgradPackDic[ResType.Diamond]);
            }
            else
            {
                OneUpgraderExtraDiamondResouce.Visible(false);
                OneUpgraderExtraDiamondResouceBtn.Visible(false);
            }
            if(rabbitInfo.OneKeyUpgradPackDic.ContainsKey(ResType.Gold))
            {
                OneUpgraderExtraGoldResouce.Visible(true);
                OneUpgraderExtraGoldResouceBtn.Visible(true);
                OneUpgraderExtraGoldResouce.SetContent(rabbitInfo.OneKeyUpgradPackDic[ResType.Gold]);
                OneUpgraderExtraGoldResouceBtn.SetContent(rabbitInfo.OneKeyUpgradPackDic[ResType.Gold]);
            }
            else
            {
                OneUpgraderExtraGoldResouce.Visible(false);
                OneUpgraderExtraGoldResouceBtn.Visible(false);
            }
        }
    }

    /// <summary>
    /// In rabbit mode, the dressed Av is first reset to the rabbit's current Av so a preview does
    /// not persist. Then the view moves to the previous rabbit, swaps the scene model, and rebuilds
    /// the Av grid and detail. In core mode, it moves to the previous core and switches the nitro
    /// model.
    /// </summary>
    private void ShowLastOne()
    {
        if (rabbitInfo != null)
        {
            rabbitInfo.DressAvId = rabbitInfo.NowAvId;
            rabbitInfo = GameManager._Player.GetRabbitLastIndex(rabbitInfo);
            MainScene.getInstance().ChangeRabbit4Left (rabbitInfo.NowAvId);
            CreatAVlist();
            SetDefaultAvItemBtn();
            Refresh(rabbitInfo);
        }
        else if (CoreInfo != null) {
            NitroCoreInfo nextCore = NitroCoreInfoController.Instance.GetLastCoreInfo(CoreInfo);
            CoreInfo = nextCore; 
            ModelObjectController.Instance.SetCurNitro(CoreInfo.Id);
            // The first arrow press while the core guide is active saves guide stage 4 and clears
            // the flag, so the next Refresh hides the guide fingers.
            if (GameManager.isCoreRightLeft) {
                Message_Guide.SaveGudieWeaknessStage(4);
                GameManager.isCoreRightLeft = false;
            }
            Refresh(CoreInfo);
        }
    }
    /// <summary>
    /// Mirror of ShowLastOne that moves to the next rabbit or core.
    /// </summary>
    private void ShowNextOne()
    {
        if (rabbitInfo != null)
        {
            rabbitInfo.DressAvId = rabbitInfo.NowAvId;
            rabbitInfo = GameManager._Player.GetRabbitNextIndex(rabbitInfo);
            MainScene.getInstance().ChangeRabbit4Left (rabbitInfo.NowAvId);
            CreatAVlist();
            SetDefaultAvItemBtn();
            Refresh(rabbitInfo);
        }
        else if (CoreInfo != null)
        {
            NitroCoreInfo nextCore = NitroCoreInfoController.Instance.GetNextCoreInfo(CoreInfo);
            CoreInfo = nextCore;
            ModelObjectController.Instance.SetCurNitro(CoreInfo.Id);
            if (GameManager.isCoreRightLeft)
            {
                Message_Guide.SaveGudieWeaknessStage(4);
                GameManager.isCoreRightLeft = false;
            }
            Refresh(CoreInfo);
        }
    }

    /// <summary>
    /// Both arrows are shown, then one is hidden at a list end. With 5 items, index 4 hides the
    /// right arrow and index 0 hides the left. Because of the else-if, a one-item list hides only
    /// the right arrow.
    /// </summary>
    private void SetLeftRightBtn(int index, RabbitOrCoreType type)
    {
        LeftBtn.Visible(true);
        RightBtn.Visible(true);
        switch (type)
        {
            case RabbitOrCoreType.Core:
                if (index == NitroCoreInfoController.Instance.GetCoreListInfo().Count - 1)
                {
                    RightBtn.Visible(false);
                }
                else if (index == 0)
                {
                    LeftBtn.Visible(false);
                }
                break;
            case RabbitOrCoreType.Rabbit:
                if (index == GameManager._Player.GetAllRabbitInfoList().Count - 1)
                {
                    RightBtn.Visible(false);
                }
                else if (index == 0)
                {
                    LeftBtn.Visible(false);
                }
                break;
        }
    }

    /// <summary>
    /// The buy group keeps only the diamond-buy button, plus the money-buy button when
    /// IsQuaveLorAppReview is false and the current item's Money is nonzero.
    /// </summary>
    private void SetBuyBtn()
    {
        ChooseBtn.transform.parent.Visible(false);
        UpgradeBtn.transform.parent.Visible(false);
        OneClickUpgradeBtn.transform.parent.Visible(false);
        ChoosenItem.Visible(false);
        MaxItem.Visible(false);
        GetFreeBtn.transform.parent.Visible(false);
        DiamondBuyBtn.transform.parent.Visible(true);
        if(GameManager.IsQuaveLorAppReview())
        {
            MoneyBuyBtn.transform.parent.Visible(false);
        }
        else if((rabbitInfo != null && rabbitInfo.Money != 0) || (CoreInfo != null && CoreInfo.Money != 0))
        {
            MoneyBuyBtn.transform.parent.Visible(true);
        }
        else
        {
            MoneyBuyBtn.transform.parent.Visible(false);
        }
    }

    /// <summary>
    /// GetFreeBtn is rebound on each call, then only the claim button, and possibly the money-buy
    /// button under the same rule as SetBuyBtn, stay visible.
    /// </summary>
    private void SetGetBtn()
    {
        GetFreeBtn.ResetEvent(GetFreeRabbit,UnityEngine.EventSystems.EventTriggerType.PointerDown);
        ChooseBtn.transform.parent.Visible(false);
        UpgradeBtn.transform.parent.Visible(false);
        OneClickUpgradeBtn.transform.parent.Visible(false);
        ChoosenItem.Visible(false);
        MaxItem.Visible(false);
        DiamondBuyBtn.transform.parent.Visible(false);
        if(GameManager.IsQuaveLorAppReview())
        {
            MoneyBuyBtn.transform.parent.Visible(false);
        }
        else if((rabbitInfo != null && rabbitInfo.Money != 0) || (CoreInfo != null && CoreInfo.Money != 0))
        {
            MoneyBuyBtn.transform.parent.Visible(true);
        }
        else
        {
            MoneyBuyBtn.transform.parent.Visible(false);
        }
        GetFreeBtn.transform.parent.Visible(true);
    }

    /// <summary>
    /// The upgrade group first shows both upgrade buttons; the max-level check below may hide them
    /// again.
    /// </summary>
    private void SetUpgradeBtn()
    {
        DiamondBuyBtn.transform.parent.Visible(false);
        MoneyBuyBtn.transform.parent.Visible(false);
        GetFreeBtn.transform.parent.Visible(false);
        UpgradeBtn.transform.parent.Visible(true);
        OneClickUpgradeBtn.transform.parent.Visible(true);
        // The choose button appears only when the shown rabbit is not on race, or the shown core
        // is not worn; otherwise the "chosen" marker replaces it.
        if ((rabbitInfo != null && rabbitInfo.Id != GameManager._Player.GetOnRaceRabbitId()) || (CoreInfo != null && CoreInfo.Id != NitroCoreInfoController.Instance.OnWearedCore))
        {
            ChooseBtn.transform.parent.Visible(true);
            ChoosenItem.Visible(false);
        }
        else
        {
            ChooseBtn.transform.parent.Visible(false);
            ChoosenItem.Visible(true);
        }
        // At max level the upgrade buttons give way to MaxItem.
        if ((rabbitInfo != null && rabbitInfo.IsMaxLv) || (CoreInfo != null && CoreInfo.IsMaxLevel))
        {
            UpgradeBtn.transform.parent.Visible(false);
            OneClickUpgradeBtn.transform.parent.Visible(false);
            MaxItem.Visible(true);
        }
        else
        {
            UpgradeBtn.transform.parent.Visible(true);
            OneClickUpgradeBtn.transform.parent.Visible(true);
            MaxItem.Visible(false);
        }
    }

    /// <summary>
    /// Reads the dressed Av from config and from the rabbit's own Av info. Only the first entry of
    /// attributeList is shown, and an empty list hides both attribute texts.
    /// </summary>
    private void SetDefaultAvItemBtn()
    {
        DataRabbitAvatar AvInfo = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(rabbitInfo.DressAvId);
        RabbitAvInfo rAvInfo = rabbitInfo.GetAvInfo(rabbitInfo.DressAvId);
        AvNameText.text = ExtensionFunction.GetLanguage(AvInfo.avatName);
        int cnt = AvInfo.attributeList.Count;
        if (cnt != 0)
        {
            AttributeListNameText.Visible(true);
            AttributeListValueText.Visible(true);
            AttributeListNameText.text = AvInfo.attributeList[0].name;
            AttributeListValueText.text = AvInfo.attributeList[0].value;
        }
        else
        {
            AttributeListNameText.Visible(false);
            AttributeListValueText.Visible(false);
        }

        //discount
        SetAvDefaultBtn(AvInfo, rAvInfo);
    }

    /// <summary>
    /// BtnView states: 3 when the rabbit is not owned, 0 when the Av is not owned, 1 when the Av is
    /// owned but not the rabbit's current Av, and 2 when it is the current Av.
    /// </summary>
    private void SetAvDefaultBtn(DataRabbitAvatar DataAV, RabbitAvInfo AvInfo)
    {
        if (rabbitInfo.IsOwn)
        {
            if (AvInfo.isOwn)
            {
                if (GameManager._Player.GetRabbit(DataAV.rabbitId).NowAvId != AvInfo.avId)
                {
                    BtnView.SetActiveBtn(1);
                }
                else
                {
                    BtnView.SetActiveBtn(2);
                }
                DiscountView.Visible(false);
            }
            else
            {
                BtnView.SetActiveBtn(0);
                if (AvInfo.discount.isDiscount)
                {
                    DiscountView.Visible(true);
                    DiscountMoneyView.text = "x" + DataAV.avPriceItem.para;
                    // The discounted price is truncated to int: a price of 99 at a 0.75 discount
                    // gives 74.25, shown as "x74".
                    AfterMoneyView.text = "x" + (int)(DataAV.avPriceItem.para * AvInfo.discount.discount);
                }
                else
                {
                    DiscountView.Visible(false);
                    AfterMoneyView.text = "x" + DataAV.avPriceItem.para;
                }
            }
        }
        else
        {
            BtnView.SetActiveBtn(3);
        }
    }

    /// <summary>
    /// With OneClickUpgradePop on, OneKeyPanel opens and its OneKeyMoneyToResponse button calls
    /// OneClick; with it off, the purchase starts at once.
    /// </summary>
    private void MoneyOneClick()
    {
        if(GameManager.OneClickUpgradePop)
        {
            OneKeyPanel.Visible(true);
        }
        else
        {
            OneClick();
        }
    }

    /// <summary>
    /// The effect callback is registered with ResourceManager.SetAct before the pay message is
    /// sent. Rabbits use OneKeyPackageId and cores use UpgradePackageID to find the package.
    /// </summary>
    private void OneClick()
    {
        if(rabbitInfo != null)
        {
            DataPackage rbtPack = SingletonBase<ConfigDataModel>.getInstance().GetPackage(rabbitInfo.OneKeyPackageId);

            ResourceManager.SetAct(() => {
                effectLight.ShowEffect(OneClickUpgradeBtn.transform.position, effectLight.MiddlePos.transform.position);
                // MultipEffect is called by name through Invoke, so renaming that method would
                // silently stop the pulse.
                Invoke("MultipEffect", 0.8f);
            });
            Message_Pay.SendRMBPayMsg(null, rbtPack.payProductCode, (int)rbtPack.price,0,0,rbtPack.packageId);
        }
        else
        {
            DataPackage corePack = SingletonBase<ConfigDataModel>.getInstance().GetPackage(CoreInfo.UpgradePackageID);
            ResourceManager.SetAct(() => {
                effectLight.ShowEffect(OneClickUpgradeBtn.transform.position, effectLight.MiddlePos.transform.position);
                Invoke("MultipEffect", 0.8f);
            });
            Message_Pay.SendRMBPayMsg(null, corePack.payProductCode, (int)corePack.price, 0, 0, corePack.packageId);
        }
    }

    /// <summary>
    /// In rabbit mode, sends the rabbit to the race; otherwise, asks the server to wear the shown
    /// core.
    /// </summary>
    private void ChooseOnRace()
    {
        if (rabbitInfo != null)
        {
            Message_Rabbit.SendRabbitGoRaceMessage (rabbitInfo.Id);
        }
        else
        {
            Message_Core.SendNitroWearMessage (CoreInfo.Id);
        }
    }

    /// <summary>
    /// The cost icon and "-cost" text are prepared first. The upgrade message and effects follow
    /// only when HaveEnoughRes passes; otherwise nothing visible happens. A rabbit cost of 200 gold
    /// shows "-200" with the Gold icon.
    /// </summary>
    private void OnUpgrade()
    {
        if (rabbitInfo != null)
        {
            switch ((ResType)rabbitInfo.CostType)
            {
                case ResType.Gold:
                   uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),UpgrateAni.ImgAfter, true);
                    break;
                case ResType.Diamond:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),UpgrateAni.ImgAfter, true);
                    break;
                case ResType.DalsarexBadge:
                    uGUIPlayTool.LoadTextruePrefab (ResType.DalsarexBadge.ToString (),UpgrateAni.ImgAfter, true);
                    break;
            }
            UpgrateAni.TxtAfter.text = "-" + rabbitInfo.CostNum;
            if (ResourceManager.HaveEnoughRes(rabbitInfo.CostType, rabbitInfo.CostNum))
            {
                Message_Rabbit.SendRabbitUpgradeMessage (rabbitInfo.Id);
                ShowEffect(UpgrateAni);
                effectLight.ShowEffect(UpgradeBtn.transform.position, effectLight.MiddlePos.transform.position);
                ShowUpgradeEffect();
            }
        }
        else
        {
            // Core branch: the same flow, using CostType, UpgradeCost and SendNitroUpgradeMessage.
            switch ((ResType)CoreInfo.CostType)
            {
                case ResType.Gold:
                   uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),UpgrateAni.ImgAfter, true);
                    break;
                case ResType.Diamond:
                  uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),UpgrateAni.ImgAfter, true);
                    break;
                case ResType.DalsarexBadge:
                    uGUIPlayTool.LoadTextruePrefab (ResType.DalsarexBadge.ToString (),UpgrateAni.ImgAfter, true);
                    break;
            }
            UpgrateAni.TxtAfter.text = "-" + CoreInfo.UpgradeCost;
            if (ResourceManager.HaveEnoughRes(CoreInfo.CostType, CoreInfo.UpgradeCost))
            {
                Message_Core.SendNitroUpgradeMessage(CoreInfo.Id);
                ShowEffect(UpgrateAni);
                effectLight.ShowEffect(UpgradeBtn.transform.position, effectLight.MiddlePos.transform.position);
                ShowUpgradeEffect();
            }
        }
    }

    /// <summary>
    /// Rabbit mode pulses the life and score items. It pulses the life item once more when the
    /// heart count from layer-1 max HP exceeds the count from layer 0, then restarts the model
    /// flash. Core mode pulses the nitro item. Both modes schedule the multiplier pulse 0.8 s
    /// later.
    /// </summary>
    private void ShowUpgradeEffect()
    {
        if(rabbitInfo != null)
        {
            RabbitLifeItem.PlaySystem ();
            ScoreItem.PlaySystem ();

            int num1 = (int)rabbitInfo.GetPropertyAtLayer(1).maxHp;
            int num2 = (int)rabbitInfo.GetPropertyAtLayer(0).maxHp;   
            int num3 = rabbitInfo.GetHpNum(num1);
            int num4 = rabbitInfo.GetHpNum(num2);
            if (num3 - num4 > 0)
            {
                RabbitLifeItem.PlaySystem ();
            }
        
            // The previous flash routine is stopped first, so a fast second upgrade cannot restore
            // the model from an older routine.
            ExtensionFunction.StopCor(coroutine, this);
            coroutine = StartCoroutine(ShowLightingStuck());
        }
        if (CoreInfo != null)
        {
            NitroItem.PlaySystem();
        }
        Invoke("MultipEffect", 0.8f);
    }

    /// <summary>
    /// The scale is reset and running tweens are killed before the new pulse, so repeated calls do
    /// not stack. The text grows to 1.8x over 0.25 s and yoyos back, ending at 1x after 0.5 s.
    /// </summary>
    private void MultipEffect()
    {
        FinalMutipleScore.transform.localScale = Vector3.one;
        FinalMutipleScore.transform.DOKill(false); 

        FinalMutipleScore.text = "x" + GameManager._Player.GetGlobalMultiple().ToString("0.#");
        FinalMutipleScore.transform.DOScale(new Vector3(1.8f, 1.8f, 1f), 0.25f).SetLoops (2, LoopType.Yoyo);
    }

    /// <summary>
    /// Shows the scene with Av id -1 for 1.2 s, then restores the dressed Av. It reads rabbitInfo
    /// when resuming, so it must run in rabbit mode.
    /// </summary>
    private IEnumerator ShowLightingStuck()
    {
        MainScene.getInstance ().ChangeRabbit4Left (-1);
        yield return new WaitForSeconds(1.2f);
        MainScene.getInstance ().ChangeRabbit4Left (rabbitInfo.DressAvId);
    }

   /// <summary>
   /// Runs the text/image fade, the number-rise animation and the image grow on the given animation
   /// holder, all with fixed timings.
   /// </summary>
   void ShowEffect(ImageExtensionAni ani)
   {
        ani.TextImasgeFade(0.4f);
        ani.NumberUpAni(1.2f, 0.2f, 1.1f, 0.8f, 30f, 0.7f, 0.4f, 1f);
        ani.ImageTurnBig(1.2f, 0.2f, 1.1f, 0.8f, 0.6f);
    }

    /// <summary>
    /// Rabbit branch: only price ids 1001 and 1002 set the deduction icon. GetResTypeId converts
    /// the price id into the resource type that HaveEnoughRes expects. The effect callback and
    /// purchase message are issued only when the player can pay.
    /// </summary>
    private void OnDiamondBuy()
    {
        if (rabbitInfo != null)
        {
            switch (rabbitInfo.BaseProp.afterPrice.id)
            {
                case 1001:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),BuyAni.ImgAfter, true);
                    break;
                case 1002:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),BuyAni.ImgAfter, true);
                    break;
            }
            BuyAni.TxtAfter.text = "-" + rabbitInfo.BaseProp.afterPrice.para;
            int type = ResourceManager.GetResTypeId(rabbitInfo.BaseProp.afterPrice.id);
            if (ResourceManager.HaveEnoughRes(type, rabbitInfo.BaseProp.afterPrice.para))
            {
                ResourceManager.SetAct(() => {
                    effectLight.ShowEffect(DiamondBuyBtn.transform.position, effectLight.LeftPos.transform.position);
                    Invoke("MultipEffect", 0.8f);
                });
                Message_Rabbit.SendRabbitPurchaseMessage(rabbitInfo.Id, rabbitInfo.BaseProp.afterPrice);
                ShowEffect(BuyAni);
            }
        }
        else
        {
            // A core with buy type Gold is charged goldCost; every other buy type takes the
            // diamond path with diamonCost.
            bool type = CoreInfo.BuyType == CoreBuyType.Gold ? true : false;
            switch (type)
            {
                case true:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Gold.ToString (),BuyAni.ImgAfter, true);
                    BuyAni.TxtAfter.text = "-" + CoreInfo.BaseInfo.goldCost;
                    break;
                case false:
                    uGUIPlayTool.LoadTextruePrefab (ResType.Diamond.ToString (),BuyAni.ImgAfter, true);
                    BuyAni.TxtAfter.text = "-" + CoreInfo.BaseInfo.diamonCost;
                    break;
            }
            if (ResourceManager.HaveEnoughRes(type == true ? ResType.Gold : ResType.Diamond, type == true ? CoreInfo.BaseInfo.goldCost : CoreInfo.BaseInfo.diamonCost))
            {
                ResourceManager.SetAct(() => {
                    effectLight.ShowEffect(DiamondBuyBtn.transform.position, effectLight.LeftPos.transform.position);
                    Invoke("MultipEffect", 0.8f);
                });
                Message_Core.SendBuyCore(CoreInfo.Id);
                ShowEffect(BuyAni);
            }
        }
    }

    /// <summary>
    /// Unlike OneClick, this uses the purchase package (PackageId or PackageID), not the one-click
    /// upgrade package.
    /// </summary>
    private void OnMoneyBuy()
    {
        if (rabbitInfo != null)
        {
            DataPackage rbtPack = SingletonBase<ConfigDataModel>.getInstance().GetPackage(rabbitInfo.PackageId);
            ResourceManager.SetAct(() => {
                effectLight.ShowEffect(MoneyBuyBtn.transform.position, effectLight.MiddlePos.transform.position);
                Invoke("MultipEffect", 0.8f);
            });
            Message_Pay.SendRMBPayMsg(null, rbtPack.payProductCode, (int)rbtPack.price, 0, 0, rbtPack.packageId);
        }
        else
        {
            DataPackage corePack = SingletonBase<ConfigDataModel>.getInstance().GetPackage(CoreInfo.PackageID);
            ResourceManager.SetAct(() => {
                effectLight.ShowEffect(MoneyBuyBtn.transform.position, effectLight.MiddlePos.transform.position);
                Invoke("MultipEffect", 0.8f);
            });
            Message_Pay.SendRMBPayMsg(null, corePack.payProductCode, (int)corePack.price, 0, 0, corePack.packageId);
        }
    }

    /// <summary>
    /// Bound only by SetGetBtn. It sends the same purchase message as the diamond buy, with no
    /// resource check.
    /// </summary>
    private void GetFreeRabbit()
    {
        Message_Rabbit.SendRabbitPurchaseMessage(rabbitInfo.Id, rabbitInfo.BaseProp.afterPrice);
    }
}
