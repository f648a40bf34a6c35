/*
 * Fills the lose screen from the current race: the replay stamina cost for this chapter and level,
 * and either a dead layer with a time or HP reason or a target layer with the first target's
 * failure. Initialize wires the back, replay and stronger buttons and sets their labels, and
 * OnImplent runs Init each time the panel is shown. Replay sends SendNitroBrokenAsk and restarts
 * the level in its callback; back returns to the level scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaceResultLosePanel : UIScriptModule
{
    //页面布局
    public GameObject DeadLayer;
    public GameObject TargetLayer;
    public Text DeadReasonText;
    public Text FailText;

    public UITargetInfo TargetInfoItem;

    //Button
    public SingleUIResponse BackBtn;
    public SingleUIResponse StrongerBtn;
    public SingleUIResponse ReplayBtn;
    public Text ReplayCostText;

    //String
    public Text BackBtnStr;
    public Text StrongerBtnStr;
    public Text ReplayeBtnStr;
    protected override void Initialize(UIScriptBase script)
    {
        InitBtn();
        StrongerBtn.AddEvent(() => {
            // Stronger is not handled here; it toggles module 4 of the host script on.
            script.OnModuleToggle(4, true);
        }, EventTriggerType.PointerClick);
        InitString();
        base.Initialize(script);
    }

    public override void OnImplent(UIScriptBase script)
    {
        Init();
        base.OnImplent(script);
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    void InitString()
    {
        BackBtnStr.text = ExtensionFunction.GetLanguage("btn_return");
        StrongerBtnStr.text = ExtensionFunction.GetLanguage("btn_stronger");
        ReplayeBtnStr.text = ExtensionFunction.GetLanguage("btn_try_again");
    }

    void InitBtn()
    {
        BackBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        ReplayBtn.AddEvent(OnReRunBtn, EventTriggerType.PointerClick);
    }

    void Init()
    {
        RaceInfo info = SingletonBase<RaceManager>.getInstance().raceInfo;
        RacePlayerInfo playerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        var loseType = playerInfo.GetLoseType();
        // The cost is the NextStaminaCost of the level looked up by the race's chapter and level
        // ids.
        ReplayCostText.text = LevelInfoController.Instance.GetLevelInfoWithChapterLevel(info.dataLevel.chapterId, info.dataLevel.levelId).NextStaminaCost.ToString();
        switch (loseType)
        {
            case RaceLoseType.TimeLimit:
                ShowDeadLayer(ExtensionFunction.GetLanguage("tip_result_time_limit"));
                break;
            case RaceLoseType.HpLimit:
                ShowDeadLayer(ExtensionFunction.GetLanguage("tip_result_hp_limit"));
                break;
            case RaceLoseType.TargetNotReach:
                ShowTargetLayer();
                break;
            // Any other lose type leaves both layers as they already are.
            default:
                break;
        }
    }
    void ShowDeadLayer(string reason)
    {
        DeadLayer.Visible(true);
        TargetLayer.Visible(false);
        DeadReasonText.text = reason;
    }
    void ShowTargetLayer()
    {
        DeadLayer.Visible(false);
        TargetLayer.Visible(true);
        // Reads only the first target, so targetList must hold at least one entry here.
        RaceTargetInfo info = SingletonBase<RaceTargetManager>.getInstance().targetList[0];
        TargetInfoItem.ShowTargetFail(info);
    }
    void OnReRunBtn()
    {
        // The restart is sent only in the callback, and the level id is read from the race info at
        // that moment.
        Message_Core.SendNitroBrokenAsk(() => {
            RaceInfo info = SingletonBase<RaceManager>.getInstance().raceInfo;
            Message_Level.SendLevelRestartMessage(info.dataLevel.levelId);
        });
    }

    void OnBackBtn()
    {
        GameManager.ChangeSceneToLevel();
    }
}
