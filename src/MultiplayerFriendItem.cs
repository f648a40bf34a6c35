/*
 * Fills one friend row from UIMultiplayerManager's friendInfos at the row index, with name, player
 * icon and the division from config, plus an invite button shown only when the friend can be
 * asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerFriendItem : UIItemsBase {

    [SerializeField]
    public Text Name;
    [SerializeField]
    public UIPlayerIconItem icon;
    [SerializeField]
    public Image divisionIcon;
    [SerializeField]
    public Text divisionName;
    [SerializeField]
    public SingleUIResponse askBtn;
    [SerializeField]
    public Text AskBtnText;

	public override void Init (int index)
	{
        var info = SingletonBase<UIMultiplayerManager>.GetInstance().friendInfos[index];
        this.Name.text = info.UserName;
        icon.SetContent(info.UserIcon, info.UserId, info.VipId);
        var data = SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(info.divisionId);

        uGUIPlayTool.LoadTextruePrefab(data.gvgDanIcon, divisionIcon);
        divisionName.text = ExtensionFunction.GetLanguage(data.danName);
	    
        this.askBtn.Visible (info.canAsk);
	    this.AskBtnText.text = ExtensionFunction.GetLanguage ("gvg_ui_05");
	    
	    //邀请组队按钮
	    this.askBtn.ResetEvent(() => {
		    // Reads the id from the captured info, so the click invites the friend this row was
		    // filled with.
		    string id = info.UserId;
	    	Message_Multiplayer.SendAskFriend(id);
	    });
	    base.Init (index);
	}
}
