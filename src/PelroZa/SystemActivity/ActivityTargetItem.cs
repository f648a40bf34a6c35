/*
 * Fills one activity target row with its localized name, progress shown as current value over
 * required value, the reward grid and a row state, and wires its claim button to send a gain
 * request for this target.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class ActivityTargetItem : BarItemBase, IItems<ActivityTargetInfo>
{
    public UnityEngine.UI.Text rate;
    public ItemsGrid rwdsGrid;
    public SingleUIResponse gainBtn;

    ActivityTargetInfo _info;
    public void Init(ActivityTargetInfo info, int index, params object[] objs)
    {
        _info = info;
        SetItemText(ExtensionFunction.GetLanguage(info.name));
        rate.text = info.param + "/" + info.doneValue;
        rwdsGrid.CreateRwds(ExtensionFunction.ToLocalBaseList(info.rewards), false);
        // Status is shifted down by one before the cast, so status 1 selects BarItemState value 0.
        SelectItemPanel((BarItemState)(int)info.status - 1);
        gainBtn.AddEvent(delegate { Message_SystemActivity.SendTargetGain(_info); }, EventTriggerType.PointerClick);
    }
}
