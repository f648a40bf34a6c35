/*
 * Builds the race-win result screen from the current race held by RaceManager. On the first
 * OnImplent, ShowOtherLayer resets the visuals, spawns target rows and reward icons, and fills the
 * score or rank view, the replay cost and the share prompts. Each OnEnable starts IEShowAni, a
 * timed coroutine that reveals the title, calls ShowUI to pick the finish-type visuals, then grows
 * the score bar and rank rows, tweens the buttons in and may show a first-reward icon. RestAni
 * zeroes scales that ScaleTween later grows back to one. isInit limits population to one pass, and
 * isPerfect, set by ShowUI, drives the light rotation in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaceResultWinSecendPanel : UIScriptModule
{
    public GameObject SecendLayer;
    public GameObject TitleBg;
    public Image TitleBgImg;
    public GameObject bell;
    /// <summary>
    /// ShowUI indexes this array by finish type: 0 for Buzzer, 1 for Good and 2 for Perfecct. It
    /// therefore needs at least three entries.
    /// </summary>
    public GameObject[] TitleImgs;
    public GameObject Light;
    public Image Star;
    public Image Star2;
    public GameObject ScoreUI;
    public GameObject RankUI;
    public GameObject TargetItem;
    public GameObject RewardItem;

    public Transform ScoreTargetParent;
    public Transform RankTargetParent;
    public Transform ScoreRwdParent;
    public Transform RankRwdParent;

    public SingleUIResponse ShareBtn;
    public RaceResultSharePanel SharePanel;
    public SingleUIResponse BackBtn;
    public SingleUIResponse BackRepairBtn;
    public SingleUIResponse ReplayerBtn;
    public Text ReplayVitCost;

    public List<RaceResultRankItem> RankItemList;
    public GameObject TimeIcon;
    public GameObject ScoreIcon;
    public Text ScoreValueText;
    public uGUICommonIcon RankFirstRwd;
    public uGUICommonIcon ScoreFirstRwd;
    /// <summary>
    /// RestAni collapses these buttons with ReadyScaleY, and IEShowAni later plays BtnTween on each
    /// of them.
    /// </summary>
    public List<UGUITools> BtnTweenList = new List<UGUITools>();
    /// <summary>
    /// Filled with spawned target rows. Population runs only on the first OnImplent, so the list is
    /// not refilled on later calls.
    /// </summary>
    private readonly List<UITargetInfo> TargetItemList = new List<UITargetInfo>();
    private readonly List<uGUICommonIcon> RewardItemList = new List<uGUICommonIcon>();

    public Text BackBtnStr;
    public Text ShareBtnStr;
    public Text ReplayeBtnStr;
    public Text FixBtnText;
    public GameObject firstShare;
    public Text firstShareText;
    public uGUICommonIcon firstShareRwd;
    public Transform ScoreScoreBar;
    /// <summary>
    /// Set only in ShowUI's Perfecct branch and never cleared in this class. Once it is true, the
    /// light keeps rotating in FixedUpdate.
    /// </summary>
    private bool isPerfect;

    private bool isInit;

    public SingleUIResponse nicePlay_ShareBtn;
    public Text nicePlay_ShareBtnStr;


    protected override void Initialize(UIScriptBase script)
    {
        // Labels and click listeners are set up before the base module initialisation runs.
        InitString();
        Init();
        base.Initialize(script);
    }

    public override void OnImplent(UIScriptBase script)
    {
        // Spawning targets and rewards happens once, so a second OnImplent does not duplicate the
        // items.
        if (!isInit)
        {
            ShowOtherLayer();
            isInit = true;
        }

        // The festival confetti and the title sprites are loaded again on every implement, not
        // only on the first.
        uGUIPlayTool.LoadFestivalPrefab("EFXUI_raceResult_confetti", transform);
        uGUIPlayTool.LoadFestivalSprite("RaceResult/title_bg", TitleBgImg);
        uGUIPlayTool.LoadFestivalSprite("RaceResult/title_bg_star", Star);

        SingletonBase<AudioManager>.GetInstance().Play2DEffect(SoundConstant.EFFECT_WIN);
        // The true argument also finds a RaceResultPanel on an inactive child, and this panel
        // hands the same script on to it.
        GetComponentInChildren<RaceResultPanel>(true).OnImplent(script);

        base.OnImplent(script);
    }

    private void OnEnable()
    {
        ShowAni();
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    private void FixedUpdate()
    {
        // Turns -10 degrees per second around Z (clockwise), so one full turn takes 36 seconds.
        if (isPerfect) Light.transform.Rotate(0, 0, -10 * Time.fixedDeltaTime, Space.Self);
    }

    private void Init()
    {
        // These objects are templates: they stay hidden and ItemsCreater clones them into the
        // parents chosen in ShowOtherLayer.
        TargetItem.Visible(false);
        RewardItem.Visible(false);
        RankFirstRwd.Visible(false);
        ScoreFirstRwd.Visible(false);
        ShareBtn.AddEvent(OnShareBtn, EventTriggerType.PointerClick);
        BackBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        // Both back buttons run the same handler, which returns to the level scene.
        BackRepairBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        ReplayerBtn.AddEvent(OnReRunBtn, EventTriggerType.PointerClick);

    }

    private void InitString()
    {
        BackBtnStr.text = ExtensionFunction.GetLanguage("btn_return");
        ShareBtnStr.text = ExtensionFunction.GetLanguage("btn_share");
        ReplayeBtnStr.text = ExtensionFunction.GetLanguage("btn_try_again");
    }

    private void ShowOtherLayer()
    {
        // Hides the optional elements and zeroes the animated scales, so IEShowAni can reveal and
        // grow them later.
        RestPanle();
        RestAni();
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        var raceResult = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        var isRankRace = raceInfo.isRankRace;
        // Only one of the two layouts is shown. Rank races use the rank parents for their targets
        // and rewards, and other races use the score parents.
        ScoreUI.Visible(!isRankRace);
        RankUI.Visible(isRankRace);

        // The replay stamina cost comes from the level info looked up by both chapter id and level
        // id.
        ReplayVitCost.text = LevelInfoController.Instance.GetLevelInfoWithChapterLevel(raceInfo.dataLevel.chapterId,raceInfo.dataLevel.levelId).NextStaminaCost.ToString();
        //目标
        var targetList = SingletonBase<RaceTargetManager>.getInstance().targetList;
        for (var i = 0; i < targetList.Count; i++)
        {
            var item = SingletonBase<ItemsCreater>.getInstance().Create<UITargetInfo>(TargetItem,
                isRankRace ? RankTargetParent : ScoreTargetParent,
                true);
            item.Visible(true);
            var uguiTools = item.GetComponent<UGUITools>();
            // Each target starts 500 units to the left and flies in over 0.5 s, with a 0.5 s step
            // between items. For example, the third target (i = 2) starts after 1 s.
            uguiTools.ReadyX(-500);
            uguiTools.FlyInX(0.5f).SetDelay(i * 0.5f);
            TargetItemList.Add(item);
            item.ShowRaceResultTarget(targetList[i]);
        }


        var rwdList = raceResult.rewardItemList;
        // BpUtil merges the raw reward list before it is converted into the list of display
        // entries.
        BpUtil.MergeReward(rwdList);
        var showRwdList = rwdList.ToLocalBaseList();
        for (var i = 0; i < showRwdList.Count; i++)
        {
            var item = SingletonBase<ItemsCreater>.getInstance().Create<uGUICommonIcon>(RewardItem,
                isRankRace ? RankRwdParent : ScoreRwdParent,
                true);
            item.transform.localScale = Vector3.zero;
            item.Visible(true);
            // Icons start at zero scale and pop in with OutBack after 1.5 s plus 0.3 s per index.
            // For example, i = 2 begins at 2.1 s, after the first targets have flown in.
            item.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(1.5f + i * 0.3f);
            RewardItemList.Add(item);
            item.ShowIcon(showRwdList[i]);
        }

        if (isRankRace)
        {
            // This expects at least two rank rows: row 0 gets SetContent(true) and row 1 gets the
            // rival's name.
            RankItemList[0].SetContent(true);
            RankItemList[1].SetRivalName();
        }
        else
        {
            // Time races show the formatted run time, and other races show the raw current score.
            ScoreValueText.text = raceInfo.isTimeRace
                ? BpUtil.TimeToString(raceResult.runTime.GetValue())
                : raceResult.curScore.GetValue().ToString();
        }

        if (GameManager.IsRaceResultShareClose())
        {
            ShareBtn.Visible(false);
        }
        else
        {
            ShareBtn.Visible(true);
        }
        BackBtn.Visible(true);
        // Only the plain back button is offered here, and the repair variant stays hidden.
        BackRepairBtn.Visible(false);
        //首次分享
        if (GameManager._Player.IsShare)
        {
            //每日奖励
            //已分享过一次，不再显示
            if (!GameManager._Player.IsDailyShare)
            {
                // Reached when IsShare is true but IsDailyShare is false. It shows the daily
                // prompt with the reward icon centred.
                firstShare.Visible(true);
                firstShareText.text = ExtensionFunction.GetLanguage("tip_share_reward_day");
                firstShareRwd.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(1, 1001, 1000)));
                var rt = firstShareRwd.transform as RectTransform;
                rt.anchoredPosition = Vector2.zero;
            }
        }
        else
        {
            // Reached when IsShare is false. It shows the first-share prompt with the icon shifted
            // 12 units to the right.
            firstShare.Visible(true);
            firstShareText.text = ExtensionFunction.GetLanguage("tip_share_reward_first");
            firstShareRwd.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(2, 1002, 10)));
            var rt = firstShareRwd.transform as RectTransform;
            rt.anchoredPosition = new Vector2(12, 0);
        }
    }

    /// <summary>
    /// Pops the icon in with OutBack while the level's NowStar is below 3, and hides it otherwise.
    /// The level info here is looked up by level id alone.
    /// </summary>
    private void ShowFirstRwd(uGUICommonIcon icon)
    {
        var raceResult = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        LevelInfo data = LevelInfoController.Instance.GetLevelInfo(SingletonBase<RaceManager>.getInstance().raceInfo.dataLevel.levelId);
        if (data.NowStar < 3)
        {
            icon.transform.localScale = Vector3.zero;
            icon.Visible(true);
            icon.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            icon.Visible(false);
        }
    }

    private void RestPanle()
    {
        Light.Visible(false);
        Star.Visible(false);
        ReplayerBtn.Visible(false);
        TimeIcon.Visible(false);
        ScoreIcon.Visible(false);
        firstShare.Visible(false);
    }

    private void ShowUI()
    {
        // Every title image is hidden first, and the switch below turns back on at most one of
        // them.
        foreach (var gameObject in TitleImgs) gameObject.Visible(false);

        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        //分数icon跟时间icon
        TimeIcon.Visible(raceInfo.isTimeRace);
        ScoreIcon.Visible(!raceInfo.isTimeRace);
        bell.Visible(false);
        // Lose shows no title. Buzzer and Good show the replay button. Perfecct shows the title
        // background, the light and the star and sets isPerfect, but does not show the replay
        // button.
        switch (raceInfo.GetRaceResultFinishType())
        {
            case RaceResultFinishType.Lose:
                break;
            case RaceResultFinishType.Buzzer:
                TitleImgs[0].Visible(true);
                ReplayerBtn.Visible(true);
                // Moving both back buttons to last sibling places them after the replay button in
                // hierarchy order.
                BackBtn.transform.SetAsLastSibling();
                BackRepairBtn.transform.SetAsLastSibling();
                break;
            //良好    优秀    完成
            case RaceResultFinishType.Good:
                bell.Visible(GameManager.festivalId == 1);
                TitleImgs[1].Visible(true);
                ReplayerBtn.Visible(true);
                BackBtn.transform.SetAsLastSibling();
                BackRepairBtn.transform.SetAsLastSibling();
                Star2.Visible(true);
                break;
            case RaceResultFinishType.Perfecct:
                bell.Visible(GameManager.festivalId == 1);
                TitleBg.Visible(true);
                TitleImgs[2].Visible(true);
                Light.Visible(true);
                Star.Visible(true);
                Star.transform.localScale = Vector3.zero;
                // The star was zeroed just above, so it grows to full scale in 0.3 s with an
                // overshoot.
                Star.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                isPerfect = true;
                break;
        }
    }

    private void OnReRunBtn()
    {
        // The restart message for the current level is sent only when SendNitroBrokenAsk invokes
        // this callback.
        Message_Core.SendNitroBrokenAsk(() =>
        {
            var rInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            Message_Level.SendLevelRestartMessage(rInfo.dataLevel.levelId);
        });
    }

    private void OnBackBtn()
    {
        GameManager.ChangeSceneToLevel();
    }
    private void OnShareBtn()
    {
    }

    public void OnRuntimeUpdate(object arg)
    {
    }

    private void RestAni()
    {
        // Collapses each button on Y so that BtnTween in IEShowAni can expand it again.
        foreach (var ugutools in BtnTweenList) ugutools.ReadyScaleY();
        ScoreScoreBar.transform.localScale = Vector3.zero;
        foreach (var item in RankItemList) item.transform.localScale = Vector3.zero;
    }

    private void ShowAni()
    {
        StartCoroutine(IEShowAni());
    }

    private IEnumerator IEShowAni()
    {
        // Waits one frame before any tween starts.
        yield return null;
        var images = new List<GameObject>
        {
            TitleBg
        };
        // Timeline from here: the title pops over 0.3 s, ShowUI runs at 0.3 s, the score bar and
        // rank rows start at 1.2 s, the buttons at 2.1 s and the first reward at 2.2 s.
        foreach (var item in images) ScaleTween(item.transform, 0.3f);
        foreach (var img in TitleImgs) ScaleTween(img.transform, 0.3f);
        yield return new WaitForSeconds(0.3f);
        ShowUI();
        yield return new WaitForSeconds(0.9f);
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        var isRankRace = raceInfo.isRankRace;
        ScaleTween(ScoreScoreBar, 0.3f);
        // Rank rows are staggered by 0.3 s, so with two rows the second starts 0.3 s after the
        // first.
        for (var i = 0; i < RankItemList.Count; i++) ScaleTween(RankItemList[i].transform, 0.3f).SetDelay(i * 0.3f);
        yield return new WaitForSeconds(0.9f);
        for (var i = 0; i < BtnTweenList.Count; i++) BtnTweenList[i].BtnTween();
        yield return new WaitForSeconds(0.1f);
        // The first-reward icon is considered only when HaveFirstPerfectRwd is false. It uses the
        // rank icon or the score icon to match the layout chosen in ShowOtherLayer.
        if (!SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.HaveFirstPerfectRwd())
            if (isRankRace)
                ShowFirstRwd(RankFirstRwd);
            else
                ShowFirstRwd(ScoreFirstRwd);
    }

    /// <summary>
    /// Resets the scale to zero and then tweens it to one with an OutBack overshoot. The tweener is
    /// returned so callers can chain SetDelay.
    /// </summary>
    private Tweener ScaleTween(Transform trans, float duration)
    {
        trans.transform.localScale = Vector3.zero;
        return trans.transform.DOScale(Vector3.one, duration).SetEase(Ease.OutBack);
    }
}
