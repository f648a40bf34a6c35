/*
 * Describes one paid store entry, filled either from a server ByteMessage or as an ad entry
 * through Init4Ad. The ByteMessage constructor leaves payId at 0.
 */
using UnityEngine;
using System;
using PayNS;

public class DataRMBStore
{
	/* members */
	// 正常充值内容
	public Int32	payId;
	public Int32	diamondReceiveNum;
	public Int32	diamondFreeNum;
	public Int32	badgeReceiveNum;
	public Int32	badgeFreeNum;

	public Single	rmb;
	public String	DateStartTime;
	public String	DateEndTime;
	public String	payMoneyCode;
	public String	uiIcon;

	public String	payName;
	public String	payDes;

	public Int32	packageId;

	public Byte 	isDouble;
	/* functions */

	public DataRMBStore( Int32 id )
	{
		payId = id;
	}

	public DataRMBStore( ByteMessage bm )
	{
		// Reads must stay in this order to match the message layout; adding or reordering one read
		// shifts every field after it.
		diamondReceiveNum = bm.readInt();
		diamondFreeNum = bm.readInt();
		badgeReceiveNum = bm.readInt();
		badgeFreeNum = bm.readInt();
		rmb = bm.readFloat();
		payMoneyCode = bm.readString();
		payName = bm.readString();
		uiIcon = bm.readString();
		packageId = bm.readInt();
		isDouble = bm.readByte();
	}

	public void Init4Ad()
	{
		// Init4Ad changes only price, code, name, icon and package; the diamond and badge counts
		// keep their values.
		rmb = 0;
		payMoneyCode = "ad";
		payName = String.Empty;
		uiIcon = "Icon/Store/icon_item_31";
		packageId = 0;
	}
}
