/*
 * Fills one chapter-gift row: the chapter title with the chapter id, its reward icons and its bar
 * state, and a gain button that sends the claim for that chapter id.
 */
using NitroGameEngine.Util.Timer;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChapterGiftItem : BarItemBase
{
    public Text ChapterText;
    public ItemsGrid rwdItems;
    public SingleUIResponse gainBtn;
    public override void Init(int index)
    {

    }

    /// <summary>
    /// The button is reset on each refresh, so only the latest chapter's id is sent. The raw state
    /// value is cast straight to a bar state.
    /// </summary>
    void Refresh(ActivityChapterInfo info) {
        ChapterText.text = string.Format(ExtensionFunction.GetLanguage("qq_privilege_11"), info.id);
        rwdItems.CreateRwds(info.rwds.ToLocalBaseList());
        SelectItemPanel((BarItemState)info.state);
        gainBtn.ResetEvent(delegate () {
            int id = info.id;
            Message_SystemActivity.SendChapterPackageGain(id);
        });
    }
}
