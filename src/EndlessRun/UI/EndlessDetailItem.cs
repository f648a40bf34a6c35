/*
 * Shows one start item for an endless race, with its icon, frame, price and a chosen hook that a
 * click toggles. Init stores the item, resolves its price and clears its chosen flag. OnClick
 * flips that flag and the hook on the same shared DataStartItem, so other code reading isChoosen
 * sees the row's state.
 */
using UnityEngine;
using UnityEngine.UI;
using bp.protobuf;

public class RaceStartItem : MonoBehaviour, IItems<DataStartItem>
{
    public uGUICommonIcon _CommonIcon;
    public SingleUIResponse _IconBtn;
    public GameObject _Hook;
    public Image _PriceIcon;
    public Text _CostText;

    private DataStartItem startItemInfo;
    private RaceOriginType raceType = RaceOriginType.Endless;
    void Start()
    {
        _IconBtn.AddEvent(OnClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    /// <summary>
    /// objs[0] must be a bool, or the cast throws.
    /// </summary>
    public void Init(DataStartItem info, int index, params object[] objs)
    {
        startItemInfo = info;
        name = "raceItem_" + info.startItemId;
        bool isSmallType = (bool)objs[0];
        bool isTreasureBag = info.startItemType == 3;
        // Items of type 3 take the race-type treasure price instead of their own price. The cost
        // is passed by ref, so the VIP sale can change it before it is shown.
        SpawnBase cost = isTreasureBag ? RacePrepareManager.Instance.GetTreasurePrice((int)raceType) : info.itemPrice;
        float sale = GameManager._Player.CaclVipRaceItemSale(ref cost);
        // The price icon and text are filled only when the cost has a positive resource id.
        if (cost.id > 0)
        {
            uGUIPlayTool.LoadResPrefab(cost.id, _PriceIcon);
            _CostText.text = cost.para.ToString();
        }
        uGUIPlayTool.LoadTextruePrefab(info.startItemIcon, _CommonIcon._icon, true);
        if (info.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", _CommonIcon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", _CommonIcon._frame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", _CommonIcon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", _CommonIcon._frame, true);
        }

        int count = RacePrepareManager.Instance.GetEndlessItemNum(info.startItemId);

        // Each Init clears the choice, so a rebuilt list starts with nothing selected.
        if (startItemInfo != null)
        {
            startItemInfo.isChoosen = false;
            _Hook.Visible(false);
        }
    }

    private void OnClick()
    {
        int countValue = RacePrepareManager.Instance.GetEndlessItemNum(startItemInfo.startItemId);

        if (startItemInfo != null)
        {
            if (startItemInfo.isChoosen)
            {
                startItemInfo.isChoosen = false;
                _Hook.Visible(false);
            }
            else
            {
                startItemInfo.isChoosen = true;
                _Hook.Visible(true);
            }
        }
    }
}
