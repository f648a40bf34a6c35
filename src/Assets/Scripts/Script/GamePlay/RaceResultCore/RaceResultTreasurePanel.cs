/*
 * Fills the treasure-space race result page from the race manager's player and race info, then
 * reveals it in steps. OnImplent sets the score and bonus texts, builds both reward icons, scales
 * them to zero and pops in the first one. When that tween completes, FinishRewardItem1 starts
 * ScoreTween, which may count up the extra score and then pops in the second icon.
 * FinishRewardItem2 then shows exactly one button by treasure type. Open box swaps to the box
 * reward panel, and back leaves to the homeland scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LengthData;
using UnityEngine;
using UnityEngine.UI;

public class RaceResultTreasurePanel : UIScriptModule
{
    public Text scoreText;
    public Text extraScorePercentText;
    public RectTransform bestTrans;
    public uGUICommonIcon rewardItem1;
    public uGUICommonIcon rewardItem2;
    public Text extraGoldPercentText;
    public GameObject firstPageGo;
    public SingleUIResponse btnBack;
    public SingleUIResponse btnOpenBox;
    public UIResultEndlessDetail5 boxReward;

    /// <summary>
    /// Set only in the non-Box branch of OnImplent, true when firstRewardItemList is empty;
    /// ScoreTween reads it to skip the second icon's pop-in.
    /// </summary>
    bool _isNoReward2 = false;
    protected override void Awake()
    {
        base.Awake();
        // The box reward panel stays hidden until OnOpenBoxBtn swaps it in for the first page.
        boxReward.gameObject.SetActive(false);
    }

    private void OnEnable()
    {

    }

    public override void OnImplent(UIScriptBase script)
    {
        var racePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        var tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
        scoreText.text = racePlayerInfo.curScore.GetValue().ToString();
        // extraPercentScore acts as a multiplier, so 1 is subtracted before scaling: 1.25 gives
        // 25, shown as "+25%"; CeilToInt rounds up, so 1.201 gives 21.
        extraScorePercentText.text =
            ConfigDataModel.getInstance().GetBpWordById("tip_attr_1018") + "+" +
            Mathf.CeilToInt((racePlayerInfo.extraPercentScore.GetValue() - 1) * 100) + "%";
        if (racePlayerInfo.isBestScore)
        {
            bestTrans.gameObject.SetActive(true);
        }
        else
        {
            bestTrans.gameObject.SetActive(false);
        }

        var raceInfo = RaceManager.getInstance().raceInfo;
        RewardItem rewardItem = new RewardItem();
        // The treasure type picks the first icon's item type, id and count; if it matches none of
        // the three branches, rewardItem keeps its defaults.
        if (raceInfo.treasureType == TreasureSpaceType.Energy)
        {
            rewardItem.rewardType = ITEMTYPE.ItemTyp_Energy;
            rewardItem.rewardId = 1013;
            rewardItem.rewardNum = racePlayerInfo.curEnergy.GetValue();
        }
        else if (raceInfo.treasureType == TreasureSpaceType.Gold)
        {
            rewardItem.rewardType = ITEMTYPE.ItemTyp_Money;
            rewardItem.rewardId = 1001;
            rewardItem.rewardNum = racePlayerInfo.curGold.GetValue();
            // Unlike the score bonus, extraPercentGold is scaled without subtracting 1: 0.3 shows
            // as "+30%".
            extraGoldPercentText.text = ConfigDataModel.getInstance().GetBpWordById("name_item_1001") + "+" + Mathf.CeilToInt(racePlayerInfo.extraPercentGold.GetValue() * 100) + "%";
        }
        else if (raceInfo.treasureType == TreasureSpaceType.Box)
        {
            rewardItem.rewardType = ITEMTYPE.ItemTyp_TreasureBox;
            rewardItem.rewardId = 1018;
            rewardItem.rewardNum = racePlayerInfo.curBox.GetValue();
            // The speed value is only rounded up and gets no percent sign.
            extraGoldPercentText.text = ConfigDataModel.getInstance().GetBpWordById("attr_1004") + "+" + Mathf.CeilToInt(racePlayerInfo.extraPercentSpeed);
        }

        var pack = ResourceManager.PackRewardBasePara(rewardItem);
        RewardLocalBase firstProp = null;
        // Box races take the second icon from scoreUIReward; the others take the first entry of
        // firstRewardItemList, if there is one.
        if (raceInfo.treasureType == TreasureSpaceType.Box)
        {
            RewardItem r = new RewardItem(racePlayerInfo.scoreUIReward);
            firstProp = ResourceManager.PackRewardBasePara(r);
        }
        else
        {
            if (racePlayerInfo.firstRewardItemList.Count > 0)
            {
                var first = racePlayerInfo.firstRewardItemList[0];
                firstProp = ResourceManager.PackRewardBasePara(first);
                _isNoReward2 = false;
            }
            else
            {
                _isNoReward2 = true;
            }
        }

        // The double-gold flag marks both icons, and the second only when it exists.
        if (TreasureSpaceManager.getInstance().isDoubleGold)
        {
            pack.isDouble = true;
            if (firstProp != null)
            {
                firstProp.isDouble = true;
            }
        }

        rewardItem1.ShowIcon(pack);
        // Without a second reward, rewardItem2 is not filled, and the zero scale below keeps it
        // invisible.
        if (firstProp != null)
        {
            rewardItem2.ShowIcon(firstProp);
        }

        // Both icons start at zero scale so they can pop in. rewardItem1's tween completing is
        // what starts the rest of the sequence through FinishRewardItem1.
        rewardItem1.transform.localScale = Vector3.zero;
        rewardItem2.transform.localScale = Vector3.zero;
        rewardItem1.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(FinishRewardItem1);

        // Both buttons stay hidden until FinishRewardItem2 runs at the end of the sequence.
        btnBack.gameObject.SetActive(false);
        btnOpenBox.gameObject.SetActive(false);
        base.OnImplent(script);
        uGUIPlayTool.LoadFestivalPrefab("EFXUI_raceResult_confetti", transform);
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    protected override void Initialize(UIScriptBase script)
    {
        btnBack.AddEvent(OnBackBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        btnOpenBox.AddEvent(OnOpenBoxBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Initialize(script);
    }

    /// <summary>
    /// 物品一弹出来作用
    /// </summary>
    private void FinishRewardItem1()
    {
        StartCoroutine(ScoreTween());
    }

    /// <summary>
    /// Waits 0.5 s after the first icon appears. If extraScore is non-zero, it runs NumberTween on
    /// the score text for 3 s, and the follow-up step waits for that to finish. The follow-up is
    /// the same either way: pop in rewardItem2 after a 0.5 s delay, or call FinishRewardItem2
    /// directly when there is no second reward.
    /// </summary>
    IEnumerator ScoreTween()
    {
        yield return new WaitForSeconds(0.5f);
        var racePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        int finalAddScore = racePlayerInfo.extraScore;
        if (finalAddScore != 0)
        {
            uGUIPlayTool.NumberTween(scoreText, string.Empty, finalAddScore, 3f, () =>
            {
                if (_isNoReward2)
                {
                    FinishRewardItem2();
                }
                else
                {
                    rewardItem2.transform.DOScale(1f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(FinishRewardItem2);
                }
            });
        }
        else
        {
            if (_isNoReward2)
            {
                FinishRewardItem2();
            }
            else
            {
                rewardItem2.transform.DOScale(1f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(FinishRewardItem2);
            }
        }
    }

    /// <summary>
    /// Box races get only the open-box button; every other type gets only the back button.
    /// </summary>
    private void FinishRewardItem2()
    {
        var raceInfo = RaceManager.getInstance().raceInfo;
        if (raceInfo.treasureType == TreasureSpaceType.Box)
        {
            btnBack.gameObject.SetActive(false);
            btnOpenBox.gameObject.SetActive(true);
        }
        else
        {
            btnBack.gameObject.SetActive(true);
            btnOpenBox.gameObject.SetActive(false);
        }
    }

    private void OnOpenBoxBtn()
    {
        // The first page is hidden before boxReward.StartShowResult runs, so only the box result
        // is visible.
        firstPageGo.gameObject.SetActive(false);
        boxReward.gameObject.SetActive(true);
        boxReward.StartShowResult();
    }

    private void OnBackBtn()
    {
        // A WinLink plan aimed at the TreasureReady window is queued before the scene change to
        // homeland.
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.TreasureReady, 1));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }
}
