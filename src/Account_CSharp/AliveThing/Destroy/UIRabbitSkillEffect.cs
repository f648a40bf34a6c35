/*
 * Shows a banner when a skill is unlocked or upgraded, and plays queued banners one after another.
 * Play fills in the title, icon, background, frame and name from the skill config, then starts
 * YieldPlay. YieldPlay shows the effect object, triggers the animation and hides the object after
 * a fixed delay. It then replays the banner that was queued during playback, if there is one.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRabbitSkillEffect : UIScriptItem
{
    /// <summary>
    /// Only one banner can wait: a second call during playback overwrites the pending one.
    /// </summary>
    private LuaRabbitSkillEffectInfo nextSkillEffect;
    private bool haveNext = false;

    public Animator ani;
    public GameObject effectGo;
    public Image iconPath, iconFrame;
    public Text name;

    public Image iconBg;

    public Text tittle;


    void Play(LuaRabbitSkillEffectInfo info)
    {
        // While a banner is still visible, the request is queued instead of restarting the
        // animation midway.
        if (effectGo.activeSelf)
        {
            nextSkillEffect = info;
            haveNext = true;
            return;
        }

        DataSkill data = SingletonBase<ConfigDataModel>.getInstance().GetSkill(info.rabbitSkillId);
        if (info.isUpgrade)
        {
            tittle.text = GetLangConstant(LanguageConstantType.tip_skill_upgrade);
        } 
        else
        {
            tittle.text = GetLangConstant(LanguageConstantType.tip_skill_unlock);
        }
        uGUIPlayTool.LoadTextruePrefab(data.skillIcon, iconPath, true);
        
        // Level 1 uses the first background and frame pair; every other level, including 0, uses
        // the second pair.
        if (data.skillLevel == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("skill_bg1", iconBg, true);
            uGUIPlayTool.LoadTextruePrefab("skill_frame1", iconFrame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("skill_bg2", iconBg, true);
            uGUIPlayTool.LoadTextruePrefab("skill_frame2", iconFrame, true);
        }
        
        name.text = GetLangConstant(data.skillName);
        StartCoroutine(YieldPlay());
    }


    void Close()
    {
        uGUIPlayTool.ToggleVisible(effectGo, false);
    }

    IEnumerator YieldPlay()
    {
        uGUIPlayTool.ToggleVisible(effectGo, true);
        ani.SetTrigger("Play");

        yield return new WaitForSeconds(0.56666666f * 1f);
        uGUIPlayTool.ToggleVisible(effectGo, false);

        if (haveNext)
        {
            // The flag is cleared before Play is called. The effect is already hidden at this
            // point, so Play shows the queued banner at once instead of queuing it again.
            haveNext = false;
            Play(nextSkillEffect);
        }
    }
}
