/*
 * Holds the invite state shared between message handlers and the invite UI: whether data has
 * loaded, whether the player has already repaid, whether any reward box is waiting, and the list
 * of invited friends. The view registers a callback through _ModelViewAction, and ViewAction
 * forwards events to it.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class InviteModel
{
    public bool Inited = false;
    public bool IsRepay = false;
    public bool HasBox = false;
    public List<InviteFriendInfo> InviteFriendInfos = new List<InviteFriendInfo>();

    /// <summary>
    /// Anyone can assign this callback, but only this class can read it. InviteView sets it in its
    /// Awake.
    /// </summary>
    public UnityAction<InviteActType, object[]> _ModelViewAction { private get; set; }

    /// <summary>
    /// With no callback registered, the event is silently dropped.
    /// </summary>
    public void ViewAction(InviteActType type, params object[] objs)
    {
        if (_ModelViewAction != null)
        {
            _ModelViewAction(type, objs);
        }
    }

    /// <summary>
    /// Sets HasBox to true as soon as any friend has a box that is earned but not claimed, then
    /// stops. With no friends, no boxes, or every box claimed, it ends false.
    /// </summary>
    public void CheckHasReward()
    {        
        for (int i = 0;i< InviteFriendInfos.Count;i++)
        {
            if (InviteFriendInfos.ContianIndex(i))
            {
                var friend = InviteFriendInfos[i];
                if (friend != null)
                {
                    if (friend.Boxes != null)
                    {
                        var boxes = friend.Boxes;
                        foreach (var boxInfo in boxes)
                        {
                            if (boxInfo.Got && !boxInfo.Used)
                            {
                                HasBox = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
        HasBox = false;       
    }
}
