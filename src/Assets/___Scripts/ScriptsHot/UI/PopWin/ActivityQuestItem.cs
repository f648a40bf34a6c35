/*
 * Shows one activity quest row: icon, name, condition text, reward, completion time and progress.
 * It also binds the gain button to this quest's SendGain.
 */
using NitroGameEngine.Util.Timer;
using UnityEngine;
using UnityEngine.UI;

public class ActivityQuestItem : BarItemBase, IItems<QuestInfo>
{
    public Image icon;
    public Text iconName;
    public UIMaskSlider slider;
    public Text sliderValueText;
    public Text doneTime;
    public uGUICommonIcon rwd;
    public SingleUIResponse gainBtn;

    public void Init(QuestInfo info, int index, params object[] objs) {
        uGUIPlayTool.LoadTextruePrefab(info.questBase.taskIcon, icon);
        iconName.text = ExtensionFunction.GetLanguage(info.questBase.taskName);
        SetItemText(ExtensionFunction.GetLanguage(info.questBase.ConditionLang));
        rwd.ShowIcon(info.questBase.rewardLocal);
        // The state is the quest status minus one, so status 1 maps to bar state 0.
        SelectItemPanel((BarItemState)info.GetStatus() - 1);
        doneTime.text = string.Format(ExtensionFunction.GetLanguage("activity_tip9"), info.CompleteTime);

        // The progress slider is hidden for status 3 and shown for every other status.
        ExtensionFunction.Visible(slider, info.GetStatus() != 3);
        sliderValueText.text = info.GetProcessTxt();
        slider.value = info.GetProcessValue();

        QuestInfo thisInfo = info;
        gainBtn.ResetEvent(thisInfo.SendGain);
    }
}
