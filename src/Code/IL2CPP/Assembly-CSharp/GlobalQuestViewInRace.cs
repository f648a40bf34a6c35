/*
 * Post-race version of the quest panel that animates what changed during the race. ImplentOnRender
 * forces the Race panel type and parks the panel 600 units right. It then shows the level from
 * before the race, takes the animated quest list from QuestManager into cacheInfos and starts
 * CorAni. CorAni runs the level counter in parallel, fills and animates each row in turn and flies
 * in new quests, then shows rewards and the endless or GVG buttons. The skip button stops both
 * coroutines, and SkipAni jumps straight to the final level, rows and rewards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlobalQuestViewInRace : GlobalQuestView {
    public SingleUIResponse skip;
    public GameObject raceBtnLayer;
    public SingleUIResponse raceBackBtn;
    public SingleUIResponse shareBtn;
    public RaceResultSharePanel raceSharePanel;
    public PopRewardView rewardPanel;
    public SingleUIResponse rewardPanelClose;
    public GameObject closeTip;


    private Coroutine lvCor;
    private Coroutine aniCor;
    /// <summary>
    /// CorAni, SkipAni and the reward lookup all reuse this list, so it must be set before CorAni
    /// starts.
    /// </summary>
    private List<GlobalQuestInfo> cacheInfos;
    private bool isSkip;

    /// <summary>
    /// Calls Awake and ImplentOnRender directly to restart the whole sequence.
    /// </summary>
    public void ShowAniInRace() {
        Awake();
        ImplentOnRender();
    }

    protected override void Awake() {
        rewardPanel.Visible(false);
        rewardPanelClose.Visible(false);
        rewardPanelClose.ResetEvent(() => {
            rewardPanel.Visible(false);
            rewardPanelClose.Visible(false);
        });

        // Skipping stops both coroutines before SkipAni runs, so neither of them writes over the
        // final state.
        skip.ResetEvent(() => {
            this.StopCor(aniCor);
            this.StopCor(lvCor);
            SkipAni();
            skip.Visible(false);
        });

        shareBtn.Visible(GameManager.openShare);
        shareBtn.ResetEvent(() => {
            raceSharePanel.ShowShareWin();
        });
        raceBackBtn.ResetEvent(OnBackBtn);
        title.text = ExtensionFunction.GetLanguage("btn_mission");
    }


    protected override void ImplentOnRender() {
        main.localPosition = new Vector3(600, 0, 0);
        mgr.currentGlobalQuestPanelType = GlobalQuestPanelType.Race;
        this.StopCor(aniCor);
        this.StopCor(lvCor);

        raceBtnLayer.Visible(false);
        closeTip.Visible(false);
        BpBridge.getInstance().DlogUIEnterEvent("任务系统", string.Empty);
        BpBridge.getInstance().DlogCustomEvent("任务等级", mgr.GlobalQuestLv.ToString(), string.Empty, string.Empty);
        blackBg.Visible(false);
        SetLv(mgr.GetLastLvProgress(), mgr.GlobalQuestLastLv);
        // The list is taken once per render, and SkipAni uses this same list for rewards.
        cacheInfos = mgr.GetGlobalQuestAniListAndDispose();
        //先清空任务界面
        CloseItems();
        this.StopCor(aniCor);
        aniCor = StartCoroutine(CorAni());

        // In GVG races a tap on the background leaves to the homeland with a plan to open the
        // multiplayer window.
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.GVG) {
            blackBg.Visible(true);
            blackBg.ResetEvent(() => {
                DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.MultiplayerMain, 1));
                GameManager.ChangeScene(GameStateType.Game_Homeland);
            });
        }
        base.ImplentOnRender();
    }

    protected override void CloseOnRender() {
        base.CloseOnRender();
    }

    private void SkipAni() {
        // Marks the skip so that CorAni does not show the rewards again.
        isSkip = true;
        SetLv(mgr.GetLvProgress(), mgr.GlobalQuestLv);
        List<GlobalQuestInfo> infos = mgr.GetGlobalQuestSkipList();
        SetItems(infos, true);
        ShowReward(QuestManager.Instance.GetFinishRewards(cacheInfos));
        // Only endless races show the race button layer.
        bool isEndless = RaceManager.getInstance().raceInfo.raceType == RaceType.Endless;
        raceBtnLayer.Visible(isEndless);
    }

    private IEnumerator CorAni() {
        this.StopCor(lvCor);
        // The level animation runs as its own coroutine alongside the row animation.
        lvCor=StartCoroutine(CorLvAni(mgr.GlobalQuestLastExp, mgr.GlobalQuestLastLv, mgr.GlobalQuestExp));
        // All rows are filled first, showing their pre-race progress in Race mode, and are then
        // animated one by one.
        for(int i = 0; i < items.Length; i++) {
            if (i < cacheInfos.Count) {
                items[i].Visible(true);
                items[i].Init(cacheInfos[i], i, null);
            }
        }
        for (int i = 0; i < items.Length; i++) {
            if (i < cacheInfos.Count) {
                items[i].ShowAni(cacheInfos[i]);
                // Each row gets 0.2 s, plus another 0.2 s when it has progress to animate.
                yield return new WaitForSeconds(0.2f);
                if (cacheInfos[i].HasAni()) {
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
        for(int i = 0; i < items.Length; i++) {
            yield return new WaitForSeconds(0.1f);
            // Every slot costs 0.1 s, and each new quest adds 0.2 s after it flies in.
            if (i < cacheInfos.Count && cacheInfos[i].isNew()) {
                items[i].FlyIn();
                yield return new WaitForSeconds(0.2f);
            }
        }
        yield return new WaitForSeconds(0.1f);
        if (!isSkip) {
            skip.Visible(false);
            ShowReward(QuestManager.Instance.GetFinishRewards(cacheInfos));
        }
        yield return new WaitForSeconds(0.1f);
        bool isEndless = RaceManager.getInstance().raceInfo.raceType == RaceType.Endless;
        bool isGvg = RaceManager.getInstance().raceInfo.raceType == RaceType.GVG;
        raceBtnLayer.Visible(isEndless);
        // The close tip appears only for GVG races.
        closeTip.Visible(isGvg);
    }

    private IEnumerator CorLvAni(int lastExp,int lastLv,int curExp) {
        main.DOKill();
        main.DOLocalMoveX(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        skip.Visible(true);
        float tempExp = lastExp;
        int tempLv = lastLv;
        int tempLastExpMax = ConfigDataModel.getInstance().GetGlobalQuestExp(tempLv).exp;
        int tempExpMax = ConfigDataModel.getInstance().GetGlobalQuestExp(tempLv + 1).exp;
        // The speed is fixed from the starting level's span: thresholds of 100 and 200 give 100/30
        // ≈ 3.33 exp per 1/60 s step.
        float speed = (tempExpMax - tempLastExpMax) / 30f;
        while (tempExp + speed < curExp) {
            // Passing the next threshold raises the level and loads that level's bounds, but the
            // speed is not recomputed.
            if (tempExp >= tempExpMax) {
                tempLv++;
                tempExpMax = ConfigDataModel.getInstance().GetGlobalQuestExp(tempLv + 1).exp;
                tempLastExpMax = ConfigDataModel.getInstance().GetGlobalQuestExp(tempLv).exp;
            }
            tempExp += speed;
            // The fill is the share of the current level: an exp of 150 between 100 and 200 gives
            // 0.5.
            SetLv(1f * ((int)tempExp - tempLastExpMax) / (tempExpMax - tempLastExpMax), tempLv);
            yield return new WaitForSeconds(1f / 60);
        }
        // The counter ends on the manager's current values, so the bar lands exactly even when the
        // last step falls short.
        SetLv(mgr.GetLvProgress(), mgr.GlobalQuestLv);
    }

    private void ShowReward(List<RewardItem> rwds) {
        // An empty reward list leaves the panel as it is and only hides its close button.
        if (rwds.Count > 0) {
            rewardPanel.Visible(true);
            rewardPanelClose.Visible(true);
            List<RewardLocalBase> cons = rwds.ToLocalBaseList();
            rewardPanel.ShowReward(cons, ExtensionFunction.GetLanguage("reward_get"));
        }
        else {
            rewardPanelClose.Visible(false);
        }
    }

    private void OnBackBtn() {
        var type = RaceManager.getInstance().raceInfo.raceType;
        // When HaveOpenEfx is false, a plan to reopen the multiplayer or endless window is queued
        // before returning home; other race types add no plan.
        if (!SystemInfoManager.Instance.HaveOpenEfx) {
            if (type == RaceType.GVG) {
                DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.MultiplayerMain, 1));
            }
            else if (type == RaceType.Endless) {
                DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Endless, null));
            }
        }
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }
}
