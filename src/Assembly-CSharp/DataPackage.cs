/*
 * Holds one shop package row read from XML and decides which currency buying it costs. GetResType
 * checks IsRecharge first, so any package with a pay product code is priced in RMB whatever its
 * type; only a package without a code is priced by its type. DeepClone copies every field into a
 * new instance, including avAction and ItemNeedNum.
 */
using UnityEngine;
using System;
using System.Security;


public class DataPackage
{
	public Int32	packageId { get; set; }
	public Int32	packageType { get; set; }
	public Int32	itemId { get; set; }
	public String	uiReward { get; set; }
	public Int32	rewardId { get; set; }

	public Int32	minDiamond { get; set; }
	public Int32	maxDiamond { get; set; }
	public Single	minRecharge { get; set; }
	public Single	maxRecharge { get; set; }

	public Int32	discount { get; set; }
	public String	title { get; set; }
	public String	describe { get; set; }
	public Single	price { get; set; }
	public String	payProductCode { get; set; }

	public String	bg_image_url;
	public String	bg_av_action;
	public String	uiDisplayIcon { get; set; }
	public Int32	uiType;

	public PackageUIType packageUIType
	{
		// Casts the raw number; a value with no matching PackageUIType member still casts without
		// error.
		get { return (PackageUIType)uiType; }
	}

	/// <summary>
	/// 从store ui界面打开 显示是否可购买限购道具的界面，通过这个方法 获取到需要花费的资源类型
	/// </summary>
	/// <returns></returns>
	public ResType GetResType()
	{
		// Example: a Gold package, normally Diamond, that has pay_product_code "abc" returns RMB
		// here.
		if (IsRecharge())
		{
			return ResType.RMB;
		}

		switch ((PackageType)packageType)
		{
			case PackageType.Gold:		//金币礼包
				return ResType.Diamond;

			case PackageType.Diamond:	//钻石
				return ResType.RMB;

			case PackageType.Energy:	//体力
				return ResType.Diamond;

			case PackageType.Item:	// 道具礼包
				return ResType.Diamond;

			case PackageType.Limited:	// 限购礼包
				return ResType.RMB;
		}

		// A type outside the listed cases is logged and falls back to Coin.
		Debug.Log("PackageTypeError:" + this.packageType);
		return ResType.Coin;
	}

	/// <summary>
	///从ItemGetUI界面 显示是否可购买道具的界面 要调用这个方法 判断是否是RMB，道具限购也有RMB，所以不可推断
	/// </summary>
	/// <returns></returns>
	public Boolean IsRecharge()
	{
		// Null and empty count alike, so an attribute absent from the XML means the package is not
		// a recharge.
		return !string.IsNullOrEmpty(this.payProductCode);
	}

	public void initWithXml( SecurityElement child )
	{
		// Attributes read with Int32.Parse or Single.Parse are required and a missing one throws,
		// while the strings read directly may stay null.
		packageId = Int32.Parse(child.Attribute("package_id"));
		packageType = Int32.Parse(child.Attribute("package_type"));
		itemId = Int32.Parse(child.Attribute("item_id"));
		uiReward = child.Attribute("ui_reward");
		rewardId = Int32.Parse(child.Attribute("reward_id"));

		minDiamond = Int32.Parse(child.Attribute("min_diamond"));
		maxDiamond = Int32.Parse(child.Attribute("max_diamond"));
		minRecharge = Single.Parse(child.Attribute("min_recharge"));
		maxRecharge = Single.Parse(child.Attribute("max_recharge"));

		discount = Int32.Parse(child.Attribute("discount"));
		title = child.Attribute("title");
		describe = child.Attribute("describe");
		price = Single.Parse(child.Attribute("price"));
		payProductCode = child.Attribute("pay_product_code");

		bg_image_url = child.Attribute("bg_image_url");
		bg_av_action = child.Attribute("bg_av_action");
		uiDisplayIcon = child.Attribute("ui_display_icon");
		uiType = Int32.Parse(child.Attribute("ui_type"));
		// avAction is rebuilt from bg_av_action on every load.
		avAction = new PackageAvActStruct(bg_av_action);
	}

	public static DataPackage DeepClone( DataPackage srcData )
	{
		DataPackage dp = new DataPackage {
			packageId	= srcData.packageId,
			packageType = srcData.packageType,
			itemId		= srcData.itemId,
			uiReward	= srcData.uiReward,
			rewardId	= srcData.rewardId,

			minDiamond	= srcData.minDiamond,
			maxDiamond	= srcData.maxDiamond,
			minRecharge = srcData.minRecharge,
			maxRecharge = srcData.maxRecharge,

			discount	= srcData.discount,
			title		= srcData.title,
			describe	= srcData.describe,
			price		= srcData.price,
			payProductCode = srcData.payProductCode,
			uiDisplayIcon = srcData.uiDisplayIcon,
			bg_image_url = srcData.bg_image_url,
			bg_av_action = srcData.bg_av_action,
			uiType		= srcData.uiType,
			avAction	= srcData.avAction,
			ItemNeedNum = srcData.ItemNeedNum,
		};
		return dp;
	}

	public PackageAvActStruct avAction;
	/// <summary>
	/// ItemNeedNum is not read from XML; DeepClone carries over whatever value was set on the
	/// source.
	/// </summary>
	public Int32 ItemNeedNum;
}
