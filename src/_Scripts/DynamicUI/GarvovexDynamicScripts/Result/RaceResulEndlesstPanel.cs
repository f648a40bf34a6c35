/*
 * Builds the endless-mode result screen from the player's race info and plays its staged intro
 * animation. Initialize fills fixed labels, wires the share and back buttons and calls ReadyAni to
 * park the title, banners, star, light, stamp and buttons in a hidden start pose. OnImplent fills
 * score, best, distance, reward icons, the beaten friend and the share-reward prompt. Enabling the
 * object starts the IeAni coroutine, which tweens the parked pieces back in on a fixed timeline,
 * while FixedUpdate keeps the light spinning. The back button leaves for the homeland scene only
 * after a cake init message calls back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class RaceResultEndlessPanel : UIScriptModule
{
    public Text HistoryBesText;
    public Text ScoreText;//分数
    public Text DisValueText;//距离
    public Text TopTileText;
    public GameObject RwdScrollRect;
    public GameObject RewardItem;
    public Text HistoryBestTagText;
    public Text MidTitleText;
    public UIPlayerIconItem PlayerIcon;
    public GameObject CupGo;
    public Text FriendScoreText;
    public SingleUIResponse ShareBtn;
    public RaceResultSharePanel SharePanel;
    public SingleUIResponse BackBtn;
    public List<UGUITools> BtnTweenList = new List<UGUITools>();

    public GameObject firstShare;
    public Text firstShareText;
    public uGUICommonIcon firstShareRwd;


    //ani
    public Transform titleBg;
    public Transform lightImg;
    public Transform starImg;
    public Transform upBg;
    public Transform downBg;
    public UGUITools historyBest;

    /// <summary>
    /// Icons that IeAni reveals one by one, each scaled up from zero with a 0.3 s stagger.
    /// </summary>
    private List<uGUICommonIcon> RewardItems = new List<uGUICommonIcon>();

    public SingleUIResponse nicePlay_ShareBtn;
    protected override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        ShowAni();
    }

    public override void OnImplent(UIScriptBase script)
    {
        ShowEndlessLayer();
        uGUIPlayTool.LoadFestivalPrefab("EFXUI_raceResult_confetti",transform);
        base.OnImplent(script);
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    protected override void Initialize(UIScriptBase script)
    {
        InitString();
        // When sharing is switched off the button is only hidden and never gets a click handler.
        if (GameManager.IsRaceResultShareClose())
        {
            this.ShareBtn.Visible(false);
        }
        else
        {
            this.ShareBtn.Visible(true);
            ShareBtn.AddEvent(OnShareBtn, EventTriggerType.PointerClick);
        }

        BackBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        // Parks the animated parts at their hidden start pose so IeAni has a pose to tween from.
        ReadyAni();
        base.Initialize(script);
    }

    void InitString()
    {
        HistoryBestTagText.text = GetLangConstant(LanguageConstantType.tip_history_best);
        TopTileText.text = GetLangConstant("tip_reward");//奖励
        MidTitleText.text = GetLangConstant("endless_result_title_2");
    }
    #region 无尽模式结算

    void ShowEndlessLayer()
    {
        RacePlayerInfo playerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        ScoreText.text = playerInfo.curScore.ToString();
        // Shows this run's score when it set a new record, otherwise the stored best; e.g. a score
        // of 500 against a best of 800 with no record prints 800 in the endless_result_title_1
        // format.
        HistoryBesText.text = string.Format(ExtensionFunction.GetLanguage("endless_result_title_1"), playerInfo.isScoreHistoryBest ? playerInfo.curScore.GetValue() : playerInfo.selfBestScore);
        // Distance goes through GetFloatPrecision with precision 2 before it is shown.
        DisValueText.text = uGUIPlayTool.GetFloatPrecision(playerInfo.distance.GetValue(),2).ToString();
        BpUtil.MergeReward(playerInfo.rewardItemList);
        var list = playerInfo.rewardItemList.ToLocalBaseList();
        // The reward strip stays hidden here; IeAni turns it on 0.7 s into the intro.
        RwdScrollRect.Visible(false);
        // One icon is made from the RewardItem template for each merged reward entry, and it is
        // filled only if it carries a uGUICommonIcon.
        for (int i = 0; i < list.Count; i++)
        {
            var g=SingletonBase<ItemsCreater>.getInstance().Create<uGUICommonIcon>(RewardItem, null, true);
            g.Visible(true);
            var robot=g.GetComponent<uGUICommonIcon>();
            if (robot)
            {
                robot.ShowIcon(list[i]);
            }
        }

      

        // The stamp is shown only on a new record; IeAni plays its stamp animation under the same
        // condition.
        historyBest.Visible(playerInfo.isScoreHistoryBest);


        var otherPlayer = playerInfo.winEndlessFriend;
        // With no friend beaten, the icon, cup and friend score are all hidden.
        if (otherPlayer == null)
        {
            PlayerIcon.Visible(false);
            CupGo.Visible(false);
            FriendScoreText.Visible(false);

        }
        else
        {
            PlayerIcon.SetContent(otherPlayer.playerIcon, otherPlayer.playerId, otherPlayer.playerVip);
            PlayerIcon.nameTxt.text = otherPlayer.playerName;
            FriendScoreText.text =otherPlayer.score.ToString();
        }


        // Three cases: shared before but not today shows the daily prompt with a centred icon;
        // never shared shows the first-share prompt with the icon 12 units to the right; already
        // shared today leaves the block hidden.
        firstShare.Visible(false);
        if (GameManager._Player.IsShare)
        {
            if (!GameManager._Player.IsDailyShare)
            {
                firstShare.Visible(true);
                firstShareText.text = ExtensionFunction.GetLanguage("tip_share_reward_day");
                firstShareRwd.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(1, 1001, 1000)));
                RectTransform rt = firstShareRwd.transform as RectTransform;
                rt.anchoredPosition = Vector2.zero;
            }
     
        }
        else
        {
            firstShare.Visible(true);
            firstShareText.text = ExtensionFunction.GetLanguage("tip_share_reward_first");//首次分享奖励
            firstShareRwd.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(2, 1002, 10)));
            RectTransform rt=firstShareRwd.transform as RectTransform;
            rt.anchoredPosition=new Vector2(12,0);
        }
    }

    void OnBackBtn()
    {
        // Queues a WinLink guide plan that opens the CakeReady window, then changes scene only
        // once the cake init message for the current match type calls back.
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.CakeReady, null));
        Message_Cake.SendCakeInit(SingletonBase<CakeReadyManager>.getInstance().GetMatchType, () =>
        {
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        });

    }

    void OnShareBtn()
    {
    }
    #endregion

    private void FixedUpdate()
    {
        // Spins the light 10 degrees per second clockwise about its own z axis, one full turn
        // every 36 seconds; the check skips this when the light is unassigned or destroyed.
        if (lightImg)
            lightImg.Rotate(0, 0, -10 * Time.fixedDeltaTime, Space.Self);
    }

    public void ReadyAni()
    {
        titleBg.localScale = Vector3.zero;
        // Raises the top banner 156 units from where it sits; IeAni slides it to an absolute y of
        // 0, so the offset only decides where the slide starts.
        upBg.localPosition = new Vector3(upBg.localPosition.x, upBg.localPosition.y + 156, 0);
        downBg.localPosition = new Vector3(upBg.localPosition.x, upBg.localPosition.y + 164, 0);

        starImg.Visible(false);
        starImg.localScale = Vector3.zero;

        lightImg.Visible(false);
        lightImg.localScale = Vector3.zero;

        // The stamp and every button in BtnTweenList are also set to their pre-tween scale, so
        // their later tweens start from hidden.
        historyBest.ReadyScale();
        foreach (var tween in BtnTweenList)
        {
            tween.ReadyScaleY();
        }
    }

    void ShowAni()
    {
        StartCoroutine(IeAni());
    }
    /// <summary>
    /// Timeline from enable: title grows at 0.1 s, star and light at 0.4 s, top banner slides at
    /// 0.4 s, rewards and bottom banner at 0.7 s, buttons from 1.0 s each 0.1 s apart, and on a new
    /// record the stamp at 1.3 s with a shake from 1.75 s. Disabling the object stops the
    /// coroutine, and re-enabling replays it from the start.
    /// </summary>
    public IEnumerator IeAni()
    {
        yield return new WaitForSeconds(0.1f);//等物品飞Panel
        titleBg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        starImg.Visible(true);
        starImg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);
        lightImg.Visible(true);
        lightImg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);

        yield return new WaitForSeconds(0.3f);
        upBg.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.3f);



        RwdScrollRect.Visible(true);
        for (int i = 0; i < RewardItems.Count; i++)
        {
            RewardItems[i].transform.localScale = Vector3.zero;
            RewardItems[i].Visible(true);
            // Item i starts after i × 0.3 s, so the third icon (i = 2) begins 0.6 s after the
            // strip appears.
            RewardItems[i].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.3f);
        }

        downBg.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < BtnTweenList.Count; i++)
        {
            // Buttons pop 0.1 s apart; the fourth (i = 3) starts 0.3 s after the first.
            BtnTweenList[i].BtnTween().SetDelay(i * 0.1f);
        }

        yield return new WaitForSeconds(0.3f);
        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.isScoreHistoryBest)
        {
            historyBest.StampAni(0f);
            // The shake starts 0.45 s after the stamp call and runs 0.4 s with strength 5, vibrato
            // 10 and randomness 50.
            transform.DOShakePosition(0.4f, 5, 10, 50).SetDelay(0.45f);
        }
    }
}
