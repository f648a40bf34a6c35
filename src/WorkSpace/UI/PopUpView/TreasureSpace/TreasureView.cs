/*
 * Drives the preparation screen for the treasure held by TreasureSpaceManager. Each render reads
 * the current TreasureSpaceInfo and, in Init, fills in the titles, bonuses, best score, remaining
 * count, start items, best reward and recommendation bubbles. It then shows the last used rabbit
 * and core model sliding into place. The start button checks diamonds for the chosen start items
 * and then stamina, plays the button animation, and half a second later buys any chosen items
 * before sending the level enter message. The other buttons hand off to GameHomeland for rabbit
 * and core choice or open the score reward popup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 宝库界面
/// </summary>
public class TreasureView : UIScriptBase
{
    /// <summary>
    /// 面板主标题
    /// </summary>
    public Text TitleText;
    /// <summary>
    /// 描述文字
    /// </summary>
    public Text DescText;
    /// <summary>
    /// 【规则】
    /// </summary>
    public SingleUIResponse RuleBtn;
    /// <summary>
    /// 【道具】- 表格标题
    /// </summary>
    public Text ItemTitleText;
    /// <summary>
    /// 【详情】
    /// </summary>
    public SingleUIResponse DetailBtn;
    /// <summary>
    /// 持有数量
    /// </summary>
    public Text KeyNumsText;
    /// <summary>
    /// 开始按钮
    /// </summary>
    public SingleUIResponse GoBtn;
    /// <summary>
    /// 开始按钮 -- 动画
    /// </summary>
    public ImageExtensionAni FightbtnAni;
    /// <summary>
    /// 消耗体力数量
    /// </summary>
    public Text lbApCost;
    /// <summary>
    /// 开始按钮文字
    /// </summary>
    public Text btnFightText;
    /// <summary>
    /// 兔子选择按钮
    /// </summary>
    public SingleUIResponse btnRabbit;
    /// <summary>
    /// 核心选择按钮
    /// </summary>
    public SingleUIResponse btnCore;
    /// <summary>
    /// 兔子推荐标签容器
    /// </summary>
    public RectTransform bubbleRabbit;
    /// <summary>
    /// 核心推荐标签容器
    /// </summary>
    public RectTransform bubbleCore;
    /// <summary>
    /// 兔子推荐标签文字
    /// </summary>
    public Text lbBubbleRabbit;
    /// <summary>
    /// 核心推荐标签文字
    /// </summary>
    public Text lbBubbleCore;
    /// <summary>
    /// 能量百分比加成
    /// </summary>
    public Text lbExtraPercent;
    /// <summary>
    /// 能量分数加成
    /// </summary>
    public Text lbExtraScorePercent;
    /// <summary>
    /// 当前最高分数
    /// </summary>
    public Text lbScore;
    /// <summary>
    /// 当前最高奖励
    /// </summary>
    public uGUICommonIcon bestRewardItem;
    /// <summary>
    /// 更多奖励按钮
    /// </summary>
    public SingleUIResponse btnMoreReward;
    /// <summary>
    /// 背光特效
    /// </summary>
    public GameObject bgEfx;

    [SerializeField]
    public Vector3 ModelQuaternion;
    public Transform avPoint;             //ui摄像机下的模型展示

    /// <summary>
    /// Transform of the model shown by SetAv, refreshed on each render.
    /// </summary>
    private Transform model3d;

    /// <summary>
    /// 详情面板
    /// </summary>
    public GameObject DetailPanel;
    /// <summary>
    /// 详情预制体
    /// </summary>
    public GameObject DetailItemPrefab;
    /// <summary>
    /// 规则面板
    /// </summary>
    public GameObject RulePanl;
    /// <summary>
    /// 规则面板--描述文字
    /// </summary>
    public Text RuleText;

    public Image BackgroundImage;

    public List<RaceStartItem> StartItems = new List<RaceStartItem>();
    private List<EndlessDetailItem> DetailItems = new List<EndlessDetailItem>();
    /// <summary>
    /// Read from TreasureSpaceManager at the start of each render; Init, SetAv and every click
    /// handler use this value.
    /// </summary>
    private TreasureSpaceInfo _curInfo;

    private bool modelRotation = false;
    /// <summary>
    /// Guards the start button. It is cleared when a start is accepted and set again when
    /// BuyStartItem resumes half a second later, so taps within that window do nothing.
    /// </summary>
    private bool isClickonce = true;

    void Start()
    {
        // Panel setup and button events are wired once in Start, while the data they show is
        // refreshed on every render.
        InitPanel();

        GoBtn.AddEvent(OnGoBtn);

        btnRabbit.AddEvent(OnBtnRabbitClick);
        btnCore.AddEvent(OnBtnCoreClick);
        btnMoreReward.AddEvent(OnBtnMoreRewardClick);

        // The back-light effect stays hidden until SetAv's model tween completes.
        ExtensionFunction.Visible(bgEfx, false);
    }


    protected override void ImplentOnRender()
    {
        _curInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();

        // A non-null parameter marks a return to this screen. The top bar's back button is pointed
        // at BackToTreasureMain and the parameter is cleared, so the next plain render takes the
        // other branch, which logs the analytics event for that publisher.
        if (GetPara() != null)
        {
            //通知返回来的界面
            LuaCavManager.TopBar.SetBtnBackAction(BackToTreasureMain);
            SetPara(null);
        }
        else
        {
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                //宝藏准备界面的宝库类型统计
                BpBridge.getInstance().DlogCustomEvent("event_宝藏准备界面", "1", _curInfo.tsType.ToString(), string.Empty);
            }
        }

        // Init runs before base.ImplentOnRender and SetAv runs after it, both using the _curInfo
        // read above.
        Init(true);

        MainScene.getInstance().ChangeToUp();

        base.ImplentOnRender();

        SetAv();
    }

    protected override void CloseOnRender()
    {
        // Closing stops the current core effect, hides the back-light and restores the top bar's
        // default back action that was replaced during render.
        ModelObjectController.Instance.StartCurNitro(false);
        ExtensionFunction.Visible(bgEfx, false);
        base.CloseOnRender();
        modelRotation = false;
        LuaCavManager.TopBar.ResetBtnBackAction();
    }

    protected override void OnUpdata(int param)
    {
        base.OnUpdata(0);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if(modelRotation)
        {
            if (model3d)
            {
                Vector3 v = model3d.transform.eulerAngles;
                model3d.transform.eulerAngles = new Vector3(v.x, v.y - 10.0f * Time.fixedDeltaTime, v.z);
            }
        }
    }

    void SetAv()
    {
        // The model shown is the current avatar of the last rabbit used for this treasure,
        // together with the last used core.
        MainScene.getInstance().ChangeRabbit4Up((GameManager._Player.GetRabbit(_curInfo.lastRabbitId).NowAvId));
        ModelObjectController.Instance.SetCurNitro(_curInfo.lastCoreId);
        model3d = ModelObjectController.Instance.GetCurrent().transform;
        // The model is moved 10 units back along its own forward direction and tweened back to its
        // original position over 0.5 seconds after a 1 second delay; the back-light appears only
        // when the tween completes.
        Vector3 cur = model3d.position;
        model3d.position = model3d.position + model3d.forward * -10;
        model3d.DOMove(cur, 0.5f).SetDelay(1.0f).OnComplete(delegate { modelRotation = false; ExtensionFunction.Visible(bgEfx, true); });
    }

    /// <summary>
    /// 初始化标签面板接口
    /// </summary>
    void InitPanel()
    {
        // The detail item template and both panels start hidden.
        ExtensionFunction.Visible(DetailItemPrefab, false);
        ExtensionFunction.Visible(DetailPanel, false);
        ExtensionFunction.Visible(RulePanl, false);

        // The rule and detail panels are shown by the first long-response callback and hidden by
        // the second, with 0.01 as the threshold.
        RuleBtn.SetLongResponseEvt(0.01f, delegate { ExtensionFunction.Visible(RulePanl, true); }, delegate { ExtensionFunction.Visible(RulePanl, false); });

        DetailBtn.SetLongResponseEvt(0.01f, delegate { ExtensionFunction.Visible(DetailPanel, true); }, delegate { ExtensionFunction.Visible(DetailPanel, false); });
    }

    /// <summary>
    /// 装载对应比赛模式数据
    /// </summary>
    void Init(bool first)
    {
        // Start item choices for this treasure type are cleared before the item lists are rebuilt,
        // so each render starts with nothing chosen.
        ResetStartItemData();

        ItemTitleText.text = ExtensionFunction.GetLanguage("resource_title_4");
        btnFightText.text = ExtensionFunction.GetLanguage("resource_button_1");

        lbApCost.text = _curInfo.ap.ToString();

        string extraAttrStr = string.Empty;

        // For each treasure type, a pieceRabbitId of 0 uses the type's own title and rule texts,
        // while any other id uses the rabbit-specific char_title_ and dalsarex_title_ keys. The
        // description always comes from the type.
        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            //金币宝藏
            if (_curInfo.pieceRabbitId == 0)
            {
                TitleText.text = ExtensionFunction.GetLanguage("gold_title1");
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("gold_title_4"));
            }
            else
            {
                TitleText.text = ExtensionFunction.GetLanguage("char_title_" + _curInfo.pieceRabbitId);
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("dalsarex_title_" + _curInfo.pieceRabbitId));
            }
            DescText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("gold_title_3"));

            // Gold and energy bonuses are shown as percentages rounded up; for example, an
            // extraFactor of 0.155 gives 15.5, which is shown as "+16%".
            extraAttrStr = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("name_item_1001") + "+" + Mathf.CeilToInt(_curInfo.extraFactor * 100) + "%";
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            //能量宝藏
            if (_curInfo.pieceRabbitId == 0)
            {
                TitleText.text = ExtensionFunction.GetLanguage("energy_title1");
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("energy_title_4"));
            }
            else
            {
                TitleText.text = ExtensionFunction.GetLanguage("char_title_" + _curInfo.pieceRabbitId);
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("dalsarex_title_" + _curInfo.pieceRabbitId));
            }

            DescText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("energy_title_3"));
            extraAttrStr = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("name_item_1013") + "+" + Mathf.CeilToInt(_curInfo.extraFactor * 100) + "%";
        }
        else if (_curInfo.tsType == TreasureSpaceType.Box)
        {
            //双发射器宝藏
            if (_curInfo.pieceRabbitId == 0)
            {
                TitleText.text = ExtensionFunction.GetLanguage("speed_title1");
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("speed_title_4"));
            }
            else
            {
                TitleText.text = ExtensionFunction.GetLanguage("char_title_" + _curInfo.pieceRabbitId);
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("dalsarex_title_" + _curInfo.pieceRabbitId));
            }
            DescText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("speed_title_3"));
            // The Box bonus is rounded up without scaling or a percent sign, so an extraFactor of
            // 1.2 shows "+2".
            extraAttrStr = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("attr_1004") + "+" + Mathf.CeilToInt(_curInfo.extraFactor);
        }

        lbExtraPercent.text = extraAttrStr;

        // The score bonus uses the same rounding, so a scoreFactor of 0.25 shows "+25%".
        lbExtraScorePercent.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_attr_1018") + "+" + Mathf.CeilToInt(_curInfo.scoreFactor * 100) + "%";

        lbScore.text = _curInfo.bestScore.ToString();

        // Plain treasures, with pieceRabbitId 0, show their own remainCount; piece treasures show
        // the shared piece count from TreasureSpaceManager.
        if (_curInfo.pieceRabbitId == 0)
            KeyNumsText.text = ExtensionFunction.GetLanguage("resource_title_5") + _curInfo.remainCount;
        else
            KeyNumsText.text = ExtensionFunction.GetLanguage("resource_title_5") + SingletonBase<TreasureSpaceManager>.getInstance().pieceRemainCount;

        List<DataStartItem> items = RacePrepareManager.Instance.GetStartItemInfo((int)_curInfo.tsType);
        // Both lists are built from the same start item data, and the first flag is passed only to
        // the start item creation.
        SingletonBase<ItemsCreater>.getInstance().Create<RaceStartItem, DataStartItem>("treasureStartItem", StartItems, items, null, null, null, true, first);
        SingletonBase<ItemsCreater>.getInstance().Create<EndlessDetailItem, DataStartItem>("treasureDetailItem", DetailItems, items, DetailItemPrefab);
        //更多奖励
        List<DataScoreReward> scoreRewardList = SingletonBase<ConfigDataModel>.getInstance().GetScoreRewardList(_curInfo.GetTypeOrPieceRabbitId());
        // Each tier is tested with the same strict bounds as ScoreRewardItem. The loop does not
        // stop at a match, so the last matching tier's reward is shown; with no match, the icon is
        // left as it was.
        int basecount = scoreRewardList.Count;
        for (int i = 0; i < basecount; i++)
        {
            DataScoreReward info = scoreRewardList[i];
            if (info.scoreMin < _curInfo.bestScore && (_curInfo.bestScore < info.scoreMax || info.scoreMax == -1))
            {
                bestRewardItem.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(info.scoreUiReward)));
            }
        }

        //推荐兔子解锁状态
        if (_curInfo.rabbitId == _curInfo.lastRabbitId)
        {
            // Each bubble shows only when the recommended rabbit or core differs from the last one
            // used; equal ids hide it.
            bubbleRabbit.gameObject.SetActive(false);
        }
        else
        {
            bubbleRabbit.gameObject.SetActive(true);
        }

        if (_curInfo.coreId == _curInfo.lastCoreId)
        {
            bubbleCore.gameObject.SetActive(false);
        }
        else
        {
            bubbleCore.gameObject.SetActive(true);
        }

        //推荐兔子
        lbBubbleRabbit.text = ExtensionFunction.GetLanguage("recommend_mode") + ExtensionFunction.GetLanguage(SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(_curInfo.rabbitId).rabbitName);
        // Each bubble text is the recommend prefix followed by the localized rabbit or core name,
        // and it is set even when the bubble is hidden.
        lbBubbleCore.text = ExtensionFunction.GetLanguage("recommend_mode") + ExtensionFunction.GetLanguage(SingletonBase<ConfigDataModel>.getInstance().GetCoreBaseInfo(_curInfo.coreId).coreName);
    }

    /// <summary>
    /// 重置赛前道具选中状态
    /// </summary>
    void ResetStartItemData()
    {
        List<DataStartItem> items = RacePrepareManager.Instance.GetStartItemInfo((int)_curInfo.tsType);
        foreach (DataStartItem info in items)
        {
            info.isChoosen = false;
        }
    }

    #region 主按钮点击回调
    /// <summary>
    /// 开始游戏按钮点击回调
    /// </summary>
    private void OnGoBtn()
    {
        // The diamond price of the chosen start items is checked first; if there are not enough
        // diamonds, the handler returns before the stamina check or any animation.
        int needDiamond = GameManager._Player.GetChosenRaceStartItemPrice((int)_curInfo.tsType);
        // The floating text is set to minus the stamina cost shown on the button; for example, a
        // cost of 5 shows "-5".
        FightbtnAni.TxtAfter.text = "-" + lbApCost.text;
        if (!ResourceManager.HaveEnoughRes(ResType.Diamond, needDiamond))
            return;
        // The animation and the purchase start only when stamina covers ap and no earlier tap is
        // still waiting.
        if (ResourceManager.HaveEnoughRes(ResType.Stamina, _curInfo.ap) && isClickonce == true)
        {
            FightbtnAni.TextImasgeFade(0.4f);
            FightbtnAni.ImageTurnBig(0.64f, 0.2f, 1.35f, 0.3f, 0.6f);
            FightbtnAni.NumberUpAni(2, 0.2f, 1.8f, 0.1f, 30, 0.7f, 0.4f, 1f);
            isClickonce = false;
            StartCoroutine(BuyStartItem());
        }
    }

    IEnumerator BuyStartItem()
    {
        // The purchase runs half a second after the tap, and the click guard is lifted only then.
        yield return new WaitForSeconds(0.5f);
        isClickonce = true;
        List<int> itemList = GameManager._Player.GetChosenRaceStartItem((int)_curInfo.tsType);
        // Chosen item ids are joined with commas, so 3, 7 and 9 become "3,7,9", and sent in one
        // purchase message whose callback starts the level; with no chosen items, the level starts
        // directly.
        if (itemList.Count > 0)
        {
            string idStr = string.Empty;
            for (int i = 0, count = itemList.Count; i < count; i++)
            {
                if (i < count - 1)
                {
                    idStr += itemList[i] + ",";
                }
                else
                {
                    idStr += itemList[i];
                }
            }
            Message_Level.SendRaceItemPurchaseMessage(idStr, TreasureSpaceStart);
        }
        else
        {
            TreasureSpaceStart();
        }
    }

    /// <summary>
    /// 选择兔子按钮点击
    /// </summary>
    private void OnBtnRabbitClick()
    {
        // Passes the last used rabbit and the treasure type to GameHomeland's rabbit screen.
        GameHomeland.Ghl.OnRabbitEnterWithParam(_curInfo.lastRabbitId, (int)_curInfo.tsType);
    }

    /// <summary>
    /// 选择核心按钮点击
    /// </summary>
    private void OnBtnCoreClick()
    {
        GameHomeland.Ghl.OnCoreEnter((int)_curInfo.tsType);
    }

    /// <summary>
    /// 查看更多奖励详情按钮点击
    /// </summary>
    private void OnBtnMoreRewardClick()
    {
        // Passes the same id used for the best reward lookup, which TreasureRewardView reads as
        // its render parameter.
        LuaCavManager.PushCavNode(UIRootType.PopTreasureReward, _curInfo.GetTypeOrPieceRabbitId());
    }
    #endregion

    private void TreasureSpaceStart()
    {
        // Enters the level for this treasure type as a treasure race.
        Message_Level.SendLevelEnterMessage((int)_curInfo.tsType, RaceType.Treasure);
    }

    private void BackToTreasureMain()
    {
        // The back button returns to the treasure main screen for plain treasures and to the piece
        // main screen when the treasure has a piece rabbit.
        if (_curInfo.pieceRabbitId == 0)
            GameHomeland.Ghl.OnTreasureMainEnter(true);
        else
            GameHomeland.Ghl.OnPieceMainEnter(true);
    }

    public void UnselectAllRabbits()
    {

    }

    public void UnselectAllCores()
    {

    }
}
