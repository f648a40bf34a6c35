/*
 * Shows the selected activity target tab: it opens the panel, writes the time and description
 * lines behind a smaller-sized label, and builds one ActivityTargetItem for each entry in the
 * tab's activity list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityTargetPanel : ActivityPanelBase
{
    public UnityEngine.UI.Text targetTime;
    public UnityEngine.UI.Text targetDesc;
    public ItemsGrid targetItems;

    public RectTransform targetGridTrans;

    public RectTransform grid;

    public void RefreshPanel(ActivityTargetTabInfo info)
    {
        // A null tab leaves the panel closed and untouched.
        if (info == null) return;
        
        Open();

        targetTime.text = ExtensionFunction.ReplaceSymbol("<size=28>" + ExtensionFunction.GetLanguage("activity_tip2") + ":</size>" + info.GetTimeText());
        targetDesc.text = ExtensionFunction.ReplaceSymbol("<size=28>" + ExtensionFunction.GetLanguage("activity_tip3") + ":</size>" + ExtensionFunction.GetLanguage(info.desc));
        targetItems.Create<ActivityTargetItem, ActivityTargetInfo>(info.activityList);
    }

    public override void Rest()
    {
        // Scrolls the target list back to its start before the base reset.
        grid.anchoredPosition = Vector2.zero;
        base.Rest();
    }
}
