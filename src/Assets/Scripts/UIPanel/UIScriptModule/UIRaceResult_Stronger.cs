/*
 * Post-race "get stronger" module whose buttons send the player to homeland screens. Each routing
 * handler first checks a system unlock through SystemInfoManager and stops if the system is
 * locked. Otherwise it queues a WinLink plan naming the target root window and the player's racing
 * rabbit id, then changes the scene to Game_Homeland. Initialize stores the owning script on every
 * call but wires the listeners only once, guarded by mInit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIRaceResult_Stronger:UIScriptModule
{

    /// <summary>
    /// Overridden with an empty body, so the base class's OnEnable logic does not run for this
    /// module.
    /// </summary>
    protected override void OnEnable()
    {
    }

    public SingleUIResponse levelBtn;
    public SingleUIResponse coreBtn;
    public SingleUIResponse backBtn;
    private UIScriptBase script;
    protected override void Initialize(UIScriptBase script)
    {
        // The owner is stored before the mInit check, so later Initialize calls still update it.
        this.script = script;
        if(mInit)
            return;
        mInit = true;
        levelBtn.AddEvent(OnLevelDevelop, EventTriggerType.PointerClick);
        coreBtn.AddEvent(OnCoreUpClick, EventTriggerType.PointerClick);
        backBtn.AddEvent(OnHomeClick, EventTriggerType.PointerClick);
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
    }

    private void OnLevelDevelop()
    {
        var systemId = 1;
        if (!SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(systemId))
            return;
        // The link plan is queued before the scene change that leaves the race result.
        DalsarexEventController.AddPlan(GuideType.WinLink,new LinkWndPara(UIRootType.RabbitNew, GameManager._Player.GetOnRaceRabbitId()));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }

    private void OnEquipDevelop()
    {
        int systemId = 5;
        if (!SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(systemId))
            return;
        DalsarexEventController.AddPlan(GuideType.WinLink,new LinkWndPara(UIRootType.Equip,GameManager._Player.GetOnRaceRabbitId()));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }

    private void OnPlayAgain()
    {
        // Endless races and any race type not listed keep UIRootType.None as the link target.
        var enterType = UIRootType.None;
        switch (SingletonBase<RaceManager>.getInstance().raceInfo.raceType)
        {
            case RaceType.PVE:
                enterType = UIRootType.Level;
                break;
            case RaceType.Endless:
                break;
            case RaceType.PVP:
                enterType = UIRootType.Pvp;
                break;
            case RaceType.Ladder:
                enterType = UIRootType.Ladder;
                break;
        }
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(enterType, GameManager._Player.GetOnRaceRabbitId()));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }

    private void OnHomeClick()
    {
        // Works only when the owner is a RaceResultView. It toggles back to that view's current
        // module, which is 0 unless a lost PVE race selected 2.
        if (script && script is RaceResultView)
        {
            RaceResultView view = (RaceResultView)script;
            script.OnModuleToggle(view.GetCurrentWnd(),false);
        }
    }

    private void OnCoreUpClick()
    {
        var systemId = 8;
        if (!SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(systemId))
            return;
        DalsarexEventController.AddPlan(GuideType.WinLink,new LinkWndPara(UIRootType.Core, GameManager._Player.GetOnRaceRabbitId()));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }
}
