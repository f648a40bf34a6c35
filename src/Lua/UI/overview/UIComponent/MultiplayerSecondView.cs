/*
 * Secondary multiplayer screen that hosts either the friend panel or the record panel, chosen by
 * the type passed when it opens. Rendering hides both panels, shows the chosen one and logs a
 * UI-enter event. Updates refresh the visible panel's cells in place. Closing resets the 3D stage
 * effects and, for the record panel, asks the manager to recheck rewards.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerSecondView : UIScriptBase
{
    public MultiplayerFriendPanel friendPanel;
    public MultiplayerRecordPanel recordPanel;
    private MultiplayerSecondType curPanelType;

    protected override void Awake()
    {

        base.Awake();
    }

    protected override void ImplentOnRender()
    {


        object type = GetPara();
        // Without a parameter, the previously chosen panel type is kept.
        if(type != null)
        {
            curPanelType = (MultiplayerSecondType)type;
        }

        Init();

        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        switch (curPanelType)
        {
            case MultiplayerSecondType.Record:
                SingletonBase<UIMultiplayerManager>.getInstance().CheckHasReward();
                break;
            case MultiplayerSecondType.Friend:
                break;
        }
        MainScene.getInstance().home3D.RestGvgStageEfx();
        base.CloseOnRender();
    }
    protected override void OnUpdata(int param = 0)
    {
        Refresh();
        base.OnUpdata(param);
    }
    public void Init()
    {
        // Both panels are hidden first so that only the selected one ends up visible.
        MainScene.getInstance().home3D.RestGvgStageEfx();
        this.Visible(friendPanel, false);
        this.Visible(recordPanel, false);
        switch (curPanelType)
        {
            case MultiplayerSecondType.Record:
                recordPanel.Show();
                BpBridge.getInstance().DlogUIEnterEvent("多人对战战报", string.Empty);
                break;
            case MultiplayerSecondType.Friend:
                friendPanel.Show();
                BpBridge.getInstance().DlogUIEnterEvent("多人对战好友组队", string.Empty);
                break;
        }
    }
    public void Refresh()
    {
        switch (curPanelType)
        {
            case MultiplayerSecondType.Record:
                recordPanel.RefreshCurrent();
                break;
            case MultiplayerSecondType.Friend:
                friendPanel.RefreshCurrent();
                break;
        }
    }
}
