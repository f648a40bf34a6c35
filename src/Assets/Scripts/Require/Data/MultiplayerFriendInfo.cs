/*
 * A friend entry for multiplayer invitations, read from a server message in a fixed field order.
 */
using System;

public class MultiplayerFriendInfo : FriendInfoBase, IComparable<MultiplayerFriendInfo>
{
	public MultiplayerFriendInfo()
	{
	}

	public MultiplayerFriendInfo(ByteMessage bm)
	{
		this.UserId = bm.readString();
		this.UserName = bm.readString();
		this.UserIcon = bm.readString();
		this.VipId = bm.readInt();
		this.blueVipInfo.Unpack(bm);
		this.rabbitCode = bm.readInt();
		this.online = bm.readBool();
		this.divisionId = bm.readInt();
		this.canAsk = bm.readBool();
	}

	int IComparable<MultiplayerFriendInfo>.CompareTo(MultiplayerFriendInfo other)
	{
		// Friends that can be asked come first, then online before offline; for example, an online
		// friend who can be asked sorts ahead of an offline one. A null comparand sorts first.
		if (other == null)
		{
			return 1;
		}
		if (this.canAsk && !other.canAsk)
		{
			return -1;
		}
		if (this.canAsk == other.canAsk && this.online && !other.online)
		{
			return -1;
		}
		if (this.canAsk == other.canAsk && this.online == other.online)
		{
			return 0;
		}
		return 1;
	}

	public bool online;

	public bool canAsk;

	public int divisionId;
}
