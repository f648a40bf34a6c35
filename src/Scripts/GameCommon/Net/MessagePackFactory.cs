/*
 * Static helpers that read fields from a server ByteMessage into the player, rabbit, core and
 * quest models. Each read consumes bytes, so every method must read the fields in exactly the
 * order the server wrote them; an extra or missing read shifts everything after it. Lists are
 * length-prefixed, using either readShort or readArrLength, and each element is read by the model
 * method called in the loop.
 */
using System.Collections.Generic;

/// <summary>
/// 数据包组合及拆分类
/// </summary>
public static class MessagePackFactory
{
	/// <summary>
	/// 解体体力数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncStaminaData(ByteMessage bm)
	{
        GameManager._Player.GetStamina().SyncStaminaFromSrv(bm);
	}

    /// <summary>
    /// 解析核心疲劳数据包
    /// </summary>
    /// <param name="bm"></param>
    public static void SyncCoreFatigueData(ByteMessage bm)
    {
        NitroCoreInfoController.Instance.SyncCoreFatigueData(bm);
    }

	/// <summary>
	/// 解体精力点数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncCoreEnergyData(ByteMessage bm)
	{
        GameManager._Player.GetEnergyInfo().SyncEnergy(bm);
	}

	/// <summary>
	/// 解体炼金数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncGlobalInfo(ByteMessage bm)
	{
		// A short count comes first, then that many entries, each consumed by SetGlobalInfo.
		int i = 0;
		short len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.SetGlobalInfo(bm);
		}
	}

	/// <summary>
	/// Layout: current-level properties, then a byte where 0 means max level. Only below max do the
	/// next level, next-level properties, an upgrade-material list, a one-tap target level, a
	/// one-tap material list and the one-tap package follow.
	/// </summary>
	public static void SyncRabbitLv(RabbitInfo rbtInfo, ByteMessage bm)
	{
		rbtInfo.SetPropertAtLayer(0, bm);
		bool isMax = bm.readByte() == 0 ? true : false;
		if (!isMax)
		{
			rbtInfo.NextLevel = bm.readInt();
			rbtInfo.SetPropertAtLayer(1, bm);
			SpawnBase[] spans;
			short len = bm.readArrLength();
			spans = new SpawnBase[len];
			for (int i = 0; i < len; i++)
			{
				// Each material entry is two ints, an id followed by an amount-like parameter.
				spans[i].id = bm.readInt();
				spans[i].para = bm.readInt();
			}
			rbtInfo.SetUpgradeMats(spans);
			rbtInfo.OneTolevel = bm.readInt();
			len = bm.readArrLength();
			spans = new SpawnBase[len];
			for (int i = 0; i < len; i++)
			{
				spans[i].id = bm.readInt();
				spans[i].para = bm.readInt();
			}
			rbtInfo.SetOneUpgradeMats(spans);
			rbtInfo.SetOneKeyPackage(bm);
		}
		// Set only after the whole block is read, so IsMaxLv is false-to-true or true-to-false
		// only when the read has completed.
		rbtInfo.IsMaxLv = isMax;
	}

	/// <summary>
	/// 解体小兔属性数据包
	/// </summary>
	/// <param name="bm"></param>
	public static RabbitInfo SyncRabbitProp(ByteMessage bm)
	{
		// This overload reads the rabbit id from the stream first; the other expects the caller to
		// have read it already.
		int rabbitId = bm.readInt();
		return SyncRabbitProp(bm, rabbitId);
	}

	/// <summary>
	/// 解体小兔属性数据包
	/// </summary>
	/// <param name="bm"></param>
	/// <param name="rabbitId">小兔Id</param>
	public static RabbitInfo SyncRabbitProp(ByteMessage bm, int rabbitId)
	{
		// The rabbit is looked up on the player rather than created, and only layer 0 (current
		// properties) is updated.
		RabbitInfo rbtInfo = GameManager._Player.GetRabbit(rabbitId);
		rbtInfo.SetPropertAtLayer(0, bm);
		return rbtInfo;
	}

	/// <summary>
	/// 解体小兔加速数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SynceRabbitBlessInfo(ByteMessage bm)
	{
        // Three lists follow, each with a short count: current, next and max bonus constants, with
        // the current and next lists each preceded by their level int.
        GameManager._Player.NowTotalLvl = bm.readInt();
		int i = 0;
		short len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.GetRabbitNowBestWishConstant(bm);
		}
        GameManager._Player.NextTotalLvl = bm.readInt();
		len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.GetRabbitNextBestWishConstant(bm);
		}
		len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.GetRabbitMaxBestWishConstant(bm);
		}
	}

	/// <summary>
	/// 解体小兔基本数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncRabbitBase(RabbitInfo rbtInfo, ByteMessage bm)
	{
		// DressAvId is reset to the new avatar id, discarding any previous dress choice on this
		// rabbit.
		rbtInfo.NowLv = bm.readInt();
		rbtInfo.NowAvId = bm.readInt();
		rbtInfo.DressAvId = rbtInfo.NowAvId;
		rbtInfo.SetMaxProperty(bm);
	}

	/// <summary>
	/// 解体新手任务基础数据包
	/// </summary>
	/// <param name="bm"></param>
	public static QuestServerInfo SynaQuestInfoBase(ByteMessage bm)
	{
		QuestServerInfo info = new QuestServerInfo();
		info.id = bm.readInt();
        info.status = bm.readByte();
		info.param = bm.readInt();
		// Only status 3 carries the trailing long, so callers must not expect dataLong for other
		// statuses.
		if (info.status == 3)
		{
			info.dataLong = bm.readLong();
		}
		return info;
	}

	/// <summary>
	/// 解体核心基础数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncCorebase(ByteMessage bm, NitroCoreInfo coreInfo)
	{
		coreInfo.SetMaxProperty(bm);
	}

    /// <summary>
    /// 解体推进核心属性
    /// </summary>
    public static void SyncCoreLv(ByteMessage bm, NitroCoreInfo coreInfo)
    {
        coreInfo.NowLevel = bm.readInt();
        coreInfo.SetNowProperty(bm);
        // Same layout as SyncRabbitLv except the level int comes first; a 0 byte means max level
        // and ends the block.
        coreInfo.IsMaxLevel = bm.readByte() == 0;
        if (!coreInfo.IsMaxLevel)
        {
            coreInfo.NextLevel = bm.readInt();
            coreInfo.SetNextProperty(bm);
            SpawnBase[] spans;
            short len = bm.readArrLength();
            spans = new SpawnBase[len];
            for (int i = 0; i < len; i++)
            {
                spans[i].id = bm.readInt();
                spans[i].para = bm.readInt();
            }
            coreInfo.SetUpgradeMats(spans);
            coreInfo.OneToLevel = bm.readInt();
            len = bm.readArrLength();
            spans = new SpawnBase[len];
            for (int i = 0; i < len; i++)
            {
                spans[i].id = bm.readInt();
                spans[i].para = bm.readInt();
            }
            coreInfo.SetOneUpgradeMats(spans);
            coreInfo.SetMoneyUpdatePackage(bm);
        }
    }

	/// <summary>
	/// 解体核心能级研发数据包
	/// </summary>
	/// <param name="bm"></param>
	public static void SyncCoreBlackTec(ByteMessage bm)
	{
        // Same three-list layout as SynceRabbitBlessInfo, applied to the core research constants.
        GameManager._Player.CoreTotalLvl = bm.readInt();
		short len = bm.readShort();
		int i = 0;
		for (; i < len; ++i)
		{
            GameManager._Player.GetNowBlackTecConstant(bm);
		}
        GameManager._Player.CoreNextLvl = bm.readInt();
		len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.GetNextBlackTecConstant(bm);
		}
		len = bm.readShort();
		for (i = 0; i < len; ++i)
		{
            GameManager._Player.GetMaxBlackTecConstant(bm);
		}
	}


	/// <summary>
	/// 解析系统属性
	/// </summary>
    /// <param name="bm"></param>
    public static void SyncSystemConstant(ByteMessage bm, ref PlayerManager plr)
    {
        //体力回复总数 体力上限 竞速体力 珍珠遣散数

        plr.GetStamina().TimeRecoverPerPoint = (int)bm.readFloat();
        plr.GetStamina().MaxPoint = bm.readInt(); ;
        GlobalConstant.ENDLESS_STAMINA_COST = bm.readInt();
        GlobalConstant.WIPE_OUT_MAX_COUNT = bm.readInt();
        CoreFatigueInfo.TimeRecoverPerPoint = (int)bm.readFloat();
        GlobalConstant.LEVEL_CHALLEGE_RESET_COST = bm.readInt();
        // The remaining properties go to GameManager._Player, not to plr.
        GameManager._Player.SetPropery(bm);
    }

    /// <summary>
    /// 解析成就奖励
    /// </summary>
    /// <param name="bm"></param>
    /// <returns></returns>
    public static List<RewardItem> UnpackReward(ByteMessage bm)
    {
        // A short count, then one RewardItem per entry, each constructed from the stream.
        List<RewardItem> list = new List<RewardItem>();
        short len = bm.readShort();
        for (int i = 0; i < len; i++)
        {
            list.Add(new RewardItem(bm));
        }
        return list;
    }

}
