/*
 * Holds the ordered queue of guide tasks for one guide stage. LoadStagePlan reads the stage's
 * guide ids from config and drops every part that already has a completed step. It wraps each
 * remaining step in the tutorial object for its show type, and a GuideTask bound to that object's
 * event callback. RookieGuideManager then runs the head task with GetTop, removes it with
 * RemoveCurrent, and calls CompleteStage once the queue is empty. mInStage stays true from a
 * successful load until the stage is cleared or completed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuideStage {

    private LinkedList<GuideTask> mGuideTaskList;
    private bool mInStage;
    public GuideStage(){
        mGuideTaskList = new LinkedList<GuideTask>();
    }

    /// <summary>
    /// Empties the queue and leaves the stage, so GetTop returns null and IsInStage reports false.
    /// </summary>
    public void ClearTask(){
        if(mGuideTaskList.Count > 0){
            mGuideTaskList.Clear();
        }
        mInStage = false;
    }
    /// <summary>
    /// Rebuilds the queue for stageId and marks the stage active. It also resets the manager's
    /// isCompleted flag, so HasCurrentGuide can become true again.
    /// </summary>
    public void LoadStagePlan(int stageId){
        if(mGuideTaskList.Count > 0){
            mGuideTaskList.Clear();
        }

        ConfigDataModel dataModel = SingletonBase<ConfigDataModel>.getInstance();
        List<int> ids = dataModel.GetGuideGroupList(stageId);

        // A first pass gathers the partIndex of every step whose goal is already met. A second
        // pass then skips every step in those parts.
        List<int> compleParts = new List<int>();
        for(int i = 0; i < ids.Count; ++i){
            
            DataRookieGuide guideData = dataModel.GetGuideInfo(ids[i]);
            DalsarexEvent gEvt = guideData.GetGuideEvent();
            if(GuideEventPacker.IsGuideEventComplete(gEvt)){
                compleParts.Add(guideData.classifyItem.partIndex);
            }
            
        }
        for(int i = 0; i < ids.Count; ++i){
            DataRookieGuide guideData = dataModel.GetGuideInfo(ids[i]);
            DalsarexEvent gEvt = guideData.GetGuideEvent();
            // One completed step removes its whole part. For example, with steps A and B in part 1
            // and C in part 2, if B is complete then only C is queued.
            if(compleParts.Contains(guideData.classifyItem.partIndex)){
                continue;
            }
            AddPlan(guideData);
        }
        mInStage = true;
        RookieGuideManager.Instance.isCompleted = false;
    }

    /// <summary>
    /// Maps the step's guideShowtype to a tutorial object, and a GuideTask with that object's show
    /// and Destroy actions. Each guideShowtype in the data needs a case here; otherwise task is
    /// still null when guideId is set.
    /// </summary>
    private void AddPlan(DataRookieGuide guideInfo){
        GuideShowType showType = (GuideShowType)guideInfo.guideShowtype;
        GuideTask task = null;
        switch (showType)
        {
            case GuideShowType.Dialog:
                {
                    DialogTutorial dlgTur = new DialogTutorial(guideInfo.GetGuideEvent(), guideInfo.guideDlgId, guideInfo.buttonDelay);
                    // Passing the tutorial's onEventProcess by ref lets the GuideTask constructor
                    // store its own status-change method in that field.
                    task = new GuideTask(dlgTur.OpenDialog, dlgTur.Destroy, ref dlgTur.onEventProcess);
                    break;
                }
            case GuideShowType.ShowArrow:
                {
                    ButtonEvtCallTutorial evtTur = new ButtonEvtCallTutorial(guideInfo);
                    task = new GuideTask(delegate {
                        GameManager gManager = SingletonBase<GameManager>.getInstance();
                        // The arrow frame opens and the target widget is looked up only after
                        // buttonDelay, through GameManager's delayed call.
                        gManager.CallDelayAction(guideInfo.buttonDelay, OnGuideFrameOpen, evtTur.FindWidget);
                    }, evtTur.Destroy, ref evtTur.onEventProcess);
                    break;
                }
            case GuideShowType.UnlockEffect:
                {
                    UnlockEffectTutorial uniEvtTur = new UnlockEffectTutorial(guideInfo.GetGuideEvent());
                    task = new GuideTask(uniEvtTur.ShowEffect, uniEvtTur.Destroy, ref uniEvtTur.onEventProcess);
                    break;
                }
            case GuideShowType.ShowReward:
                {
                    RewardCallbackTutorial eventTur = new RewardCallbackTutorial(guideInfo.GetGuideEvent());
                    // A reward step has no show action. It only waits for its event and then runs
                    // Destroy.
                    task = new GuideTask(null, eventTur.Destroy, ref eventTur.onEventProcess);
                    break;
                }
            case GuideShowType.CreatePlayer:
                {
                    GuideCreatePlayerEvtCallTutorial eventTur = new GuideCreatePlayerEvtCallTutorial(guideInfo.GetGuideEvent());
                    task = new GuideTask(eventTur.ShowCreatePlayer, eventTur.Destroy, ref eventTur.onEventProcess);
                    break;
                }
            case GuideShowType.BackgroundAni:
                {
                    BackgroundAniTutorial bgTur = new BackgroundAniTutorial(guideInfo.GetGuideEvent());
                    task = new GuideTask(bgTur.PlayBgAni, bgTur.Destroy, ref bgTur.onEventProcess);
                    break;
                }
        }
        task.guideId = guideInfo.guideId;
        mGuideTaskList.AddLast(task);
    }

    void OnGuideFrameOpen() {
        GameManager.GuideWin.ShowGuidFrame();
    }
    
    /// <summary>
    /// Returns the head task without removing it, or null when the stage is inactive or empty.
    /// RookieGuideManager treats null as the end of the stage.
    /// </summary>
    public GuideTask GetTop(){
        if(!mInStage || mGuideTaskList.Count == 0){
            return null;
        }

        string logInfo = string.Format("guideId:{0} __ guideStatus:{1}", mGuideTaskList.First.Value.guideId, mGuideTaskList.First.Value.TaskStatus);
        if(string.Equals(logStr, logInfo)){
            logStr = logInfo;
        }

        return mGuideTaskList.First.Value;
    }

    /// <summary>
    /// Called only after the head task reaches WaitForEnd and has run its complete action.
    /// </summary>
    public void RemoveCurrent(){
        mGuideTaskList.RemoveFirst();
    }

    public bool IsInStage{
        get{
            return mInStage;
        }
    }


    /// <summary>
    /// mInStage is cleared first because LoadNextGuideStage returns early while a stage is active.
    /// The stage is saved and the guide hidden before the next stage is requested.
    /// </summary>
    public void CompleteStage(){
        mInStage = false;
        Message_Guide.SaveGuideStage(RookieGuideManager.Instance.CurrGuideStage);
        GameManager.GuideWin.DisappearGuide();
        RookieGuideManager.Instance.LoadNextGuideStage();
    }
    
    string logStr = string.Empty;
}
