/*
 * Fills one row of a ranking list whose detail area depends on the rank mode. Classic points show
 * the score, rabbit and core; race points show points and a division badge; all combo and perfect
 * modes share one panel. Init picks the data source by the same rule as UIRank_Item: with haveMe
 * each index shows rankList[index] and the entry matching rankNo gets self styling, otherwise the
 * last index shows the player's own PlayerRankInfo. SetDetail and SetSelfDetail apply the same
 * layout to the two data types, and each calls SetSelfStatus, which swaps backgrounds, name groups
 * and colours. Rank 0 collapses the detail panels into a no-ranking tip, and ranks above 1000
 * print "1000+".
 */
using UnityEngine;
using UnityEngine.UI;
public class UIRank_Item_New : UIItemsBase
{
    public GameObject _otherBg;
    public GameObject _selfBg;
    public Image _top3Medal;//前3名奖牌显示
    public UIPlayerIconItem _playerIcon;
    public Image _npcIcon;//机器人
    public GameObject nameSelfGo;//Top3 namego
    public GameObject nameOtherGo;//Top3 namego
    public Text _rankSelfTxt;//前3名前一名排名
    public Text _rankOtherTxt;//非前3名排名
    public Text _nameSelfTxt;//自身排名名字
    public Text _nameOtherTxt;//其他排名名字
    public GameObject rankMoreGo;//更多显示Go
    public GameObject _detailClassicPoint;//经典积分
    public GameObject _detailRacePoint;//竞速积分
    public GameObject _detailComboPerfact;//连击与完美
    //经典积分
    public Image _cupImg;//奖杯
    public Text _classicPointScore;//经典积分
    public UIRabbitImageItem _rabbitItem;//Top 3 header rabbit
    public Image _coreImg;//兔子核心图片
    public Text _coreLv;
    //竞速积分
    public Text _racePointDesc;//竞速积分描述 "竞速模式积分"
    public Text _racePoint;//竞速积分
    public MultiplayerDivisionItem _divisionItem;//竞速积分隼位
    //连击与完美
    public Text _comboPerfactDesc;//连击或者完美描述
    public Image _comboPerfactPointBg;//积分背景
    public Text _comboPerfactPoint;//连击或者完美积分
    //暂无排名
    public Image _tipNoRankImg;
    public Text _readyToRunTxt;//暂无排名

    public BlueVipIcon blueVipIcon;

