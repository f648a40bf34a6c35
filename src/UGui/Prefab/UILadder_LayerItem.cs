/*
 * A ladder or rank row that shows a rank name, up to three reward icons and a highlight for the
 * player's own row. A highlighted row swaps the rank text for the self text and shows the selected
 * slice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILadder_LayerItem : UIScriptItem
{

    public Text kingTxt;
    public Image icon;
    
    //已通过切片
    public GameObject selected;

    int ladderLayerId = 0;
    LadderPositionType ladderType;

    public Text rankTxt;
    public Text selfText;

    public uGUICommonIcon[] rewardIconGrp = new uGUICommonIcon[3];

    void SetContent1(DataEndlessRankReward rankReward)
    {
        uGUIPlayTool.ToggleVisible(rankTxt, true);
        uGUIPlayTool.ToggleVisible(icon, false);

        // Both texts get the same name, so toggling the highlight changes only which styled text
        // is visible, not the wording.
        rankTxt.text = rankReward.rankUIName;
        selfText.text = rankReward.rankUIName;

        // 排行榜奖励预览
        List<RewardLocalBase> rewardList = rankReward.collection.GetRwdListSimple();

        uGUIPlayTool.ToggleUnityComponent(rewardIconGrp, 0, rewardList.Count);

        // rewardList.Count must not exceed rewardIconGrp.Length (three slots by default), since
        // each reward is written to the slot at its own index.
        for (int i = 0; i < rewardList.Count; i++)
        {
            rewardIconGrp[i].ShowIcon(rewardList[i]);
        }
    }

    void SetSelfHighLight1(bool isHighLight)
    {
        uGUIPlayTool.ToggleVisible(selected, isHighLight);
        rankTxt.Visible(!isHighLight);
        selfText.Visible(isHighLight);
    }
    void SetSelfHighLight(int id)
    {
        // A row is highlighted only when the given id matches its ladderLayerId; with
        // ladderLayerId 0, SetSelfHighLight(0) shows selected and selfText and hides rankTxt.
        bool isHighLight = ladderLayerId == id;

        uGUIPlayTool.ToggleVisible(selected, isHighLight);
        rankTxt.Visible(!isHighLight);
        selfText.Visible(isHighLight);
    }
}
