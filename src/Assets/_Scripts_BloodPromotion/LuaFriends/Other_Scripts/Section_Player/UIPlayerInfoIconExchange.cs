/*
 * Lets the player pick an avatar from the local icon set, built once and re-ticked on every open.
 */
using UnityEngine;

// The other half of UIPlayerInfoExcute: the avatar picker that playerIconBtn opens.
public partial class UIPlayerInfoExcute
{
    // 打开头像选择：第一次打开时按本地头像列表生成头像，再选中当前头像（各头像的选择框只在打开后找得到）
    void OnIconExchange()
    {
        this.iconSelectGo.SetActive(true);
        if (!mIconExchangeInit)
        {
            // One item per local icon path, so index i of iconCmpList matches path i in both loops
            // below.
            uGUIPlayTool.SyncDynamicScrList(playerIconList, playerTmp, playerTmp.transform.parent, GlobalConstant.PlayerLocalIconPath.Length);
            uGUIPlayTool.SyncComponentList<UIPlayerIconItem>(playerIconList, iconCmpList);
            for (int i = 0; i < iconCmpList.Count; i++)
            {
                iconCmpList[i].ShowMyIcon("0|" + GlobalConstant.PlayerLocalIconPath[i]);
            }
            mIconExchangeInit = true;
        }
        for (int i = 0; i < iconCmpList.Count; i++)
        {
            // Only an icon in the "0|" form ticks an item; any other icon leaves all of them
            // unticked.
            iconCmpList[i].ToggleActive = GameManager._Player.PlayerIcon == "0|" + GlobalConstant.PlayerLocalIconPath[i];
        }
    }
}
