/*
 * Runs the player-detail panel, which shows either the local player's stats or another player's
 * watched info, chosen by the render parameter, plus a switchable list of achievements or rabbits.
 * Awake localizes the labels, wires the buttons and creates one achievement row per quest group.
 * ImplentOnRender then fills the text, the avatar and the add-friend button, and always opens on
 * the achievement tab. OnToggle flips the tab visuals and refills the active list from rabbitList
 * or taskGroupFinishDict, which render has to set first. The icon picker submits the first toggled
 * local icon; on the server's success callback it closes and the avatar reloads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using cn.sharesdk.unity3d;

public partial class UIPlayerInfoExcute : UIScriptBase
{
    public BlueVipIcon blueVipIcon;
    public Text tip_level_complete_radio;
    public Text tip_pvp_score;
    public Text tip_endless_max_distance;
    public Text tip_history_max;
    public Text tip_perfect_sum;
    public Text tip_combo_max;
    public Text tip_player_info;
    public Text tip_add_to_friend;
    public Text tip_role_id;

    public Text tip_role1;
    public Text tip_achieve1;
    public Text tip_role2;
    public Text tip_achieve2;

    public GameObject achieveBig;
    public GameObject achieveSmall;
    public GameObject rabbitBig;
    public GameObject rabbitSmall;
    public GameObject rabbitScr;
    public GameObject achieveScr;
    public GameObject iconSelectGo;

    public Text level_complete_radio;
    public Text pvp_score;
    public Text endless_max_distance;
    public Text history_max;
    public Text perfect_sum;
    public Text combo_max;
    public Text roleId;
    public Text roleName;

    public SingleUIResponse close;
    public SingleUIResponse button;
    public SingleUIResponse iconSelectClose;
    // 切换头像打开界面
    public SingleUIResponse playerIconBtn;
    public SingleUIResponse support_Button;
    public SingleUIResponse btnQuit;
    //头像
    public UIPlayerIconItem iconItem;

    /// <summary>
    /// Maps a quest group id to the finished task shown for it. It is rebuilt from the quest
    /// manager for the own view and emptied for others, so there every achievement shows as not
    /// finished.
    /// </summary>
    private Dictionary<int, DataTask> taskGroupFinishDict;
    private List<SpawnBase> rabbitList;
    private List<GameObject> rabbitGoList;
    private List<GameObject> achieveGoList;
    private List<UIRabbitImageItem> rabbitCmpList;
    private List<UIAchieveImageItem> achieveCmpList;
    public GameObject rabbitTmp;
    public GameObject achieveTmp;

    /// <summary>
    /// 头像模板
    /// </summary>
    public GameObject playerTmp;

    /// <summary>
    /// 头像框列表
    /// </summary>
    private List<GameObject> playerIconList;
    /// <summary>
    /// 头像选择列表
    /// </summary>
    private List<UIPlayerIconItem> iconCmpList;

    public Image ladderImage;
    public Text kingName;

    /// <summary>
    /// 头像选择组
    /// </summary>
    public UIBPToggleGroup iconGrp;

    private bool mIconExchangeInit;
    private PlayerInfoType infoType;

    protected override void Awake()
    {
        this.tip_level_complete_radio.text = GetLangConstant(LanguageConstantType.tip_level_complete_radio);
        this.tip_endless_max_distance.text = GetLangConstant(LanguageConstantType.tip_endless_max_distance);
        this.tip_perfect_sum.text = GetLangConstant(LanguageConstantType.tip_perfect_sum);
        this.tip_combo_max.text = GetLangConstant(LanguageConstantType.tip_combo_max);
        this.tip_player_info.text = GetLangConstant(LanguageConstantType.tip_player_info);
        this.tip_add_to_friend.text = GetLangConstant(LanguageConstantType.tip_add_to_friend);
        this.tip_role_id.text = GetLangConstant(LanguageConstantType.tip_role_id);
        tip_achieve1.text = GetLangConstant(LanguageConstantType.btn_acheive);
        tip_achieve2.text = GetLangConstant(LanguageConstantType.btn_acheive);
        tip_role1.text = GetLangConstant(LanguageConstantType.btn_char);
        tip_role2.text = GetLangConstant(LanguageConstantType.btn_char);

        rabbitGoList = new List<GameObject>();
        achieveGoList = new List<GameObject>();
        rabbitCmpList = new List<UIRabbitImageItem>();
        achieveCmpList = new List<UIAchieveImageItem>();
        playerIconList = new List<GameObject>();
        iconCmpList = new List<UIPlayerIconItem>();

        // The small rabbit tab passes false and the small achievement tab passes true, so clicking
        // the small button of the inactive tab switches to that list.
        this.rabbitSmall.GetComponent<SingleUIResponse>().AddArgEvent<bool>(OnToggle, false, EventTriggerType.PointerClick);
        this.achieveSmall.GetComponent<SingleUIResponse>().AddArgEvent<bool>(OnToggle, true, EventTriggerType.PointerClick);
        this.playerIconBtn.AddEvent(OnIconExchange, EventTriggerType.PointerClick);
        this.close.AddEvent(delegate() { LuaCavManager.PopCavNode(UIRootType.PlayerDetail); }, EventTriggerType.PointerClick);
        // Closing the icon picker submits the selected icon through OnIconPathToServer.
        this.iconSelectClose.AddEvent(OnIconPathToServer, EventTriggerType.PointerClick);

        // Achievement rows are made once, here, one per quest group; SetAchieveListData indexes
        // achieveCmpList with the same count, so it relies on these rows existing.
        Transform trans = achieveTmp.transform.parent;
        Dictionary<int, DataTask> dict = QuestManager.Instance.QuestGroupIdDict;
        uGUIPlayTool.SyncDynamicScrList(achieveGoList, achieveTmp, trans, dict.Count);
        uGUIPlayTool.SyncComponentList<UIAchieveImageItem>(achieveGoList, achieveCmpList);

        this.iconSelectGo.SetActive(false);

        this.support_Button.AddEvent(OnSupportButton, EventTriggerType.PointerClick);

        this.btnQuit.AddEvent(OnBtnQuitClick, EventTriggerType.PointerClick);

        base.Awake();
    }

    void OnFriendAddRequest(string sid)
    {
        Message_FriendNew.SendAddFriend(sid);
    }

    void OnSupportButton()
    {
    }

    void OnBtnQuitClick()
    {
        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {
            // The stored auth type is read as an int and cast to the ShareSDK platform enum;
            // GetInt yields 0 when the key was never saved.
            PlatformType _type = (PlatformType)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
            ShareBP.getInstance().QuitAuth(_type);
        }
        else if (GameManager.publisher == Publisher.TMGP)
        {
            BpBridge.getInstance().LogoutYSDK();
        }
        // Every publisher branch ends by quitting the app.
        GameManager.QuitApp();
    }

    void OnIconPathToServer()
    {
        // Walks the local icon paths, so iconCmpList must hold at least that many items. The first
        // toggled item wins and is sent as '0|path', the local flag that
        // UIPlayerIconItem.SetContent decodes. If no item is toggled, nothing is sent and the
        // picker stays open.
        for (int i = 0; i < GlobalConstant.PlayerLocalIconPath.Length; i++)
        {
            if (iconCmpList[i].ToggleActive)
            {
                Message_Player.SendPlayerIconMessage("0|" + GlobalConstant.PlayerLocalIconPath[i], OnIconExchangeSucess);
                break;
            }
        }
    }

    /// <summary>
    /// Server callback: hides the picker, then reloads the avatar from the local player's current
    /// icon and VIP data.
    /// </summary>
    void OnIconExchangeSucess()
    {
        this.iconSelectGo.SetActive(false);
        this.iconItem.UpdatePlayerIcon();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        QQBlueVipInfo oInfo = null;
        // para is unboxed to int, so it must hold a boxed int. Own shows local data; any other
        // value reads OtherWatchInfo.
        this.infoType = (PlayerInfoType)(int)this.para;
        if (infoType == PlayerInfoType.Own)
        {
            PlayerSelfRaceInfo infoList = GameManager._Player.GetRaceInfo();
            this.level_complete_radio.text =
                string.Format("{0}%", LevelInfoController.Instance.LevelFinishPercent());
            this.perfect_sum.text = infoList.lvPerfectSum.ToString();
            this.combo_max.text = infoList.comboMax.ToString();
            this.roleId.text = GameManager._Player.ShortUserId;
            this.roleName.text = GameManager._Player.PlayerName;
            List<int> ids = GameManager._Player.GetOwnedRabbitList();
            List<SpawnBase> sList = new List<SpawnBase>(ids.Count);
            this.rabbitList = GameManager._Player.GetRabbitLvInfoList();
            this.taskGroupFinishDict = QuestManager.Instance.GetTaskFinishedGroupHighLayerDict();

            this.iconItem.ShowMyIcon(GameManager._Player.PlayerIcon, GameManager._Player.GetVip.MyVipInfo.ShipId);

            // The add-friend button is hidden on one's own profile.
            uGUIPlayTool.ToggleVisible(this.button, false);

            // Quit is shown only for these two publishers; support stays hidden in both branches.
            if (GameManager.publisher == Publisher.APPSTORE_BP || GameManager.publisher == Publisher.TMGP)
            {
                this.support_Button.gameObject.SetActive(false);
                this.btnQuit.gameObject.SetActive(true);
            }
            else
            {
                this.support_Button.gameObject.SetActive(false);
                this.btnQuit.gameObject.SetActive(false);
            }
        }
        else
        {
            PlayerOtherRaceInfo info = GameManager._Player.OtherWatchInfo;
            oInfo = info.blueVipInfo;

            this.level_complete_radio.text = info.levelPercent.ToString() + "%";
            this.perfect_sum.text = info.baseInfo.lvPerfectSum.ToString();
            this.combo_max.text = info.baseInfo.comboMax.ToString();
            this.roleId.text = info.playerSid;
            this.roleName.text = info.playerName;
            this.rabbitList = info.rabbitList;

            // Only the own view fills this dictionary, so here it is created or emptied;
            // SetAchieveListData then shows every group as not finished.
            if (this.taskGroupFinishDict == null)
            {
                this.taskGroupFinishDict = new Dictionary<int, DataTask>();
            }
            else
            {
                if (this.taskGroupFinishDict.Count > 0)
                {
                    this.taskGroupFinishDict.Clear();
                }
            }

            this.iconItem.SetContent(info.playerIcon, info.playerUid, info.vipId);

            // Add-friend is visible only for Stranger; other non-Own types see the profile without
            // it. On each render its click is rebound to this player's sid.
            uGUIPlayTool.ToggleVisible(this.button, this.infoType == PlayerInfoType.Stranger);
            if (this.button.Visiable)
            {
                this.button.ResetArgEvent<string>(OnFriendAddRequest, info.playerSid, EventTriggerType.PointerClick);
            }

            this.support_Button.gameObject.SetActive(false);
            this.btnQuit.gameObject.SetActive(false);
        }

        // Always opens on the achievement tab, which also refills the achievement rows.
        OnToggle(true);

        // oInfo stays null for the own view, so SetBlueVipIcon falls back to the QQ user's own
        // blue-VIP info.
        SetBlueVipIcon(oInfo);
    }

    void SetBlueVipIcon(QQBlueVipInfo info = null)
    {
        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(info == null ? QQBP.getInstance().QQUserInfo.blueVipInfo : info);
        }
    }

    void SetRabbitListData()
    {
        Transform trans = rabbitTmp.transform.parent;
        // Row objects and their components are synced to rabbitList.Count before indexing, so the
        // loop relies on rabbitCmpList[i] existing for each rabbit.
        uGUIPlayTool.SyncDynamicScrList(this.rabbitGoList, this.rabbitTmp, trans, this.rabbitList.Count);
        uGUIPlayTool.SyncComponentList<UIRabbitImageItem>(this.rabbitGoList, this.rabbitCmpList);
        for (int i = 0; i < this.rabbitList.Count; i++)
        {
            this.rabbitCmpList[i].SetContent(this.rabbitList[i]);
        }
    }

    void SetAchieveListData()
    {
        Dictionary<int, DataTask> dict = QuestManager.Instance.QuestGroupIdDict;
        int index = 0;
        // Walks the quest groups with a separate index into achieveCmpList, matching the rows
        // built in Awake. A finished group shows its finished task unlocked; any other group shows
        // its own task, greyed.
        foreach (KeyValuePair<int, DataTask> pair in dict)
        {
            DataTask task = null;
            if (taskGroupFinishDict.ContainsKey(pair.Key))
            {
                task = taskGroupFinishDict[pair.Key];
                this.achieveCmpList[index].SetContent(task, true);
            }
            else
            {
                //没完成
                this.achieveCmpList[index].SetContent(pair.Value, false);
            }
            index++;
        }
    }

    void OnToggle(bool isAch)
    {
        // The active tab shows its big header and the other tab's small button; e.g. isAch true
        // shows achieveBig, rabbitSmall and the achievement scroll.
        this.achieveBig.SetActive(isAch);
        this.achieveSmall.SetActive(!isAch);
        this.rabbitBig.SetActive(!isAch);
        this.rabbitSmall.SetActive(isAch);

        this.rabbitScr.SetActive(!isAch);
        this.achieveScr.SetActive(isAch);

        if (isAch)
        {
            SetAchieveListData();
        }
        else
        {
            SetRabbitListData();
        }
    }
}
