/*
 * Reads a platform notice from a message in fixed order: id, title, desc, picture URL, link type,
 * order. hasLinkType is false for a null or empty link type.
 */
namespace DalsarexGame
{

	/// <summary>
	/// 平台公告活动信息
	/// </summary>
	public class ActivityNoticeInfo
	{
		public int id;
		public string title;
		public string desc;
		public string picUrl;
		public string linkType;
		public int order;

		public ActivityNoticeInfo(ByteMessage bm)
		{
			id = bm.readInt();
			title = bm.readString();
			desc = bm.readString();
			picUrl = bm.readString();
			linkType = bm.readString();
			order = bm.readInt();
		}

		public bool hasLinkType ()
		{
			return !string.IsNullOrEmpty(linkType);
		}
	}
}
