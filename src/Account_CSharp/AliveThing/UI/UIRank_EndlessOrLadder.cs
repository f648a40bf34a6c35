/*
 * Fills the endless or ladder leaderboard inside a UIRankExcute host screen. Dispose reads the
 * list type and mode from the host, sets up the reward-rule button and sizes the scrolling list
 * from cached rank data. It then hands the top three players to the host, which loads their 3D
 * models and places them. The Top and ME buttons scroll the list to the first row or to the
 * player's row.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRank_EndlessOrLadder : UIScriptModule
{

    public RectTransform gridTrans;
    public GameObject Template;

    public Text rankDescTxt;

    public SingleUIResponse top;
    public SingleUIResponse me;

    public SingleUIResponse ruleBtn;


    public LoopItemsGrid Items;

    int selfIndex = 0;

    //当前显示的排名模式参数 
    public RankMode rankMode
    {
        get { return GameManager._Player.CurrentRankMode; }
        set { GameManager._Player.CurrentRankMode = value; }
    }
    //当前显示的榜单类型 好友/世界
    public RankType rankType
    {
        get { return GameManager._Player.CurrentRankType; }
        set { GameManager._Player.CurrentRankType = value; }
    }

    //初始化事件
    protected override void Initialize(UIScriptBase script)
    {
        // The mInit check stops the click handlers from being added twice when Initialize runs
        // again.
        if(mInit) return;

        base.Initialize(script);
        mInit = true;
        top.AddEvent(OnTopClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        me.AddEvent(OnMeClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }
    /// <summary>
    /// 返回榜单顶端
    /// </summary>
    private void OnTopClick()
    {
        Items.RefreshCell(0);
        if (GameManager.publisher == Publisher.QuaveLor)
        {
            BpBridge.getInstance().DlogCustomEvent("排行榜", "top_btn", string.Empty, string.Empty);
        }
    }
    /// <summary>
    /// 定位自己的排名
    /// </summary>
    private void OnMeClick()
    {
        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(rankMode,rankType);
        if (data != null)
        {
            if (data.haveMe)
            {
                Items.RefreshCell(selfIndex);
            }
            else
            {
                // A player who is not ranked is sent to the second-to-last row: rankLength 50
                // refreshes from cell 48.
                Items.RefreshCell(data.rankLength - 2);
            }
        }
        if (GameManager.publisher == Publisher.QuaveLor)
        {
            BpBridge.getInstance().DlogCustomEvent("排行榜", "me_btn", string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Left empty with no base call, so the base OnEnable code does not run for this module.
    /// </summary>
    protected override void OnEnable()
    {
    }


    public override void OnImplent(UIScriptBase script)
    {
        Dispose(script);

        CloseButtonToIdle();
        ShowButtonEffect(0);
    }
    private void Dispose(UIScriptBase script)
    {
        base.OnImplent(script);
        RankType type = (RankType)script.GetPara();

        // A type equal to RankType.Count hides the rule button. FriendRank opens the friend ladder
        // rules, and every other type opens the world ladder rules.
        uGUIPlayTool.ToggleVisible(ruleBtn, type != RankType.Count);
        if (type != RankType.Count)
        {

            int ruleTypeInt = type == RankType.FriendRank ? (int)RewardRuleType.LadderFriend : (int)RewardRuleType.LadderWorld;

            RewardRuleType ruleType = (RewardRuleType) ruleTypeInt;
            ruleBtn.ResetEvent(() =>
            {
                LuaCavManager.PushCavNode(UIRootType.PopRule,ruleType);

                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogCustomEvent("排行榜", "奖励_btn", string.Empty, string.Empty);
                }
            }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }

        // Written to the shared player fields before RefreshRankPart, which reads them back.
        rankType = (RankType)script.GetPara();
        rankMode = (RankMode)script.GetUIPara();

        if (!RefreshRankPart())
            return;

        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(rankMode, rankType);
        uGUIPlayTool.ToggleVisible(rankDescTxt, data.rankTimeLeft > 0);
        rankDescTxt.text = GetLangConstant(LanguageConstantType.tip_rank_desc, Mathf.Max(1, data.rankTimeLeft/1440));

        //重置正在加载的model
        script.SendMessage("ResetRankModelFlag");


        //显示
        //判断数据源
        int len = Mathf.Min(3, data.rankList.Count);

        List<int> avIdList = new List<int>();
        for (int i = 0; i < len; i++)
        {
            int avId = data.rankList[i].avId;
            avIdList.Add(avId);
        }

        // Avatar ids are passed in rank order, and LoadModel reads the returned list by the same
        // rank position.
        List<PlayerControllerSimple> modelList = UI3dModelManager.GetInstance().GetAvatarList(avIdList);

        for (int i = 0; i < len; i++)
        {
            int avId = data.rankList[i].avId;
            string path = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(avId).modelPath;
            // script must be a UIRankExcute; otherwise the cast gives null.
            UIRankExcute UIScript = script as UIRankExcute;
            UIScript.LoadModel(i, avId, path, data.rankList[i].userName, modelList);
        }
    }

    public override void OnUpdate(UIScriptBase script)
    {
        Dispose(script);
    }

    

    /// <summary>
    /// 更新排行榜
    /// </summary>
    private bool RefreshRankPart()
    {
       
        
        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(rankMode, rankType);

        if (data == null)
        {
            //清空当前UGUICell集
            Items.Create(0);

            // A request is sent each time no data is cached. Returning false tells Dispose to stop
            // before it reads the data.
            Message_Rank.SendRankMessage(0, 99, rankMode, rankType);
            return false;
        }

        if (data.haveMe)
        {
            selfIndex = data.rankNo - 1;
        }
        else 
        {
            selfIndex = data.rankLength - 1;
        }

        Items.Create(data.rankLength);
        
        return true;

    }
}
