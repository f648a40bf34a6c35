/*
 * A list entry for one rabbit that mirrors the nitro core entry, with a clothes button and a
 * free-claim state added. SetContent stores the rabbit and sets up the entry: red dot, worn
 * styling, level or max nodes, the avatar icon on the clothes button for owned rabbits, and the
 * price or free-claim node for unowned ones. The worn rabbit is found by comparing the object with
 * the player's racing rabbit, not by id. The clothes button, and the bottom button on owned
 * rabbits, open the upgrade screen for the rabbit's current avatar. Buying goes through a
 * confirmation unless the rabbit can be claimed for free.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRabbitShowItem : UIScriptItem
{
    public SingleUIResponse bigBtn;
    public SingleUIResponse clothBtn;
    public SingleUIResponse bottomBtn;

    public GameObject isOwnNode;
    public GameObject normalNode;
    public GameObject isUsed;
    public Text title;
    public Text lvText;
    public Text descContent;
    public Text freeMessage;
    public Text price1;
    public GameObject levelUpNode1;
    public GameObject buyNode;
    public GameObject maxNode1;
    public GameObject freeGetNode;
    public GameObject red;

    public GameObject Finger;

    private RabbitInfo rabbitInfo;

    void Awake()
    {
        InitBtn();
    }

    public void SetContent(RabbitInfo info)
    {
        List<int> canUpdates = GameManager._Player.canUpgradeRabbits;
        if (canUpdates.Contains(info.Id))
        {
            red.Visible(true);
        }
        else
        {
            red.Visible(false);
        }

        Finger.Visible(false);
        this.rabbitInfo = info;
        // This is a reference comparison, so it matches only if the info object is the same
        // instance the player returns.
        if (info == GameManager._Player.GetOnRaceRabbit())
        {
            if (GameManager.isfirstClickRabbit)
                Finger.Visible(true);
            else
                Finger.Visible(false);

            isUsed.SetActive(true);
            normalNode.Visible(false);
            this.descContent.text = ExtensionFunction.GetLanguage(info.BaseProp.rabbitDesc);
        }
        else
        {
            isUsed.SetActive(false);
            normalNode.Visible(true);
            this.descContent.text = "<color=#608fa8>" + ExtensionFunction.GetLanguage(info.BaseProp.rabbitDesc) + "</color>";
        }


        title.text = ExtensionFunction.GetLanguage(info.BaseProp.rabbitName);

        if (info.IsOwn)
        {
            lvText.Visible(true);
            lvText.text = "LV." + info.NowLv;

            isOwnNode.SetActive(false);
            buyNode.SetActive(false);

            if (info.IsMaxLv)
            {
                maxNode1.SetActive(true);
                levelUpNode1.SetActive(false);
            }
            else
            {
                maxNode1.SetActive(false);
                levelUpNode1.SetActive(true);
            }
            freeGetNode.Visible(false);
            price1.Visible(false);
            freeMessage.Visible(false);

            // The clothes button's parent is shown only for owned rabbits, and its icon comes from
            // the config for the current avatar.
            clothBtn.transform.parent.Visible(true);
            var info2 = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(rabbitInfo.NowAvId);
            Image image = clothBtn.gameObject.GetComponent<Image>();
            uGUIPlayTool.LoadTextruePrefab(info2.avatIcon, image);
        }
        else
        {
            freeGetNode.Visible(false);
            lvText.Visible(false);
            isOwnNode.SetActive(true);
            buyNode.SetActive(true);

            maxNode1.SetActive(false);
            levelUpNode1.SetActive(false);

            clothBtn.transform.parent.Visible(false);

            price1.text = rabbitInfo.BaseProp.afterPrice.para.ToString();
            price1.Visible(true);
            Image image = buyNode.GetComponent<Image>();
            // The price's item id is mapped to a resource type id, which picks the currency icon
            // here and is used in the balance check when buying.
            int tID = ResourceManager.GetResTypeId(rabbitInfo.BaseProp.afterPrice.id);
            uGUIPlayTool.LoadResPrefab(tID, image);
            // FreeGetAfterDay has three cases. At -1 the message is hidden. Above 0 the message
            // shows the days remaining. At 0 the rabbit can be claimed now. Other negative values
            // leave the buy node as it is.
            if (rabbitInfo.FreeGetAfterDay == -1)
            {
                freeMessage.Visible(false);
            }
            else if (rabbitInfo.FreeGetAfterDay > 0)
            {
                // For 3 days the placeholder {0} in the localized text becomes "3".
                freeMessage.text = "tip_rbtcore_new_9".GetLanguage().Replace("{0}", rabbitInfo.FreeGetAfterDay.ToString());
            }
            else if (rabbitInfo.FreeGetAfterDay == 0)
            {
                // A free claim replaces the price and buy node with the free-get node.
                price1.Visible(false);
                freeMessage.Visible(false);
                buyNode.SetActive(false);
                freeGetNode.Visible(true);

                maxNode1.SetActive(false);
                levelUpNode1.SetActive(false);
            }
        }
    }

    void InitBtn()
    {
        bigBtn.ResetEvent(() =>
        {
            OnClickChoose();
        }, EventTriggerType.PointerClick);

        clothBtn.ResetEvent(() =>
        {
            OnClick();
        }, EventTriggerType.PointerClick);

        bottomBtn.ResetEvent(() =>
        {
            OnClickBuy();
        }, EventTriggerType.PointerClick);
    }

    private void OnClickBuy()
    {
        if (rabbitInfo.IsOwn)
        {
            OnClick();
            return;
        }

        // A free claim sends the purchase request directly, with no balance check and no dialog.
        if (rabbitInfo.FreeGetAfterDay == 0)
        {
            Message_Rabbit.SendRabbitPurchaseMessage(rabbitInfo.Id, rabbitInfo.BaseProp.afterPrice);
        }
        else
        {

            // This price is captured by the confirmation callback and sent with the purchase
            // request.
            SpawnBase purchaseItem=rabbitInfo.BaseProp.afterPrice ;
            int tID = ResourceManager.GetResTypeId(rabbitInfo.BaseProp.afterPrice.id);
           
            // With too little of the resource nothing happens here and no dialog opens.
            if (ResourceManager.HaveEnoughRes(tID, purchaseItem.para))
            {
                LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateCostConfirmArg("tip_diamond_spend",
                    tID, rabbitInfo.BaseProp.afterPrice.para, delegate { Message_Rabbit.SendRabbitPurchaseMessage(rabbitInfo.Id, purchaseItem); LuaCavManager.PopCavNode(UIRootType.TipMessage); }));
            }          
        }
    }

    private void OnClickChoose()
    {
        object from = LuaCavManager.Current.csharpScript.GetUIPara();   // a treasure type when a treasure run's prepare screen opened it
        if (rabbitInfo.IsOwn && from is int && (int)from >= (int)TreasureSpaceType.Gold && (int)from <= (int)TreasureSpaceType.Box)
        {
            // The treasure type is passed as a plain int here.
            Message_Level.SendTreasureChangeRabbit((int)from, rabbitInfo.Id);
        }
        else if (rabbitInfo.IsOwn && rabbitInfo != GameManager._Player.GetOnRaceRabbit())
        {
            // The race request uses the config rabbitId, not the entry's Id.
            Message_Rabbit.SendRabbitGoRaceMessage(rabbitInfo.BaseProp.rabbitId);
        }
        else
        {
            OnClick();
        }
    }

    private void OnClick()
    {
        if (GameManager.isfirstClickRabbit)
        {
            Message_Guide.SaveGudieWeaknessStage((int)GuideTouchWeaknessStage.RabbitClothes);
            GameManager.isfirstClickRabbit = false;
        }

        // The upgrade screen is opened with the current avatar id rather than the rabbit id.
        LuaCavManager.PushCavNode(UIRootType.RabbitUpgrade, RabbitOrCoreType.Rabbit, rabbitInfo.NowAvId);
    }


}
