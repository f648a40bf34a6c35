/*
 * Runs the newer leaderboard screen, with rank-mode tabs on the right and list-type tabs on top.
 * The chosen mode and type are stored on the player object, so other rank views read the same
 * choice. Every tab change or update calls Dispose. Dispose sizes the scrolling list from cached
 * rank data; if no data is cached, it empties the list and requests the data. When data is
 * present, it also writes the remaining-time description. The ME button scrolls the list near the
 * player's own row.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRankExcuteNew : UIScriptBase {
    /// <summary>
    /// Kept on the player object rather than in a field, so the value outlasts this screen and is
    /// shared with UIRank_EndlessOrLadder.
    /// </summary>
    public RankMode _RankMode {
        get { return GameManager._Player.CurrentRankMode; }
        set { GameManager._Player.CurrentRankMode = value; }
    }
    public RankType _RankType {
        get { return GameManager._Player.CurrentRankType; }
        set { GameManager._Player.CurrentRankType = value; }
    }

    //排名描述
    public Text rankDescTxt;
    public Text rankRewardDescTxt;
    //“ME” 按钮用
    public SingleUIResponse me;

    public LoopItemsGrid Items;

    /// <summary>
    /// Zero-based row of the player, or the last row when the player is not ranked; RefreshRankPart
    /// sets it.
    /// </summary>
    int selfIndex;

    public SingleUIResponse[] tabRightResponseGrp = new SingleUIResponse[6];
    public SingleUIResponse[] tabTopResponseGrp = new SingleUIResponse[2];

    public GameObject[] activeRightTabGrp = new GameObject[6];
    public GameObject[] activeTopTabGrp = new GameObject[2];

    //Classic Point
    public Text[] classicPointTxt = new Text[2];
    //Classic Combo
    public Text[] classicComboTxt = new Text[2];
    //Classic Perfect
    public Text[] classicPerfactTxt = new Text[2];

    //Race Point
    public Text[] racePointTxt = new Text[2];
    //Race Combo
    public Text[] raceComboTxt = new Text[2];
    //Race Perfect
    public Text[] racePerfactTxt = new Text[2];

    //World
    public Text[] worldTxt = new Text[2];
    //friend
    public Text[] friendTxt = new Text[2];

    protected override void Awake() {
        // Each tab passes its own index to the handler. RankMode.Count and RankType.Count must not
        // exceed the tab array sizes of 6 and 2.
        for (int i = 0; i < (int)RankMode.Count; i++) {
            tabRightResponseGrp[i].AddArgEvent(OnPageToggleRight, i, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }
        for (int i = 0; i < (int)RankType.Count; i++) {
            tabTopResponseGrp[i].AddArgEvent(OnPageToggleTop, i, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }
        //fetch language text
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_world_list, worldTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_friend_list, friendTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_classic_point_list, classicPointTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_classic_combo_list, classicComboTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_classic_perfact_list, classicPerfactTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_race_point_list, racePointTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_race_combo_list, raceComboTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_race_perfact_list, racePerfactTxt);

        me.AddEvent(OnMeClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // Paired with EnableCurrent in CloseOnRender.
        ModelObjectController.Instance.DisableCurrent();
        base.ImplentOnRender();
        // The screen must be opened with uiPara and para holding a rank mode and a rank type.
        _RankMode = (RankMode)uiPara;
        _RankType = (RankType)para;
        //switch to

        OnPageToggleRight((int)_RankMode);
        OnPageToggleTop((int)_RankType);
        Dispose();
        if (GameManager._Player.isRestRankContent) {
            var cav = MessageArgsFactory.CreateErrorNorArg("ladder_reset");
            LuaCavManager.PushCavNode(UIRootType.TipMessage, cav);
        }
    }
    /// <summary>
    /// UI Update，在更新模式下代替 OnImplent
    /// </summary>
    protected override void OnUpdata(int param) {
        Dispose();
        base.OnUpdata(0);
    }
    /// <summary>
    /// 退出排行榜的时候清理
    /// </summary>
    protected override void CloseOnRender() {
        para = null;
        uiPara = null;

        GameManager._Player.RefreshRankInfo();
        ModelObjectController.Instance.EnableCurrent();
    }

    /// <summary>
    /// 右侧排位赛的活动周期按钮
    /// </summary>
    /// <param name="rankMode"></param>
    private void OnPageToggleRight(int rankMode) {
        uiPara = (RankMode)rankMode;

        // Writes the shared player field, which the RankMode and RankType lookups in Dispose and
        // OnMeClick read.
        _RankMode = (RankMode)uiPara;

        for (int i = 0; i < (int)RankMode.Count; i++) {
            // The selected tab shows its active marker and drops its click response; every other
            // tab does the reverse.
            uGUIPlayTool.ToggleVisible(activeRightTabGrp[i], rankMode == i);
            uGUIPlayTool.ToggleVisible(tabRightResponseGrp[i], rankMode != i);
        }
        Dispose();
    }
    /// <summary>
    /// 榜单类型按钮
    /// </summary>
    /// <param name="rankType"></param>
    private void OnPageToggleTop(int rankType) {
        para = (RankType)rankType;

        _RankType = (RankType)para;

        for (int i = 0; i < (int)RankType.Count; i++) {
            uGUIPlayTool.ToggleVisible(activeTopTabGrp[i], rankType == i);
            uGUIPlayTool.ToggleVisible(tabTopResponseGrp[i], rankType != i);
        }
        Dispose();
    }
    /// <summary>
    /// 定位自己的排名
    /// </summary>
    private void OnMeClick() {
        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(_RankMode, _RankType);
        if (data != null) {
            // This starting value is replaced in both branches below.
            int curIndex = selfIndex;

            if (data.haveMe) {
                // Puts the player's row three rows below the top: selfIndex 10 refreshes from cell
                // 7, and selfIndex 0 to 3 starts at cell 0.
                curIndex = selfIndex <= 3 ? 0 : curIndex - 3;
                Items.RefreshCell(curIndex);
            }
            else {
                // When the player is not ranked, this shows the last four rows: rankLength 20
                // starts at cell 16, and a list shorter than four starts at 0.
                curIndex = data.rankLength - 4 >= 0 ? data.rankLength - 4 : 0;
                Items.RefreshCell(curIndex);
            }
        }

        if (GameManager.publisher == Publisher.QuaveLor) {
            BpBridge.getInstance().DlogCustomEvent("排行榜", "me_btn", string.Empty, string.Empty);
        }
    }

    private void Dispose() {
        // Stops when RefreshRankPart found no cached data, because data would be null below.
        if (!RefreshRankPart())
            return;

        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(_RankMode, _RankType);
        // The description is hidden when rankTimeLeft is 0 or less.
        uGUIPlayTool.ToggleVisible(rankDescTxt, data.rankTimeLeft > 0);

        string rankDesc = string.Empty;
        if (_RankMode == RankMode.ClassicPoint) {
            rankRewardDescTxt.Visible(true);
            // The number shown is rankTimeLeft / 1440 (integer division), never below 1: 3000
            // gives 2, and 500 gives 0, which is raised to 1. Only the two point modes show the
            // reward description.
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_classic_point_list));
        }
        else if (_RankMode == RankMode.RacePoint) {
            rankRewardDescTxt.Visible(true);
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_race_point_list));
        }
        else if (_RankMode == RankMode.ClassicCombo) {
            rankRewardDescTxt.Visible(false);
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_classic_combo_list));
        }
        else if (_RankMode == RankMode.RaceComno) {
            rankRewardDescTxt.Visible(false);
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_race_combo_list));
        }
        else if (_RankMode == RankMode.ClassicPerfact) {
            rankRewardDescTxt.Visible(false);
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_classic_perfact_list));
        }
        else if (_RankMode == RankMode.RacePerfact) {
            rankRewardDescTxt.Visible(false);
            rankDesc = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_rank_desc), Mathf.Max(1, data.rankTimeLeft / 1440), SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_race_perfact_list));
        }

        // A mode outside these six cases leaves rankDesc empty, so the label is cleared.
        rankDescTxt.text = BpUtil.ReplaceRichText(rankDesc);
    }
    /// <summary>
    /// 更新排行榜
    /// </summary>
    private bool RefreshRankPart() {

        PlayerRankInfo data = GameManager._Player.GetPlayerRankInfo(_RankMode, _RankType);

        // With no cached data, the list is emptied and a rank request is sent. Returning false
        // tells Dispose to skip the description.
        if (data == null) {
            Items.Create(0);
            Message_Rank.SendRankMessage(0, 99, _RankMode, _RankType);
            return false;
        }

        if (data.haveMe) {
            // rankNo counts from 1, so rank 1 becomes row index 0.
            selfIndex = data.rankNo - 1;
        }
        else {
            selfIndex = data.rankLength - 1;
        }

        // The list gets one cell per ranked entry; 0 leaves it empty.
        Items.Create(data.rankLength);

        return true;
    }
}
