/*
 * A chapter-gift panel that opens through the base class; when a reset is due, the gift grid is
 * scrolled back to zero first.
 */
using NGUI2DTo3DEngineScript;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChapterGiftPanel : ActivityPanelBase
{
    public ItemsGrid giftItems;
    public Text content;
    public RectTransform grid;


    public void RefreshPanel() {
        Open();
    }

    public override void Rest()
    {
        grid.anchoredPosition = Vector2.zero;
        base.Rest();
    }
}
