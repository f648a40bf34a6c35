/*
 * Drives one avatar entry in a rabbit's avatar list. Init reads the avatar config and the owning
 * rabbit's state to set the lock and the worn and chosen markers, then wires a detail tap to
 * UpdataAvItem. That tap stores the avatar as the rabbit's DressAvId, swaps the 3D model, fills
 * the name and first attribute, and SetBtn picks the buy, dress or status buttons. Buying goes
 * through a cost confirm dialog whose callback, BuyAv, sends the purchase. A queued action plays a
 * light effect and, 0.8 s later, pulses the global multiplier text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class AvlistItem : MonoBehaviour, IItems<RabbitAvInfo>
{
    public ItemsGrid Avitems;
    public GameObject DetailItems;
    public Text TextName;
    public Image AvIcon;
    public GameObject ChoosenAvIcon;
    public GameObject ChooseAvIcon;
    public GameObject LockIcon;
    public EffectLightControl effectLight;
    public Text MutlipeTxt;
    public Text AttributeListValueText;
    public Text AttributeListNameText;
    public toggleBtnView BtnView;
    public SingleUIResponse BuyBtnItem;
    public SingleUIResponse DressBtnItem;
    public SingleUIResponse AVdetailResponse;

    public GameObject DiscountView;
    public Text DiscountMoneyText;
    public Text AfterMoney;
    public Image BuyTypeIcon;
    public Text Dicount;

    private RabbitAvInfo AvInfo;
    private DataRabbitAvatar DataAv;
    /// <summary>
    /// Holds the list slot from Init until a buy click replaces it with the avatar id; BuyAv sends
    /// only while it is nonzero and then resets it to 0, so one confirm sends at most one purchase.
    /// </summary>
    private int _index;
    private Coroutine MultipleCoroutine;

    public void Init(RabbitAvInfo info, int index, object[] objs)
    {
        AvInfo = info;
        _index = index;
        DataAv = ConfigDataModel.getInstance().GetRabbitAv(AvInfo.avId);
        uGUIPlayTool.LoadTextruePrefab(DataAv.avatIcon, AvIcon);

        // The lock hides when the avatar is owned or is the one the rabbit currently wears.
        if (info.isOwn||AvInfo.avId== GameManager._Player.GetRabbit(DataAv.rabbitId).NowAvId)
        {
            LockIcon.Visible(false);
        }
        else
        {
            LockIcon.Visible(true);
        }
        // ChoosenAvIcon marks the worn avatar and ChooseAvIcon marks the previewed one
        // (DressAvId); a negative DressAvId means nothing is previewed, so the worn avatar also
        // counts as chosen.
        if (AvInfo.avId == GameManager._Player.GetRabbit(DataAv.rabbitId).NowAvId)
        {
            ChoosenAvIcon.Visible(true);
            if (GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId < 0 || GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId == AvInfo.avId)
            {
                ChooseAvIcon.Visible(true);
            }
            else
            {
                ChooseAvIcon.Visible(false);
            }
        }
        else
        {
            if (GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId == AvInfo.avId)
            {
                ChoosenAvIcon.Visible(false);
                ChooseAvIcon.Visible(true);
            }
            else
            {
                ChoosenAvIcon.Visible(false);
                ChooseAvIcon.Visible(false);
            }
        }
        AVdetailResponse.ResetEvent(UpdataAvItem);
    }

    /// <summary>
    /// Records this avatar as the rabbit's DressAvId before redrawing, so the dress button later
    /// sends this id.
    /// </summary>
    private void UpdataAvItem()
    {
        GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId = AvInfo.avId;
        
        Updata3dRect();
        TextName.text = DataAv.avatName.GetLanguage();
        int attributeCount = DataAv.attributeList.Count;
        // Only the first attribute entry is shown; an empty list hides both labels.
        if (attributeCount != 0)
        {
            AttributeListNameText.Visible(true);
            AttributeListValueText.Visible(true);
            AttributeListNameText.text = DataAv.attributeList[0].name;
            AttributeListValueText.text = DataAv.attributeList[0].value;
        }
        else
        {
            AttributeListNameText.Visible(false);
            AttributeListValueText.Visible(false);
        }
        SetBtn();
        // Saves guide stage 2 once while the flag is set, then clears the flag so later taps skip
        // it.
        if (GameManager.isAvClick)
        {
            Message_Guide.SaveGudieWeaknessStage(2);
            GameManager.isAvClick = false;
        }
        LuaCavManager.RefreshCurrCanvas();
    }
    //刷新3d兔子模型
    private void Updata3dRect()
    {
        MainScene.getInstance().ChangeRabbit4Left(AvInfo.avId);
    }

    private void SetBtn()
    {
        DiscountView.Visible(false);
        if (GameManager._Player.GetRabbit(DataAv.rabbitId).IsOwn)
        {
            //拥有兔子显示装备和购买按钮// 0未拥有1未装备2已装备
            if (!AvInfo.isOwn)
            {
                // Price item ids other than Diamond, DalsarexBadge or Gold leave the currency icon
                // as it was.
                switch ((ResType)DataAv.avPriceItem.id)
                {
                    case ResType.Diamond:
                        if (BuyTypeIcon)
                            uGUIPlayTool.LoadTextruePrefab("Diamond", BuyTypeIcon);
                        break;
                    case ResType.DalsarexBadge:
                        if (BuyTypeIcon)
                            uGUIPlayTool.LoadTextruePrefab("DalsarexBadge", BuyTypeIcon);
                        break;
                    case ResType.Gold:
                        if (BuyTypeIcon)
                            uGUIPlayTool.LoadTextruePrefab("Gold", BuyTypeIcon);
                        break;
                }
                BtnView.SetActiveBtn(0);
                if (AvInfo.discount.isDiscount)
                {
                    DiscountView.Visible(true);
                    DiscountMoneyText.Visible(true);
                    // The factor is shown times ten, so 0.5 becomes 5.
                    Dicount.text = (AvInfo.discount.discount * 10).ToString();
                    DiscountMoneyText.text = "x" + DataAv.avPriceItem.para;
                    // The discounted price is truncated, not rounded: para 99 at factor 0.5 gives
                    // 49.5 and shows x49.
                    AfterMoney.text = "x" + (int)(DataAv.avPriceItem.para * AvInfo.discount.discount);
                }
                else
                {
                    DiscountView.Visible(false);
                    DiscountMoneyText.Visible(false);
                    AfterMoney.text = "x" + DataAv.avPriceItem.para;
                }
            }
            else if (AvInfo.isOwn && GameManager._Player.GetRabbit(DataAv.rabbitId).NowAvId != AvInfo.avId)
            {
                BtnView.SetActiveBtn(1);
            }
            else
            {
                BtnView.SetActiveBtn(2);
            }
        }
        else
        {
            // When the rabbit itself is not owned, state 3 is shown and the method returns before
            // the buy and dress handlers are wired.
            BtnView.SetActiveBtn(3);
            return;
        }
        BuyBtnItem.ResetEvent(OnBtnBuyAvClick);
        DressBtnItem.ResetEvent(OnBtnDressAvClick);
    }

    private void OnBtnBuyAvClick()
    {
        bool isDiscount = AvInfo.discount.isDiscount;
        // Uses the same formula as AfterMoney in SetBtn, so the confirmed cost equals the shown
        // one.
        int buyPrice = isDiscount ? (int)(DataAv.avPriceItem.para * AvInfo.discount.discount) : DataAv.avPriceItem.para;
        // With too few resources the click does nothing.
        if (ResourceManager.HaveEnoughRes((ResType)DataAv.avPriceItem.id, buyPrice))
        {
            _index = AvInfo.avId;
            // The effect callback is handed to ResourceManager rather than run here, and the
            // multiplier pulse is scheduled 0.8 s after it fires.
            ResourceManager.SetAct(() =>
            {
                effectLight.ShowEffect(BuyBtnItem.transform.position, effectLight.UpPos.transform.position);
                // Invoke finds the method by its name, so renaming MultipEffect breaks this call.
                Invoke("MultipEffect", 0.8f);
            });
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateCostConfirmArg("tip_diamond_spend", DataAv.avPriceItem.id, buyPrice, BuyAv));
        }
    }
    private void MultipEffect()
    {
        // Scale and tweens are reset first, so a repeated pulse starts from size 1 instead of
        // partway through an animation.
        MutlipeTxt.gameObject.transform.localScale = new Vector3(1, 1, 1);
        MutlipeTxt.DOKill();
        MutlipeTxt.text = "x" + GameManager._Player.GetGlobalMultiple().ToString("0.#");
        // Two yoyo loops of 0.25 s grow the label to 1.8 and shrink it back, 0.5 s in all.
        MutlipeTxt.gameObject.transform.DOScale(new Vector3(1.8f, 1.8f, 1f), 0.25f).SetLoops(2, LoopType.Yoyo);
    }
    private void BuyAv()
    {
        if (_index != 0)
        {
            Message_Rabbit.SendRabbitAvPurchaseMessage(DataAv.rabbitId, _index);
            GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId = AvInfo.avId;
            _index = 0;
        }

        // The tip dialog is popped even when nothing was sent.
        GameManager.PopCanvasBack(UIRootType.TipMessage);
    }

    private void OnBtnDressAvClick()
    {
        // Sends the rabbit's DressAvId, which UpdataAvItem set to the tapped avatar.
        Message_Rabbit.SendRabbitDressMessage(DataAv.rabbitId, GameManager._Player.GetRabbit(DataAv.rabbitId).DressAvId);
    }
}