    public override void Init(int index)
    {
        // When this is null, the row's widgets are left unchanged and only base.Init runs.
        var value = GameManager._Player.GetPlayerRankInfo(GameManager._Player.CurrentRankMode,GameManager._Player.CurrentRankType);
        if (value != null)
        {
            if (value.haveMe == true)
            {
                var srvInfo = value.rankList[index];
                SetDetail(srvInfo);
                if (srvInfo.num == value.rankNo)
                {
                    // SetDetail has already applied other-player styling; this call overrides it
                    // and also puts the local player's name into the self name text.
                    SetSelfStatus(true);
                }
            }
            else
            {
                // The last slot is kept for the player: with rankLength 11, indexes 0 to 9 show
                // entries and index 10 shows SetSelfDetail.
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
    /// Fills the row from a server entry. A rank mode outside the ones tested below leaves the
    /// three detail panels as they were on the reused row.
    /// </summary>
    private void SetDetail(RankSystemInfo srvInfo)
    {
        bool haveResult = true;
        //积分详情切换
        if (srvInfo.rankMode == RankMode.ClassicPoint)
        {
            this.ToggleVisible(_detailClassicPoint, true);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, false);
            _classicPointScore.text = srvInfo.score.ToString();

            _rabbitItem.SetContent(srvInfo.rbtId, srvInfo.rbtLv);
            // The core icon path comes from the core controller by coreId; the level text is
            // coreLv as is.
            var coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(srvInfo.coreId);
            var path = coreInfo.BaseInfo.coreIcon;
            this.LoadTextruePrefab(path, _coreImg);
            _coreLv.text = srvInfo.coreLv.ToString();

            haveResult = srvInfo.score > 0;
        }
        else if (srvInfo.rankMode == RankMode.RacePoint)
        {
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, true);
            this.ToggleVisible(_detailComboPerfact, false);

            _racePointDesc.text = this.GetLanguage(LanguageConstantType.tip_race_point.ToString());
            // A race row counts as having a result only when points and division level are both
            // positive, and only then is the division looked up and shown. With integial 500 and
            // integialLv 0, the text shows 500 but the badge is hidden.
            haveResult = srvInfo.integial > 0 && srvInfo.integialLv > 0;
            _racePoint.text = srvInfo.integial.ToString();//竞速积分
            //设置竞速积分隼位
            if (haveResult)
            {
                var dv = SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(srvInfo.integialLv);
                _divisionItem.Visible(true);
                _divisionItem.Show(dv);
            }
            else
            {
                _divisionItem.Visible(false);
            }
        }
        else if (srvInfo.rankMode == RankMode.ClassicCombo || srvInfo.rankMode == RankMode.ClassicPerfact || srvInfo.rankMode == RankMode.RaceComno || srvInfo.rankMode == RankMode.RacePerfact)
        {
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, true);
            if (srvInfo.rankMode == RankMode.ClassicCombo || srvInfo.rankMode == RankMode.RaceComno)
            {
                _comboPerfactDesc.text = this.GetLanguage(LanguageConstantType.tip_combo_point.ToString());
                _comboPerfactPoint.text = srvInfo.combo.ToString();
                haveResult = srvInfo.combo > 0;
            }
            else if (srvInfo.rankMode == RankMode.ClassicPerfact || srvInfo.rankMode == RankMode.RacePerfact)
            {
                _comboPerfactDesc.text = this.GetLanguage(LanguageConstantType.tip_perfact_point.ToString());
                _comboPerfactPoint.text = srvInfo.perfact.ToString();
                haveResult = srvInfo.perfact > 0;
            }
        }

        // Resets to other-player styling before rank and name are set, so a reused row does not
        // keep self colours; Init applies self styling afterwards when needed.
        SetSelfStatus(false);

        //设置主要排名
        bool top3 = srvInfo.num > 0 && srvInfo.num <= 3;
        this.ToggleVisible(_rankSelfTxt, !top3);
        this.ToggleVisible(_rankOtherTxt, !top3);
        this.ToggleVisible(_top3Medal, top3);
        if (top3)
        {
            string path = GlobalConstant.RankMetalSpritePath[1][srvInfo.num - 1];
            this.LoadTextruePrefab(path, _top3Medal);
        }
        else
        {
            _rankOtherTxt.text = _rankSelfTxt.text = srvInfo.num.ToString();
        }
        //设置名字
        if(srvInfo.isNpc != 1)
        {
            _nameSelfTxt.text = srvInfo.userName;
            _nameOtherTxt.text = srvInfo.userName;
        }
        else
        {
            _nameSelfTxt.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(srvInfo.userName);
            _nameOtherTxt.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(srvInfo.userName);
        }
        this.ToggleVisible(_tipNoRankImg, false);
        this.ToggleVisible(rankMoreGo, false);
        if(srvInfo.isNpc != 1)
        {
            _playerIcon.SetContent(srvInfo.userIcon, srvInfo.userId, srvInfo.vipId, (str) => Message_Player.SendPlayerInfoMessage(str));
        }
        else
        {
            _playerIcon.SetContent(srvInfo.userIcon, srvInfo.userId, srvInfo.vipId, null);
        }
        this.ToggleVisible(_npcIcon, srvInfo.isNpc == 1);
        // Overrides the number set above. A num above 1000 (such as 1234) prints "1000+". A num of
        // 0 hides the self rank text and every detail panel and shows the "more" object and the
        // no-ranking tip.
        if (srvInfo.num > 1000)
        {
            this.ToggleVisible(_rankSelfTxt, true);
            _rankOtherTxt.text = _rankSelfTxt.text = "1000+";
        }
        else if (srvInfo.num == 0)
        {
            this.ToggleVisible(_rankSelfTxt, false);
            this.ToggleVisible(rankMoreGo, true);
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, false);
            this.ToggleVisible(_tipNoRankImg, true);
            _readyToRunTxt.text = this.GetLanguage(LanguageConstantType.tip_no_ranking.ToString());
            _readyToRunTxt.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            _rankOtherTxt.text = _rankSelfTxt.text = srvInfo.num.ToString();
        }

