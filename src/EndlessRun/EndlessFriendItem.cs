/*
 * Shows one friend's icon and name in the endless-run friend list; no click callback is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessFriendItem : MonoBehaviour,IItems<FriendEndlessInfo>
{
    public UIPlayerIconItem PlayerIcon;

    public Text Name;

    public void Init(FriendEndlessInfo info, int index, params object[] objs)
    {
        PlayerIcon.SetContent(info.playerIcon, info.playerId, info.playerVip,null);
        Name.text = info.playerName;
    }
}
