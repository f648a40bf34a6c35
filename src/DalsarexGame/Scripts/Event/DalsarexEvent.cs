/*
 * Defines the game's event types and the argument structs that travel with them. A DalsarexEvent
 * pairs one DalsarexEventType with an IDalsarexEventArgs value. EventEquals treats two events as
 * the same only when their types match and the args struct's own ArgsEquals agrees. Each args
 * struct picks which of its fields count for equality, so some fields are carried but ignored, and
 * the guide-arrow args never compare equal.
 */
namespace DalsarexGame
{
    /// <summary>
    /// 事件类型.
    /// </summary>
    public enum DalsarexEventType
    {
        /// <summary>
        /// 进入关卡。
        /// </summary>
        EnterLevel = 0,
        /// <summary>
        /// 设置引导箭头的目的地。
        /// </summary>
        SetGuideArrowWidget = 1,
        /// <summary>
        /// 进入关卡详情。
        /// </summary>	
        GoLevelDetail = 2,
        /// <summary>
        /// 兔子升级.
        /// </summary>
        RabbitUpgrade = 3,
        /// <summary>
        /// 兔子选择
        /// </summary>
        RabbitSelected = 4,
        /// <summary>
        /// 兔子选择和升级.
        /// </summary>
        RabbitSelectWithUpgrade = 5,
        /// <summary>
        /// 关闭UI.
        /// </summary>
        CloseCanvas = 6,
        /// <summary>
        /// 打开UI.
        /// </summary>
        ShowCanvas = 7,
        /// <summary>
        /// Rabbit profile更改头像.
        /// </summary>
        SelectAvatar = 8,
        /// <summary>
        /// 兔子进化.
        /// </summary>
        RabbitEvolute = 9,
        /// <summary>
        /// 装备的锻造.
        /// </summary>
        EquipForge = 10,
        /// <summary>
        /// 设备的升级.
        /// </summary>
        EquipUpgrade = 11,
        /// <summary>
        /// 设备的选择.
        /// </summary>
        EquipSelect = 12,
        /// <summary>
        /// 买Rabbit.
        /// </summary>
        BuyRaceItem = 13,
		/// <summary>
		/// boutique detaile
		/// </summary>
		RaceItemBuffDetail = 14,
		/// <summary>
		/// 穿装备.
		/// </summary>
		EquipWear = 15,
		/// <summary>
		/// code system unlock.
		/// </summary>
		SystemUnlock = 16,
		/// <summary>
		/// 核心锻造.
		/// </summary>
		CoreForge = 17,
		/// <summary>
		/// 核心选择.
		/// </summary>
		CoreSelect = 18,
		CreatePlayerDone = 19,	//创建角色完成（Message_Login改名成功后发出）
		/// <summary>
		/// Every member has an explicit value, running 0 to 34 without gaps, so a new member needs
		/// its own unused number.
		/// </summary>
		CoreUpgrade = 20,
		CoreWear = 21,
		CoreTabSelect = 22,
		EquipTabSelect = 23,
		GuideSpriteClose = 24,
		RabbitSelectedOpen = 25,
		GoLadder = 26,
		GoEndless = 27,
		RabbitAvatarOpen = 28,
		AcheiveOpen = 29,
		EquipForgeConfirm = 30,
		GetReward = 31,
		EquipUpgradeOpen = 32,
		RabbitInfoTabOpen = 33,
		BossFly = 34,

    }

    /// <summary>
    /// The constructor sets only the type; args stays null until a caller assigns it.
    /// </summary>
    public class DalsarexEvent
    {
        public DalsarexEventType eventType;
        public IDalsarexEventArgs args;

        public DalsarexEvent(DalsarexEventType evtType) { eventType = evtType; }
        
        /// <summary>
        /// The &amp;&amp; short-circuit means ArgsEquals runs only for matching types, so each args
        /// struct may assume the other side is its own type. When the types match, args must be
        /// non-null on this instance.
        /// </summary>
        public bool EventEquals(DalsarexEvent gEvent)
        {
            return eventType == gEvent.eventType && args.ArgsEquals(gEvent.args);
        }
    }
	
