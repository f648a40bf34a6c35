/*
 * Holds a VIP offer read from a message. HasVip is true while leftDays is positive, CanGain asks
 * SystemActivityManager for this id's state, and GetPackage resolves packageId through config,
 * returning null for 0.
 */
namespace DalsarexGame
{
	/// <summary>
	/// VIP活动信息
	/// </summary>
	public class ActivityVipInfo
	{
		public int id;
		public string productCode;
		public string linkType;
		public int leftDays;
		public int diamond;
		public int packageId;

		public ActivityVipInfo (ByteMessage bm)
		{
			id = bm.readInt ();
			productCode = bm.readString ();
			linkType = bm.readString ();
			leftDays = bm.readInt();
			diamond = bm.readInt ();
			packageId = bm.readInt ();
		}

		public bool HasVip ()
		{
			return leftDays > 0;
		}

		public bool CanGain()
		{
			QuestState state = SingletonBase<SystemActivityManager>.getInstance().GetVipState(id);
			return state == QuestState.Gain;
		}

		public DataPackage GetPackage ()
		{
			if (packageId != 0)
			{
				return SingletonBase<ConfigDataModel>.getInstance().GetPackage(packageId);
			}

			return null;
		}
		
	}
}
