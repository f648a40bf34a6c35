/*
 * Fills one row of a level ranking list. The row can be in one of three states: an invite-a-friend
 * placeholder, a friend's result, or the player's own result. `SetAddFriend` swaps the info block
 * for an add-friend button. `SetDetail` fills the rank, name, score and icon and applies friend
 * styling. `SetSelf` switches to self styling. Because `SetDetail` always sets friend styling,
 * `SetSelf` has to come after it on the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LevelConstant;
public class UILevelRankItem : UIScriptItem
{
    public Image imgSelfBg;
    public Image imgFriendBg;
    public Text txtRank;
    public Text txtScore;
    public Image imgRank;
    public Text txtSelfName;
    public Text txtFriendName;
    public UIPlayerIconItem playerIcon;
    public GameObject infoGo;
    public Image imgPlus;
    public Text txtAddFriend;
    public SingleUIResponse btnAddFriend;
    /// <summary>
    /// The add-friend controls start hidden. Only `SetAddFriend` shows them.
    /// </summary>
    void Awake()
    {
        btnAddFriend.AddEvent(OnBtnAddFriendClick);
        imgPlus.gameObject.SetActive(false);
        txtAddFriend.gameObject.SetActive(false);
        btnAddFriend.gameObject.SetActive(false);
    }
    void SetAddFriend()
    {
        imgPlus.gameObject.SetActive(true);
        txtAddFriend.gameObject.SetActive(true);
        btnAddFriend.gameObject.SetActive(true);
        infoGo.SetActive(false);
        imgSelfBg.gameObject.SetActive(false);
    }
    void SetDetail(RankLevelInfo srvInfo)
    {
        // Ranks 1 to 3 use a dedicated image such as `Rank/rank_icon_2` and hide the number. Lower
        // ranks use the default image and show the number as text.
        if(srvInfo.rankNo<=3)
        {
            txtRank.gameObject.SetActive(false);
            string rankImgPath = "Rank/rank_icon_"+srvInfo.rankNo;
            uGUIPlayTool.LoadTextruePrefab(rankImgPath,imgRank,true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Rank/rank_icon_default",imgRank,true);
            txtRank.gameObject.SetActive(true);
            txtRank.text = srvInfo.rankNo.ToString();
        }
        // Both name texts get the same name, and the toggles below decide which one is visible.
        txtSelfName.text = srvInfo.playerName;
        txtFriendName.text = srvInfo.playerName;
        txtScore.text = srvInfo.score.ToString();
        playerIcon.SetContent(srvInfo.playerIcon,srvInfo.playerId,srvInfo.vipLv,null);
        imgSelfBg.gameObject.SetActive(false);
        imgFriendBg.gameObject.SetActive(true);
        txtSelfName.gameObject.SetActive(false);
        txtFriendName.gameObject.SetActive(true);
        txtAddFriend.text =SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("invite_friend");
        // The blue VIP badge is only filled for the QQ client, and only when the icon has one.
        if( GameManager.publisher == Publisher.QQClient &&  playerIcon.blueVipIcon != null   ) playerIcon.blueVipIcon.SetContent(srvInfo.blueVipInfo);
    }
    void SetSelf()
    {
        imgSelfBg.gameObject.SetActive(true);
        imgFriendBg.gameObject.SetActive(false);
        txtSelfName.gameObject.SetActive(true);
        txtFriendName.gameObject.SetActive(false);
        if( GameManager.publisher == Publisher.QQClient&& playerIcon.blueVipIcon != null )
        {
            playerIcon.blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }
    void OnBtnAddFriendClick()
    {
        GameHomeland.Ghl.OnFriendEnter((int)FriendEnterType.BTN_CLICK_ADD);
    }
}