        // The blue VIP badge is filled only for the QQClient publisher, from the entry's own data.
        if(GameManager.publisher ==  Publisher.QQClient)
        {
            blueVipIcon.SetContent(srvInfo.blueVipInfo);
        }
    }

    /// <summary>
    /// Switches between self and other styling: backgrounds, name groups and the colours of every
    /// detail text and background. The self branch also writes the local player's name into
    /// _nameSelfTxt, which is why Init calls it after SetDetail.
    /// </summary>
    private void SetSelfStatus(bool isSelf)
    {
        if(isSelf)
        {
            this.ToggleVisible(_otherBg, false);
            this.ToggleVisible(_selfBg, true);
            this.ToggleVisible(nameSelfGo, true);
            this.ToggleVisible(nameOtherGo, false);
            //积分详情
            _cupImg.color = DalsarexConstant.COLOR_FONT_COFFE;
            _classicPointScore.color = DalsarexConstant.COLOR_FONT_COFFE;
            _racePointDesc.color = DalsarexConstant.COLOR_FONT_COFFE;
            _racePoint.color = DalsarexConstant.COLOR_FONT_COFFE;
            _comboPerfactDesc.color = DalsarexConstant.COLOR_FONT_COFFE;
            // Panel and tip backgrounds use a second shade (yellow for self, GRAY_BLUE2 for
            // others), while texts use the first.
            _comboPerfactPointBg.color = DalsarexConstant.COLOR_FONT_YELLOW;
            _comboPerfactPoint.color = DalsarexConstant.COLOR_FONT_COFFE;
            _tipNoRankImg.color = DalsarexConstant.COLOR_FONT_YELLOW;
            _readyToRunTxt.color = DalsarexConstant.COLOR_FONT_COFFE;
            _nameSelfTxt.text = GameManager._Player.PlayerName;
        }
        else
        {
            this.ToggleVisible(_otherBg, true);
            this.ToggleVisible(_selfBg, false);
            this.ToggleVisible(nameSelfGo, false);
            this.ToggleVisible(nameOtherGo, true);
            _cupImg.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _classicPointScore.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _racePointDesc.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _racePoint.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _comboPerfactDesc.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _comboPerfactPointBg.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE2;
            _comboPerfactPoint.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
            _tipNoRankImg.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE2;
            _readyToRunTxt.color = DalsarexConstant.COLOR_FONT_GRAY_BLUE1;
        }
    }

    /// <summary>
    /// Same layout rules as SetDetail, but read from PlayerRankInfo fields (rMode, rankScore,
    /// rankCoreId and so on) and local player data. Self styling is applied every time and the
    /// robot icon is always hidden.
    /// </summary>
    private void SetSelfDetail(PlayerRankInfo rankInfo)
    {
        bool haveResult = true;
        //积分详情切换
        if (rankInfo.rMode == RankMode.ClassicPoint)
        {
            this.ToggleVisible(_detailClassicPoint, true);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, false);
            _classicPointScore.text = rankInfo.rankScore.ToString();

            _rabbitItem.SetContent(rankInfo.rankRbtId, rankInfo.rabbitLv);
            var coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(rankInfo.rankCoreId);
            var path = coreInfo.BaseInfo.coreIcon;
            this.LoadTextruePrefab(path, _coreImg);
            _coreLv.text = rankInfo.rankCoreLevel.ToString();

            haveResult = rankInfo.rankScore > 0;
        }
        else if (rankInfo.rMode == RankMode.RacePoint)
        {
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, true);
            this.ToggleVisible(_detailComboPerfact, false);

            _racePointDesc.text = this.GetLanguage(LanguageConstantType.tip_race_point.ToString());
            haveResult = rankInfo.rankIntegial > 0 && rankInfo.rankIntegialLevel > 0;
            _racePoint.text = rankInfo.rankIntegial.ToString();//竞速积分
            //设置竞速积分隼位
            if (haveResult)
            {
                var dv = SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(rankInfo.rankIntegialLevel);
                _divisionItem.Visible(true);
                _divisionItem.Show(dv);
            }
            else
            {
                _divisionItem.Visible(false);
            }
        }
        else if (rankInfo.rMode == RankMode.ClassicCombo || rankInfo.rMode == RankMode.ClassicPerfact || rankInfo.rMode == RankMode.RaceComno || rankInfo.rMode == RankMode.RacePerfact)
        {
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, true);
            if (rankInfo.rMode == RankMode.ClassicCombo || rankInfo.rMode == RankMode.RaceComno)
            {
                _comboPerfactDesc.text = this.GetLanguage(LanguageConstantType.tip_combo_point.ToString());
                _comboPerfactPoint.text = rankInfo.rankCombo.ToString();
                haveResult = rankInfo.rankCombo > 0;
            }
            else if (rankInfo.rMode == RankMode.ClassicPerfact || rankInfo.rMode == RankMode.RacePerfact)
            {
                _comboPerfactDesc.text = this.GetLanguage(LanguageConstantType.tip_perfact_point.ToString());
                _comboPerfactPoint.text = rankInfo.rankPerfact.ToString();
                haveResult = rankInfo.rankPerfact > 0;
            }
        }

        SetSelfStatus(true);

        this.ToggleVisible(rankMoreGo, false);
        //设置主要排名
        bool top3 = rankInfo.rankNo > 0 && rankInfo.rankNo <= 3;
        this.ToggleVisible(_rankSelfTxt, !top3);
        this.ToggleVisible(_rankOtherTxt, !top3);
        this.ToggleVisible(_top3Medal, top3);
        if (top3)
        {
            // Same medal lookup as SetDetail: rankNo 2 reads [1][1].
            string path = GlobalConstant.RankMetalSpritePath[1][rankInfo.rankNo - 1];
            this.LoadTextruePrefab(path, _top3Medal);
        }
        else
        {
            _rankOtherTxt.text = _rankSelfTxt.text = rankInfo.rankNo.ToString();
        }


        this.ToggleVisible(_tipNoRankImg, false);
        _nameSelfTxt.text = GameManager._Player.PlayerName;
        _playerIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, (str) => Message_Player.SendPlayerInfoMessage(str));
        this.ToggleVisible(_npcIcon, false);
        // rankNo above 1000 prints "1000+". rankNo 0 replaces every detail panel with the
        // no-ranking tip and the "more" object.
        if (rankInfo.rankNo > 1000)
        {
            this.ToggleVisible(_rankSelfTxt, true);
            _rankOtherTxt.text = _rankSelfTxt.text = "1000+";
        }
        else if (rankInfo.rankNo == 0)
        {
            this.ToggleVisible(_rankSelfTxt, false);
            this.ToggleVisible(rankMoreGo, true);
            this.ToggleVisible(_detailClassicPoint, false);
            this.ToggleVisible(_detailRacePoint, false);
            this.ToggleVisible(_detailComboPerfact, false);
            this.ToggleVisible(_tipNoRankImg, true);
            _readyToRunTxt.text = this.GetLanguage(LanguageConstantType.tip_no_ranking.ToString());
            _readyToRunTxt.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            _rankOtherTxt.text = _rankSelfTxt.text = rankInfo.rankNo.ToString();
        }

        if (GameManager.publisher == Publisher.QQClient)
        {
            // For the player's own row the badge comes from the QQ user info rather than from rank
            // data.
            blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }

    private void DownloadFlag(string nationCode)
    {
    }
}
