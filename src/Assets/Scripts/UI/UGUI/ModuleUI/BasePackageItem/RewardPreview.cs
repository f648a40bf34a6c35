/*
 * Fills a scroll list with reward icons built from ItemPrefab and moves that list to a given
 * position; ShowReward passes the persistent Rewards icon list to the sync helper on every call,
 * then sets Rect.position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RewardPreview : MonoBehaviour
{
    #region 变量
    /// <summary>显示物品的预设体.</summary>
    public GameObject ItemPrefab;

    /// <summary>显示物品的滚动列表.</summary>
    public RectTransform Rect;

    /// <summary>显示的节点列表.</summary>
    List<uGUICommonIcon> Rewards = new List<uGUICommonIcon>();
    #endregion

    #region 方法
    /// <summary>展示列表</summary>
    /// <param name="rewards">显示的列表</param>
    /// <param name="postion">显示的位置</param>
    public void ShowReward(List<RewardLocalBase> rewards, Vector3 postion)
    {
        uGUIPlayTool.SyncDynamicScrList(Rewards, rewards, ItemPrefab);
        Rect.position = postion;
    }
    #endregion
}
