/*
 * Drives the friends window, which switches between a friend list, an add-friend panel and a
 * delete mode. Each mode is a value of the FriendManager's panel type. Buttons only ask the
 * manager to change panel or act on friends. The window redraws through OnUpdata: parameter 1
 * refreshes the visible rows and the bulk-action buttons, and any other value rebuilds the whole
 * panel from the manager's current panel type. The friend cap of 50 is written directly in both
 * the add check and the count label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class FriendViewNew : UIScriptBase
{
    public UIToggleSelect listBtn;
    public UIToggleSelect addListBtn;
    public UIToggleSelect deleteBtn;
    
    public InputField nameInput;
    public SingleUIResponse addBtn;
    public SingleUIResponse askAllBtn;
    public Image askAllBtnDisable;
    public SingleUIResponse giveAllBtn;
    public Image giveAllBtnDisable;

    public LoopItemsGrid listItems;
    public LoopItemsGrid addListItems;    

    public GameObject listPanel;
    public GameObject addPanel;
    

    public Text friendCount;    
    public Text noFriendText;

    /// <summary>
    /// Each access fetches the FriendManager singleton, so the window keeps no friend state of its
    /// own.
    /// </summary>
    private FriendManager mg
    {
        get { return SingletonBase<FriendManager>.getInstance(); }
    }
    protected override void Awake()
    {
        InitBtn();
        base.Awake();
    }

    /// <summary>
    /// Opening the window always returns to the normal list, both on the tab toggle and in the
    /// manager.
    /// </summary>
    protected override void ImplentOnRender()
    {
        listBtn.HandClick(true, false);
        mg.ChangePanel(FriendPanelType.Normal);
        
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        // On close, the player's rank info is refreshed before the manager is told the view has
        // closed.
        GameManager._Player.RefreshRankInfo();
        mg.ViewClose();
        base.CloseOnRender();
    }
    /// <summary>
    /// Parameter 1 is a light refresh that keeps the existing grid and only redraws current rows
    /// and button states. Any other value recreates the grids. The base is always called with 0,
    /// whatever was passed in.
    /// </summary>
    protected override void OnUpdata(int param)
    {
        if (param == 1)
        {
            listItems.RefreshCurrent();
            RefreshBtnState();
        }
        else
        {
            RefreshPanel();
        }

        base.OnUpdata(0);
    }
    private void InitBtn()
    {
        listBtn.ResetClickEvent(delegate() { mg.ChangePanel(FriendPanelType.Normal); });
        // Unlike the other two tabs, this toggle reports its new state, and the panel changes only
        // when it turns on.
        addListBtn.ResetClickEvent(b => { if (b) mg.ChangePanel(FriendPanelType.Add); });
        deleteBtn.ResetClickEvent(delegate() { mg.ChangePanel(FriendPanelType.Delete); });


        addBtn.ResetEvent(delegate
        {
            // Spaces are stripped from the typed id before it is sent.
            string idStr = nameInput.text.Replace(" ", string.Empty);
            // At 50 or more friends, a tip is shown and no add request goes out.
            if (mg.FriendNum() >= 50)
            {
                GameManager.getInstance().ShowUITip("tip_friend_full");
            }
            else
            {
                Message_FriendNew.SendAddFriend(idStr);
            }

        }, EventTriggerType.PointerClick);

        listBtn.SetText(ExtensionFunction.GetLanguage("friend_list"));
        addListBtn.SetText(ExtensionFunction.GetLanguage("add_friend"));
        deleteBtn.SetText(ExtensionFunction.GetLanguage("erase_friend"));

        noFriendText.text = ExtensionFunction.GetLanguage("mission_tip_15");


        askAllBtn.ResetEvent(delegate { mg.VitOperateAll(FriendVitOrder.AskHe); }, EventTriggerType.PointerClick);
        giveAllBtn.ResetEvent(delegate { mg.VitOperateAll(FriendVitOrder.GiveHe); }, EventTriggerType.PointerClick);
    }

    /// <summary>
    /// Hides every panel first, then shows only the one for the manager's current type. For
    /// example, with 12 friends the count reads "12/50".
    /// </summary>
    private void RefreshPanel()
    {
        listPanel.Visible(false);
        addPanel.Visible(false);
        noFriendText.Visible(false);

        FriendPanelType panel = mg.friendPanelType;

        friendCount.text = mg.FriendNum() + "/" + 50;

        switch (panel)
        {
            // Normal and Delete share the list panel and its grid. The empty-list text appears
            // only here, and only when there are no friends.
            case FriendPanelType.Normal:
            case FriendPanelType.Delete:
                listPanel.Visible();
                listItems.Create(mg.FriendNum());
                noFriendText.Visible(mg.FriendNum() <= 0);
                break;
            case FriendPanelType.Add:
                addPanel.Visible();
                addListItems.Create(mg.FriendAddNum());
                // The id field is cleared each time the add panel is rebuilt.
                nameInput.text = string.Empty;
                break;                          
        }
        RefreshBtnState();
    }



    /// <summary>
    /// A disable overlay is shown over each bulk button when the manager has no pending order of
    /// that button's kind (AskHe for ask-all, GiveHe for give-all).
    /// </summary>
    private void RefreshBtnState()
    {

        bool hasVit = SingletonBase<FriendManager>.getInstance().HasFriendVitOrder(FriendVitOrder.AskHe);
        bool hasEmptyAsk = SingletonBase<FriendManager>.getInstance().HasFriendVitOrder(FriendVitOrder.GiveHe);
        askAllBtnDisable.ToggleVisible(!hasVit);
        giveAllBtnDisable.ToggleVisible(!hasEmptyAsk);        
    }
}
