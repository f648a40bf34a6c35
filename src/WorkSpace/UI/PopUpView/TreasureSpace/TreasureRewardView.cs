/*
 * Pops up the list of score reward tiers for one treasure. The render parameter is cast to an int
 * id, which selects both the reward tier list from ConfigDataModel and the title. One
 * ScoreRewardItem is built per tier, and the close button pops this popup off the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
/// <summary>
/// 得分奖励详情弹窗
/// </summary>
public class TreasureRewardView : UIScriptBase
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public SingleUIResponse closeResponse;
    /// <summary>
    /// 弹出界面标题 - 没有标题图片
    /// </summary>
    public Text lbTitle;
    /// <summary>
    /// 分数奖励预制体
    /// </summary>
    public GameObject scoreRewardPrefab;

    List<ScoreRewardItem> scoreRewardItemList = new List<ScoreRewardItem>();

    protected override void Awake()
    {
        // The prefab is hidden so the template itself never shows in the list.
        scoreRewardPrefab.SetActive(false);

        closeResponse.AddEvent(delegate
        {
            LuaCavManager.PopCavNode(UIRootType.PopTreasureReward);
        });

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // The parameter must be a boxed int; TreasureView passes GetTypeOrPieceRabbitId when it
        // opens this popup.
        int pieceRabbitId = (int)GetPara();

        List<DataScoreReward> scoreRewardList = SingletonBase<ConfigDataModel>.getInstance().GetScoreRewardList(pieceRabbitId);

        //局内奖励 设置标题
        if(pieceRabbitId == 997)
        {
            // Ids 997, 996 and 995 get the gold, energy and speed titles. Any other id uses the
            // chip title keyed by the current treasure's sysId rather than by this id.
            lbTitle.text = ExtensionFunction.GetLanguage("gold_title_5");
        }
        else if(pieceRabbitId == 996)
        {
            lbTitle.text = ExtensionFunction.GetLanguage("energy_title_5");
        }
        else if(pieceRabbitId == 995)
        {
            lbTitle.text = ExtensionFunction.GetLanguage("speed_title_5");
        }
        else
        {
            lbTitle.text = ExtensionFunction.GetLanguage("charchip_title_" + SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().sysId);
        }

        SingletonBase<ItemsCreater>.getInstance().Create<ScoreRewardItem, DataScoreReward>("ScoreRewardList", scoreRewardItemList, scoreRewardList, scoreRewardPrefab);

        base.ImplentOnRender();
    }
}
