/*
 * Fills a panel's text slots with each race target's detail text and slides the panel in and out
 * vertically with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRaceTargetPanel : MonoBehaviour
{
    public Text[] targetTextArr;

    private RectTransform _rectTransform;

    // Use this for initialization
    void Start()
    {
        _rectTransform = gameObject.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitRaceTarget()
    {
        var targetList = SingletonBase<RaceTargetManager>.getInstance().targetList;
        for (int i = 0, iMax = targetList.Count; i < iMax; i++)
        {
            var targetInfo = targetList[i];
            // targetTextArr needs one entry per target.
            targetTextArr[i].text = targetInfo.targetInfoDetail;
        }

    }



    public void ShowSelf()
    {
        this.gameObject.SetActive(true);
        // Uses the RectTransform cached in Start. The panel drops to y -112 after a 1.5s delay,
        // with a bounce.
        _rectTransform.DOAnchorPosY(-112f, 0.8f).SetEase(Ease.OutBounce).SetDelay(1.5f);
    }


    public void HideSelf()
    {
        // Slides the panel up to y 124; the GameObject stays active.
        _rectTransform.DOAnchorPosY(124f, 0.5f).SetEase(Ease.InBack);
    }

}
