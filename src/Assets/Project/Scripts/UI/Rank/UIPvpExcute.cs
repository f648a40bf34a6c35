// The ladder (PVP) arena, UIRootType.Pvp -> "Cav_Pvp". Shows the entry price
// and the win reward of the 7009 reply, opens the ladder rules, and matches through Message_Pvp's own senders.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPvpExcute : UIScriptBase
{
    // 金币入场 (PlayerManager.SetPvpEnterCode: 1001 -> the first price of the 7009 reply)
    private const int ENTER_CODE_GOLD = 1001;

    public Text priceTxt;
    public Text rewardTxt;
    public Text rivalTxt;
    public SingleUIResponse matchBtn;
    public SingleUIResponse ruleBtn;

    protected override void Awake()
    {
        matchBtn.ResetEvent(OnMatchClick, EventTriggerType.PointerClick);
        ruleBtn.ResetEvent(delegate
        {
            LuaCavManager.PushCavNode(UIRootType.PopRule, RewardRuleType.Ladder);
        }, EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        // GetNowPvpPrice reads the price picked by this code, so the code is set first on every
        // render.
        GameManager._Player.SetPvpEnterCode(ENTER_CODE_GOLD);
        PVPPriceInfo price = GameManager._Player.GetNowPvpPrice();
        priceTxt.text = price.priceNum.ToString();
        rewardTxt.text = price.rewardNum.ToString();
        // Cleared on each render; NoteRivalAck fills it once a rival is found.
        rivalTxt.text = string.Empty;
        matchBtn.Visible(true);
    }

    private void OnMatchClick()
    {
        PVPPriceInfo price = GameManager._Player.GetNowPvpPrice();
        // If the player is short of the entry price, nothing is sent and the button stays shown.
        if (!ResourceManager.HaveEnoughRes(price.priceType, price.priceNum))
            return;
        // Hidden so a second match can't be sent; the next render shows it again.
        matchBtn.Visible(false);
        // Init goes out before the match request that carries PvpEnterCode.
        Message_Pvp.SendPvpMatchInitMessage();
        Message_Pvp.SendPvpMatchMessage(GameManager._Player.PvpEnterCode, null);
    }

    // Message_Pvp.OnPVPMatchSuccess: the rival is found, the race follows.
    void NoteRivalAck()
    {
        rivalTxt.text = GameManager._Player.MatchRivalInfo.playerName;
    }

    // Left for the homeland (LuaCavManager.PopCavNode closes the PVP socket and UDP client): a match found gives up its
    // race, which Message_Pvp.OnPVPMatchSuccess set off (RaceManager.ChangeToPVPRace) and could no longer start.
    protected override void CloseOnRender()
    {
        base.CloseOnRender();
        if (GameManager.CurrState == GameStateType.Game_Homeland)
            RaceManager.getInstance().StopAllCoroutines();
    }
}
