/*
 * Drives a win result layer that slides in, reveals five target rows one after another, counts up
 * the final score, stamps the grade and shows the history-best badge. Awake offsets everything by
 * RestAni so the animations can slide it into place. Initialize wires the clicks and sets labels
 * per result type, OnEnable starts the animation coroutine, and OnImplent fills values and record
 * flags. A tap on the black background skips the animation while it is playing. After that, the
 * first tap either opens the first-perfect reward popup, whose close button advances, or advances
 * at once through Jump2Sec, which stops effects, toggles the next module and hides this layer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LengthData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;


[System.Obsolete]
public class RaceResultWinFirstPanel : UIScriptModule
{
    public SingleUIResponse FirstBlackBg;
    public UnityEngine.UI.Image Gride;

    public UnityEngine.UI.Text ScoreAdditionText;
    public UnityEngine.UI.Text FirstScoreValueText;
    public UnityEngine.UI.Text RemainingValueText;
    public UnityEngine.UI.Text ExceedPercenText;
    public UnityEngine.GameObject Cup;
    //FirstWin的标题文字控制
    public UnityEngine.UI.Text FirstTitleStr;
    public UnityEngine.UI.Text MostComboStr;
    public UnityEngine.UI.Text RemainingStr;
    public UnityEngine.UI.Text ExccedLeftStr;
    public UnityEngine.UI.Text ExccedRightStr;
    public UnityEngine.GameObject firstGo;


    public List<RaceResultFirstTargetItem> targetItems = new List<RaceResultFirstTargetItem>();

    public GameObject PopRwdWind;
    public Transform FRwdHole; // 转动中心
    public uGUICommonIcon FPRwdPrefab;

    public SingleUIResponse PopRwdClose;
    public UnityEngine.UI.Text PopRwdTitleText;
    /// <summary>
    /// While true, FixedUpdate spins FRwdHole behind the reward popup.
    /// </summary>
    private bool isFRwd;

    public UGUITools HistoryBestBg;
    public UGUITools GrideAni;

    /// <summary>
    /// Once set by the first tap after the animation, later taps on the black background do
    /// nothing.
    /// </summary>
    private bool isClicked; // 当前阶段是否允许点击
    /// <summary>
    /// show0 to show4 decide, per target row, whether ShowNormal marks a new record; all are false
    /// for endless and GVG results.
    /// </summary>
    private bool show0;
    private bool show1;
    private bool show2;
    private bool show3;
    private bool show4;

    [SerializeField]
    private int scoreSpeed = 2;
    /// <summary>
    /// True during IEAni. SkipAni or the end of IEAni clears it, after which taps advance instead
    /// of skipping.
    /// </summary>
    private bool isAniPlaying = true; // 是否阶段动画中,显示动画中时点击黑屏可跳过动画

    private AudioSource grideAudio;
    private AudioSource scoreAudio;

    /// <summary>
    /// Once set by SkipAni, it suppresses the score and grade sound effects that start later.
    /// </summary>
    private bool skip;
    protected override void Awake()
    {
        base.Awake();
        RestAni();
    }

    /// <summary>
    /// Holds the coroutines started by ShowAni so SkipAni can stop them; entries are never removed.
    /// </summary>
    private List<UnityEngine.Coroutine> tmpCorList = new List<Coroutine>();

    private void FixedUpdate()
    {
        if (isFRwd)
        {
            // Rotates -10 degrees per second about Z; at a 0.02 s fixed step that is -0.2 degrees
            // per call.
            FRwdHole.transform.Rotate(0, 0, -10 * Time.fixedDeltaTime, Space.Self);
        }
    }

    protected override void Initialize(UIScriptBase script)
    {
        FirstBlackBg.AddEvent(() =>
        {
            if (isAniPlaying)
            {
                // 跳过播放中的动画;
                SkipAni();
                return;
            }
            else if (!isClicked)
            {
                isClicked = true; // 当前失真层不能再点击
                var pData = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
                // With a first perfect reward, the popup shows firstRewardItemList[0], starts the
                // spin and hides firstGo; PopRwdClose then does the advance.
                if (pData.HaveFirstPerfectRwd())
                {
                    isFRwd = true;
                    FPRwdPrefab.Visible(true);
                    FPRwdPrefab.ShowIcon(ResourceManager.PackRewardBasePara(pData
                        .firstRewardItemList[0]));
                    firstGo.SetActive(false);
                    PopRwdWind.Visible(true);
                }
                else
                {
                    Jump2Sec(script);
                }
            }
        }, EventTriggerType.PointerClick);

        Init();
        PopRwdTitleText.text = ExtensionFunction.GetLanguage("result_firsttime_diamond");
        PopRwdClose.AddEvent(() =>
        {
            Jump2Sec(script);
        }, EventTriggerType.PointerClick);
        base.Initialize(script);
    }

    public void Jump2Sec(UIScriptBase script)
    {
        // Stops the grade stamp and any playing grade or looping score sound, so nothing continues
        // after the layer is left.
        GrideAni.DoKill();

        if (grideAudio && grideAudio.isPlaying)
        {
            AudioManager.GetInstance().StopEffect(grideAudio);
        }

        if (scoreAudio && scoreAudio.isPlaying)
        {
            AudioManager.GetInstance().StopLoopEffect(scoreAudio);
        }


        // The module passed to OnModuleToggle depends on the result type: 3 for endless, 6 for
        // GVG, 1 otherwise.
        var type = RaceManager.getInstance().raceInfo.GetRaceResultWndType();
        if (type == RaceResultWndType.EndLessRaceWin)
        {
            script.OnModuleToggle(3);
        }
        else if (type == RaceResultWndType.GVG)
        {
            script.OnModuleToggle(6);
        }
        else
        {
            script.OnModuleToggle(1);
        }

        PopRwdWind.Visible(false);
        // 关闭自身结算窗口
        RenderView = false;
    }

    private void OnEnable()
    {
        // 执行出现动画
        ShowAni();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        ShowFirstLayer();
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    // 显示初始化
    private void Init()
    {
        ExccedLeftStr.text = ExtensionFunction.GetLanguage("level_result_1");
        ExccedRightStr.text = ExtensionFunction.GetLanguage("level_result_2");
        var raceInfo = RaceManager.getInstance().raceInfo;
        var type = raceInfo.GetRaceResultWndType();
        // Endless and GVG results hide every row's max label and value and show the cup. GVG also
        // hides the history-best badge and the exceed texts.
        if (type == RaceResultWndType.EndLessRaceWin)
        {
            FirstTitleStr.text = ExtensionFunction.GetLanguage("title_endless_result");
            Cup.Visible(true);
            foreach (var target in targetItems)
            {
                target.maxText.Visible(false);
                target.MaxValueText.Visible(false);
            }
        }
        else if (type == RaceResultWndType.GVG)
        {
            FirstTitleStr.text = ExtensionFunction.GetLanguage("gvg_title_1");
            Cup.Visible(true);
            foreach (var target in targetItems)
            {
                target.maxText.Visible(false);
                target.MaxValueText.Visible(false);
            }
            HistoryBestBg.gameObject.SetActive(false);
            ExccedLeftStr.gameObject.SetActive(false);
            ExccedRightStr.gameObject.SetActive(false);
        }
        else
        {
            FirstTitleStr.text = ExtensionFunction.GetLanguage("level_result_title_1");
            Cup.Visible(false);
        }
    }



    /// <summary>
    /// 设置FirstWin的值
    /// </summary>  
    private void ShowFirstLayer()
    {
        var raceInfo = RaceManager.getInstance().raceInfo;
        var pData = RaceManager.getInstance().yourRacePlayerInfo;
        var type = raceInfo.GetRaceResultWndType();

        if (type == RaceResultWndType.EndLessRaceWin || type == RaceResultWndType.GVG)
        {
            show0 = show1 = show2 = show3 = show4 = false;
        }
        else
        {
            // A row counts as a record only if its value is non-zero and at least the stored max.
            // For example, 12 against a max of 10 is a record, but 0 against a max of 0 is not.
            show0 = (pData.watermelonCount.GetValue() != 0) && (pData.watermelonCount.GetValue() >= pData.maxWatermelonCount);
            show1 = (pData.pineappleCount.GetValue() != 0) && (pData.pineappleCount.GetValue() >= pData.maxPineappleCount);
            show2 = (pData.appleCount.GetValue() != 0) && (pData.appleCount.GetValue() >= pData.maxAppleCount);
            show3 = (pData.totalCakeCount != 0) && (pData.totalCakeCount >= pData.maxCakeCount);
            show4 = (pData.maxCombo.GetValue() != 0) && (pData.maxCombo.GetValue() >= pData.maxLevelCombo);
        }

        uGUIPlayTool.GetRaceLevelGrideSpr(pData.evaluation, Gride);

        // Max values are filled for every type, even where Init hid them.
        targetItems[0].MaxValueText.text = pData.maxWatermelonCount.ToString();
        targetItems[1].MaxValueText.text = pData.maxPineappleCount.ToString();
        targetItems[2].MaxValueText.text = pData.maxAppleCount.ToString();
        targetItems[3].MaxValueText.text = pData.maxCakeCount.ToString();
        targetItems[4].MaxValueText.text = pData.maxLevelCombo.ToString();

        // Remaining race time is formatted by BpUtil.TimeToString.
        RemainingValueText.text = BpUtil.TimeToString(raceInfo.remainTime);

        RemainingStr.text = GetLangConstant("tip_match_time");
        ExceedPercenText.text = pData.exceedPercent + "%";
        ScoreAdditionText.text = ExtensionFunction.GetLanguage("tip_score_add") + BpUtil.GetAdditionStr(pData.extraPercentScore.GetValue());
        int tmpScore = pData.curScore.GetValue();
        float tmpRunTime = pData.runTime.GetValue();
        FirstScoreValueText.text = tmpScore.ToString();
    }

    /// <summary>
    /// 跳过游戏结算过程中所有动画
    /// </summary>
    private void SkipAni()
    {
        // Setting skip first keeps ShowGride below from playing the grade sound.
        skip = true;
        isAniPlaying = false;
        // 关闭所有协程
        foreach (var iEnumerator in tmpCorList)
        {
            if (iEnumerator != null)
            {
                StopCoroutine(iEnumerator);
            }
        }

        foreach (var target in targetItems)
        {
            target.uguiTools.Skip();
        }

        var pData = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        // Rows are redrawn without the animate flag, using the same values and record flags as
        // IEAni, so a skipped layer ends in the same state.
        targetItems[0].ShowNormal(pData.watermelonCount.GetValue(), show0);
        targetItems[1].ShowNormal(pData.pineappleCount.GetValue(), show1);
        targetItems[2].ShowNormal(pData.appleCount.GetValue(), show2);
        targetItems[3].ShowNormal(pData.totalCakeCount, show3);
        targetItems[4].ShowNormal(pData.maxCombo.GetValue(), show4);

        int finalScore = pData.curScore.GetValue();
        FirstScoreValueText.text = finalScore.ToString();


        HistoryBestBg.Skip();

        // The grade stamp and shake still run when skipping, because the score tween that would
        // trigger them was cut short.
        ShowGride();
    }

    private void RestAni()
    {
        //最终得分重置
        FirstScoreValueText.text = string.Empty;
        Gride.transform.localScale = Vector3.zero;
        HistoryBestBg.ReadyScale();
        //黑色背景重置
        transform.localPosition = new Vector3(transform.localPosition.x + 500, transform.localPosition.y, 0);
        foreach (var target in targetItems)
        {
            target.uguiTools.ReadyX(500);
        }
    }

    /// <summary>
    /// 出现动画
    /// </summary>
    public void ShowAni()
    {
        isAniPlaying = true;
        tmpCorList.Add(StartCoroutine(IEAni()));
    }

    /// <summary>
    /// Timeline from the start: slide-in at 0 s, rows at 0.5, 1.0, 1.5, 2.0 and 2.5 s, score count
    /// at 3.0 s, history best at 3.5 s. The animation is marked finished at 5.0 s. The record flags
    /// are read as each row appears, not when the coroutine starts.
    /// </summary>
    IEnumerator IEAni()
    {
        var pData = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        //延迟0.5秒,失真层动画淡入
        transform.DOLocalMoveX(0f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        targetItems[0].ShowNormal(pData.watermelonCount.GetValue(), show0, true);

        yield return new WaitForSeconds(0.5f);
        targetItems[1].ShowNormal(pData.pineappleCount.GetValue(), show1, true);

        yield return new WaitForSeconds(0.5f);
        targetItems[2].ShowNormal(pData.appleCount.GetValue(), show2, true);

        yield return new WaitForSeconds(0.5f);
        targetItems[3].ShowNormal(pData.totalCakeCount, show3, true);

        yield return new WaitForSeconds(0.5f);
        targetItems[4].ShowNormal(pData.maxCombo.GetValue(), show4, true);

        yield return new WaitForSeconds(0.5f);
        FinalScoreAni();


        yield return new WaitForSeconds(0.5f);
        ShowHistoryBest();
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(1f);
        isAniPlaying = false;
    }

    /// <summary>
    /// 最终得分动画
    /// </summary>
    private void FinalScoreAni()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        RacePlayerInfo pData = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        int tmpScore = pData.curScore.GetValue();
        float tmpRunTime = pData.runTime.GetValue();

        // The text is reset to "0" so the count-up starts from zero, whatever ShowFirstLayer
        // wrote.
        FirstScoreValueText.text = "0";

        if (!skip)
        {
            // The score sound is looped and is stopped either in the tween's completion or by
            // Jump2Sec.
            scoreAudio = AudioManager.GetInstance().Play2DEffect("sound_raceResult_score", true);
        }

        uGUIPlayTool.NumberTween(
            FirstScoreValueText,
            tmpScore,
            scoreSpeed,
            true,
            () =>
            {
                // The grade stamp waits for the count-up to finish.
                ShowGride();
                if (scoreAudio)
                {
                    AudioManager.GetInstance().StopLoopEffect(scoreAudio);
                }
            });
    }


    private void ShowHistoryBest()
    {
        HistoryBestBg.RectTrans.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    private void ShowGride()
    {
        var raceInfo = RaceManager.getInstance().raceInfo;
        var type = raceInfo.GetRaceResultWndType();
        // Endless and GVG results get no grade stamp and no shake.
        if (type != RaceResultWndType.EndLessRaceWin && type != RaceResultWndType.GVG)
        {
            GrideAni.StampAni(0.5f).OnComplete(() =>
            {
                if (!skip)
                {
                    grideAudio = AudioManager.GetInstance().Play2DEffect("sound_raceResult_gride");
                }
            });

            // The 0.75 s delay lines the shake up after the 0.5 s stamp has landed.
            base.transform.DOShakePosition(0.4f, 5, 10, 50).SetDelay(0.75f);
        }
    }
}
