/*
 * Shows a normal or elite level background and, in elite mode only, spawns falling rain. Update
 * ticks a timer armed with a random 0–2 s interval. Each time it fires, a rain clone starts after
 * a further 0–0.2 s delay and the timer is rearmed. Each clone slides diagonally below the
 * background and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LevelBgMove : UIScriptBase
{

    public GameObject[] rainTemplates;

    public GameObject rawNormal, rawElite;

    public GameObject effectRun;

    Vector2 rawBgSize;
    bool isElite;

    TimeMachine rainDesignMach;

    RectTransform rainRect;

    float rainRocate = 70;

    float rainDuration = 2;

    void Awake()
    {
        // The normal background's size also bounds the rain that spawns on the elite background.
        rawBgSize = rawNormal.GetComponent<RectTransform>().sizeDelta;

        rainRect = rainTemplates[0].GetComponent<RectTransform>();

        rainDesignMach = new TimeMachine(0, Random.Range(0f, 2f));
        base.Awake();
    }

    public void SetRawBgType(bool isElite)
    {
        this.isElite = isElite;
        rawElite.SetActive(isElite);
        effectRun.SetActive(!isElite);
        rawNormal.SetActive(!isElite);
    }

    /// <summary>
    /// 获取滑动地图可以滑动的最大距离
    /// </summary>
    /// <returns></returns>
    public float GetDrawMaxOffset()
    {
        // For example, a background 2000 wide gives 864.
        return rawBgSize.x - 1136f;
    }

    IEnumerator DelayInstantiateRain(float delayTm)
    {
        yield return new WaitForSeconds(delayTm);

        var rainTmp = rainTemplates[Random.Range(0, rainTemplates.Length)];

        var rainGo = rainTmp.CloneSingleObject(rawElite.transform);
        rainGo.SetActive(true);


        var rainTrans = rainGo.GetComponent<RectTransform>();

        // Each drop starts somewhere between x = 200 and the background's right edge.
        var horOffset = Random.Range(200f, rawBgSize.x);

        var originPos = new Vector2(horOffset, rainRect.anchoredPosition.y);

        rainTrans.anchoredPosition3D = originPos;

        rainTrans.SetAsLastSibling();

        // The horizontal drift scales with the background height, so every drop falls at the same
        // slant.
        var widthMoveOffset = rawBgSize.y * Mathf.Tan(rainRocate);

        // SetUpdate(true) keeps the rain moving even while Time.timeScale is zero.
        tweener = rainTrans
            .DOAnchorPos(new Vector2(originPos.x - widthMoveOffset, -rawBgSize.y), rainDuration)
            .SetUpdate(true)
            .SetEase(Ease.InSine);

        tweener.OnComplete(() =>
        {
            Destroy(rainGo);
        });
    }

    void InstantiateRain()
    {
        StartCoroutine(DelayInstantiateRain(Random.Range(0, .2f)));
    }

    Tween tweener;

    void Update()
    {
        if (!isElite)
            return;

        rainDesignMach.ManualClick();
        if (rainDesignMach.IsTimeArrive)
        {
            InstantiateRain();
            rainDesignMach.ResetWorkPlan(0, Random.Range(0f, 2f), true);
        }
    }
}
