/*
 * Shows the notice carousel with one image item and one dot background per notice. While the panel
 * is open, LateUpdate slides a single indicator dot toward the background that matches the
 * carousel's current page. Open enables that tracking and Stop disables it.
 */
using NGUI2DTo3DEngineScript;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityNoticePanel : ActivityPanelBase
{
    public ItemsGrid imageItems;
    public UICarousel imageCarousel;
    public RectTransform dot;
    /// <summary>
    /// True only between Open and Stop. It gates the dot movement in LateUpdate.
    /// </summary>
    bool doUpdate = false;

    public ItemsGrid dotBgItems;
    [HideInInspector]
    public List<GameObject> dotBgList = new List<GameObject>();

    public override void Open()
    {
        doUpdate = true;
        base.Open();
    }

    public override void Stop()
    {
        doUpdate = false;
        base.Stop();
    }
    public void RefreshPanel(List<ActivityNoticeInfo> infos)
    {
        Open();
        imageItems.Create<ActivityNoticeImageItem, ActivityNoticeInfo>(infos);
        dotBgItems.NoInfoCreate(infos.Count);
        // Re-read after each create so the dot targets match the current notice count.
        dotBgList = dotBgItems.GetNoInfoItemsList();
    }

    public override void Rest()
    {
        imageCarousel.Rest();
    }


    private void LateUpdate()
    {
        if (doUpdate && dotBgList.Count > 0)
        {
            // Uses the absolute value of the carousel index. If that index is not in dotBgList,
            // the dot heads to the world origin.
            int index = Mathf.Abs(imageCarousel.GetCurrentIndex());
            Vector3 roomPos = Vector3.zero;
            if (dotBgList.ContianIndex(index))
            {
                roomPos = dotBgList[index].transform.position;
            }
            // Moves a fraction deltaTime*20 of the remaining distance each frame; at 60 fps that
            // is about a third, so the dot eases in rather than jumping.
            dot.position = Vector3.Lerp(dot.position, roomPos, Time.deltaTime * 20);
        }
    }
}
