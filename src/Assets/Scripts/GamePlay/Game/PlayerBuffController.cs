/*
 * Manages one player's timed and one-off buffs. Buffs are built from a configured buff id or from
 * a direct speed value, and each new task is recorded in a flat list and in lists grouped by rule
 * type. Every LateUpdate runs the tasks still active and ends and removes the ones that report
 * IsDone. The tasks are handed this component and call back into the Do…Begin/End methods, which
 * apply the effects to the PlayerController, the nitro manager, the race UI and the replay
 * recorder. Speed infos are split by the sign of their value into two lists, and each list is
 * folded into one multiplier on request. Awake must run before any buff is built, because it
 * creates every collection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBuffController : MonoBehaviour
{
    private PlayerReplay _playerReplay;
    private PlayerController _playerController;
    private PlayerEffectController _playerEffectController;
    private PlayerSkillController _playerSkillController;
    /// <summary>
    /// Every registered task in the order it was added. LateUpdate drives this list, and the
    /// ForceEndBuff and AppendOriginNodeDuration searches follow this same order.
    /// </summary>
    private List<BuffTask> _buffAttachList;
    /// <summary>
    /// Holds the same tasks as _buffAttachList, grouped by BuffRuleType. A key's list is created on
    /// first use and is never deleted, so a key can map to an empty list. That is why the Check…
    /// helpers test both ContainsKey and the list contents.
    /// </summary>
    private Dictionary<BuffRuleType, List<BuffTask>> _buffDict;

    public PlayerState GetPlayerState()
    {
        return _playerController.playerState;
    }

    public bool CheckAnimatorState(PlayerState state)
    {
        return _playerController.CheckAnimatorState(state);
    }

    #region 构建BuffTask
    /// <summary>
    /// The sibling components are looked up on this GameObject. The collections are created here,
    /// so a ConstructBuffTaskNode call that arrives before Awake would find them null.
    /// </summary>
    private void Awake()
    {
        _playerReplay = GetComponent<PlayerReplay>();
        _playerController = GetComponent<PlayerController>();
        _playerEffectController = GetComponent<PlayerEffectController>();
        _playerSkillController = GetComponent<PlayerSkillController>();

        _buffAttachList = new List<BuffTask>();
        _buffDict = new Dictionary<BuffRuleType, List<BuffTask>>();
        _motorSpeedBuffList = new List<SpeedBuffInfo>();
        _speedBuffList = new List<SpeedBuffInfo>();
    }

    //速度相关
    public BuffTask ConstructBuffTaskNode(float value, PlayerState buffState, float duration)
    {
        BuffTask task = null;
        if (value > 0f)
        {
            task = new MotorSpeedChangeBuff(this, value, buffState, duration);
        }
        if (task != null)
        {
            AddBuff(task);
        }
        return task;
    }

//保存得taskdata
    public BuffTask ConstructBuffTaskNode(int buffId, RacePlayerSkillInfo skillInfo = null, bool isUFO = false)
    {
        // The config row's buffType picks the task class. Any type without a case here, such as
        // VecForce or AddGold, leaves task null and the method returns null.
        DataBuff buffRule = ConfigDataModel.getInstance().GetBuff(buffId);
        BuffTask task = null;
        switch ((BuffRuleType)buffRule.buffType)
        {
            //攻击
            case BuffRuleType.Hp:
                task = new HpChangedBuff(this, buffRule, _playerController.racePlayerInfo.totalHp.GetValue(), skillInfo);
                break;
            //速度
            case BuffRuleType.Speed:
                task = new SpeedChangeBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.MotorSpeed:
                task = new MotorSpeedChangeBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.Shield:
                ShieldBuff buff = new ShieldBuff(this, buffRule, skillInfo);
                task = buff;
                // A HitProtect shield starts at once, at construction. DoShieldBegin skips
                // HitProtect, so each shield type is started exactly once.
                if (buff.shieldType == ShieldType.HitProtect)
                {
                    _playerController.PlayerShieldBegin(buff);
                }
                break;
            case BuffRuleType.Nitro:
                task = new AddNitroBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.NitroConsumeSpeed:
                task = new NitroConsumeSpeedBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.Mario:
                task = new MarioBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.ScoreTimes:
                task = new AddRaceResTimesBuff(RaceResourceType.Score, this, buffRule, skillInfo);
                break;
            case BuffRuleType.NitroSpeed:
                task = new NitroSpeedBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.MaxSpeed:
                task = new MaxSpeedBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.Accelerate:
                task = new AccelerateBuff(this, buffRule, skillInfo);
                break;
            case BuffRuleType.Magnet:
                task = new MagnetBuff(this, buffRule, skillInfo);
                break;
        }
        if (task != null)
        {
            AddBuff(task);
            // isUFO is set after registration but before any LateUpdate can run the task, so the
            // task sees it on its first Execute.
            task.isUFO = isUFO;
            UIRacePlayerController.Instance.ShowBuffIcon(task, buffRule);
        }
        return task;
    }

//ai,grid,UFO
	public BuffTask ConstructBuffTaskNode(int buffId, DataObstaclePrefab obInfo, GameObject obGo, bool onlyHp)
    {
        // A buff id of 0 means no buff. It returns before the config lookup and before obInfo is
        // read.
        if (buffId == 0)
        {
            return null;
        }
        DataBuff buffRule = ConfigDataModel.getInstance().GetBuff(buffId);
        int obstacleType = obInfo.obstacleType;
        BuffTask task = null;
        // With onlyHp set, only an Hp rule builds a task. A row of any other type yields null
        // here, even though the switch below would have handled it.
        if (onlyHp)
        {
            if (buffRule.buffType == (int)BuffRuleType.Hp)
            {
                task = new HpChangedBuff(this, buffRule, obstacleType, obGo, _playerController.racePlayerInfo.totalHp.GetValue());
            }
        }
        else
        {
            switch ((BuffRuleType)buffRule.buffType)
            {
                //攻击
                case BuffRuleType.Hp:
                    task = new HpChangedBuff(this, buffRule, obstacleType, obGo, _playerController.racePlayerInfo.totalHp.GetValue());
                    break;
                //速度
                case BuffRuleType.Speed:
                    task = new SpeedChangeBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.MotorSpeed:
                    task = new MotorSpeedChangeBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.Nitro:
                    task = new AddNitroBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.NitroConsumeSpeed:
                    task = new NitroConsumeSpeedBuff(this, buffRule, obstacleType, obGo);
                    break;
                //UFO
                case BuffRuleType.VecForce:
                    task = new VecForceBuff(this, buffRule, obstacleType, obGo);
                    break;
                //JumpBuff
                case BuffRuleType.JumpHeight:
                    task = new JumpHeightBuff(this, buffRule, obstacleType, obGo);
                    break;
                //金币 分数
                case BuffRuleType.AddGold:
                    task = new AddRaceResBuff(RaceResourceType.Gold, this, buffRule, obstacleType, obInfo.obstacleId, obGo);
                    break;
                case BuffRuleType.AddScore:
                    task = new AddRaceResBuff(RaceResourceType.Score, this, buffRule, obstacleType, obInfo.obstacleId, obGo);
                    break;
                case BuffRuleType.AddEnergy:
                    task = new AddRaceResBuff(RaceResourceType.Energy, this, buffRule, obstacleType, obInfo.obstacleId, obGo);
                    break;
                case BuffRuleType.GoldTimes:
                    task = new AddRaceResTimesBuff(RaceResourceType.Gold, this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.ScoreTimes:
                    task = new AddRaceResTimesBuff(RaceResourceType.Score, this, buffRule, obstacleType, obGo);
                    break;
                //无敌 吸铁石 玛丽 UFO
                case BuffRuleType.Shield:
                    task = new ShieldBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.Magnet:
                    task = new MagnetBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.Mario:
                    task = new MarioBuff(this, buffRule, obstacleType, obGo);
                    break;
                case BuffRuleType.UFO:
                    //到服务器会自动转为加钱 用于指引表现
                    task = new UFOBuff(this, buffRule, obstacleType, obGo);
                    break;
            }
        }
        if (task != null)
        {
            AddBuff(task);
            UIRacePlayerController.Instance.ShowBuffIcon(task, buffRule);
        }
        return task;
    }

    public void AppendOriginNodeDuration(float delta, BuffOriginType origin)
    {
        // Only the first task in attach order whose origin matches gets the extra time. Later
        // tasks from the same origin keep their duration.
        for (int i = 0, iMax = _buffAttachList.Count; i < iMax; i++)
        {
            BuffTask task = _buffAttachList[i];
            if (task.OriginType == origin)
            {
                task.AppendTimeDetla(delta);
                break;
            }
        }
    }

    /// <summary>
    /// A null task is ignored. Otherwise the task goes into both collections, which LateUpdate and
    /// RemoveBuffTask expect to hold matching entries.
    /// </summary>
    private void AddBuff(BuffTask bt)
    {
        if (bt != null)
        {
            _buffAttachList.Add(bt);
            List<BuffTask> list;
            if (_buffDict.ContainsKey(bt.BuffRuleType))
            {
                list = _buffDict[bt.BuffRuleType];
            }
            else
            {
                list = new List<BuffTask>();
                _buffDict.Add(bt.BuffRuleType, list);
            }
            list.Add(bt);
        }
    }

    /// <summary>
    /// Only the first task that matches both the id and the attached object is marked done. The
    /// EndAction and the removal do not happen here; LateUpdate handles them when it next sees the
    /// task's IsDone.
    /// </summary>
    public void ForceEndBuff(int buffId, GameObject go)
    {
        for (int i = 0, iMax = _buffAttachList.Count; i < iMax; i++)
        {
			BuffTask buff = _buffAttachList[i];
			if(buff.BuffId == buffId && buff.attachedObj == go)
			{
				buff.SetDone ();
                break;
			}
        }
    }

    /// <summary>
    /// The same as the overload above, but it matches the id alone, so a task from any source
    /// object can be picked.
    /// </summary>
    public void ForceEndBuff(int buffId)
    {
        for (int i = 0, iMax = _buffAttachList.Count; i < iMax; i++)
        {
            BuffTask buff = _buffAttachList[i];
            if (buff.BuffId == buffId)
            {
                buff.SetDone();
                break;
            }
        }
    }

    /// <summary>
    /// With needDoEnd set, this removes the task from its rule-type list and runs EndAction before
    /// unlinking it. With needDoEnd false, the caller must already have done both, as LateUpdate
    /// does. The dictionary index cannot miss here, because AddBuff created the key when it
    /// registered the task. Either way the task leaves the flat list and its icon is hidden.
    /// </summary>
    public void RemoveBuffTask(BuffTask buffTask, bool needDoEnd)
    {
        if (buffTask != null)
        {
            if (needDoEnd)
            {
                _buffDict[buffTask.BuffRuleType].Remove(buffTask);
                buffTask.EndAction();
            }
            _buffAttachList.Remove(buffTask);
            UIRacePlayerController.Instance.HideBuffIcon(buffTask);
        }
    }
    #endregion

    #region 速度
    /// <summary>
    /// Holds infos with a positive buffValue (speed-ups). _speedBuffList below holds infos with
    /// zero or negative values.
    /// </summary>
    private List<SpeedBuffInfo> _motorSpeedBuffList;
    private List<SpeedBuffInfo> _speedBuffList;

    //立即生效的 速度变化 shoes机关 coin磁铁切换到高速
    public void DoSpeedChangeBuff(SpeedBuffInfo speedBuffInfo)
    {
        // The info is passed straight to the controller and kept in neither list, so it never
        // counts toward the GetFinal…BuffValue products.
        _playerController.PlayerBuffSpeedBegin(speedBuffInfo);
    }

    //延时速度Buff
    //开始 结束
    public void DoSpeedChangeBuffBegin(SpeedBuffInfo speedBuffInfo)
    {
        // The list is chosen by the sign of the value. The End methods below split on the same
        // test, so the info is removed from the list it was added to.
        if (speedBuffInfo.buffValue > 0f)
        {
            _motorSpeedBuffList.Add(speedBuffInfo);
        }
        else
        {
            _speedBuffList.Add(speedBuffInfo);
        }
        _playerController.PlayerBuffSpeedBegin(speedBuffInfo);
    }

    //终止, 这个方法在BuffTask.IsDone里调用
    public void DoSpeedChangeBuffEnd(BuffTask buffTask, SpeedBuffInfo speedBuffInfo)
    {
        if (speedBuffInfo.buffValue > 0f)
        {
            _motorSpeedBuffList.Remove(speedBuffInfo);
            // The skill end effect fires only for positive, skill-sourced speed buffs. A zero or
            // negative buff ends with no skill callback.
            if (buffTask.skillInfo != null)
            {
				_playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
            }
        }
        else
        {
            _speedBuffList.Remove(speedBuffInfo);
        }
        _playerController.PlayerBuffSpeedEnd(speedBuffInfo);
    }

    public void DoSpeedChangeBuffEndDelay(SpeedBuffInfo speedBuffInfo)
    {
        // The info stays in its list, and keeps counting toward the multipliers, for
        // racePlayerInfo.buffSpeedDuration seconds. Then the coroutine removes it and tells the
        // controller.
        StartCoroutine(DoSpeedChangeBuffCoroutine(speedBuffInfo));
    }

    private IEnumerator DoSpeedChangeBuffCoroutine(SpeedBuffInfo speedBuffInfo)
    {
        yield return new WaitForSeconds(_playerController.racePlayerInfo.buffSpeedDuration);
        if (speedBuffInfo.buffValue > 0f)
        {
            _motorSpeedBuffList.Remove(speedBuffInfo);
        }
        else
        {
            _speedBuffList.Remove(speedBuffInfo);
        }
        _playerController.PlayerBuffSpeedEnd(speedBuffInfo);
    }

    //获得速度加成
    public float GetFinalSpeedBuffValue(ref PlayerState state)
    {
        // An empty list returns the sentinel -99 with state None, so callers can tell that no slow
        // buff applies apart from a real multiplier.
        if (_speedBuffList.Count == 0)
        {
            state = PlayerState.None;
            return -99f;
        }
        // The multiplier is the product of (1 + value) over all infos. For example, values -0.3
        // and -0.5 give 0.7 × 0.5 = 0.35.
        float val = 1f;
        var buffState = PlayerState.BuffSlowRun;
        //动画状态优先级不能叠加
        //死亡大于重碰撞大于轻碰撞大于慢速大于无
        for (int i = 0, iMax = _speedBuffList.Count; i < iMax; i++)
        {
            SpeedBuffInfo speedInfo = _speedBuffList[i];
            // The state can only rise from BuffSlowRun to Hit02 to Hit01. For example, entries
            // [Hit02, BuffSlowRun, Hit01] give Hit02, then stay at Hit02, then become Hit01.
            if (buffState == PlayerState.BuffSlowRun && speedInfo.buffState == PlayerState.Hit02)
            {
                buffState = PlayerState.Hit02;
            }
            else if (buffState == PlayerState.BuffSlowRun && speedInfo.buffState == PlayerState.Hit01)
            {
                buffState = PlayerState.Hit01;
            }
            else if (buffState == PlayerState.Hit02 && speedInfo.buffState == PlayerState.Hit01)
            {
                buffState = PlayerState.Hit01;
            }
            // Any entry with state None forces None. No later Hit entry can lift it again, because
            // every transition above needs BuffSlowRun or Hit02 as the current state.
            if (speedInfo.buffState == PlayerState.None)
            {
                buffState = PlayerState.None;
            }
            val *= 1 + speedInfo.buffValue;
        }
        state = buffState;
        return val;
    }

    //获得速度加成
    public float GetFinalMotorSpeedBuffValue(ref PlayerState state)
    {
        if (_motorSpeedBuffList.Count == 0)
        {
            state = PlayerState.None;
            return -99f;
        }
        // The state is BuffDash unless some info carries None. The product works as in the slow
        // list, so values 0.2 and 0.5 give 1.2 × 1.5 = 1.8. An empty list returns -99.
        state = PlayerState.BuffDash;
        float val = 1f;
        for (int i = 0, iMax = _motorSpeedBuffList.Count; i < iMax; i++)
        {
            SpeedBuffInfo speedInfo = _motorSpeedBuffList[i];
            if (speedInfo.buffState == PlayerState.None)
            {
                state = PlayerState.None;
            }
            val *= 1 + speedInfo.buffValue;
        }
        return val;
    }
    #endregion

    public void DoHpChangeBuff(float value, int obstacleType)
    {
        // For the player while isShowLevel is true, HP changes from anything other than a BUFF
        // obstacle are dropped. A BUFF obstacle always goes through.
        if (obstacleType != (int)ObstacleType.BUFF && _playerController.isPlayer && _playerController.isShowLevel)
        {
            return;
        }
        // A BLOCK obstacle calls AddHp with false as its last flag, and every other obstacle type
        // passes true.
        if (obstacleType == (int)ObstacleType.BLOCK)
        {
            _playerController.AddHp(value, false, false);
        }
        else
        {
            _playerController.AddHp(value, false, true);
        }
    }

    public void DoAddRacePackBuff(int obstalceType, int obstalceId, object luaFuncName)
    {
        // The object is cast to string, so a value that is neither null nor a string throws
        // InvalidCastException.
        _playerController.PackRaceItem(obstalceType, obstalceId, (string)luaFuncName);
    }

    public void DoVecForceBuff(float value)
    {
        _playerController.PlayerBuffJumpAuto(value);
    }

    #region 技能Buff
    //开始 结束
    //wing 无敌
    //shield
    public void DoShieldBegin(ShieldBuff shieldBuff)
    {
        // HitProtect shields are skipped here because construction already started them. Only
        // Normal shields on the recording player write ShieldStart to the replay.
        if (shieldBuff.shieldType != ShieldType.HitProtect)
        {
            _playerController.PlayerShieldBegin(shieldBuff);
        }
        if (shieldBuff.shieldType == ShieldType.Normal
            && RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.ShieldStart);
        }
    }

    public void DoShieldAlmostEnd(ShieldBuff shieldBuff)
    {
        // Only Normal shields that did not come from a skill can trigger the blink. It plays only
        // when every Normal shield in the Shield list is almost finished; any Normal shield still
        // running returns early, with no blink.
        if (shieldBuff.shieldType == ShieldType.Normal && shieldBuff.skillInfo == null)
        {
            var list = _buffDict[BuffRuleType.Shield];
            for (int i = 0, iMax = list.Count; i < iMax; i++)
            {
                ShieldBuff shield = list[i] as ShieldBuff;
                if (shield.shieldType == ShieldType.Normal && !shield.isAlmostFinish)
                {
                    return;
                }
            }
            _playerEffectController.DoEffectShieldBlink();
        }
    }

    public void DoShieldEnd(ShieldBuff shieldBuff)
    {
        _playerController.PlayerShieldEnd(shieldBuff);
        if (shieldBuff.shieldType == ShieldType.Normal
            && RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.ShieldEnd);
        }
    }

    public void DoJumpBuffBegin(JumpHeightBuff jumpBuff)
    {
        _playerController.PlayerBuffJumpBegin(jumpBuff);
        // Only count-based jump buffs are recorded. The payload joins value and count with an
        // underscore, so a value of 1.5 with 3 uses gives "1.5_3".
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer
            && jumpBuff.ContinueType == BuffContinueType.Count)
        {
            _playerReplay.AddAct(PlayerActType.JumpShoesStart, QTEResult.None, "" + jumpBuff.BuffValue + "_" + jumpBuff.buffCount);
        }
    }

    public void DoJumpBuffEnd(JumpHeightBuff jumpBuff)
    {
        _playerController.PlayerBuffJumpEnd();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer
            && jumpBuff.ContinueType == BuffContinueType.Count)
        {
            _playerReplay.AddAct(PlayerActType.JumpShoesEnd);
        }
    }

    public void DoMagnetBegin(float radius)
    {
        _playerController.PlayerMagnetBegin(radius);
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.MagnetStart);
        }
    }

    public void DoMagnetEnd()
    {
        _playerController.PlayerMagnetEnd();
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.MagnetEnd);
        }
    }

    public void DoMarioBegin(bool isUFO)
    {
        _playerController.PlayerMarioBegin();
        // A Mario start granted by a UFO is not written to the replay, but the controller still
        // enters the Mario state.
        if (!isUFO && RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            _playerReplay.AddAct(PlayerActType.MarioStart);
        }
    }

    public void DoMarioEnd(int buffId)
    {
        // The Mario state ends only when no other Mario task is still active. LateUpdate takes the
        // ending task out of its rule-type list before calling EndAction, so that task is not
        // counted here.
        if (!CheckInDurationBuff(BuffRuleType.Mario))
        {
            _playerController.PlayerMarioEnd(false);
            if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
            {
                _playerReplay.AddAct(PlayerActType.MarioEnd);
            }
        }
    }

    //一次性的技能Buff
    //有Int 有对应特效
    public void DoAddScore(float val, int obstacleType, int obstacleId)
    {
        // Cake pickups are scaled by size: obstacleId 1, 2 and 3 use the small, medium and large
        // factors, and other ids stay unscaled. The int cast truncates, so 10 × 1.25 = 12.5 adds
        // 12.
        if (obstacleType == (int)ObstacleType.CAKE)
        {
            if (obstacleId == 1)
            {
                val *= _playerController.racePlayerInfo.cakeSmallFactor.GetValue();
            }
            else if (obstacleId == 2)
            {
                val *= _playerController.racePlayerInfo.cakeMediumFactor.GetValue();
            }
            else if (obstacleId == 3)
            {
                val *= _playerController.racePlayerInfo.cakeLargeFactor.GetValue();
            }
        }
        _playerController.AddScore((int)val);
    }
    public void DoAddGold(float val)
    {
        _playerController.AddGold((int)val);
    }
    public void DoAddEnergy(float val)
    {
        _playerController.AddEnergy((int)val);
    }
    //人物积分倍率
    public void DoRaceResTimeBegin(RaceResourceType resType, float value)
    {
        // The value is a bonus fraction, applied as the factor 1 + value (0.5 becomes ×1.5). Every
        // type other than Score, Energy included, goes to gold. The matching End call must pass
        // the same value, so that the same factor is removed.
        if (resType == RaceResourceType.Score)
        {
            _playerController.AddScoreTimes(1f + value);
        }
        else
        {
            _playerController.AddGoldTimes(1f + value);
        }
    }
    /// <summary>
    /// Removes the factor that DoRaceResTimeBegin added, worked out the same way, then notifies the
    /// skill controller if a skill granted the buff.
    /// </summary>
    public void DoRaceResTimeEnd(BuffTask buffTask, RaceResourceType resType, float value)
    {
        if (resType == RaceResourceType.Score)
        {
            _playerController.EndScoreTimes(1f + value);
        }
        else
        {
            _playerController.EndGoldTimes(1f + value);
        }
        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }
    //救生圈等临时倍率
    public void DoRaceResTimeGap(RaceResourceType resType, float value)
    {
        if (resType == RaceResourceType.Score)
        {
            _playerController.AddScoreTimes(1f + value);
        }
        else
        {
            _playerController.AddGoldTimes(1f + value);
        }
    }
    public void DoRaceResTimeGapEnd(BuffTask buffTask, RaceResourceType resType, float value)
    {

        if (resType == RaceResourceType.Score)
        {
            _playerController.EndScoreTimes(1f + value);
        }
        else
        {
            _playerController.EndGoldTimes(1f + value);
        }
        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }

    public void DoAddNitroBuff(int value)
    {
        _playerController.AddNitro(value);
    }

    public void DoNitroConsumeSpeedBegin(BuffCalcType calType, float value)
    {
        //替换
        if (calType == BuffCalcType.None)
        {
            _playerController.racePlayerInfo.nitroMgr.UpdateNitroConsumeSpeed(value);
        }
        else
        { 
            //比例消耗速度
            _playerController.racePlayerInfo.nitroMgr.AddNitroConsumeFactor(value);
        }
        // If the combined consume speed ends up exactly 0, nitro no longer drains. It is then
        // topped up by 9999 and the UI shows its max effect.
        if (_playerController.racePlayerInfo.nitroMgr.nitroConsumeSpeed == 0f)
        {
            _playerController.AddNitro(9999);
            UIRacePlayerController.Instance.UpdateNitroMaxEffect();
        }
    }

    public void DoNitroConsumeSpeedEnd(BuffTask buffTask)
    {
        if (buffTask.BuffCalType == BuffCalcType.None)
        {
            // The replaced consume speed is reset only when no other NitroConsumeSpeed task with
            // BuffValue 0 is still active, as CheckInDurationBuff checks. The ending task has
            // already left its rule-type list by this point.
            if (!CheckInDurationBuff(BuffRuleType.NitroConsumeSpeed))
            {
                _playerController.racePlayerInfo.nitroMgr.ResetNitroConsumeSpeed();
                UIRacePlayerController.Instance.UpdateNitroMaxEffect();
            }
        }
        else
        {
            _playerController.racePlayerInfo.nitroMgr.RemoveNitroConsumeFactor(buffTask.BuffValue);
        }

        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }

    public void DoNitroSpeedBegin(float value)
    {
        // Nitro speed is multiplied by (1 + value), and the end call divides by the same amount.
        // For example, 10 with 0.2 goes to 12 and later back to 10, so both calls must receive the
        // same value.
        _playerController.racePlayerInfo.nitroMgr.nitroSpeed *= 1 + value;
        _playerController.RefreshNitroSpeed();
    }

    public void DoNitroSpeedEnd(BuffTask buffTask, float value)
    {
        _playerController.racePlayerInfo.nitroMgr.nitroSpeed /= 1 + value;
        _playerController.RefreshNitroSpeed();
        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }

    public void DoUFOReady()
    {
        var raceInfo = RaceManager.getInstance().raceInfo;
        //发送UFO拿到的时间
        if (_playerController.isPlayer)
        {
            // The -1 defaults stay if a player is not found in the list, so with no opponents
            // otherDistance is -1. Otherwise otherDistance is the farthest distance among all
            // other racers.
            float selfDistance = -1f;
            float otherDistance = -1f;
            var raceList = RaceManager.getInstance().racePlayerList;
            for (int i = 0; i < raceList.Count; i++)
            {
                var player = raceList[i];
                if (player.playerId == _playerController.racePlayerInfo.playerId)
                {
                    selfDistance = player.distance.GetValue();
                }
                else
                {
                    otherDistance = Mathf.Max(otherDistance, player.distance.GetValue());
                }
            }
            Message_Level.SendLevelUFOMessage(raceInfo, selfDistance, otherDistance);
            _playerEffectController.DoEffectUFO(this);
        }
		else if (raceInfo.raceType != RaceType.PVP)
        {
            //Bot UFO到达
            _playerEffectController.DoEffectUFO(this);
        }
    }

    //ufo的奖励结果
    public void DoUFO(int boxId, int itemId)
    {
        if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
        {
            // The reward is recorded as "boxId_itemId". DoUFO4AI parses this same format.
            _playerReplay.AddAct(PlayerActType.UFO, QTEResult.None, "" + boxId + "_" + itemId);
        }
        _playerEffectController.DoEffectUFOResult(boxId, itemId);
    }

    public void DoUFO4AI(string info)
    {
        // The string is split on '_' and the first two parts are read as box and item ids, so
        // "3_17" gives box 3 and item 17. Fewer than two parts, or a part that is not a number,
        // throws.
        var split = info.Split('_');
        int boxId = int.Parse(split[0]);
        int itemId = int.Parse(split[1]);
        _playerEffectController.DoEffectUFOResult(boxId, itemId);
    }

    public void DoUFO4PvpOpp(int boxId, int itemId)
    {
        // Plays the arrival and the result back to back, with no server message and no replay
        // entry.
        _playerEffectController.DoEffectUFO(this);
        _playerEffectController.DoEffectUFOResult(boxId, itemId);
    }

    public void DoMaxSpeedBegin(BuffTask buffTask)
    {
        // Only Percent buffs change max speed; every other calc type leaves it as it is. The end
        // call divides by the same factor to undo the change.
        if (buffTask.BuffCalType == BuffCalcType.Percent)
        {
            _playerController.racePlayerInfo.maxSpeedPerSec *= 1f + buffTask.BuffValue;
        }
    }
    public void DoMaxSpeedEnd(BuffTask buffTask)
    {
        if (buffTask.BuffCalType == BuffCalcType.Percent)
        {
            _playerController.racePlayerInfo.maxSpeedPerSec /= 1f + buffTask.BuffValue;
        }
        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }

    /// <summary>
    /// Applies the factor without checking the calc type. DoMaxSpeedGapEnd must pass the same value
    /// to undo it.
    /// </summary>
    public void DoMaxSpeedGap(float value)
    {
        _playerController.racePlayerInfo.maxSpeedPerSec *= 1f + value;
    }

    public void DoMaxSpeedGapEnd(float value)
    {
        _playerController.racePlayerInfo.maxSpeedPerSec /= 1f + value;
    }

    public void DoAccelerateBegin(BuffTask buffTask)
    {
        // Works like the max-speed pair: only Percent multiplies acceleration by (1 + BuffValue),
        // and DoAccelerateEnd divides it back out.
        if (buffTask.BuffCalType == BuffCalcType.Percent)
        {
            _playerController.racePlayerInfo.accelerate *= 1f + buffTask.BuffValue;
        }
    }

    public void DoAccelerateEnd(BuffTask buffTask)
    {
        if (buffTask.BuffCalType == BuffCalcType.Percent)
        {
            _playerController.racePlayerInfo.accelerate /= 1f + buffTask.BuffValue;
        }
        if (buffTask.skillInfo != null)
        {
            _playerSkillController.DoEndBuffEffect(buffTask.skillInfo, buffTask);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// Spends one charge from the first Normal shield in list order that has any charges left, and
    /// counts the block in shieldCount. A shield at zero charges stays registered; this method does
    /// not end it. Returns false when no Normal shield has a charge.
    /// </summary>
    public bool ConsumeShield()
    {
        if (!_buffDict.ContainsKey(BuffRuleType.Shield))
        {
            return false;
        }
        var list = _buffDict[BuffRuleType.Shield];
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            ShieldBuff shieldBuff = list[i] as ShieldBuff;
            if (shieldBuff.shieldType == ShieldType.Normal && shieldBuff.buffCount > 0)
            {
                shieldBuff.buffCount--;
                _playerController.racePlayerInfo.shieldCount++;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// isSkill chooses whether to look only at skill-granted Normal shields or only at the others.
    /// A shield from the other group never makes the result true.
    /// </summary>
    public bool CheckInShield(bool isSkill = false)
    {
        if (!_buffDict.ContainsKey(BuffRuleType.Shield))
        {
            return false;
        }
        var list = _buffDict[BuffRuleType.Shield];
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            ShieldBuff shieldBuff = list[i] as ShieldBuff;
            if (shieldBuff.shieldType == ShieldType.Normal && shieldBuff.buffCount > 0)
            {
                if (isSkill)
                {
                    if (shieldBuff.skillInfo != null)
                    {
                        return true;
                    }
                }
                else
                {
                    if (shieldBuff.skillInfo == null)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Any Magnet task still in the dictionary counts, including one already done that LateUpdate
    /// has not yet removed.
    /// </summary>
    public bool CheckInMagnet()
    {
        if (!_buffDict.ContainsKey(BuffRuleType.Magnet))
        {
            return false;
        }
        var list = _buffDict[BuffRuleType.Magnet];
        if (list.Count > 0)
        {
            return true;
        }
        return false;
    }

    public bool CheckInDurationBuff(BuffRuleType buffType)
    {
        if (!_buffDict.ContainsKey(buffType))
        {
            return false;
        }
        var list = _buffDict[buffType];
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            var task = list[i];
            // For NitroConsumeSpeed only, replacement-style tasks with BuffValue 0 count.
            // Factor-based ones are ignored, so a stacked factor cannot block the reset in
            // DoNitroConsumeSpeedEnd.
            if (buffType == BuffRuleType.NitroConsumeSpeed)
            {
                if (task.BuffValue == 0 && !task.IsDone)
                {
                    return true;
                }
            }
            else if (!task.IsDone)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    private void LateUpdate()
    {
        // The frame is skipped early when no buffs exist, so no removal list is allocated.
        if (_buffAttachList.Count == 0)
        {
            return;
        }
        List<BuffTask> removeList = new List<BuffTask>();
        // Count is read again on each pass, so a task added during another task's Execute or
        // EndAction is handled in this same frame.
        for (int i = 0; i < _buffAttachList.Count; i++)
        {
            BuffTask buff = _buffAttachList[i];
            if (buff.IsDone)
            {
                // The task leaves its rule-type list before EndAction runs. This lets end
                // callbacks such as DoMarioEnd and DoNitroConsumeSpeedEnd use CheckInDurationBuff
                // without counting the task that is ending.
                _buffDict[buff.BuffRuleType].Remove(buff);
                buff.EndAction();
                removeList.Add(buff);
            }
            else
            {
                buff.Execute();
            }
        }
        // Removal from the flat list waits until after the loop, because removing during the
        // forward pass would skip the element after each removed one. The false flag avoids a
        // second dictionary removal and a second EndAction, since both were done above.
        for (int i = 0, iMax = removeList.Count; i < iMax; i++)
        {
            BuffTask buff = removeList[i];
            RemoveBuffTask(buff, false);
        }
    }
}