	public struct EnterLevelArgs : IDalsarexEventArgs
	{
		public int levelId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			// The explicit cast unboxes the argument back to this struct; every ArgsEquals below
			// uses the same pattern, and a different struct type makes the cast throw
			// InvalidCastException.
			EnterLevelArgs arg = (EnterLevelArgs) args;
			return levelId == arg.levelId;
		}
	}
	/// <summary>
	/// Because ArgsEquals always returns false, no two SetGuideArrowWidget events compare equal,
	/// whatever widget or justMove they hold.
	/// </summary>
	public struct SetGuideArrowWidgetAgrs : IDalsarexEventArgs
	{
		public UnityEngine.Transform widget;
		public bool justMove;
		// 当只滑动引导时. 不需要判断是否相同.
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			return false;
		}
		
	}
	
	/// <summary>
	/// levelStage is carried but left out of ArgsEquals, so requests for the same level at
	/// different stages count as equal.
	/// </summary>
	public struct GoLevelDetailArgs : IDalsarexEventArgs
	{
		public int levelId;
		public int levelStage;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			GoLevelDetailArgs arg = (GoLevelDetailArgs) args;
			return levelId == arg.levelId;
		}
		
	}
	/// <summary>
	/// Both rabbitId and targetLevel must match; the same rabbit upgraded to another level is a
	/// different event.
	/// </summary>
	public struct RabbitUpgradeArgs : IDalsarexEventArgs
	{
		public int rabbitId;
		public int targetLevel;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			RabbitUpgradeArgs arg = (RabbitUpgradeArgs) args;
			return rabbitId == arg.rabbitId && targetLevel == arg.targetLevel;
		}
	}
	
	public struct RabbitSelectArgs : IDalsarexEventArgs
	{
		public int rabbitId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			RabbitSelectArgs arg = (RabbitSelectArgs) args;
			return rabbitId == arg.rabbitId;
		}
	}
	
	/// <summary>
	/// Only rabbitId is compared; targetLv rides along without affecting equality.
	/// </summary>
	public struct RabbitSelectWithUpgradeArgs : IDalsarexEventArgs
	{
		public int rabbitId;
		public int targetLv;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			RabbitSelectWithUpgradeArgs arg = (RabbitSelectWithUpgradeArgs) args;
			return rabbitId == arg.rabbitId;
		}
	}
	
	/// <summary>
	/// Equal when the same UI root type was closed; ShowUIArgs follows the same rule for opened
	/// roots.
	/// </summary>
	public struct CloseUIArgs : IDalsarexEventArgs
	{
		public UIRootType closedRootType;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			CloseUIArgs arg = (CloseUIArgs) args;
			return closedRootType == arg.closedRootType;
		}
	}
	
	public struct ShowUIArgs : IDalsarexEventArgs
	{
		public UIRootType rootType;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			ShowUIArgs arg = (ShowUIArgs) args;
			return rootType == arg.rootType;
		}
	}
	
	public struct SelectAvatarArgs : IDalsarexEventArgs
	{
		public int avatarId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			SelectAvatarArgs arg = (SelectAvatarArgs)args;
			return avatarId == arg.avatarId;
		}
	}
	
	/// <summary>
	/// Evolutions compare on rabbit and quality together.
	/// </summary>
	public struct RabbitEvoluteArgs : IDalsarexEventArgs
	{
		public int rabbitId;
		public int quality;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			RabbitEvoluteArgs arg = (RabbitEvoluteArgs)args;
			return rabbitId == arg.rabbitId && quality == arg.quality;
		}
	}
	
	public struct EquipForgeArgs : IDalsarexEventArgs
	{
		public int equipId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			EquipForgeArgs arg = (EquipForgeArgs)args;
			return equipId == arg.equipId;
		}
	}
	
	/// <summary>
	/// Compares item and target level together, like RabbitUpgradeArgs.
	/// </summary>
	public struct EquipUpgradeArgs : IDalsarexEventArgs
	{
		public int equipId;
		public int targetLv;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			EquipUpgradeArgs arg = (EquipUpgradeArgs)args;
			return equipId == arg.equipId && targetLv == arg.targetLv;
		}
	}
	
	public struct EquipSelectArgs : IDalsarexEventArgs
	{
		public int equipId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			EquipSelectArgs arg = (EquipSelectArgs)args;
			return equipId == arg.equipId;
		}
	}

	/// <summary>
	/// BuyRaceItemArgs and RaceItemDetailAgrs each compare only raceItemId.
	/// </summary>
	public struct BuyRaceItemArgs : IDalsarexEventArgs
	{
		public int raceItemId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			BuyRaceItemArgs arg = (BuyRaceItemArgs)args;
			return raceItemId == arg.raceItemId;
		}
	}

	public struct RaceItemDetailAgrs : IDalsarexEventArgs
	{
		public int raceItemId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			RaceItemDetailAgrs arg = (RaceItemDetailAgrs)args;
			return raceItemId == arg.raceItemId;
		}
	}

	/// <summary>
	/// Only equipId is compared; the same item worn on another rabbit counts as equal.
	/// </summary>
	public struct EquipWearAgrs : IDalsarexEventArgs
	{
		public int equipId;
		public int rabbitId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			EquipWearAgrs arg = (EquipWearAgrs)args;
			return equipId == arg.equipId;
		}
	}

	public struct SystemUnlockArgs : IDalsarexEventArgs 
	{
		public int systemId;	
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			SystemUnlockArgs arg = (SystemUnlockArgs)args;
			return systemId == arg.systemId;
		}
	}

	/// <summary>
	/// The core forge and core select args compare on coreId alone.
	/// </summary>
	public struct CoreForgeArgs : IDalsarexEventArgs
	{
		public int coreId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			CoreForgeArgs arg = (CoreForgeArgs)args;
			return coreId == arg.coreId;
		}
	}

	public struct CoreSelectArgs : IDalsarexEventArgs
	{
		public int coreId;
		public bool ArgsEquals (IDalsarexEventArgs args)
		{
			CoreSelectArgs arg = (CoreSelectArgs)args;
			return coreId == arg.coreId;
		}
	}
}
