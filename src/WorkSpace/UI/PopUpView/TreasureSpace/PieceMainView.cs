/*
 * Renders the piece selection screen. It recenters the main scene, shows the remaining piece count
 * and the double-count decoration taken from TreasureSpaceManager, and builds one PieceItem per
 * entry of the manager's pieceList from pieceItemPrefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// 碎片主界面
/// </summary>
public class PieceMainView : UIScriptBase
{
    /// <summary>
    /// 碎片选择按钮预制体
    /// </summary>
    public GameObject pieceItemPrefab;
    /// <summary>
    /// 翻倍 - UI装饰
    /// </summary>
    public GameObject doubleCount;
    /// <summary>
    /// 存储剩余次数
    /// </summary>
    public Text lbRemainCount;
    /// <summary>
    /// 规则主面板
    /// </summary>
    public GameObject rulePanel;

    List<PieceItem> pieceItemList = new List<PieceItem>();

    protected override void ImplentOnRender()
    {
        MainScene.getInstance().ChangeToCenter();
        TreasureSpaceManager manager = SingletonBase<TreasureSpaceManager>.getInstance();
        lbRemainCount.text = ExtensionFunction.GetLanguage("resource_title_5") + manager.pieceRemainCount;

        if (manager.pieceIsDoubleCount)
            doubleCount.SetActive(true);
        else
            doubleCount.SetActive(false);

        // The item list field persists across renders and is passed to the creator together with
        // the manager's pieceList under the "PieceItemList" key.
        SingletonBase<ItemsCreater>.getInstance().Create<PieceItem, TreasureSpaceInfo>("PieceItemList", pieceItemList, manager.pieceList, pieceItemPrefab);

        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }
}
