/*
 * Renders one global quest row with an icon, a description, a reward and a progress bar. Init
 * picks a mode from QuestManager's shared panel type. Normal and Pause show the final progress at
 * once. Race shows the previous progress so that ShowAni can count up to the current value and
 * FlyIn can bring in new quests. SetDefaultInfo resets the position, the coroutine and the tick
 * before each fill, and a row whose count reaches the maximum slides out and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GlobalQuestItem : MonoBehaviour, IItems<GlobalQuestInfo> {
    public Transform mainLayout;
    public Image icon;
    public Text iconText;
    public Text normalTitle;
    public Text finishTitle;
    public uGUICommonIcon rwd;
    public UIMaskSlider slider;
    public GameObject tick;
    public GameObject finishBg;
    public GameObject normalBg;

    private Coroutine aniCor;
    private Color sliderFgColorNormal = new Color(175 / 255f, 203 / 255f, 227 / 255f);
    private Color sliderFgColorFinish = new Color(254 / 255f, 222 / 255f, 75 / 255f);

    public void Init(GlobalQuestInfo info, int index, object[] objs) {
        switch (QuestManager.Instance.currentGlobalQuestPanelType) {
            case GlobalQuestPanelType.Normal:
                InitNoAni(info);
                break;
            case GlobalQuestPanelType.Pause:
                InitNoAni(info);
                break;
            case GlobalQuestPanelType.Race:
                RaceResultInit(info);
                break;
        }
    }

    public void InitNoAni(GlobalQuestInfo info) {
        this.Visible(true);
        this.StopCor(aniCor);

        mainLayout.DOKill();

        SetDefaultInfo(info);
        DefaultProgress(info);
    }


    public void RaceResultInit(GlobalQuestInfo info) {
        SetDefaultInfo(info);
        // New quests start hidden so FlyIn can reveal them later.
        if (info.state == GlobalQuestInfo.GlobalQuestState.New)
            mainLayout.Visible(false);
        else {
            mainLayout.Visible(true);
        }
        this.Visible(true);
        // Animated rows start from their last progress, and ShowAni moves them on from there.
        if (info.HasAni()) {
            SetProgress(info.GetLastProgress(), info.lastValue, info.GetMaxValue());
        } else {
            DefaultProgress(info);
        }
    }

    private void SetDefaultInfo(GlobalQuestInfo info) {
        mainLayout.DOKill();
        mainLayout.localPosition = mainLayout.localPosition.SetXZero();
        this.StopCor(aniCor);

        this.tick.Visible(false);
        this.slider.SetFgColor(sliderFgColorNormal);
        uGUIPlayTool.LoadTextruePrefab(info.data.targetIcon, icon);
        iconText.text = info.data.targetName.GetLanguage();
        normalTitle.text = finishTitle.text = info.GetDesc();
        rwd.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(info.data.targetUiReward)));
    }

    public void FlyIn() {
        mainLayout.DOKill();
        mainLayout.localPosition = new Vector3(0, -500);
        // The row becomes visible when the rise from 500 units below begins.
        mainLayout.DOLocalMoveY(0, 0.2f).OnStart(() => {
            mainLayout.Visible(true);
        });
    }


    public void ShowAni(GlobalQuestInfo info) {
        this.StopCor(aniCor);
        aniCor=StartCoroutine(CorAni(info.lastValue,info.value,info.GetMaxValue()));
    }

    private void DefaultProgress(GlobalQuestInfo info) {
        SetProgress(info.GetProgress(), info.value, info.GetMaxValue());
        // The progress text is set after SetProgress so it is the last text applied.
        slider.SetText(info.GetProgressText());
    }

    private void SetProgress(double value,long curNum,int maxNum) {
        // A value of 1 or more switches the colour, tick and background to the finished look; 40
        // of 50 gives 0.8 and a label of 40/50.
        slider.SetFgColor(value >= 1 ? sliderFgColorFinish : sliderFgColorNormal);
        slider.SetValue((float)value, curNum + "/" + maxNum);
        bool isFinish = value >= 1;
        tick.Visible(isFinish);
        normalBg.Visible(!isFinish);
        finishBg.Visible(isFinish);
    }


    private IEnumerator CorAni(long start, long end, int max) {
        mainLayout.localPosition = mainLayout.localPosition.SetXZero();

        float rate = 30;
        double tempStart = start;
        // The count moves in thirty equal steps with a 0.2/30 s wait each: a start of 10 and an
        // end of 40 add 1 per step.
        float addValue = (end - start) / rate;
        int i = 0;
        while (i < rate) {
            tempStart += addValue;
            SetProgress(tempStart / max, (long)tempStart, max);
            yield return new WaitForSeconds(0.2f / rate);
            i++;
        }
        // The last call uses the exact end value, so rounding in the steps is not left on screen.
        SetProgress(end * 1f / max, end, max);
        // A completed quest waits 0.1 s, slides 500 units left and then hides.
        if (end >= max) {
            yield return new WaitForSeconds(0.1f);
            mainLayout.DOKill();
            mainLayout.DOLocalMoveX(-500, 0.1f).OnComplete(() => {
                this.Visible(false);
            });
        }
    }
}
