// A level's detail over the level map (UIRootType.LevelDetail,
// "Cav_LevelDetail"), opened from the level's point with { chapterId, levelId } (or with the level id): the level, its
// stars, stamina cost and challenges left, its friends' rank (LevelFriendRank 3007); start it (DisposeLevelEnterRequest
// -> LevelEnter 3001), sweep it when passed (LevelSweep 3008), reset its challenges (LevelChanllageReset 3013).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps only the level id and its rank rows. The labels are read again from LevelInfoController on
/// each update, so no level data is cached here.
/// </summary>
public class UILevelDetailExcute : UIScriptBase
{
    public Text lbLevelName;
    public Text lbStar;
    public Text lbStamina;
    public Text lbChallenge;
    public Transform rankParent;
    public UILevelRankItem rankItem;
    public SingleUIResponse btnStart;
    public SingleUIResponse btnSweep;
    public SingleUIResponse btnReset;
    public SingleUIResponse btnClose;

    private int _levelId;
    private List<UILevelRankItem> _rankItemList = new List<UILevelRankItem>();

    /// <summary>
    /// The buttons are wired before base.Awake runs, and the rank row template is hidden so that
    /// only its clones ever show.
    /// </summary>
    protected override void Awake()
    {
        this.btnStart.AddEvent(OnBtnStartClick);
        this.btnSweep.AddEvent(OnBtnSweepClick);
        this.btnReset.AddEvent(OnBtnResetClick);
        this.btnClose.AddEvent(OnBtnCloseClick);
        this.rankItem.gameObject.SetActive(false);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        int[] ids = this.para as int[];
        // para is either an int array with the level id at index 1 or a boxed int. For example, {
        // 2, 15 } and 15 both give level 15; any other type fails the cast.
        this._levelId = ids != null ? ids[1] : (int)this.para;
        this.UpdateLevel();
        // Rows from an earlier opening are hidden until the new rank arrives, so rows of another
        // level don't linger under this one.
        for (int i = 0; i < this._rankItemList.Count; i++)
        {
            this._rankItemList[i].gameObject.SetActive(false);
        }
        Message_Level.SendLevelFriendRankMessage(this._levelId, this.UpdateRank);
    }

    /// <summary>
    /// A refresh redraws the level labels only; the rank rows change only when a rank reply reaches
    /// UpdateRank.
    /// </summary>
    protected override void OnUpdata(int param = 0)
    {
        this.UpdateLevel();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
        UILevelMapExcute.getInstance().Show4LevelDetail();
        MainScene.getInstance().ResetLevelSceneCam();
    }

    private void UpdateLevel()
    {
        LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(this._levelId);
        this.lbLevelName.text = GetLangConstant(levelInfo.levelBase.levelName);
        this.lbStar.text = levelInfo.NowStar + "/3";
        this.lbStamina.text = levelInfo.StaminaCost.ToString();
        this.lbChallenge.text = levelInfo.ChanllageTimeLeft + "/" + levelInfo.levelBase.levelNumber;
        // Sweep appears once the level has at least one star; reset appears only when
        // IsMaxChanllage holds.
        this.btnSweep.gameObject.SetActive(levelInfo.NowStar > 0);
        this.btnReset.gameObject.SetActive(levelInfo.IsMaxChanllage);
    }

    private void UpdateRank()
    {
        PlayerLevelRankInfo rankInfo = GameManager._Player.GetLevelRankInfo();
        // A reply meant for another level is dropped, for example after the panel was reopened on
        // a different level.
        if (rankInfo.targetLevelId != this._levelId)
        {
            return;
        }
        // Rows are reused and cloned only as needed: with 3 rows and 5 entries, 2 are cloned. Rows
        // past the list length stay hidden from the render step.
        for (int i = 0; i < rankInfo.realListLenth; i++)
        {
            if (i >= this._rankItemList.Count)
            {
                GameObject go = uGUIPlayTool.CloneSingleObject(this.rankItem.gameObject, this.rankParent);
                this._rankItemList.Add(go.GetComponent<UILevelRankItem>());
            }
            UILevelRankItem item = this._rankItemList[i];
            item.gameObject.SetActive(true);
            RankLevelInfo info = rankInfo.levelRankList[i];
            // SendMessage calls SetDetail by name on the row's components, and SetSelf as well on
            // the row whose rank number equals the player's.
            item.SendMessage("SetDetail", info);
            if (info.rankNo == rankInfo.selfRankNo)
            {
                item.SendMessage("SetSelf");
            }
        }
    }

    private void OnBtnStartClick()
    {
        LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(this._levelId);
        // Start and sweep both check the stamina cost first and send nothing when HaveEnoughRes is
        // false; reset sends at once.
        if (ResourceManager.HaveEnoughRes(ResType.Stamina, levelInfo.StaminaCost))
        {
            Message_Level.DisposeLevelEnterRequest(this._levelId);
        }
    }

    private void OnBtnSweepClick()
    {
        LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(this._levelId);
        if (ResourceManager.HaveEnoughRes(ResType.Stamina, levelInfo.StaminaCost))
        {
            Message_Level.SendLevelSweepMessage(this._levelId, 1);
        }
    }

    private void OnBtnResetClick()
    {
        Message_Level.SendLevelChallengeTimeReset(this._levelId);
    }

    private void OnBtnCloseClick()
    {
        LuaCavManager.PopCavNode(UIRootType.LevelDetail);
    }
}
