/*
 * Groups a racer's skills by trigger type and applies or reverts their effects as triggers fire.
 * InitSkillInfo must run first: it caches sibling components and race info, fills the trigger-type
 * dictionary, spawns each skill's effect prefab under this object and remembers the skill bound to
 * an FX type. Then DoTrigger decides for each skill whether to start or end it, and Update drives
 * time-triggered skills each frame. DoStartSkillEffect and DoEndSkillEffect change the shared
 * RacePlayerInfo and nitro values, and isTriggered pairs each start with at most one end.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSkillController : MonoBehaviour {
    private RaceInfo _raceInfo;
    private RacePlayerInfo _racePlayerInfo;

    private PlayerBuffController _playerBuffController;
    private PlayerController _playerController;

    /// <summary>
    /// Holds the last skill whose dataSkill.fxType is not None; DoSkillFXStart and DoSkillFXStop
    /// drive its FX. It stays null when no skill has an FX type.
    /// </summary>
    private RacePlayerSkillInfo _nitroSkillInfo;
    /// <summary>
    /// Keyed by trigger type cast to int. Each skill sits in exactly one list, in skillInfoList
    /// order.
    /// </summary>
    private Dictionary<int, List<RacePlayerSkillInfo>> skillDict = new Dictionary<int, List<RacePlayerSkillInfo>>();

    /// <summary>
    /// Handle of the pending delayed nitro start, checked to decide whether a cancel is needed.
    /// </summary>
    private Coroutine _nitroCoroutine;

    void Update() {
        // Time-triggered skills update only while the race is in the Racing state and this player
        // has started. This reads fields set by InitSkillInfo, so that call must come first.
        if (_raceInfo.raceState == RaceState.Racing && _racePlayerInfo.isStart && skillDict.ContainsKey((int) SkillTriggerType.Time)) {
            List<RacePlayerSkillInfo> list = skillDict[(int) SkillTriggerType.Time];
            for (int i = 0, size = list.Count; i < size; ++i) {
                RacePlayerSkillInfo rpSkillInfo = list[i];
                rpSkillInfo.Update(this);
            }
        }
    }

    /// <summary>
    /// isShader comes back true when any skill has id 112, the id whose start and end swap the
    /// player's material.
    /// </summary>
    public void InitSkillInfo(RacePlayerInfo racePlayerInfo, out bool isShader) {
        _playerBuffController = GetComponent<PlayerBuffController>();
        _playerController = GetComponent<PlayerController>();
        _raceInfo = RaceScene.getInstance().raceInfo;
        _racePlayerInfo = racePlayerInfo;
        isShader = false;
        for (int i = 0; i < _racePlayerInfo.skillInfoList.Count; ++i) {
            RacePlayerSkillInfo rpSkillInfo = _racePlayerInfo.skillInfoList[i];
            List<RacePlayerSkillInfo> list;
            if (skillDict.ContainsKey((int) rpSkillInfo.triggerType)) {
                list = skillDict[(int) rpSkillInfo.triggerType];
            } else {
                list = new List<RacePlayerSkillInfo>();
                skillDict.Add((int) rpSkillInfo.triggerType, list);
            }
            list.Add(rpSkillInfo);

            // The effect sits at this object's local origin and is stopped at once, so it only
            // shows when the skill or its FX type is started.
            if (!string.IsNullOrEmpty(rpSkillInfo.dataSkill.fxPrefab)) {
                Object prefabObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect", rpSkillInfo.dataSkill.fxPrefab);
                GameObject skillEffect = Instantiate(prefabObj) as GameObject;
                skillEffect.transform.parent = transform;
                skillEffect.transform.localPosition = Vector3.zero;
                rpSkillInfo.effectGo = skillEffect;
                rpSkillInfo.StopSkillFX();
            }

            // If several skills have an FX type, each overwrites the last, so only the final one
            // is driven by DoSkillFXStart and DoSkillFXStop.
            if (rpSkillInfo.dataSkill.fxType != (int) SkillFxType.None) {
                _nitroSkillInfo = rpSkillInfo;
            }

            if (rpSkillInfo.skillId == 112) {
                isShader = true;
            }
        }
    }

    /// <summary>
    /// How value is read depends on triggerType. It is an HP percentage for HpPercent and -1 to
    /// cancel for Nitro; for any other type it must equal triggerValue exactly to start the skill,
    /// and any other value ends it.
    /// </summary>
    public void DoTrigger(SkillTriggerType triggerType, float value) {
        if (skillDict.ContainsKey((int) triggerType)) {
            List<RacePlayerSkillInfo> list = skillDict[(int) triggerType];
            for (int i = 0, size = list.Count; i < size; ++i) {
                RacePlayerSkillInfo rpSkillInfo = list[i];
                if (triggerType == SkillTriggerType.HpPercent) {
                    // The sign of triggerValue picks the direction. With -30, value 20 starts the
                    // skill and 40 ends it; with +30, value 40 starts it and 20 ends it. A value
                    // equal to 30 ends it in both cases.
                    bool trigger = rpSkillInfo.triggerValue < 0;
                    float triggerPercent = Mathf.Abs(rpSkillInfo.triggerValue);
                    if (trigger) {
                        if (value < triggerPercent) {
                            DoStartSkillEffect(rpSkillInfo);
                        } else {
                            DoEndSkillEffect(rpSkillInfo);
                        }
                    } else {
                        if (value > triggerPercent) {
                            DoStartSkillEffect(rpSkillInfo);
                        } else {
                            DoEndSkillEffect(rpSkillInfo);
                        }
                    }
                } else if (triggerType == SkillTriggerType.Nitro) {
                    if (value == -1) {
                        // StopAllCoroutines cancels every coroutine on this component, so no
                        // delayed start fires after nitro ends.
                        if (_nitroCoroutine != null) {
                            StopAllCoroutines();
                            _nitroCoroutine = null;
                        }
                        DoEndSkillEffect(rpSkillInfo);
                    } else if (rpSkillInfo.triggerValue == 0) {
                        DoStartSkillEffect(rpSkillInfo);
                    } else {
                        // Each nitro skill starts its own coroutine but only the last handle is
                        // kept. The -1 branch still stops all of them.
                        _nitroCoroutine = StartCoroutine(DoNitroTriggerCoroutine(rpSkillInfo));
                    }
                } else {
                    if (value == rpSkillInfo.triggerValue) {
                        DoStartSkillEffect(rpSkillInfo);
                    } else {
                        DoEndSkillEffect(rpSkillInfo);
                    }
                }
            }
        }
    }

    private System.Collections.IEnumerator DoNitroTriggerCoroutine(RacePlayerSkillInfo skillInfo) {
        // If the skill was started in the meantime, the isTriggered guard in DoStartSkillEffect
        // makes this call a no-op.
        yield return new WaitForSeconds(skillInfo.triggerValue);
        DoStartSkillEffect(skillInfo);
    }

    /// <summary>
    /// Applies every effect type listed on the skill. Repeated starts do nothing until
    /// DoEndSkillEffect, or removal of its last buff, clears isTriggered.
    /// </summary>
    public void DoStartSkillEffect(RacePlayerSkillInfo skillInfo) {
        if (skillInfo.isTriggered) {
            return;
        }
        for (int i = 0; i < skillInfo.dataSkill.effectTypeList.Count; ++i) {
            SkillEffectType effectType = (SkillEffectType) skillInfo.dataSkill.effectTypeList[i];
            switch (effectType) {
            case SkillEffectType.Buff:
                DoStartBuffEffect(skillInfo);
                break;
            case SkillEffectType.MotorSpeed:
                _racePlayerInfo.extraPercentMotorSpeed = skillInfo.effectValueSpecial;
                break;
            case SkillEffectType.ObstacleType:
                _racePlayerInfo.AddIgnoreObsDict(skillInfo.dataSkill.effectValue);
                break;
            case SkillEffectType.NitroConsume:
                // The old value is saved for DoEndSkillEffect to restore. effectValueSpecial acts
                // as a fraction: 0.2 turns a consume speed of 10 into 12.
                skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroConsumeSpeed;
                _racePlayerInfo.nitroMgr.nitroConsumeSpeed = _racePlayerInfo.nitroMgr.nitroConsumeSpeed * (1 + skillInfo.effectValueSpecial);
                break;
            case SkillEffectType.NitroSpeed:
                skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroSpeed;
                _racePlayerInfo.nitroMgr.nitroSpeed = _racePlayerInfo.nitroMgr.nitroSpeed * (1 + skillInfo.effectValueSpecial);
                _playerController.RefreshNitroSpeed();
                break;
            case SkillEffectType.NitroHp:
                skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed;
                // Unlike the other nitro effects, NitroHp replaces the rate outright instead of
                // scaling it.
                _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed = skillInfo.effectValueSpecial;
                break;
            default:
                break;
            }
        }
        skillInfo.isTriggered = true;
        // Skills with an FX type leave their effect to DoSkillFXStart and DoSkillFXStop; the rest
        // show it only while active.
        if (skillInfo.dataSkill.fxType == (int) SkillFxType.None) {
            skillInfo.PlaySkillFX();
        }

        if (skillInfo.skillId == 112) {
            _playerController.ChangeMatToSkillShader();
        }
    }

    /// <summary>
    /// Each buff id becomes a BuffTask tied to this skill, and the tasks are kept so the end can
    /// remove them.
    /// </summary>
    private void DoStartBuffEffect(RacePlayerSkillInfo skillInfo) {
        for (int i = 0; i < skillInfo.effectBuffIdArr.Count; ++i) {
            BuffTask buffTask = _playerBuffController.ConstructBuffTaskNode(skillInfo.effectBuffIdArr[i], skillInfo, false);
            skillInfo.buffTaskList.Add(buffTask);
        }
    }

    /// <summary>
    /// Reverts what DoStartSkillEffect applied. It acts only when isTriggered is set, so an end
    /// without a start changes nothing.
    /// </summary>
    public void DoEndSkillEffect(RacePlayerSkillInfo skillInfo) {
        if (!skillInfo.isTriggered) {
            return;
        }
        for (int i = 0; i < skillInfo.dataSkill.effectTypeList.Count; ++i) {
            SkillEffectType effectType = (SkillEffectType) skillInfo.dataSkill.effectTypeList[i];
            switch (effectType) {
            case SkillEffectType.Buff:
                DoEndBuffEffect(skillInfo);
                break;
            case SkillEffectType.MotorSpeed:
                // MotorSpeed goes back to 0 and the ignored-obstacle set is cleared entirely,
                // rather than restoring earlier values.
                _racePlayerInfo.extraPercentMotorSpeed = 0;
                break;
            case SkillEffectType.ObstacleType:
                _racePlayerInfo.ClearIgnoreObsDict();
                break;
            case SkillEffectType.NitroConsume:
                _racePlayerInfo.nitroMgr.nitroConsumeSpeed = skillInfo.oldValue;
                break;
            case SkillEffectType.NitroSpeed:
                _racePlayerInfo.nitroMgr.nitroSpeed = skillInfo.oldValue;
                _playerController.RefreshNitroSpeed();
                break;
            case SkillEffectType.NitroHp:
                _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed = skillInfo.oldValue;
                break;
            default:
                break;
            }
        }
        skillInfo.isTriggered = false;
        if (skillInfo.dataSkill.fxType == (int) SkillFxType.None) {
            skillInfo.StopSkillFX();
        }

        if (skillInfo.skillId == 112) {
            _playerController.ResetMat();
        }
    }

    /// <summary>
    /// Without buffTask, every buff the skill created is removed and the list is emptied. With
    /// buffTask, that task is only dropped from the list, with no RemoveBuffTask call, and
    /// isTriggered clears once none remain so the skill can start again.
    /// </summary>
    public void DoEndBuffEffect(RacePlayerSkillInfo skillInfo, BuffTask buffTask = null) {
        if (buffTask == null) {
            for (int i = 0; i < skillInfo.buffTaskList.Count; ++i) {
                _playerBuffController.RemoveBuffTask(skillInfo.buffTaskList[i], true);
            }
            skillInfo.buffTaskList.Clear();
        } else {
            skillInfo.buffTaskList.Remove(buffTask);
            if (skillInfo.buffTaskList.Count == 0) {
                skillInfo.isTriggered = false;
            }
        }
    }

    /// <summary>
    /// Plays the remembered skill's FX when fxType matches its dataSkill.fxType, and does nothing
    /// if no such skill exists.
    /// </summary>
    public void DoSkillFXStart(int fxType) {
        if (_nitroSkillInfo == null) {
            return;
        }
        if (fxType == _nitroSkillInfo.dataSkill.fxType) {
            _nitroSkillInfo.PlaySkillFX();
        }
    }

    /// <summary>
    /// Mirrors DoSkillFXStart, stopping the remembered skill's FX on a matching fxType.
    /// </summary>
    public void DoSkillFXStop(int fxType) {
        if (_nitroSkillInfo == null) {
            return;
        }
        if (fxType == _nitroSkillInfo.dataSkill.fxType) {
            _nitroSkillInfo.StopSkillFX();
        }
    }
}
