/*
 * Defines the shared state and lifecycle of a race buff. Constructors copy one DataBuff row into
 * fields through ComposeBuffBase. Every subclass in this document calls base.Execute at the top of
 * its own Execute to refresh mFitTriggerCondition, then drives its effect through the
 * PlayerBuffController and sets mIsDone when finished. EndAction is the hook for undoing the
 * effect. The per-buff TimeMachine in mbuffProcessMach is built by subclasses, not here.
 */
using UnityEngine;

public abstract class BuffTask {
    protected float mDurationTime;
    protected BuffCalcType mBuffCalType;
    //缓动时间
    private float _gapTime;
    //最大增幅值
    private float _maxValue;
    protected BuffContinueType mContinueType;
    public RacePlayerSkillInfo skillInfo;
    protected BuffOriginType mOriginType;
    public GameObject attachedObj;
    protected bool mIsDone;
    protected int mObstacleType;
    protected float mBuffValue;
    protected BuffRuleType mBuffRuleType;
    protected int mBuffCount;
    protected int mBuffId;
    /// <summary>
    /// Null in the base class. Subclasses create it, and AppendTimeDetla only acts once one exists
    /// and is playing.
    /// </summary>
    protected TimeMachine mbuffProcessMach;
    protected PlayerState mTriggerState;
    /// <summary>
    /// Recomputed on every Execute call, so a buff whose trigger state stops matching pauses and
    /// later resumes.
    /// </summary>
    protected bool mFitTriggerCondition;
    protected PlayerBuffController mPlayerBuffController;
    public bool isUFO;
    public BuffTask() { }

    /// <summary>
    /// This form is used for buffs picked up from an obstacle. It records the obstacle type and the
    /// touched object.
    /// </summary>
    public BuffTask(PlayerBuffController buffCtrl, DataBuff obBuff, int obstacleType, GameObject go) {
        ComposeBuffBase(obBuff);
        mPlayerBuffController = buffCtrl;
        attachedObj = go;
        mObstacleType = obstacleType;
        mFitTriggerCondition = false;
        mOriginType = BuffOriginType.Orient_Obstacle;
    }
    /// <summary>
    /// Leaves mObstacleType at 0 and attachedObj null. Subclasses that branch on obstacle type
    /// therefore take their default path for buffs built this way.
    /// </summary>
    public BuffTask(PlayerBuffController buffCtrl, DataBuff obBuff) {
        ComposeBuffBase(obBuff);
        mPlayerBuffController = buffCtrl;
        mFitTriggerCondition = false;
        mOriginType = BuffOriginType.Orient_Obstacle;
    }
    /// <summary>
    /// Takes no DataBuff, so duration, value and calc type stay zero. With a None trigger state the
    /// buff fits on every Execute.
    /// </summary>
    public BuffTask(PlayerBuffController buffCtrl) {
        mPlayerBuffController = buffCtrl;
        mOriginType = BuffOriginType.Orient_Obstacle;
        mTriggerState = PlayerState.None;
    }

    /// <summary>
    /// Sets mObstacleType to -1, so it matches none of the obstacle-specific branches in
    /// subclasses.
    /// </summary>
    public BuffTask(PlayerBuffController buffCtrl, DataBuff obBuff, BuffOriginType origin) {
        mPlayerBuffController = buffCtrl;
        mOriginType = origin;
        mObstacleType = -1;
        ComposeBuffBase(obBuff);
    }

    public float DurationTime {
        get { return mDurationTime; }
    }

    public BuffCalcType BuffCalType {
        get { return mBuffCalType; }
    }

    public float GapTime {
        get { return _gapTime; }
    }

    public float MaxValue {
        get { return _maxValue; }
    }

    public BuffContinueType ContinueType {
        get { return mContinueType; }
    }

    public BuffOriginType OriginType {
        get { return mOriginType; }
    }

    public bool IsDone {
        get {
            return mIsDone;
        }
    }

    public void SetDone() {
        mIsDone = true;
    }

    /// <summary>
    /// Extends a running buff by adding detla to its duration and retargeting the machine, for
    /// example 5 + 2 gives a target of 7. It does nothing before the machine is built or once it
    /// stops playing.
    /// </summary>
    public void AppendTimeDetla(float detla) {
        if (mbuffProcessMach != null && mbuffProcessMach.IsPlay)
        {
            mDurationTime += detla;
            mbuffProcessMach.ResetWorkTarget(mDurationTime);
        }
    }

    public float BuffValue {
        get { return mBuffValue; }
    }
    /// <summary>
    /// 技能buff类型
    /// Normal,//通用
    /// </summary>
    public BuffRuleType BuffRuleType {
        get { return mBuffRuleType; }
    }

    public int BuffId {
        get { return mBuffId; }
    }
    /// <summary>
    /// 组装BUFF信息，将csv数据存储为逻辑数据结构
    /// </summary>
    /// <param name="obBuff"></param>
    private void ComposeBuffBase(DataBuff obBuff) {
        mDurationTime = obBuff.buffDurationTime;
        // A table duration of exactly 9999 becomes float.MaxValue. Other values are copied
        // unchanged.
        if (mDurationTime == 9999) {
            mDurationTime = float.MaxValue;
        }
        mBuffCalType = (BuffCalcType)obBuff.buffCalType;
        mContinueType = (BuffContinueType)obBuff.buffContinueType;
        mTriggerState = (PlayerState)obBuff.buffTriggerState;
        mBuffValue = obBuff.buffValue;
        mBuffId = obBuff.buffId;
        mBuffCount = obBuff.buffCount;
        mBuffRuleType = (BuffRuleType)obBuff.buffType;
        _gapTime = obBuff.buffGapTime;
        _maxValue = obBuff.buffMaxValue;
    }
    /// <summary>
    /// A None trigger state always fits. Otherwise the player's current state must equal the
    /// trigger state, and the controller's animator check must also pass for that state.
    /// </summary>
    public virtual void Execute() {
        if (mTriggerState == PlayerState.None) {
            mFitTriggerCondition = true;
        } else if (mPlayerBuffController.GetPlayerState() == mTriggerState
                    && mPlayerBuffController.CheckAnimatorState(mPlayerBuffController.GetPlayerState())) {
            mFitTriggerCondition = true;
        } else {
            mFitTriggerCondition = false;
        }
    }

    public virtual void EndAction()
    {

    }
}
