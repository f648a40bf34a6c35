/*
 * Holds a gift-package tab read from a message. The base GetOrder comparison and this class's
 * CompareTo both sort by ascending order, so either sort gives one sequence.
 */
namespace DalsarexGame
{
	using System;
	
	/// <summary>
	/// 礼包类型，普通购买礼包，金砖购买，送礼包，vip
	/// </summary>
	public class ActivityWelfareTabInfo : ActivityTabBase, IComparable<ActivityWelfareTabInfo>
	{

		public int id;
		public ActivityWelfareType type;
		public string tabName;
		public int packageId;
		public int order;
		public bool isBuy;
		public bool isAlwaysShow;
		public PakcagePopType popType;
	
		public ActivityWelfareTabInfo (ByteMessage bm)
		{
			id = bm.readInt ();
			int t = bm.readInt ();
			type = (ActivityWelfareType)t;

			tabName = bm.readString ();
			packageId = bm.readInt ();
			order = bm.readInt ();
			// Two bools then a byte cast to PakcagePopType, in the message's order.
			isBuy = bm.readBool ();
			isAlwaysShow = bm.readBool ();
			popType = (PakcagePopType)bm.readByte ();
		}

		public override int GetOrder ()
		{
			return order;
		}
		#region IComparable[ActivityWelfareTabInfo] implementation
		public int CompareTo (ActivityWelfareTabInfo other)
		{
			return order - other.order;

		}	
		#endregion
	}
}
