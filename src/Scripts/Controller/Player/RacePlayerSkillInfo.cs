/*
 * Builds one racer skill's runtime state from config data by skill id and level. The constructor
 * reads the trigger settings and walks the effect list to collect buff ids or a passive value.
 * Update is called with the owning PlayerSkillController and calls back its DoStartSkillEffect
 * when a timed skill comes due; PlaySkillFX and StopSkillFX toggle an optional effect object.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacePlayerSkillInfo {
	public int skillId;
	public int skillLevel;
	public DataSkill dataSkill;
	public SkillTriggerType triggerType;
	public float triggerValue = 0;

	public float effectValueSpecial = 0;// 特殊属性（被动技能）

	public List<int> effectBuffIdArr = null;
	public bool isTriggered = false;
	public float oldValue = 0f;
	public List<BuffTask> buffTaskList = null;

	float _buffTriggerTime = 0;

	public GameObject effectGo = null;

	public RacePlayerSkillInfo (int skillId, int skillLevel) {
		this.skillId = skillId;
		this.skillLevel = skillLevel;
		
		dataSkill = SingletonBase<ConfigDataModel>.getInstance().GetSkill (skillId, skillLevel);
		// Config stores the trigger type as a numeric string that is cast to the enum; an empty or
		// null triggerValue leaves the field at 0.
		triggerType = (SkillTriggerType)(int.Parse (dataSkill.triggerType));
		if (dataSkill.triggerValue != null && dataSkill.triggerValue.Length > 0) {
			triggerValue = float.Parse (dataSkill.triggerValue);
		}

		for (int i = 0; i < dataSkill.effectTypeList.Count; i++) {
			SkillEffectType effectType = (SkillEffectType)dataSkill.effectTypeList [i];
			if (effectType == SkillEffectType.Buff) { // Buff效果
				effectBuffIdArr = new List<int>();
				buffTaskList = new List<BuffTask>();
				
				// Buff ids are '*'-separated, e.g. "12*15" gives [12, 15]; both lists stay null
				// unless some entry is a Buff.
				string[] idArr = dataSkill.effectValueList [i].Split ('*');
				for (int m = 0; m < idArr.Length; m++) {
					effectBuffIdArr.Add (int.Parse (idArr [m]));
				}
			} else if (effectType == SkillEffectType.ObstacleType) {// 场景效果（召唤等）

			
			} else if (effectType == SkillEffectType.MotorSpeed) {// 被动技能效果 马达速度
				// The passive types read the skill-wide effectValue, not effectValueList[i], so
				// they all write the same effectValueSpecial.
				if (dataSkill.effectValue != null && dataSkill.effectValue.Length > 0) {
					effectValueSpecial = float.Parse (dataSkill.effectValue);
				}
			} else if (effectType == SkillEffectType.NitroConsume) {//被动技能效果 动能消耗
				if (dataSkill.effectValue != null && dataSkill.effectValue.Length > 0) {
					effectValueSpecial = float.Parse (dataSkill.effectValue);
				}
			} else if (effectType == SkillEffectType.NitroSpeed) {//被动技能效果 动能提速
				if (dataSkill.effectValue != null && dataSkill.effectValue.Length > 0) {
					effectValueSpecial = float.Parse (dataSkill.effectValue);
				}
			} else if (effectType == SkillEffectType.NitroHp) {//被动技能效果 动能血量
				if (dataSkill.effectValue != null && dataSkill.effectValue.Length > 0) {
					effectValueSpecial = float.Parse (dataSkill.effectValue);
				}
			}
		}
	}

	public bool Update (PlayerSkillController playerSkillController) {
		// Only TimeSec skills fire here. The timer resets to 0 rather than subtracting
		// triggerValue, so overshoot is dropped: with triggerValue 5 and a frame ending at 5.03 s,
		// the next count starts from zero.
		if (triggerType == SkillTriggerType.TimeSec) {		
			_buffTriggerTime += Time.deltaTime;
			if (_buffTriggerTime >= triggerValue) {
				_buffTriggerTime = 0;

				playerSkillController.DoStartSkillEffect (this);

				return true;
			}
		}
		return false;
	}

	public void PlaySkillFX () {
		if (effectGo == null) {
			return;
		}
		
		effectGo.SetActive(true);
		// DontRequireReceiver keeps SendMessage quiet when nothing on effectGo handles PlayEffect.
		effectGo.SendMessage ("PlayEffect", SendMessageOptions.DontRequireReceiver);
	}

	public void StopSkillFX () {
		if (effectGo == null) {
			return;
		}
		
		effectGo.SetActive(false);
	}
}
