/*
 * Shows one daily stamina reward row: its state, a name localized from activity_vit_name plus the
 * id, the amount as xN, and a claim button that sends the id.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class ActivityVitItem : BarItemBase
{
    public Text numText;
    public SingleUIResponse gainBtn;

    ActivityVitInfo _info;
    public void Init(ActivityVitInfo info)
    {
        _info = info;
        SelectItemPanel((BarItemState)info.state);
        SetItemText(ExtensionFunction.GetLanguage("activity_vit_name" + info.id));
        numText.text = "x" + info.num;
        // The handler reads _info at click time, so it sends the id from the most recent Init.
        gainBtn.AddEvent(delegate { Message_SystemActivity.SendQuestDailyVitGain(_info.id); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }
}
