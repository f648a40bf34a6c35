/*
 * Fills the reward-rule popup for friend or world ranking. Initialize sets the fixed texts once,
 * guarded by mInit. OnImplent reads the reward type from the script parameter and sets the title.
 * It syncs mList to one row per configured reward entry, then sends each row its data and whether
 * the player's classic-point rank (friend or endless) falls within that entry's range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIRule_Ladder : UIScriptModule {
    public GameObject Template;
    public RectTransform gridTrans;
    public Image icon;

    public Text metalLvTxt;
    public Text rewardTxt;
    public Text tittle;
    public Text ruleTxt;

    /// <summary>
    /// Pooled rows kept in step with the reward list by SyncDynamicScrList and addressed by
    /// position.
    /// </summary>
    private List<GameObject> mList = new List<GameObject>();
    protected override void Initialize(UIScriptBase script)
    {
        if (mInit)
            return;
        mInit = true;
        ruleTxt.text = GetLangConstant(LanguageConstantType.tip_rule_ladder_reward);
        rewardTxt.text = GetLangConstant(LanguageConstantType.tip_reward);
        base.Initialize(script);
    }
    private UILadder_LayerItem GetItem(int index)
    {
        return mList[index].GetComponent<UILadder_LayerItem>();
    }
    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        // The parameter is unboxed as int and then cast to RewardRuleType.
        var rewardType = (RewardRuleType)(int)script.GetPara();
        // The ladder rule text shows only for Ladder. The switch handles only Friend and World, so
        // any other type keeps the earlier title and rows.
        ruleTxt.Visible(rewardType == RewardRuleType.Ladder);
        int index = 0;
        switch (rewardType)
        {
            case RewardRuleType.Friend:
                tittle.text = GetLangConstant(LanguageConstantType.tip_rule_friend_rank);
                metalLvTxt.text = GetLangConstant(LanguageConstantType.tip_rank);//"好友排名";

                var friendList = SingletonBase<ConfigDataModel>.getInstance().GetRankRewardByType(WorldOrFriend.Friend);
                mList.SyncDynamicScrList(Template, gridTrans, friendList.Count);

                int accountFriendRankNo = GameManager._Player.GetPlayerRankInfo(RankMode.ClassicPoint, RankType.Friend).rankNo;
                foreach (var item in friendList) {

                    // SendMessage calls the named methods on the row's components. index follows
                    // list order, so the pooled row count must equal the list count.
                    mList[index].SendMessage("SetContent1", item);
                    // The row is highlighted when the player's current rank falls within this
                    // reward entry's range.
                    mList[index].SendMessage("SetSelfHighLight1", item.IsInRange(accountFriendRankNo));
                    index++;
                }
                break;
            case RewardRuleType.World:
                var endlessList = SingletonBase<ConfigDataModel>.getInstance().GetRankRewardByType(WorldOrFriend.World);
                tittle.text = GetLangConstant(LanguageConstantType.tip_rule_world_rank);
                metalLvTxt.text = GetLangConstant(LanguageConstantType.tip_rank);
                mList.SyncDynamicScrList(Template, gridTrans, endlessList.Count);

                int globalRankNo = GameManager._Player.GetPlayerRankInfo(RankMode.ClassicPoint, RankType.Endless).rankNo;
                foreach (var item in endlessList)
                {
                    mList[index].SendMessage("SetContent1", item);
                    mList[index].SendMessage("SetSelfHighLight1", item.IsInRange(globalRankNo));
                    index++;
                }
                break;
            default:
                break;
        }
    }
}
