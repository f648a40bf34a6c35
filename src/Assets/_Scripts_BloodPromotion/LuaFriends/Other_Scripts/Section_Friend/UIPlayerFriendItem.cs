/*
 * Fills one friend-list row from a FriendBriefInfo: the avatar is loaded from a local prefab or
 * downloaded, depending on a numeric flag in the icon string; then the name, the stored player id
 * and the VIP frame are set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面好友List中的单个Item 
/// </summary>
public class UIPlayerFriendItem : UIScriptItem
{
	public Image icon;
    public Image frame;

    public Text name;

    public Toggle tg;

    [HideInInspector]
    public string playerId;

    public void SetContent(FriendBriefInfo friendInfo)
    {
        if (!string.IsNullOrEmpty(friendInfo.playerIcon))
        {
            // The icon string has the form flag|value. Flag 0 loads value from the local icon
            // folder; any other number passes value to the web image loader, keyed by player id. A
            // non-numeric flag makes int.Parse throw.
            string[] arr = friendInfo.playerIcon.Split('|');
            int sdkFlag = int.Parse(arr[0]);
            if (sdkFlag == 0)
            {
                string path = GlobalConstant.PlayerIconFolder + arr[1];
                uGUIPlayTool.LoadTextruePrefab(path, this.icon, true);
            }
            else
            {
                WWWImageManager.getInstance().ShowHeadPic(this.icon, arr[1], friendInfo.playerId);
            }
        }

        this.name.text = friendInfo.playerName;

        this.playerId = friendInfo.playerId;

        if (this.frame)
        {
            // The frame prefab name ends with the VIP id, e.g. vipId 3 loads Main_icon_frame3.
            uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_frame" + friendInfo.vipId, this.frame, true);
        }
    }
}
