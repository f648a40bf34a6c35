/*
 * Lazily created singleton that decides whether the rookie guide runs and which stage is active.
 * InitGuideStage seeds the stage state. PushNextGuideStage or CompleteStage then lead to
 * LoadNextGuideStage, which builds a stage plan in GuideStage. Excute advances the head task of
 * that plan one step per call. Clear drops the instance, so the next Instance access starts from
 * default state.
 */
using UnityEngine;

public class RookieGuideManager {

    #region Singleton
    static RookieGuideManager instance = null;
    public static RookieGuideManager Instance{
        get{
            if(instance == null){
                instance = new RookieGuideManager();
            }
            return instance;
        }
    }

    public static void Clear(){
        instance = null;
    }

    public RookieGuideManager(){

    }
    #endregion Singleton

    private bool isInGuideState = false;
    public bool IsInGuideState {
        get
        {
            return isInGuideState;
        }
    }

    public void SetGuideState(bool val){
        isInGuideState = val;
    }

    public bool HasGuide(){
        // Requires the guide state to be on, the stage not flagged complete, and the global skip
        // flag off.
        return HasCurrentGuide && !GameManager.isSkipGuide;
    }
    public bool HasCurrentGuide {
        get{
            return isInGuideState && !isCompleted;
        }
    }
    public bool isCompleted = false;
    

    private int currGuideStage = -1;
    public int CurrGuideStage{
        get{
            return currGuideStage;
        }
    }

    private int nextGuideStage = -1;

    GuideStage guideStageScript;


    /// <summary>
    /// A stage above 1 switches the guide state off. A completed stage becomes current with no
    /// pending next stage, so LoadNextGuideStage will not reload it.
    /// </summary>
    public void InitGuideStage(int guideStage, bool isStageComplete){
        if(guideStage > 1) {
            Instance.SetGuideState(false);
        }
        nextGuideStage = guideStage;
        // The requested stage is recorded on Message_Guide before the stage script is created.
        Message_Guide.lastPushStage = nextGuideStage;
        guideStageScript = new GuideStage();
        if(isStageComplete){
            this.currGuideStage = this.nextGuideStage;
            guideStageScript.ClearTask();
            nextGuideStage = -1;
        }

    }
    public int NextGuideStage{
        get{
            return nextGuideStage;
        }
    }
    /// <summary>
    /// The stage is always stored. Loading happens only when it is ahead of the current stage and
    /// the game is in the homeland state.
    /// </summary>
    public void PushNextGuideStage(int nextStage){
        this.nextGuideStage = nextStage;
        if(nextGuideStage <= currGuideStage){
            return;
        }
        if(GameManager.CurrState == GameStateType.Game_Homeland){            
            this.LoadNextGuideStage();
        }
    }

    public bool IsRookieGuideShow()
    {
        bool result = isInGuideState && guideStageScript != null && guideStageScript.IsInStage;
        return result;
    }

    /// <summary>
    /// Checks run in order: a guide must exist, no stage may be active, and the current stage must
    /// be below 1. For example, with current -1 and next 0, stage 0 loads and next becomes -1. A
    /// later call with current 0 and next -1 returns at the last check.
    /// </summary>
    public void LoadNextGuideStage(){
        if(!HasGuide()){
            return;
        }
        if(guideStageScript.IsInStage){
            return;
        }
        // From stage 1 onward the guide is switched off and the stage script is dropped, ending
        // the guide.
        if(currGuideStage >= 1){
            isInGuideState = false;
            guideStageScript = null;
            return;
        }
        if(currGuideStage >= nextGuideStage){
            return;
        }

        currGuideStage = this.nextGuideStage;
        nextGuideStage = -1;
       
        guideStageScript.LoadStagePlan(currGuideStage);
    }

    public void ClearCurrGuide(){
         if(guideStageScript != null){
            guideStageScript.ClearTask();
            currGuideStage = -1;
         }
    }


    /// <summary>
    /// Advances the active stage by one step per call. A null head task completes the stage. When
    /// isInGuideState is false the null stage script is never touched, because the || test stops
    /// first.
    /// </summary>
    public void Excute(){
        if(!isInGuideState || !guideStageScript.IsInStage){
            return;
        }

        GuideTask task = guideStageScript.GetTop();

        if(task == null){
            guideStageScript.CompleteStage();
            return;
        }
        task.Exucte();

        // After the close action has run, the head task is removed, so the next call shows the
        // following task.
        if(task.TaskStatus == GuideTaskStatusType.WaitForEnd){
            guideStageScript.RemoveCurrent();
        }
    }

    public void Excute(float deltaTime){

    }

}
