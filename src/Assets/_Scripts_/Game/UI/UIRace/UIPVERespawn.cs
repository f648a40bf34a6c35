/*
 * Shows the PVE respawn panel after a loss and sends the player's choice as a level message. Show
 * records the lose type, fills the labels and prices from the race info, and picks either the ad
 * button or the second diamond button. The diamond buttons check the price before sending a
 * respawn message; the ad button does not. The message id is the level id, or the treasure type in
 * treasure races. Giving up sends the race result, or a finish message in GVG, and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPVERespawn : MonoBehaviour
{
    public Text lbLoseType;
    public SingleUIResponse btnRespawn1;
    public Text lbRespawnPrice1;
    public Text lbRespawnInfo1;
    public SingleUIResponse btnRespawn2;
    public Text lbRespawnPrice2;
    public Text lbRespawnInfo2;
    public Image imgDiamond;
    public Text lbRespawn;
    public Text lbFreeRespawn;
    public Text lbDailyFree;
    public SingleUIResponse btnRespawnAd;
    public SingleUIResponse btnGiveup;

    /// <summary>
    /// Set by Show and sent as the lose type by both diamond respawn buttons.
    /// </summary>
    private LoseType _loseType;

    void Awake()
    {
        btnRespawn1.AddEvent(OnBtnRaise1Click, EventTriggerType.PointerClick);
        btnRespawn2.AddEvent(OnBtnRaise2Click, EventTriggerType.PointerClick);
        btnRespawnAd.AddEvent(OnBtnRespwanAdClick, EventTriggerType.PointerClick);
        btnGiveup.AddEvent(OnBtnGiveupClick, EventTriggerType.PointerClick);
    }

    /// <summary>
    /// Option 0 costs pveRespawnDiamond1. Without enough diamonds nothing is sent and the panel
    /// stays open.
    /// </summary>
    void OnBtnRaise1Click()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        bool haveEnoughDiamond = ResourceManager.HaveEnoughRes(ResType.Diamond, raceInfo.pveRespawnDiamond1);
        if (haveEnoughDiamond)
        {
            if (raceInfo.treasureType == TreasureSpaceType.None)
            {
                Message_Level.SendLevelPVERespawnMessage(raceInfo.dataLevel.levelId, (int)_loseType, 0);
            }
            else
            {
                Message_Level.SendLevelPVERespawnMessage((int)raceInfo.treasureType, (int)_loseType, 0);
            }
        }
    }

    void OnBtnRaise2Click()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        bool haveEnoughDiamond = ResourceManager.HaveEnoughRes(ResType.Diamond, raceInfo.pveRespawnDiamond2);
        if (haveEnoughDiamond)
        {
            // GVG has its own respawn message that carries only the level id; other races send
            // option 1 with the lose type.
            if (raceInfo.raceType == RaceType.GVG)
            {
                Message_Level.SendGVGRespawnMessage(raceInfo.dataLevel.levelId);
            }
            else if (raceInfo.treasureType == TreasureSpaceType.None)
            {
                Message_Level.SendLevelPVERespawnMessage(raceInfo.dataLevel.levelId, (int)_loseType, 1);
            }
            else
            {
                Message_Level.SendLevelPVERespawnMessage((int)raceInfo.treasureType, (int)_loseType, 1);
            }
        }        
    }

    /// <summary>
    /// No diamond check is made. The lose type comes from raceInfo, which Show sets to the same
    /// value.
    /// </summary>
    void OnBtnRespwanAdClick()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.treasureType == TreasureSpaceType.None)
        {
            Message_Level.SendLevelPVERespawnMessage(raceInfo.dataLevel.levelId, (int)raceInfo.loseType, 1, "MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp");
        }
        else
        {
            Message_Level.SendLevelPVERespawnMessage((int)raceInfo.treasureType, (int)raceInfo.loseType, 1, "MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp");
        }
        // Incrementing respawnAd makes the next Show hide the ad button, since that button
        // requires respawnAd to be 0.
        raceInfo.respawnAd++;
        SingletonBase<GameManager>.getInstance().ShowUITip("本局结束时播放广告");
    }

    void OnBtnGiveupClick()
    {
        // The lose sound plays only if the player has not respawned in this race.
        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.respawnCount == 0)
        {
            SingletonBase<AudioManager>.GetInstance().Play2DEffect(SoundConstant.EFFECT_LOSE);
        }

        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.GVG)
        {
            Message_Multiplayer.SendFinishGame(SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
        }
        else
        {
            Message_Level.SendLevelResultMessage(SingletonBase<RaceManager>.getInstance().raceInfo,
                SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
        }
        // The panel hides right after the message is sent, whatever the race type.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes only the second price. A price of 0 or -2 is shown as free: the price, the respawn
    /// label and the diamond icon are hidden and the free label is shown. A price of -2 also shows
    /// the daily free tip. Show repeats this logic, so the two must be kept in step.
    /// </summary>
    public void UpdatePrice()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.pveRespawnDiamond2 == 0 || raceInfo.pveRespawnDiamond2 == -2)
        {
            lbFreeRespawn.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("ad_tip_2");
            lbFreeRespawn.gameObject.SetActive(true);
            lbRespawnPrice2.gameObject.SetActive(false);
            lbRespawn.gameObject.SetActive(false);
            imgDiamond.gameObject.SetActive(false);
            if (raceInfo.pveRespawnDiamond2 == -2)
            {
                lbDailyFree.gameObject.SetActive(true);
                lbDailyFree.text = ExtensionFunction.GetLanguage("free_reborn_tip");
            }
            else
            {
                lbDailyFree.gameObject.SetActive(false);
            }
        }
        else
        {
            lbRespawnPrice2.text = raceInfo.pveRespawnDiamond2.ToString();
            lbFreeRespawn.gameObject.SetActive(false);
            lbRespawnPrice2.gameObject.SetActive(true);
            lbRespawn.gameObject.SetActive(true);
            imgDiamond.gameObject.SetActive(true);
            lbDailyFree.gameObject.SetActive(false);
        }
    }

    public void Show(LoseType loseType)
    {
        _loseType = loseType;
        // Hp losses use the HP text; every other lose type gets the time text.
        if (loseType == LoseType.Hp)
        {
            lbLoseType.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("lose_type_hp");
            lbRespawnInfo1.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("reborn");
            lbRespawnInfo2.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("reborn");
        }
        else
        {
            lbLoseType.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("lose_type_time");
            lbRespawnInfo1.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("reborn");
            lbRespawnInfo2.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("reborn");
        }

        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        raceInfo.loseType = _loseType;
        lbRespawnPrice1.text = raceInfo.pveRespawnDiamond1.ToString();
        if (raceInfo.pveRespawnDiamond2 == 0 || raceInfo.pveRespawnDiamond2 == -2)
        {
            lbFreeRespawn.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("ad_tip_2");
            lbFreeRespawn.gameObject.SetActive(true);
            lbRespawnPrice2.gameObject.SetActive(false);
            lbRespawn.gameObject.SetActive(false);
            imgDiamond.gameObject.SetActive(false);
            if (raceInfo.pveRespawnDiamond2 == -2)
            {
                lbDailyFree.gameObject.SetActive(true);
                lbDailyFree.text = ExtensionFunction.GetLanguage("free_reborn_tip");
            }
            else
            {
                lbDailyFree.gameObject.SetActive(false);
            }
        }
        else
        {
            lbRespawnPrice2.text = raceInfo.pveRespawnDiamond2.ToString();
            lbFreeRespawn.gameObject.SetActive(false);
            lbRespawnPrice2.gameObject.SetActive(true);
            lbRespawn.gameObject.SetActive(true);
            imgDiamond.gameObject.SetActive(true);
            lbDailyFree.gameObject.SetActive(false);
        }

        string tipStr = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_raise_info"), 85);
        int packageId = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.packageId;
        // A recommended package is pushed only when the player has one and the global popup flag
        // is on.
        if (packageId != 0 && GameManager.openRecommendBuyPop)
        {
            DataPackage package = SingletonBase<ConfigDataModel>.getInstance().GetPackage(packageId);
            LuaCavManager.PushCavNode(UIRootType.RecommendPackage, package);
        }

        // The ad button replaces the second diamond button when ad respawn is offered, ad slot 2
        // is ready and no ad respawn has been used this race. Otherwise the diamond button shows.
        if (raceInfo.haveAdRespawn 
            && BpBridge.getInstance().isAdReady(2) 
            && raceInfo.respawnAd == 0)
        {
            btnRespawnAd.gameObject.SetActive(true);
            btnRespawn2.gameObject.SetActive(false);
        }
        else
        {
            btnRespawnAd.gameObject.SetActive(false);
            btnRespawn2.gameObject.SetActive(true);
        }
    }
}
