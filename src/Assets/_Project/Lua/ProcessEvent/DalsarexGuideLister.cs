/*
 * Two queued handlers used by DalsarexEventController. RewardPopInstance shows LuaRewardInfo
 * entries one at a time in the RewardPop canvas, and WndLinkInstance opens a stored window when
 * processed. Each keeps a first-in, first-out queue that AddPlan fills and ProcessInstance drains,
 * and HavePlan reports whether anything is waiting.
 */
using UnityEngine;

public class RewardPopInstance : EventInstance
{
    private System.Collections.Generic.Queue<LuaRewardInfo> luaRewardQueue = new System.Collections.Generic.Queue<LuaRewardInfo>();

    public RewardPopInstance()
    {
    }

    public override void AddPlan(object para)
    {
        AddQueue((LuaRewardInfo)para);
    }

    private void AddQueue(LuaRewardInfo detail)
    {
        // The entry is queued first; if GameManager.IsSceneDone is set or the state is not
        // Game_Homeland, it stays queued for a later ProcessInstance.
        luaRewardQueue.Enqueue(detail);
        if (GameManager.IsSceneDone || GameManager.CurrState != GameStateType.Game_Homeland)
            return;

        bool isRewardShowing = LuaCavManager.GetCurrentCavType() == UIRootType.RewardPop;
        // While a reward popup is already on top, the entry waits, to be pulled later by
        // ProcessInstance(onRefresh).
        if (!isRewardShowing)
        {
            LuaRewardInfo rewardInfo = luaRewardQueue.Dequeue();
            LuaCavManager.PushCavNode(UIRootType.RewardPop, rewardInfo);
        }
    }

    public override void ProcessInstance()
    {
        if (luaRewardQueue.Count == 0)
            return;

        bool isRewardShowing = LuaCavManager.GetCurrentCavType() == UIRootType.RewardPop;
        if (!isRewardShowing)
        {
            LuaRewardInfo rewardInfo = luaRewardQueue.Dequeue();
            LuaCavManager.PushCavNode(UIRootType.RewardPop, rewardInfo);
        }
    }

    /// <summary>
    /// An empty queue closes the popup, sends the get-reward guide event and re-shows the rookie
    /// guide frame if that guide is showing. Otherwise the next entry is dequeued and handed to the
    /// callback, so one popup can show several rewards in turn.
    /// </summary>
    public override void ProcessInstance(object onRefresh)
    {
        if (luaRewardQueue.Count == 0)
        {
            GuideEventSender.SendGetRewardEvt();
            LuaCavManager.PopCavNode(UIRootType.RewardPop, (System.Action)null);
            if (RookieGuideManager.Instance.IsRookieGuideShow())
            {
                GameManager.GuideWin.ShowGuidFrame();
            }
        }
        else
        {
            MessageUtil.OnLua(onRefresh, new object[] { luaRewardQueue.Dequeue() });
        }
    }

    public override bool HavePlan
    {
        get
        {
            return luaRewardQueue.Count > 0;
        }
    }
}

public class WndLinkInstance : EventInstance
{
    private System.Collections.Generic.Queue<LinkWndPara> _wndParaQueue;

    public WndLinkInstance()
    {
        _wndParaQueue = new System.Collections.Generic.Queue<LinkWndPara>();
    }

    public override void AddPlan(object para)
    {
        LinkWndPara wndPara = (LinkWndPara)para;
        _wndParaQueue.Enqueue(wndPara);
    }

    public override void ProcessInstance()
    {
        //处理刚进游戏的时候的状态
        if (_wndParaQueue.Count == 0)
            return;

        GameManager.HaveWndLinkState = true;
        LinkWndPara wndPara = _wndParaQueue.Dequeue();
        if(wndPara.wndType == UIRootType.Pvp)
        {
            LuaCavManager.PushCavNode(UIRootType.Pvp);
        }
        else if (wndPara.wndType == UIRootType.Ladder)
        {
            LuaCavManager.PushCavNode(UIRootType.Ladder, 0);
        }
        else if (wndPara.wndType == UIRootType.Level)
        {
            Debug.Log("ProcessInstance level");
            GameHomeland.Ghl.OnLevelEnter();
        }
        else if (wndPara.wndType == UIRootType.Rabbit)
        {
            // Rabbit and PopCore both open RabbitNew for the racing rabbit and differ only in the
            // last argument, 0 versus 3.
            LuaCavManager.PushCavNode(UIRootType.RabbitNew, GameManager._Player.GetOnRaceRabbitId(), 0);
        }
        else if (wndPara.wndType == UIRootType.Equip)
        {
            LuaCavManager.PushCavNode(UIRootType.Equip, GameManager._Player.GetOnRaceRabbitId());
        }
        else if (wndPara.wndType == UIRootType.PopCore)
        {
            LuaCavManager.PushCavNode(UIRootType.RabbitNew, GameManager._Player.GetOnRaceRabbitId(), 3);
        }
        else
        {
            // Any other window type is pushed with the args stored in its plan.
            LuaCavManager.PushCavNode(wndPara.wndType, wndPara.args);
        }
    }

    /// <summary>
    /// Does nothing; window links are processed only through the parameterless overload.
    /// </summary>
    public override void ProcessInstance(object para)
    {
    }

    public override bool HavePlan
    {
        get
        {
            return _wndParaQueue.Count > 0;
        }
    }
}
