/*
 * Fills one row of a ranking list. Init reads the player's rank info for the current mode and type
 * and picks what the row shows. When haveMe is set, every index shows its rankList entry through
 * SetDetail, and the entry whose num equals rankNo is then switched to self styling by
 * SetSelfStatus. Otherwise indexes before the last show entries, and the last index shows the
 * player's own data through SetSelfDetail. Both detail methods set mRankTypeIndex, which picks the
 * slot in the two-element type arrays, so SetSelfStatus must run after one of them.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIRank_Item : UIItemsBase
{
    public GameObject rankMoreGo;//更多显示Go

    public Text rankTxt;//非Top3 排名
    public Text rankOthText;//非Top3 排名
    public Text scroeTxt;//非Top3 分数
    public Image rbtImg;//非Top3 兔子头像

    //top3
    public UIRabbitImageItem rabbitItem;//Top 3 header rabbit
    public Text nameSelfTxt;//Top 3 name text
    public Text nameOtherTxt;//Top 3 name text
    public GameObject nameSelfGo;//Top3 namego
    public GameObject nameOtherGo;//Top3 namego
    public UIPlayerIconItem playerIcon;//Top3 玩家头像
    public Text kingTxt;//Top3 分数
    public Text noKingTxt;//Top3 未上榜

    public BlueVipIcon blueVipIcon;

    public Image flag;

    //rankMetal
    public Image[] rankTypeMetalGrp = new Image[2];
    public GameObject[] rankTypeGoGrp = new GameObject[2];
    public GameObject[] rankSelfGoGrp = new GameObject[2];
    /// <summary>
    /// Rank type of the last row rendered; set by SetDetail or SetSelfDetail and read by
    /// SetSelfStatus.
    /// </summary>
    private int mRankTypeIndex;

    void Awake()
    {
        // Set once; SetSelfDetail hides this label for rank 0, and SetDetail shows it again when
        // the row is reused.
        kingTxt.text = this.GetLanguage(LanguageConstantType.tip_points.ToString());
    }

    public override void Init(int index)
    {
        // When this is null, no widget is touched and the row keeps whatever it showed before;
        // only base.Init runs.
        var value = GameManager._Player.GetPlayerRankInfo(GameManager._Player.CurrentRankMode,GameManager._Player.CurrentRankType);
        if (value != null)
        {
            // With haveMe the player's own entry is already inside rankList, so every index maps
            // straight to an entry.
            if (value.haveMe == true)
            {
                var srvInfo = value.rankList[index];
                SetDetail(srvInfo);
                // The player is matched by rank number: with rankNo 7, the entry whose num is 7
                // gets self styling.
                if (srvInfo.num == value.rankNo)
                {
                    SetSelfStatus();
                }
            }
            else
            {
                // Without haveMe the last slot is kept for the player: with rankLength 11, indexes
                // 0 to 9 show entries and index 10 shows the player's own row.
                if (index < value.rankLength - 1)
                {
                    var srvInfo = value.rankList[index];
                    SetDetail(srvInfo);
                }

                if (index == value.rankLength - 1)
                {
                    SetSelfDetail(value);
                }
            }
        }
        base.Init(index);
    }

    /// <summary>
    /// Renders one server entry and resets the self marker and self name group, so a reused row
    /// does not keep self styling from an earlier bind.
    /// </summary>
    private void SetDetail(RankSystemInfo srvInfo)
    {
        mRankTypeIndex = (int)srvInfo.rankType;
        this.ToggleUnityComponent(rankTypeGoGrp, mRankTypeIndex);

        // Ranks 1 to 3 get a medal sprite instead of number text; num 0 counts as not top 3 and is
        // printed as "0".
        bool top3 = srvInfo.num > 0 && srvInfo.num <= 3;
        this.ToggleVisible(rankTxt, !top3);
        // rankOthText copies rankTxt's visibility, so it must come after the ToggleVisible call.
        rankOthText.Visible(rankTxt.gameObject.activeSelf);
        this.ToggleVisible(rankTypeMetalGrp[mRankTypeIndex], top3);
        if (top3)
        {
            // The sprite table is indexed by rank type, then by rank minus one: num 2 reads entry
            // [type][1].
            string path = GlobalConstant.RankMetalSpritePath[mRankTypeIndex][srvInfo.num - 1];
            this.LoadTextruePrefab(path,rankTypeMetalGrp[mRankTypeIndex]);
        }
        else
        {
            rankOthText.text = rankTxt.text = srvInfo.num.ToString();
        }

        rabbitItem.SetContent(srvInfo.rbtId, srvInfo.rbtLv);

        nameSelfTxt.text = srvInfo.userName;
        nameOtherTxt.text = srvInfo.userName;

        this.ToggleVisible(scroeTxt, true);
        scroeTxt.text = srvInfo.score.ToString();

        this.ToggleVisible(kingTxt, true);

        this.ToggleVisible(rankMoreGo, false);

        // A score of 0 or less swaps the score for the localized ready-go tip. Alignment is reset
        // to centre because SetSelfDetail may have left this reused row left-aligned.
        bool noking = srvInfo.score > 0;
        this.ToggleVisible(noKingTxt, !noking);
        this.ToggleVisible(scroeTxt, noking);
        noKingTxt.text = this.GetLanguage(LanguageConstantType.tip_ready_go.ToString());
        noKingTxt.alignment = TextAnchor.MiddleCenter;

        this.ToggleVisible(rankSelfGoGrp[mRankTypeIndex], false);
        this.ToggleVisible(nameSelfGo, false);
        this.ToggleVisible(nameOtherGo, true);

        playerIcon.SetContent(srvInfo.userIcon, srvInfo.userId, srvInfo.vipId, (str) => Message_Player.SendPlayerInfoMessage(str));

        WWWImageManager.getInstance().DownloadFlag(flag, srvInfo.nationCode);
        // The blue VIP badge is filled only for the QQClient publisher; other builds leave it as
        // it was.
        if(GameManager.publisher ==  Publisher.QQClient)
        {
            blueVipIcon.SetContent(srvInfo.blueVipInfo);
        }
    }

    /// <summary>
    /// Uses the rank type from the latest detail call to show that type's self marker and to swap
    /// in the self name group.
    /// </summary>
    private void SetSelfStatus()
    {
        this.ToggleVisible(rankSelfGoGrp[mRankTypeIndex], true);
        this.ToggleVisible(nameSelfGo, true);
        this.ToggleVisible(nameOtherGo, false);
    }

    /// <summary>
    /// Builds the player's own row from PlayerRankInfo and local player data rather than from a
    /// rankList entry. The medal is always hidden here, so a top-3 player still gets number text.
    /// </summary>
    private void SetSelfDetail(PlayerRankInfo rankInfo)
    {
        mRankTypeIndex = (int)rankInfo.rType;
        this.ToggleUnityComponent(rankTypeGoGrp, mRankTypeIndex);
        SetSelfStatus();

        this.ToggleVisible(rankTxt, true);
        rankOthText.Visible(rankTxt.gameObject.activeSelf);

        this.ToggleVisible(rankMoreGo, false);
        this.ToggleVisible(rankTypeMetalGrp[mRankTypeIndex], false);

        var rbtData = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(rankInfo.rankRbtId);
        var path = rbtData.rabbitHeadIcon;
        this.LoadTextruePrefab(path,rbtImg);

        nameSelfTxt.text = GameManager._Player.PlayerName;

        playerIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, (str) => Message_Player.SendPlayerInfoMessage(str));

        bool noking = rankInfo.rankScore > 0;
        this.ToggleVisible(noKingTxt, !noking);
        this.ToggleVisible(scroeTxt, noking);
        noKingTxt.text = this.GetLanguage(LanguageConstantType.tip_ready_go.ToString());
        noKingTxt.alignment = TextAnchor.MiddleCenter;

        rabbitItem.SetContent(rankInfo.rankRbtId, rankInfo.rabbitLv);

        // Ranks above 1000 hide the number and show the "more" object, and only the score is
        // filled: rankNo 1500 shows the more marker and the score.
        if (rankInfo.rankNo > 1000)
        {
            this.ToggleVisible(rankTxt, false);
            rankOthText.Visible(rankTxt.gameObject.activeSelf);
            this.ToggleVisible(rankMoreGo, true);

            scroeTxt.text = rankInfo.rankScore.ToString();
        }
        else
        {
            // rankNo 0 means unranked: the score label and value are hidden, the not-king tip is
            // shown left-aligned, and the rank text reads "?".
            if (rankInfo.rankNo == 0)
            {
                this.ToggleVisible(kingTxt, false);
                this.ToggleVisible(scroeTxt, false);
                this.ToggleVisible(noKingTxt, true);
                noKingTxt.text = this.GetLanguage(LanguageConstantType.tip_not_king.ToString());
                noKingTxt.alignment = TextAnchor.MiddleLeft;
                rankOthText.text = rankTxt.text = "?";
            }
            else
            {
                rankOthText.text = rankTxt.text = rankInfo.rankNo.ToString();
                scroeTxt.text = rankInfo.rankScore.ToString();

            }
        }

        WWWImageManager.getInstance().DownloadFlag(flag, rankInfo.nationCode);
        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }

     /// <summary>
     /// Makes the flag visible before requesting it; the detail methods call WWWImageManager
     /// directly without this step.
     /// </summary>
     private void DownloadFlag(string nationCode)
     {
        flag.Visible(true);
        WWWImageManager.getInstance().DownloadFlag(flag,nationCode);
     }
}
