// A row of the cake contest ranking (CakeView.RankGrid's cells): the rank
// (its sprite for the top three), the player, the score and the rising mark of CakeReadyManager's row at its index.
using UnityEngine;
using UnityEngine.UI;

public class CakeRankItem : MonoBehaviour
{
    public Image rankImg;
    public Text rankTxt;
    public UIPlayerIconItem playerIcon;
    public Text nameTxt;
    public Text scoreTxt;
    public GameObject upGo;

    void ScrollCellIndex(int idx)
    {
        CakeRankInfo info = CakeReadyManager.getInstance().GetInfoByIndex(idx);
        // With no row at this index, the cell keeps whatever it last showed.
        if (info == null)
            return;
        // Ranks up to 3 get a sprite; the number is written for every rank.
        rankImg.Visible(info.rank <= 3);
        if (info.rank <= 3)
            rankImg.sprite = CakeReadyManager.getInstance().GetRankSprite(info.rank);
        rankTxt.text = info.rank.ToString();
        playerIcon.SetContent(info.userIcon, info.userId, info.vipId, Message_Player.SendPlayerInfoMessage);
        nameTxt.text = info.userName;
        scoreTxt.text = info.score.ToString();
        upGo.Visible(info.isUp);
    }
}
