/*
 * List-item base that animates its first child with DOTween: a slide-in from a horizontal offset
 * back to the origin, a reset that kills tweens and recenters, and a slide-out whose tween is
 * returned to the caller.
 */
using UnityEngine;
using DG.Tweening;

public class UIScriptItem : UGUIBase
{
    private Tween nodeFadeInDesire;
    private RectTransform firstChildNode;

    public void Awake()
    {
        // The item needs at least one child; GetChild(0) throws otherwise. Each animation method
        // repeats this lookup if the cache is empty.
        firstChildNode = transform.GetChild(0) as RectTransform;
    }

    public RectTransform GetFirstChild()
    {
        return firstChildNode;
    }

    /// <summary>
    /// 淡入效果
    /// </summary>
    /// <param name="originPos">直线运动的位置</param>
    /// <param name="duration">时间</param>
    public void ShowFadeInEffect(float originPos, float timeDelay, int easeType, float duration, bool kill = false)
    {
        if (firstChildNode == null)
        {
            firstChildNode = transform.GetChild(0) as RectTransform;
        }
        if (kill)
            firstChildNode.DOKill();
        // For originPos 300 the child jumps to (300, 0) and slides to (0, 0) over duration
        // seconds.
        firstChildNode.anchoredPosition = new Vector2(originPos, 0);
        nodeFadeInDesire = firstChildNode.DOAnchorPos(Vector2.zero, duration);

        if (timeDelay > 0)
            nodeFadeInDesire.SetDelay(timeDelay);
        // SetUpdate(true) makes the tween run independently of Time.timeScale.
        nodeFadeInDesire.SetUpdate(true);
        // easeType is the integer value of a DOTween Ease member.
        nodeFadeInDesire.SetEase((Ease)easeType);
    }

    /// <summary>
    /// 重置入场动画
    /// </summary>
	public void RestFlyIn()
    {
        if (firstChildNode == null)
        {
            firstChildNode = transform.GetChild(0) as RectTransform;
        }
        firstChildNode.DOKill();
        firstChildNode.transform.localPosition = Vector2.zero;
    }

    /// <summary>
    /// 执行出场动画，只能等动画完成后销毁节点以及此脚本
    /// </summary>
    public Tweener ShowFlyOut(float flyOutPos, float duration)
    {
        if (firstChildNode == null)
        {
            firstChildNode = transform.GetChild(0) as RectTransform;
        }
        firstChildNode.DOKill();
        // Running tweens are killed first so a pending slide-in cannot fight the slide-out; the
        // caller can attach completion to the returned tweener.
        return firstChildNode.DOAnchorPos(new Vector2(flyOutPos, 0), duration);
    }
}
