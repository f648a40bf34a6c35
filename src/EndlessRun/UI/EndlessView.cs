/*
 * Runs the endless-run main screen. Start wires buttons once. Each render plays the looping
 * background sound, rebuilds the start-item list, flies the current model in and refreshes the
 * rank button and status marks. OnUpdata refreshes the friend rank preview. The Go button checks
 * gold, diamond and stamina, plays a button animation and, 0.3s later, buys the chosen start items
 * before sending the level-enter request. CloseOnRender stops the sound and resets needFlyIn, so
 * the next render replays the model fly-in.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using bp.protobuf;
using DG.Tweening;

/// <summary>
/// 无尽奔跑主界面
/// </summary>
public class EndlessView : UIScriptBase
{
    #region 参数=======================================================================================

    /// <summary>
    /// Start pose for the model fly-in, used by SetAv along with the final position, euler rotation
    /// and uniform scale below.
    /// </summary>
    [SerializeField]
    private Vector3 ModelStartPosition;
    [SerializeField]
    private Vector3 ModelFinalPosition;
    [SerializeField]
    private Vector3 ModelQuaternion;
    [SerializeField]
    private float modelScale = 3f;

    /// <summary>
    /// Assigned in SetAv. CloseOnRender pauses its tweens, so it relies on SetAv having run while
    /// the panel was open.
    /// </summary>
    private Transform model3d;//三维模型
    private bool modelRotation = false; //模型是否旋转

    public Text TitleText;
    public SingleUIResponse RuleBtn;
    public SingleUIResponse GoBtn;
    public Text GoKeyCostText;
    public Text GoText;
    public Text GoKeyText;
    public ImageExtensionAni BtnCookAni;
    public SingleUIResponse RabbitBtn;
    public SingleUIResponse CoreBtn;
    public Image RabbitStatusImg;
    public Image CoreStatusImg;
    public SingleUIResponse RankViewBtn;
    public GameObject goBtnEfx;

    #region 详情情景
    public GameObject DetailPanel;
    public GameObject DetailItemPrefab;
    public GameObject RulePanl;
    public SingleUIResponse RulePopCloseBtn1;
    public SingleUIResponse RulePopCloseBtn2;
    #endregion

    #region 排行榜
    /// <summary>
    /// These six arrays are indexed in parallel by rank slot. Each must be at least as long as
    /// playerIcons, because InitRankView caps the slot count by that length.
    /// </summary>
    public GameObject[] playerContents = new GameObject[4];
    public GameObject[] playerRankIcons = new GameObject[4];
    public UIPlayerIconItem[] playerIcons = new UIPlayerIconItem[4];
    public Image[] npcIcons = new Image[4];
    public Text[] playerNameTxt = new Text[4];
    public Text[] playerPointTxt = new Text[4];
    #endregion

    public Image BackgroundImage;

    public List<RaceStartItem> StartItems = new List<RaceStartItem>();

    private List<EndlessDetailItem> DetailItems = new List<EndlessDetailItem>();

    /// <summary>
    /// True means the next SetAv replays the fly-in. SetAv clears it and CloseOnRender sets it
    /// again.
    /// </summary>
    private bool needFlyIn = true;

    private AudioSource bgSound;

    /// <summary>
    /// Blocks repeated Go presses until the 0.3s wait ends.
    /// </summary>
    private bool isClickOnce = true;

    #endregion==========================================================================================

    #region Function====================================================================================
    private void Start()
    {
        InitPanel();
        InitText();
        GoBtn.AddEvent(OnGoBtn,UnityEngine.EventSystems.EventTriggerType.PointerClick);
        RabbitBtn.AddEvent(() =>
        {
            GameHomeland.Ghl.OnRabbitEnter(14);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        CoreBtn.AddEvent(() =>
        {
            GameHomeland.Ghl.OnCoreEnter(0);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    protected override void ImplentOnRender()
    {
       bgSound = SingletonBase<AudioManager>.GetInstance().Play2DEffect("sound_endless_bg1", true);
       GuideEventSender.SendCanvasOpenEvt(UIRootType.Endless);
       Init(true);
       MainScene.getInstance().ChangeToUp();
       base.ImplentOnRender();
       // Rotation stays off until the fly-in's completion callback turns it on. When needFlyIn is
       // already false, SetAv returns at once and leaves it off.
       modelRotation = false;
       SetAv();
        RankViewBtn.ResetEvent(() =>
        {

            GameManager._Player.RefreshRankInfo();
            Message_Rank.SendRankMessage(0,99,RankMode.ClassicPoint,RankType.Endless,true, UIRootType.Rank);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        Message_AddPoint.SendAddPointMessage();
        RabbitStatusImg.ToggleVisible(GameManager._Player.canUpgradeRabbits.Count > 0);
        CoreStatusImg.ToggleVisible(GameManager._Player.canUpgradeCores.Count > 0);
        goBtnEfx.Visible(!RookieGuideManager.Instance.IsInGuideState);
    }

    protected override void CloseOnRender()
    {
        if (bgSound != null)
        {
            SingletonBase<AudioManager>.GetInstance().StopLoopEffect(bgSound);
        }

        modelRotation = false;
        ModelObjectController.Instance.StartCurNitro(false);
        needFlyIn = true;
        RulePanl.Visible(false);
        RankViewBtn.Visible(false);
        model3d.DOPause();
        goBtnEfx.Visible(false);
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        RefreshKeyNum();
        SetAv();
        InitRankView();
        base.OnUpdata(0);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Spins the model about y at 10 degrees per second. With a 0.02s fixed step that is 0.2
    /// degrees per call.
    /// </summary>
    private void FixedUpdate()
    {
        if(modelRotation && model3d)
        {
            Vector3 ori = model3d.transform.eulerAngles;
            model3d.transform.eulerAngles = new Vector3(ori.x, ori.y - 10*Time.fixedDeltaTime, ori.z);
        }
    }

    #region 刷新界面
    private void RefreshKeyNum()
    {

    }
    private void SetAv()
    {
        if (!needFlyIn)
            return;

        needFlyIn = false;

        MainScene.getInstance().ChangeRabbit4Up(GameManager._Player.GetOnRaceAv());

        ModelObjectController.Instance.StartCurNitro(true);
        model3d = ModelObjectController.Instance.GetCurrent().transform;

        // Finishing old tweens before the pose is reset keeps a leftover move from overriding the
        // new start position.
        model3d.transform.DOKill(true);
        model3d.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
        Quaternion quaternion = Quaternion.identity;
        quaternion.eulerAngles = ModelQuaternion;
        model3d.transform.localRotation = quaternion;

        model3d.position = ModelStartPosition;
        // Moves to the final position over 0.5s after a 1s delay and only then enables the idle
        // spin.
        model3d.DOMove(ModelFinalPosition, 0.5f).SetDelay(1).OnComplete(delegate () { modelRotation = true; });

    }
    #endregion


    #region 界面初始化
    private void InitPanel()
    {
        DetailItemPrefab.Visible(false);
        RulePanl.Visible(false);

        // The top bar's back button is hidden while the rule panel is open. Both close buttons
        // restore it.
        RuleBtn.ResetEvent(() =>
        {
            LuaCavManager.TopBar.HideBtnBack();
            RulePanl.Visible(true);

        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        RulePopCloseBtn1.ResetEvent(() =>
        {
            LuaCavManager.TopBar.ShowBtnBack();
            RulePanl.Visible(false);

        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        RulePopCloseBtn2.ResetEvent(() =>
        {
            LuaCavManager.TopBar.ShowBtnBack();
            RulePanl.Visible(false);

        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    private void InitText()
    {   
        GoText.text = "resource_button_1".GetLanguage();
        // With a stamina cost of 5 this shows "x5" on the button and "-5" on the key text.
        GoKeyCostText.text = "x" + GlobalConstant.ENDLESS_STAMINA_COST.ToString();
        GoKeyText.text = "-" + GlobalConstant.ENDLESS_STAMINA_COST.ToString();
    }

    private void Init(bool first)
    {
        // Choices are cleared before the detail items are rebuilt from the same list 1.
        RestStartItemData();
        RefreshKeyNum();
        #region Item
        List<DataStartItem> itemInfo = RacePrepareManager.Instance.GetStartItemInfo(1);

        SingletonBase<ItemsCreater>.getInstance().Create<EndlessDetailItem, DataStartItem>("EndlessDetailItem", DetailItems, itemInfo, DetailItemPrefab, null, null, true);
        bool b = GameManager._Player.IsEndlessAct;

        #endregion
    }

    private void InitRankView()
    {
        // A null rank record hides the rank button and leaves the slots unchanged.
        PlayerRankInfo info = GameManager._Player.GetPlayerRankInfo(RankMode.ClassicPoint, RankType.Friend);
        if (info == null)
        {
            RankViewBtn.Visible(false);
            return;
        }
        RankViewBtn.Visible(true);
        // The count is capped at the number of slots, so 6 entries show 4.
        int showCount = info.rankList.Count >= playerIcons.Length ? playerIcons.Length : info.rankList.Count ;

        for (int i = 0; i < showCount; i++)
        {
            RankSystemInfo rankSystemInfo = info.rankList[i];
            if (rankSystemInfo != null)
            {
                playerIcons[i].SetContent(rankSystemInfo.userIcon, rankSystemInfo.userId, rankSystemInfo.vipId, Message_Player.SendPlayerInfoMessage);
                // NPC names are word ids and are localized. For the local player the name comes
                // from the player record rather than the entry.
                if (rankSystemInfo.isNpc != 1)
                {
                    if (rankSystemInfo.userId == GameManager._Player.PlayerId)
                    {
                        playerNameTxt[i].text = GameManager._Player.PlayerName;
                    }
                    else
                    {
                        playerNameTxt[i].text = rankSystemInfo.userName;
                    }
                }
                else
                {
                    playerNameTxt[i].text = ConfigDataModel.getInstance().GetBpWordById(rankSystemInfo.userName);
                }
                playerPointTxt[i].text = rankSystemInfo.score.ToString();
                
                playerRankIcons[i].Visible(true);
                npcIcons[i].ToggleVisible(rankSystemInfo.isNpc == 1);
            }
        }
        // With no entries, the player alone fills slot 0 with score "0" and no rank icon.
        if (showCount == 0)
        {
            playerIcons[0].SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, null);
            playerNameTxt[0].text = GameManager._Player.PlayerName;
            playerPointTxt[0].text = "0";
            playerRankIcons[0].Visible(false);
            npcIcons[0].ToggleVisible(false);
            showCount = 1;
        }
        else if (showCount < playerIcons.Length && !info.haveMe)
        {
            playerIcons[showCount].SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, null);
            playerNameTxt[showCount].text = GameManager._Player.PlayerName;
            playerPointTxt[showCount].text = "0";
            playerRankIcons[showCount].Visible(false);
            npcIcons[showCount].ToggleVisible(false);
            showCount++;
        }

        for (int i = 0; i < playerContents.Length; i++)
        {
            playerContents[i].Visible(i < showCount);
        }
    }
    #endregion

    #region item
    private void RestStartItemData()
    {
        // Resets all choices only when the player's reset flag is set, then clears the flag so
        // later renders keep the selection.
        if (GameManager._Player.canResetStartItem)
        {
            List<DataStartItem> itemInfo = RacePrepareManager.Instance.GetStartItemInfo(1);
            foreach (var item in itemInfo)
            {
                item.isChoosen = false;
            }
            GameManager._Player.canResetStartItem = false;
        }
    }
    #endregion

    private void OnGoBtn()
    {
        GuideEventSender.SendEnterEndlessEvt();
        // Key 1 is checked against gold and key 2 against diamond. When both are present, diamond
        // is checked first, and any shortfall stops here.
        Hashtable realCost = GameManager._Player.GetChosenRaceStartItemCostType(1);
        if (realCost.Contains(1) && realCost.Contains(2))
        {
            if (!ResourceManager.HaveEnoughRes(ResType.Diamond, (int)realCost[(int)2]))
            {
                return;
            }
            if (!ResourceManager.HaveEnoughRes(ResType.Gold, (int)realCost[(int)1]))
            {
                return;
            }
        }
        else if (realCost.Contains(1))
        {
            if (!ResourceManager.HaveEnoughRes(ResType.Gold, (int)realCost[(int)1]))
            {
                return;
            }
        }
        else if (realCost.Contains(2))
        {
            if (!ResourceManager.HaveEnoughRes(ResType.Diamond, (int)realCost[(int)2]))
            {
                return;
            }
        }
        // Without enough stamina nothing more happens. With it, the animation and delayed purchase
        // start once per press window.
        if (ResourceManager.HaveEnoughRes(ResType.Stamina, GlobalConstant.ENDLESS_STAMINA_COST))
        {
            if(isClickOnce)
            {
                isClickOnce = false;
                BtnCookAni.TextImasgeFade(0.4f);
                BtnCookAni.NumberUpAni(2f, 0.2f, 1.8f, 0.1f, 30, 0.7f, 0.4f, 1f);
                BtnCookAni.ImageTurnBig(0.64f, 0.2f, 1.35f, 0.3f, 0.6f);
                StartCoroutine(WaitforSometime());
            }          
        }

    }

    /// <summary>
    /// 等待
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitforSometime()
    {
        yield return new WaitForSeconds(0.3f);
        isClickOnce = true;
        BuyStartItem();
    }
    /// <summary>
    /// 要取消之前选择过的相同ID的道具
    /// </summary>
    public void CancelSameCoverId(DataStartItem startItemInfo)
    {
        // Cancels any chosen item in the same ladder group id with a different para. A chosen id 5
        // para 1 is cancelled when id 5 para 2 is picked, while an item with the same para is
        // kept.
        for (int i = 0;i < DetailItems.Count;i ++)
        {
            if (DetailItems[i].startItemInfo.isChoosen && 
                DetailItems[i].startItemInfo.ladderClassify.id == startItemInfo.ladderClassify.id &&
                DetailItems[i].startItemInfo.ladderClassify.para != startItemInfo.ladderClassify.para)
            {
                DetailItems[i].OnClickCancel();
            }
        }
    }
    private void BuyStartItem()
    {
        // The chosen ids are joined with commas, so [3,7,9] gives "3,7,9". The level starts from
        // the purchase callback, or directly when nothing is chosen.
        List<int> ItemList = GameManager._Player.GetChosenRaceStartItem(1);
        if (ItemList.Count > 0)
        {
            string param = string.Empty;
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (i < ItemList.Count - 1)
                    param = param + ItemList[i] + ",";
                else
                    param += ItemList[i];
            }
            Message_Level.SendRaceItemPurchaseMessage(param, EndlessStart);
        }else
            EndlessStart();
    }
    /// <summary>
    /// Sends the level-enter request and stops the looping background sound.
    /// </summary>
    private void EndlessStart()
    {
        Message_Level.SendLevelEnterMessage(999, RaceType.Endless, 2);
        if (bgSound != null)
        {
            SingletonBase<AudioManager>.GetInstance().StopLoopEffect(bgSound);
        }
    }
    #endregion
}
