/*
 * Builds the first-recharge gift panel each time it renders, from the package whose id the player
 * record holds. It fills title, description, price, discount text and the reward grid, and binds
 * the buy button to an RMB payment request for that package.
 */
using UnityEngine;
using UnityEngine.UI;
using bp.protobuf;

public class FirstRechargeExcute : UIScriptBase
{
	public Text title;
	public Text content;
	public ItemsGrid rwdGrid;
	public Text discountText;
	public SingleUIResponse buyBtn;
	public Text cost;
	[SerializeField]
	public int shopDiamondId = 3;//钻石商店中的组件ID

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void ImplentOnRender()
	{
		int id = GameManager._Player.FirstRechargePackageId;
		DataPackage data = ConfigDataModel.getInstance().GetPackage(id);
		title.text = data.title.GetLanguage();
		content.text = data.describe.GetLanguage();
		cost.text = data.price.ToString();
		discountText.text = string.Format("tip_discount".GetLanguage(),data.discount);
		rwdGrid.CreateRwds(BpUtil.GetRewardItem(data.uiReward).ToLocalBaseList(), false);
		// The handler captures the package read during this render, so a later render rebinds it
		// with fresh data.
		buyBtn.ResetEvent(() => {
			DataPackage dataP = data;
            Message_Pay.SendRMBPayMsg(null, dataP.payProductCode, (int)dataP.price, 0, 0, dataP.packageId, string.Empty);
		}, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		base.ImplentOnRender();
	}

	protected override void CloseOnRender()
	{
		base.CloseOnRender();
	}

}
