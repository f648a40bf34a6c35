/*
 * Chooses which result module to show for the current race. GVG races use module 1, a lost PVE
 * race uses module 2, and record-setting results, PVE wins and Endless races use module 0; all
 * other cases fall back to module 1. Awake hides every module first, and OnModuleToggle later
 * shows only the module whose index is passed to it.
 */
using UnityEngine;

public class RaceResultView : UIScriptBase
{
    /// <summary>
    /// Remains 0 unless a lost PVE race selects module 2. UIRaceResult_Stronger reads it through
    /// GetCurrentWnd to toggle back to this module.
    /// </summary>
    private int cavId;

    protected override void Awake()
    {
        for (var i = 0; i < scriptModuleGrp.Length; i++) scriptModuleGrp[i].Visible = false;

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        var data = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (data.raceType == RaceType.GVG)
        {
            //显示gvg结果
            scriptModuleGrp[1].OnImplent(this);
            scriptModuleGrp[1].Visible = true;
        }
        else
        {
            var info = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            if (data.raceType == RaceType.PVE && !data.isWin)
            {
                cavId = 2;
                scriptModuleGrp[2].OnImplent(this);
                scriptModuleGrp[2].Visible = true;
            }
            else if (info.scoreRecordType > 0 || info.isBestCombo || info.isBestPerfect || info.winEndlessFriend != null || data.raceType == RaceType.PVE || data.raceType == RaceType.Endless)
            {
                // Reached for a record score type, a best combo, a best perfect, a beaten endless
                // friend, a won PVE race or an Endless race.
                scriptModuleGrp[0].OnImplent(this);
                scriptModuleGrp[0].Visible = true;
            }
            else
            {
                scriptModuleGrp[1].OnImplent(this);
                scriptModuleGrp[1].Visible = true;
            }
        }

        base.ImplentOnRender();
    }

    public int GetCurrentWnd()
    {
        return cavId;
    }

    public void OnRuntimeUpdate(object obj)
    {
    }

    public override void OnModuleToggle(int moduleType, bool needOpen = false)
    {
        base.OnModuleToggle(moduleType, needOpen);
        // Each module is visible only when its index equals moduleType, so an index out of range
        // hides all of them.
        for (var i = 0; i < scriptModuleGrp.Length; i++) ExtensionFunction.Visible(scriptModuleGrp[i], i == moduleType);
    }
}
