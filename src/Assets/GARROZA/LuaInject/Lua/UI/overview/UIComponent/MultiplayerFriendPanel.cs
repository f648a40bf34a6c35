/*
 * Shows the local player's icon and name above a recycled list sized to the multiplayer manager's
 * friend list, plus a line with online and total friend counts. Show builds the list, and
 * RefreshCurrent redraws the visible cells without rebuilding them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerFriendPanel : MonoBehaviour
{
    public UIMultiplayerManager mg
    {
        get { return SingletonBase<UIMultiplayerManager>.getInstance(); }
    }

    public LoopItemsGrid friendItems;
    public UIPlayerIconItem myIcon;

    public Text friendOnlineCountText;
    public SingleUIResponse goSingleBtn;

    private void Awake()
    {
        goSingleBtn.ResetEvent(Message_Multiplayer.SendSingleMatch);
    }

    public void Show()
    {
        myIcon.ShowMyIcon(GameManager._Player.PlayerIcon);
        myIcon.SetNameTxt(GameManager._Player.PlayerName);

        this.Visible(true);     // the list's cells are told their index only while active
        friendItems.Create(mg.friendInfos.Count);
        FriendCount();
    }
    public void RefreshCurrent()
    {
        friendItems.RefreshCurrent();
        FriendCount();
    }
    void FriendCount()
    {
        // The online and total counts form one colored span that passes through ReplaceSymbol
        // before filling the localized format. For example, 3 online of 10 friends gives 3/10.
        friendOnlineCountText.text = string.Format(ExtensionFunction.GetLanguage("gvg_ui_09"), ("[color=#FEDE4B]" + mg.GetFriendOnlineCount() + "/" + mg.friendInfos.Count + "[/color]").ReplaceSymbol());
        this.Visible(true);
    }
}
