/*
 * Row for one endless-mode start item. Init draws its price, icon, frame, name and description,
 * and sets the hook and the buy and cancel buttons from the shared DataStartItem's isChoosen flag.
 * Buy and cancel flip that flag on the data object itself and update the buttons. Buying also
 * passes the item to EndlessView.CancelSameCoverId.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndlessDetailItem : MonoBehaviour, IItems<DataStartItem>
{    
    public EndlessView endlessView;
    public uGUICommonIcon Icon;
    public Text NameText;
    public Text ContentText;
    public SingleUIResponse _IconBtn;
    public GameObject _Hook;
    public SingleUIResponse _BuyBtn;
    public SingleUIResponse _CancelBtn;
    public Image _PriceIcon;
    public Text _CostText;
    public DataStartItem startItemInfo;

    private RaceOriginType raceType = RaceOriginType.Endless;

    public void Init(DataStartItem info, int index, object[] objs)
    {
        startItemInfo = info;

        //价格
        var isTreasure = info.startItemType == 3;
        // Start item type 3 takes its price from RacePrepareManager for the Endless race; all
        // other types use the item's own price.
        var priceSpawn = isTreasure ? RacePrepareManager.Instance.GetTreasurePrice((int) raceType) : info.itemPrice;
        // A price id of 0 or less leaves the price icon and text untouched.
        if (priceSpawn.id > 0)
        {
            uGUIPlayTool.LoadResPrefab(priceSpawn.id, _PriceIcon);
            _CostText.text = priceSpawn.para.ToString();
        }
        uGUIPlayTool.LoadTextruePrefab(info.startItemIcon, Icon._icon, true);
        // High-layer items (value 1) get the blue frame; all others get the purple one.
        if (info.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/UI_Win_Icon_BlueBG", Icon._bg, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/UI_Win_Icon_PurpleBG", Icon._bg, true);
        }

        _CancelBtn.AddEvent(OnClickCancel);
        _BuyBtn.AddEvent(OnClickBuy);

        ExtensionFunction.Visible(_CancelBtn, false);

        NameText.text = ExtensionFunction.GetLanguage(info.startItemName);
        ContentText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(info.startItemDesc));

        // The hook and the cancel button show when the item is chosen, the buy button otherwise,
        // so exactly one of buy and cancel is visible.
        if (startItemInfo != null)
        {
            if (startItemInfo.isChoosen)
            {
                ExtensionFunction.Visible(_Hook, true);
                ExtensionFunction.Visible(_CancelBtn, true);
                ExtensionFunction.Visible(_BuyBtn, false);
            }
            else
            {
                ExtensionFunction.Visible(_Hook, false);
                ExtensionFunction.Visible(_CancelBtn, false);
                ExtensionFunction.Visible(_BuyBtn, true);
            }
        }
    }

    private void OnClickBuy()
    {
        var num = RacePrepareManager.Instance.GetEndlessItemNum(startItemInfo.startItemId);
        if (startItemInfo != null && !startItemInfo.isChoosen)
        {
            // The flag lives on the DataStartItem, so a later Init with the same data restores the
            // chosen state.
            startItemInfo.isChoosen = true;
            ExtensionFunction.Visible(_Hook, true);
            ExtensionFunction.Visible(_CancelBtn, true);
            ExtensionFunction.Visible(_BuyBtn, false);
            endlessView.CancelSameCoverId(startItemInfo);
        }
    }

    public void OnClickCancel()
    {
        var num = RacePrepareManager.Instance.GetEndlessItemNum(startItemInfo.startItemId);
        if (startItemInfo != null && startItemInfo.isChoosen)
        {
            startItemInfo.isChoosen = false;
            ExtensionFunction.Visible(_Hook, false);
            ExtensionFunction.Visible(_CancelBtn, false);
            ExtensionFunction.Visible(_BuyBtn, true);
        }
    }
}
