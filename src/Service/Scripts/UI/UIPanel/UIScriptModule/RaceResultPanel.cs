/*
 * Animated race statistics panel. RaceResultContentItem pops a row in with a scale overshoot and
 * then fades in its two texts. RaceResultPanel.OnImplent fills the combo and perfect counts,
 * places main 700 units to the left and stamps a record badge when the result carries one.
 * OnEnable resets the panel, restarts the Ani coroutine and builds the reward grid. Ani slides
 * main in, counts the score up, flashes a fading copy of it, reveals the content rows in sequence
 * and finally shows the global quest panel.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RaceResultContentItem : MonoBehaviour
{
    public Text att;

    public Text score;

    public void ShowAni()
    {
        // Alphas are zeroed so the later DOFade calls run from 0 to 1.
        att.color = att.color.SetFade(0f);

        score.color = score.color.SetFade(0f);
        // Scales from 0.1 up to 1.2 over 0.3 s, then settles to 1 over 0.1 s, for 0.4 s in total.
        // The att text fades in at 0.5 s and the score text at 0.7 s.
        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        this.Visible(true);
        // Stops any earlier tweens on this transform before a new sequence starts.
        transform.DOKill();
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.3f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f));
        att.DOFade(1f, 0.1f).SetDelay(0.5f);
        score.DOFade(1f, 0.1f).SetDelay(0.7f);
    }
}

public class RaceResultPanel : UIScriptModule
{
    public Transform main;

    public UITextNumber lbScore;

    public Text aniScore;

    public UITextNumber lbTotalCombo;

    public UITextNumber lbCombo;

    public UITextNumber lbPerfect;

    public Text lbHistory;

    public UGUITools historyGo;

    public ItemsGrid rwdGrid;

    public RaceResultContentItem[] contentItem;

    public SingleUIResponse black;

    public GlobalQuestViewInRace globalQuestPanel;

    private Coroutine aniCor;

    private AudioSource grideAudio;

    private AudioSource scoreAudio;

    /// <summary>
    /// Starts true and is never changed in this class, so both sound effects in Ani and
    /// HistoryBestAni are skipped while it stays true.
    /// </summary>
    private bool skip = true;

    public override void OnImplent(UIScriptBase script)
    {
        ResetPanel();
        historyGo.Visible(false);
        main.localPosition = new Vector3(-700f, 0f, 0f);
        var info = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        lbTotalCombo.SetNumber(info.totalCombo.GetValue());
        lbCombo.SetNumber(info.maxCombo.GetValue());
        lbPerfect.SetNumber(info.perfectCount.GetValue());
        // Record type 2 stamps the history-best label and type 1 the week-best label, each after
        // 1.1 s. Any other value shows no badge.
        if (info.scoreRecordType == 2)
        {
            lbHistory.text = ExtensionFunction.GetLanguage("tip_history_best");
            HistoryBestAni(1.1f);
        }
        else if (info.scoreRecordType == 1)
        {
            lbHistory.text = ExtensionFunction.GetLanguage("tip_week_best");
            HistoryBestAni(1.1f);
        }

        base.OnImplent(script);
    }

    private void OnEnable()
    {
        ResetPanel();
        // Stops a running Ani before starting a new one, so re-enabling the panel never runs two
        // at once.
        ExtensionFunction.StopCor(aniCor, this);
        aniCor = StartCoroutine(Ani());
        rwdGrid.CreateRwds(SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.rewardItemList.ToLocalBaseList(),
            false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void ResetPanel()
    {
        globalQuestPanel.Visible(false);
        for (var i = 0; i < contentItem.Length; i++) contentItem[i].Visible(false);

        historyGo.Visible(false);
    }

    private IEnumerator Ani()
    {
        // Slides main from its starting offset to x = 0 over 0.2 s, and the score count begins
        // after a 0.3 s wait.
        main.DOLocalMoveX(0f, 0.2f);
        lbScore.Visible(true);
        yield return new WaitForSeconds(0.3f);
        if (!skip)
            scoreAudio = SingletonBase<AudioManager>.GetInstance().Play2DEffect("sound_raceResult_score", true);

        var scoreValue = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.curScore.GetValue();
        // Counts up to the score over 1 s. On completion the label pulses to 1.2 and snaps back, a
        // copy grows to 1.5 while fading to 0.5 and then to 0, and the looping score sound is
        // stopped if it is playing.
        lbScore.AddNumber(string.Empty, scoreValue, 1f, delegate
        {
            lbScore.transform.DOScale(1.2f, 0.1f).OnComplete(delegate { lbScore.transform.localScale = Vector3.one; });
            aniScore.transform.localScale = Vector3.one;
            aniScore.text = scoreValue.ToString();
            aniScore.color = aniScore.color.SetFade(0f);
            aniScore.Visible(true);
            aniScore.DOKill();
            aniScore.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.5f).SetDelay(0.1f);
            aniScore.DOFade(0.5f, 0.2f).SetDelay(0.1f).OnComplete(delegate { aniScore.DOFade(0f, 0.2f); });
            if ((bool) scoreAudio && scoreAudio.isPlaying)
                SingletonBase<AudioManager>.GetInstance().StopLoopEffect(scoreAudio);
        });

        // Each row starts 0.05 s after the previous one. With four rows, for example, the last
        // starts 0.15 s after the first.
        for (var i = 0; i < contentItem.Length; i++)
        {
            contentItem[i].ShowAni();
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.2f);
        globalQuestPanel.Visible(true);
        globalQuestPanel.ShowAniInRace();
    }

    private void HistoryBestAni(float delay)
    {
        historyGo.Visible(true);
        // Kills earlier tweens on the badge before the stamp animation is played again.
        historyGo.DoKill();
        historyGo.StampAni(delay).OnComplete(delegate
        {
            if (!skip)
                grideAudio = SingletonBase<AudioManager>.GetInstance().Play2DEffect("sound_raceResult_gride");
        });
        // Zeroes this panel's anchored position so the shake starts from the origin. The shake
        // lasts 0.4 s with strength 5, vibrato 10 and randomness 50, and begins 0.25 s after the
        // stamp delay (1.35 s for a delay of 1.1).
        var transform = base.transform as RectTransform;
        transform.anchoredPosition = Vector2.zero;
        base.transform.DOShakePosition(0.4f, 5f, 10, 50f).SetDelay(delay + 0.25f);
    }
}
