/*
 * A scroll view that snaps its content to whole pages of 763 units after a drag. Page indices are
 * zero or negative, matching the content x of a leftward scroll. The end of a drag picks a target
 * page, and LateUpdate eases the content toward it whenever no drag is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using BpCsv;

public class UICarousel : ScrollRect
{
    private float lerpSpeed = 10;
    private float prefabWidth = 763;
    
    bool dragging = false; 
    Vector2 targetPos;
    float lastTargetPosX;
    /// <summary>
    /// Zero or negative page index; page n sits at x = n * 763.
    /// </summary>
    int m_currentIndex;
    public int GetCurrentIndex()
    {
        return m_currentIndex;
    }

    public void Rest()
    {
        targetPos = Vector2.zero;
        lastTargetPosX = 0;
        m_currentIndex = 0;
    }
    
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        dragging = true;
    }  
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        m_currentIndex = 0;
        // rate is the position in pages. When the content has moved left of the last target by
        // more than a tenth of a page, it rounds toward the next page; otherwise it rounds back.
        // From target 0, x = -100 gives rate about -0.13, fraction 0.13, floor -1. x = -50 gives
        // fraction about 0.07, ceil 0.
        float rate = content.anchoredPosition.x / prefabWidth;
        bool isDirect = content.anchoredPosition.x < lastTargetPosX;
        if (isDirect && Mathf.Abs(rate) - Mathf.Abs((int)rate) > 0.1f)
        {
            m_currentIndex = (int)Mathf.Floor(rate);
        }
        else
        {
            m_currentIndex = (int)Mathf.Ceil(rate);
        }
        
        if (m_currentIndex > 0)
        {
            m_currentIndex = 0;
        }

        // Limits the page to the content width: a width of 3052 gives max 3, so the index is
        // clamped to -3.
        int max = (int)(content.sizeDelta.x / prefabWidth) - 1;
        if (Mathf.Abs(m_currentIndex) > max)
        {
            m_currentIndex = -max;
        }
        targetPos = new Vector2(m_currentIndex * prefabWidth, 0);
        lastTargetPosX = targetPos.x;
        dragging = false;
    }
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
    }

    protected override void LateUpdate()
    {
        // A fresh mouse press clears dragging, so easing resumes unless OnBeginDrag sets it again.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            dragging = false;
        }
        if (!dragging && content.anchoredPosition != targetPos)
        {
            // Each frame moves the content by Time.deltaTime times 10 of the remaining gap. The
            // base update runs only while dragging or once the content sits exactly on the target.
            content.anchoredPosition = Vector2.Lerp(content.anchoredPosition, targetPos, Time.deltaTime * lerpSpeed);
        }
        else
        {
            base.LateUpdate();
        }
    }
}
