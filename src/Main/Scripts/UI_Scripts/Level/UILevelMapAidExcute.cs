/*
 * Switches a level map background between its normal and elite looks and, while elite, spawns
 * falling rain drops over it. Update polls a timer; each firing starts a coroutine that waits
 * briefly, clones a random rain template under the elite background and tweens it down on a slant
 * before destroying it.
 */
using UnityEngine;
using System.Collections;
using GameUtils;
using DG.Tweening;
using Framework.ED.General;

public class UILevelMapAidExcute : UIScriptBase {
    /// <summary>
    /// Gates rain spawning in Update; changed only through SetRawBgType.
    /// </summary>
    bool isElite = false;

    public GameObject rawNormal;
    public GameObject rawElite;

    public GameObject[] rainTemplates;
    public GameObject effectRun;

    Vector2 rawBgSize;

    TimeMachine rainDesignMach;
    float rainRocate = 70;
    float rainDuration = 2;
    RectTransform rainRect;

    Tween tweener;

    private void Awake() {
        // Read once; rain start x and fall distance both derive from this size.
        rawBgSize = rawNormal.GetComponent<RectTransform>().sizeDelta;
        rainRect = rainTemplates[0].GetComponent<RectTransform>();
        rainDesignMach = new TimeMachine(0, UnityEngine.Random.Range(0f, 2f));
        base.Awake();
    }
    public void SetRawBgType(bool isElite) {
        this.isElite = isElite;
        rawElite.SetActive(isElite);
        effectRun.SetActive(!isElite);
        rawNormal.SetActive(!isElite);
    }

    public float GetDrawMaxOffset() {
        // A background 2000 wide gives 864.
        return rawBgSize.x - 1136;
    }

    public override bool RenderView {
        get {
            return this.Visible;
        }   
        set {
            this.Visible = value;
        }
    }

    #region 雨滴效果

    IEnumerator DelayInstantiateRain(float delayTm) {
        yield return new WaitForSeconds(delayTm);
        var rainTmp = rainTemplates[UnityEngine.Random.Range(0, rainTemplates.Length)];
        var rainGo = uGUIPlayTool.CloneSingleObject(rainTmp, rawElite.transform);
        rainGo.SetActive(true);
        var rainTrans = rainGo.GetComponent<RectTransform>();
        // Drops start between x = 200 and the background width, at the first template's y.
        float horOffset = UnityEngine.Random.Range(200, rawBgSize.x);
        Vector2 originPos = new Vector2(horOffset, rainRect.anchoredPosition.y);
        rainTrans.anchoredPosition3D = originPos;
        rainTrans.SetAsLastSibling();
        
        // Horizontal drift is height times tan(rainRocate), ending at y = -height.
        float widthMoveOffset = rawBgSize.y * Mathf.Tan(rainRocate);
        tweener = rainTrans.DOAnchorPos(new Vector2(originPos.x - widthMoveOffset, -rawBgSize.y), rainDuration);
        // SetUpdate(true) makes the tween ignore Time.timeScale.
        tweener.SetUpdate(true).SetEase(Ease.InSine).OnComplete(() => {
            Object.Destroy(rainGo);
        });
    }

    void InstantiateRain() {
        StartCoroutine(DelayInstantiateRain(UnityEngine.Random.Range(0, 0.2f)));
    }

    #endregion

    void Update() {
        if (!isElite) return;
        rainDesignMach.ManualClick();
        if (rainDesignMach.IsTimeArrive) {
            InstantiateRain();
            // Each firing spawns one drop and re-arms with a new random interval between 0 and 2.
            rainDesignMach.ResetWorkPlan(0f, UnityEngine.Random.Range(0f, 2f), true);
        }
    }
}
