/*
 * Friend-request module of the level popup, listing friends who can be asked for stars.
 * `Initialize` runs once because `mInit` guards it, and wires the buttons. `OnImplent` rebuilds
 * the list from `LevelInfoController`, pre-selects every visible entry and shows the count of
 * players who have helped so far. `OnFriendRequest` collects the selected player ids and sends
 * them for the current region.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPopLevel_Friend : UIScriptModule
{
    public Text tittle;
    public Text requestTxt;
    public Text alreadyGet;
    public GameObject template;
    public Transform parent;
    public Text requestNumTxt;
    public SingleUIResponse backBtn;
    public SingleUIResponse requestBtn;
    private List<UnityEngine.GameObject> friendGoList;
    public ToggleGroup friendToggleGrp;
    private List<UIPlayerFriendItem > friendCmpList = new List<UIPlayerFriendItem>();

    protected override void Initialize(UIScriptBase script)
    {
        if (mInit) return;
        mInit = true;
        friendGoList = new List<GameObject>();
        // The back button returns the owning popup to module 0.
        backBtn.AddEvent( ()=>{script.OnModuleToggle(0);} );
        requestBtn.AddEvent(OnFriendRequest);
        tittle.text = GetLangConstant(LanguageConstantType.tip_star_request);
        alreadyGet.text = GetLangConstant(LanguageConstantType.tip_already_get);
        requestTxt.text = GetLangConstant(LanguageConstantType.tip_send_request);

        base.Awake();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        LevelInfoController lic = LevelInfoController.Instance;
        LinkedList<FriendBriefInfo> friendList = lic.GetRequestFriendList();
        // Grows or shrinks the pooled row objects to match the friend count, then refreshes the
        // component list to match those objects.
        uGUIPlayTool.SyncDynamicScrList(friendGoList, template, parent, friendList.Count);
        uGUIPlayTool.SyncComponentList(friendGoList, friendCmpList);
        var iter = friendCmpList.GetEnumerator();
        while (iter.MoveNext())
        {
            if( iter.Current.Visible )
            {
                // Every visible row starts checked, so sending right away asks all listed friends.
                iter.Current.tg.isOn = true;
            }
        }
        int i = 0;
        // Fills the rows in the order of the linked list. This relies on the sync above having
        // produced at least one component per friend.
        foreach(var f in friendList)
        {
            friendCmpList[i].SetContent(f);
            i++;
        }
        int need = lic.curChapter.regionData.regionFriendStar;
        // Shows progress as helped/needed, for example `2/5` when two players have helped and the
        // region needs five.
        requestNumTxt.text = string.Format("{0}/{1}",lic.PlayerHelpedNum, need);

    }
    private void OnFriendRequest()
    {
        List<string> list = new List<string>();
        var iter = friendCmpList.GetEnumerator();
        while(iter.MoveNext())
        {
            // Only rows that are both visible and checked count, so pooled rows that are hidden
            // but still checked are ignored.
            if( iter.Current.Visible && iter.Current.tg.isOn)
            {
               list.Add(iter.Current.playerId);
            }
        }
        // With nothing selected, no message is sent and the player is prompted to choose a friend.
        if( list.Count > 0)
        {
            Message_Level.SendLevelStarFriendRequestMessage(LevelInfoController.Instance.curChapter.regionData.regionId, list);
            GameManager.DynamicWin.ShowTips(GetLangConstant(LanguageConstantType.tip_unlock_request),2f);
        }
        else
        {
            GameManager.DynamicWin.ShowTips(GetLangConstant(LanguageConstantType.tip_select_friend), 2f);
        }
    }
}
