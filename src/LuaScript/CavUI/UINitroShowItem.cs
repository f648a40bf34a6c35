/*
 * A list entry that shows one nitro core and handles its two click targets. SetContent stores the
 * core and sets up the entry: the red dot comes from the player's list of cores that can be
 * upgraded, and the owned, max-level and price nodes are switched on or off to match. The click
 * handlers read the stored core when they run, so SetContent must be called before the buttons are
 * used. The large area equips an owned core, or swaps it into a treasure run when the current
 * screen was opened with a treasure type. Otherwise it opens the upgrade screen. The bottom button
 * buys unowned cores after a confirmation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINitroShowItem : UIScriptItem
{
    public SingleUIResponse bigBtn;

    public SingleUIResponse bottomBtn;

    public GameObject isOwnNode;
    public GameObject normalNode;
    public GameObject isUsed;
    public Text name;
    public Text lvText;
    public Text descContent;
    public Text freeMessage;
    public Text price1;
    public Text pushSpeed;
    public GameObject levelUpNode1;
    public GameObject maxNode1;
    public GameObject buyNode;

    public GameObject red;

    public GameObject Finger;

    /// <summary>
    /// Set by SetContent and read by every click handler at click time, so a list can rebind
    /// entries without wiring the buttons again.
    /// </summary>
    private NitroCoreInfo nitroCoreInfo;

    void Awake()
    {
        InitBtn();
    }

    public void SetContent(NitroCoreInfo info)
    {
        List<int> canUpdates = GameManager._Player.canUpgradeCores;
        if (canUpdates.Contains(info.Id))
        {
            red.Visible(true);
        }
        else
        {
            red.Visible(false);
        }
        this.nitroCoreInfo = info;

        // The guide finger starts hidden and only reappears for the worn core while the
        // first-click guide flag is still set.
        Finger.Visible(false);

        if (info.IsWearedCore)
        {
            if (GameManager.isfirstClickCore)
                Finger.Visible(true);
            else
                Finger.Visible(false);

            isUsed.SetActive(true);
            normalNode.Visible(false);
            this.descContent.text = ExtensionFunction.GetLanguage(info.BaseInfo.coreDesc);
            // The speed is stored in hundredths, so for example 1250 shows as "+12.5%".
            pushSpeed.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("attr_1023") + "+" + ((info.NowProperty.emissionSpeed / 100f).ToString().GetLanguage()) + "%";
        }
        else
        {
            isUsed.SetActive(false);
            normalNode.Visible(true);
            // Cores that are not worn get tinted text through rich-text color tags around the
            // localized description.
            this.descContent.text = "<color=#608fa8>" + ExtensionFunction.GetLanguage(info.BaseInfo.coreDesc) + "</color>";
            pushSpeed.text = "<color=#065888>" + SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("attr_1023") + "+" + (info.NowProperty.emissionSpeed / 100f).ToString().GetLanguage() + "%</color>";
        }


        name.text = ExtensionFunction.GetLanguage(info.BaseInfo.coreName);

        if (info.IsHas)
        {
            lvText.Visible(true);
            lvText.text = "LV." + info.NowLevel;

            isOwnNode.SetActive(false);
            buyNode.SetActive(false);

            if (info.IsMaxLevel)
            {
                maxNode1.SetActive(true);
                levelUpNode1.SetActive(false);
            }
            else
            {
                maxNode1.SetActive(false);
                levelUpNode1.SetActive(true);
            }

            freeMessage.Visible(false);
            price1.Visible(false);

        }
        else
        {
            lvText.Visible(false);
            isOwnNode.SetActive(true);

            buyNode.SetActive(true);

            maxNode1.SetActive(false);
            levelUpNode1.SetActive(false);


            // Any buy type other than Gold is priced in diamonds. The prefix also names the
            // currency icon prefab that is loaded onto the buy node.
            bool isGoldBuy = (nitroCoreInfo.BuyType == CoreBuyType.Gold);
            var prefixStr = isGoldBuy ? "Gold" : "Diamond";
           
            price1.Visible(true);
            price1.text = isGoldBuy ? nitroCoreInfo.BaseInfo.goldCost.ToString() : nitroCoreInfo.BaseInfo.diamonCost.ToString();
            Image image = buyNode.GetComponent<Image>();
            uGUIPlayTool.LoadTextruePrefab(prefixStr, image, true);

            freeMessage.Visible(false);

            normalNode.Visible(true);
        }
    }

    void InitBtn()
    {
        bigBtn.ResetEvent(() =>
        {
            OnClickChoose();
        }, EventTriggerType.PointerClick);


        bottomBtn.ResetEvent(() =>
        {
            OnClickBuy();
        }, EventTriggerType.PointerClick);
    }

    private void OnClickBuy()
    {
        // For an owned core the bottom button works as the upgrade shortcut.
        if (nitroCoreInfo.IsHas)
        {
            OnClick();
            return;
        }

        bool isGoldBuy = (nitroCoreInfo.BuyType == CoreBuyType.Gold);
        // The resource type is 1 for gold and 2 for diamonds. It is passed both to the balance
        // check and to the confirmation dialog.
        int itemType = isGoldBuy ? 1 : 2;
        int price = isGoldBuy ? nitroCoreInfo.BaseInfo.goldCost : nitroCoreInfo.BaseInfo.diamonCost;

                
        // With too little currency nothing happens here and no dialog opens.
        if (ResourceManager.HaveEnoughRes(itemType, price))
        {
            // On confirmation the buy request is sent first and then the tip dialog is closed.
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateCostConfirmArg("tip_diamond_spend",
                itemType, price, delegate { Message_Core.SendBuyCore(nitroCoreInfo.Id); LuaCavManager.PopCavNode(UIRootType.TipMessage); }));
        }
    }

    private void OnClickChoose()
    {
        object from = LuaCavManager.Current.csharpScript.GetUIPara();   // a treasure type when a treasure run's prepare screen opened it
        // The screen parameter counts as a treasure type only when it is a boxed int between Gold
        // and Box inclusive. Any other value falls through to the equip and upgrade branches.
        if (nitroCoreInfo.IsHas && from is int && (int)from >= (int)TreasureSpaceType.Gold && (int)from <= (int)TreasureSpaceType.Box)
        {
            Message_Level.SendTreasureChangeCore((TreasureSpaceType)(int)from, nitroCoreInfo.Id);
        }
        else if (nitroCoreInfo.IsHas && nitroCoreInfo.IsWearedCore == false )
        {
            // The local selection is updated before the wear request is sent.
            NitroCoreInfoController.Instance.Choosen(nitroCoreInfo );
            Message_Core.SendNitroWearMessage(nitroCoreInfo.Id);
        }
        else
        {
            OnClick();
        }
    }

    private void OnClick()
    {
        // The first click saves the guide stage and clears the flag, so the next SetContent hides
        // the finger.
        if (GameManager.isfirstClickCore)
        {
            Message_Guide.SaveGudieWeaknessStage((int)GuideTouchWeaknessStage.NitroClothes);
            GameManager.isfirstClickCore = false;
        }

        LuaCavManager.PushCavNode(UIRootType.RabbitUpgrade, RabbitOrCoreType.Core, nitroCoreInfo.Id);
    }

}
