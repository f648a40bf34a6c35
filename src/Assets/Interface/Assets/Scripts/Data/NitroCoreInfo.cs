/*
 * Models one nitro core that the player owns or can collect. Setting Id reloads BaseInfo and
 * MaxStarNum from config, and setting NowStar reloads StarInfo, so Id has to be set before
 * NowStar. Server messages fill the current, max and next property snapshots, the upgrade costs
 * and the extra resources of the money packages. The chip count (SplitNum) is not stored here: it
 * is read from and written to the player's item packet under BaseInfo.coreChipId. A locked core is
 * summoned with coreChipCount chips, and an unlocked core evolves one star at a time for
 * StarInfo.upgradeChipCount chips until it reaches MaxStarNum.
 */
using System.Collections.Generic;

public class NitroCoreInfo
{
	/// <summary>
	/// Sets the Id first, which loads BaseInfo, and then applies the defaults: locked, level 1, and
	/// the configured default star.
	/// </summary>
	public NitroCoreInfo(int coreId)
	{
		this.DefultInfo(coreId);
	}

	/// <summary>
	/// Creates an unlocked core with fresh fatigue; BaseInfo and StarInfo stay unset until Id and
	/// then NowStar are assigned.
	/// </summary>
	public NitroCoreInfo()
	{
		this.IsUnlocked = true;
		this.FatigueInfo = new CoreFatigueInfo();
	}

	public int maxNitroLimit { get; set; }

	public int maxCustomSpeed { get; set; }

	public int maxScoreAddition { get; set; }

	public bool IsWearedCore
	{
		get
		{
			// The core counts as worn when its id matches the worn id stored on
			// NitroCoreInfoController.Instance.
			return this.Id == NitroCoreInfoController.Instance.OnWearedCore;
		}
	}

	public CoreFatigueInfo FatigueInfo { get; private set; }

	public DataCoreBase BaseInfo { get; private set; }

	public void DefultInfo(int coreId)
	{
		// This order is required: the Id setter loads BaseInfo, which the next line reads, and the
		// NowStar setter looks up the star row using id.
		this.Id = coreId;
		this.NowStar = this.BaseInfo.coreDefaultStar;
		this.NowLevel = 1;
		this.IsUnlocked = false;
		this.FatigueInfo = new CoreFatigueInfo();
	}

	public string GetSkillDescId()
	{
		// Uses both the skill id and the skill level from the current star row.
		DataSkill skill = SingletonBase<ConfigDataModel>.getInstance().GetSkill(this.StarInfo.coreSkillId, this.StarInfo.coreSkillLevel);
		return skill.skillDesc;
	}

	public RewardLocalBase GetSkilLocalBase()
	{
		// Always uses skill level 1, whereas GetSkillDescId uses the star row's level.
		DataSkill skill = SingletonBase<ConfigDataModel>.getInstance().GetSkill(this.StarInfo.coreSkillId, 1);
		return ResourceManager.PackSkilLocalBase(skill);
	}

	public List<RewardLocalBase> GetSkilList()
	{
		List<RewardLocalBase> list = new List<RewardLocalBase>();
		list.Add(this.GetSkilLocalBase());
		return list;
	}

	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
			// Each assignment reloads the base row and the max star count from ConfigDataModel.
			this.BaseInfo = SingletonBase<ConfigDataModel>.getInstance().GetCoreBaseInfo(this.id);
			this.MaxStarNum = SingletonBase<ConfigDataModel>.getInstance().GetCoreStarNum(this.id);
		}
	}

	public int MaxStarNum { get; private set; }

	public int NowStar
	{
		get
		{
			return this.nowStar;
		}
		set
		{
			this.nowStar = value;
			// Every star change reloads StarInfo for the pair (id, star), so id must already hold
			// the right core.
			this.StarInfo = SingletonBase<ConfigDataModel>.getInstance().GetCoreStarInfo(this.id, this.nowStar);
		}
	}

	public int NowLevel { get; set; }

	public int NextLevel { get; set; }

	public int OneToLevel { get; set; }

	public int Maxlevel { get; set; }

	public int btLevelID { get; set; }

	public int btLevelProperty { get; set; }

	public int btLevelMaxProperty { get; set; }

	public int btStarID { get; set; }

	public int btStarProperty { get; set; }

	public int btStarMaxProperty { get; set; }

	public DataCoreStar StarInfo { get; private set; }

	public string LastStarAddition { get; set; }

	public bool IsMaxLevel { get; set; }

	public bool IsMaxStar
	{
		get
		{
			// True only when nowStar equals MaxStarNum exactly.
			return this.nowStar == this.MaxStarNum;
		}
	}

	public bool IsUnlocked { get; set; }

	public int CostType
	{
		get
		{
			return (int)this.costType;
		}
	}

	public int UpgradeCost { get; set; }

	public int oneCostType
	{
		get
		{
			return (int)this.OneCostType;
		}
	}

	public int OneUpgradeCost { get; set; }

	public string GetSplitOriginWord()
	{
		// Looks up the item row for this core's chip and converts its source-description key into
		// display text.
		string itemFromDes = SingletonBase<ConfigDataModel>.getInstance().GetItemInfo(this.BaseInfo.coreChipId).itemFromDes;
		return SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(itemFromDes);
	}

	public string GetExtraResource(int id)
	{
		// numList is shared state: each call rebuilds it in the dictionary's key order, so
		// GetNumForExtraList(i) returns the amount that pairs with the name at index i of the
		// latest call.
		this.numList.Clear();
		List<string> list = new List<string>();
		foreach (ResType resType in this.OneExtraResource.Keys)
		{
			switch (resType)
			{
			case ResType.Gold:
				list.Add("Gold");
				break;
			case ResType.Diamond:
				list.Add("Diamond");
				break;
			case ResType.CoreEnergy:
				list.Add("Energy");
				break;
			}
			this.numList.Add(this.OneExtraResource[resType]);
		}
		return list[id];
	}

	public string GetMoneyExtraResource(int id)
	{
		// Works like GetExtraResource but reads MoneyExtraResource; both methods overwrite the
		// same numList.
		this.numList.Clear();
		List<string> list = new List<string>();
		foreach (ResType resType in this.MoneyExtraResource.Keys)
		{
			switch (resType)
			{
			case ResType.Gold:
				list.Add("Gold");
				break;
			case ResType.Diamond:
				list.Add("Diamond");
				break;
			case ResType.CoreEnergy:
				list.Add("Energy");
				break;
			}
			this.numList.Add(this.MoneyExtraResource[resType]);
		}
		return list[id];
	}

	public int GetNumForExtraList(int i)
	{
		// Only meaningful after GetExtraResource or GetMoneyExtraResource has filled numList.
		return this.numList[i];
	}

	public void SetNowProperty(ByteMessage bm)
	{
		// The current, max and next-level snapshots are filled separately, and all three feed the
		// ratio and delta methods below.
		this.nowProperty.ConstructProperty(bm);
	}

	public void SetMaxProperty(ByteMessage bm)
	{
		this.maxProperty.ConstructProperty(bm);
	}

	public void SetNextProperty(ByteMessage bm)
	{
		this.nextLerpProperty.ConstructProperty(bm);
	}

	public NitroCoreProperty NowProperty
	{
		get
		{
			return this.nowProperty;
		}
	}

	public NitroCoreProperty MaxProperty
	{
		get
		{
			return this.maxProperty;
		}
	}

	public NitroCoreProperty NextLerpProperty
	{
		get
		{
			return this.nextLerpProperty;
		}
	}

	public int MoneyUpdate { get; set; }

	public int Money { get; set; }

	public int UpgradePackageID { get; set; }

	public int PackageID { get; set; }

	public float GetMaxFinalPropertyPercent(BpAttributeType type)
	{
		float num = 0f;
		switch (type)
		{
		case BpAttributeType.NitroEmissionSpeed:
			// Gives the share of the player's final total for each attribute that this core
			// contributes at max; types not handled here return 0.
			num = this.maxProperty.emissionSpeed / GameManager._Player.finalPropery.FinalNitroEmissionSpeed;
			break;
		case BpAttributeType.ScoreAddition:
			num = this.maxProperty.scoreAddition / GameManager._Player.finalPropery.scoreAddition;
			break;
		case BpAttributeType.MaxNitroFinal:
			num = this.maxProperty.maxNitro / GameManager._Player.finalPropery.FinalMaxNitro;
			break;
		}
		return num;
	}

	public float GetNowMaxPropertyPercent(BpAttributeType type)
	{
		float num = 0f;
		switch (type)
		{
		case BpAttributeType.NitroEmissionSpeed:
			// Gives the ratio of this core's current value to its max for the chosen attribute;
			// types not handled here return 0.
			num = this.nowProperty.emissionSpeed / this.maxProperty.emissionSpeed;
			break;
		case BpAttributeType.ScoreAddition:
			num = this.nowProperty.scoreAddition / this.maxProperty.scoreAddition;
			break;
		case BpAttributeType.MaxNitroFinal:
			num = this.nowProperty.maxNitro / this.maxProperty.maxNitro;
			break;
		}
		return num;
	}

	public float GetPropertyAdd(BpAttributeType type)
	{
		float num = 0f;
		switch (type)
		{
		case BpAttributeType.NitroEmissionSpeed:
			// Gives the gain from the next upgrade: emission speed and score addition are divided
			// by 100 (250 to 400 gives 1.5), while max nitro is the raw difference.
			num = (this.nextLerpProperty.emissionSpeed - this.nowProperty.emissionSpeed) / 100f;
			break;
		case BpAttributeType.ScoreAddition:
			num = (this.nextLerpProperty.scoreAddition - this.nowProperty.scoreAddition) / 100f;
			break;
		case BpAttributeType.MaxNitroFinal:
			num = this.nextLerpProperty.maxNitro - this.nowProperty.maxNitro;
			break;
		}
		return num;
	}

	public float GetMaxNitroPer()
	{
		// Multiplying by 1f makes this a float division; for example, 30 of 120 gives 0.25.
		return 1f * this.NowProperty.maxNitro / this.MaxProperty.maxNitro;
	}

	public float GetCustomSpeedPer()
	{
		return 1f * this.NowProperty.emissionSpeed / this.MaxProperty.emissionSpeed;
	}

	public float GetScoreAddtionPer()
	{
		return 1f * this.NowProperty.scoreAddition / this.MaxProperty.scoreAddition;
	}

	public bool CanEvolute
	{
		get
		{
			// A core can evolve only when it is unlocked and below its max star.
			return this.IsUnlocked && this.nowStar < this.MaxStarNum;
		}
	}

	public bool CanSummon
	{
		get
		{
			// A core can be summoned only while it is locked and the player holds at least
			// coreChipCount chips.
			return !this.IsUnlocked && this.SplitNum >= this.BaseInfo.coreChipCount;
		}
	}

	public bool CanUpgrade()
	{
		// Upgrading needs an unlocked core below max level and enough gold for UpgradeCost.
		return this.IsUnlocked && !this.IsMaxLevel && GameManager._Player.HaveEnoughRes(ResType.Gold, this.UpgradeCost);
	}

	public bool CanFatigueRepair
	{
		get
		{
			// Checks gold through ResourceManager, whereas CanFatigueRepairRace checks it through
			// GameManager._Player; the two are otherwise the same.
			return this.IsUnlocked && !this.FatigueInfo.IsMax && ResourceManager.HaveEnoughRes(ResType.Gold, this.FatigueInfo.GetRepairCost(this.StarInfo.repairCoinCost));
		}
	}

	public bool CanFatigueRepairRace
	{
		get
		{
			return this.IsUnlocked && !this.FatigueInfo.IsMax && GameManager._Player.HaveEnoughRes(ResType.Gold, this.FatigueInfo.GetRepairCost(this.StarInfo.repairCoinCost));
		}
	}

	public int GoldRepairCost
	{
		get
		{
			return this.FatigueInfo.GetRepairCost(this.StarInfo.repairCoinCost);
		}
	}

	public void SpendForEvolute()
	{
		// Chips are deducted by writing back through SplitNum to the item packet.
		this.SplitNum -= this.StarInfo.upgradeChipCount;
	}

	public void SpendForSummon()
	{
		this.SplitNum -= this.BaseInfo.coreChipCount;
	}

	public void FullFatigueAfterPurchase()
	{
		int repairCost = this.FatigueInfo.GetRepairCost(this.StarInfo.repairCoinCost);
		this.FatigueInfo.FullFatigueAfterPurchase();
	}

	public int SplitNum
	{
		get
		{
			int result;
			// Read fresh from the item packet on every access, as the count that HaveItem returns
			// through its out parameter.
			GameManager._Player.GetItemPacket().HaveItem(this.BaseInfo.coreChipId, out result);
			return result;
		}
		set
		{
			GameManager._Player.GetItemPacket().SetItemNum(this.BaseInfo.coreChipId, value);
		}
	}

	public void GainSplit(int num)
	{
		// Adds chips with a get followed by a set on the item packet.
		this.SplitNum += num;
	}

	public string GetSplitProcessStr()
	{
		string result;
		// A locked core shows progress toward summoning, an unlocked core below max star shows
		// progress toward the next star, and a core at max star shows only the raw chip count.
		if (this.IsUnlocked)
		{
			if (this.IsMaxStar)
			{
				result = this.SplitNum.ToString();
			}
			else
			{
				result = string.Format("{0}/{1}", this.SplitNum, this.StarInfo.upgradeChipCount);
			}
		}
		else
		{
			result = string.Format("{0}/{1}", this.SplitNum, this.BaseInfo.coreChipCount);
		}
		return result;
	}

	public int GetEvoBtnText()
	{
		int result;
		// Follows the same three cases as GetSplitProcessStr to choose the chip count shown on the
		// evolve button.
		if (this.IsUnlocked)
		{
			if (!this.IsMaxStar)
			{
				result = this.StarInfo.upgradeChipCount;
			}
			else
			{
				result = this.SplitNum;
			}
		}
		else
		{
			result = this.BaseInfo.coreChipCount;
		}
		return result;
	}

	public float GetSplitProcess()
	{
		float result;
		if (this.IsUnlocked)
		{
			if (this.IsMaxStar)
			{
				result = 1f;
			}
			else
			{
				// For example, 3 chips against 10 needed gives 0.3.
				result = (float)this.SplitNum / (float)this.StarInfo.upgradeChipCount;
			}
		}
		else
		{
			result = (float)this.SplitNum / (float)this.BaseInfo.coreChipCount;
		}
		return result;
	}

	public float GetSplitPer()
	{
		// The result is floored at 0.2; for example, a progress of 0.05 becomes 0.2.
		return (this.GetSplitProcess() <= 0.2f) ? 0.2f : this.GetSplitProcess();
	}

	public bool NeedRedTip
	{
		get
		{
			// True for any unlocked core, and for a locked core that can be summoned.
			return this.IsUnlocked || this.CanSummon;
		}
	}

	public void SetUpgradeMats(SpawnBase[] mats)
	{
		this.upgradeMats = mats;
		// An empty list means cost type CoreEnergy at zero cost. Otherwise each entry with id 1001
		// (Gold), 1002 (Diamond) or 1019 (DalsarexBadge) overwrites the cost, so the last matching
		// entry wins and other ids are ignored.
		if (mats.Length == 0)
		{
			this.costType = ResType.CoreEnergy;
			this.UpgradeCost = 0;
		}
		else
		{
			foreach (SpawnBase spawnBase in mats)
			{
				switch (spawnBase.id)
				{
				case 1001:
					this.costType = ResType.Gold;
					this.UpgradeCost = spawnBase.para;
					break;
				case 1002:
					this.costType = ResType.Diamond;
					this.UpgradeCost = spawnBase.para;
					break;
				case 1019:
					this.costType = ResType.DalsarexBadge;
					this.UpgradeCost = spawnBase.para;
					break;
				}
			}
		}
	}

	public void SetOneUpgradeMats(SpawnBase[] mats)
	{
		this.upgradeMats1 = mats;
		// Uses the same id mapping for the one-step upgrade, but an empty list defaults to Gold
		// instead of CoreEnergy.
		if (mats.Length == 0)
		{
			this.OneCostType = ResType.Gold;
			this.OneUpgradeCost = 0;
		}
		else
		{
			foreach (SpawnBase spawnBase in mats)
			{
				switch (spawnBase.id)
				{
				case 1001:
					this.OneCostType = ResType.Gold;
					this.OneUpgradeCost = spawnBase.para;
					break;
				case 1002:
					this.OneCostType = ResType.Diamond;
					this.OneUpgradeCost = spawnBase.para;
					break;
				case 1019:
					this.OneCostType = ResType.DalsarexBadge;
					this.OneUpgradeCost = spawnBase.para;
					break;
				}
			}
		}
	}

	public void SetMoneyUpdatePackage(ByteMessage bm)
	{
		// The message reads an amount (int), a package id (int), a count (short), then that many
		// pairs of resource type (int) and amount (int). Existing keys are overwritten and entries
		// are never removed.
		this.MoneyUpdate = bm.readInt();
		this.UpgradePackageID = bm.readInt();
		short num = bm.readShort();
		for (int i = 0; i < (int)num; i++)
		{
			ResType key = (ResType)bm.readInt();
			if (this.OneExtraResource.ContainsKey(key))
			{
				this.OneExtraResource[key] = bm.readInt();
			}
			else
			{
				this.OneExtraResource.Add(key, bm.readInt());
			}
		}
	}

	public void SetMoneyPackage(ByteMessage bm)
	{
		// Uses the same message layout as SetMoneyUpdatePackage but fills MoneyExtraResource.
		this.Money = bm.readInt();
		this.PackageID = bm.readInt();
		short num = bm.readShort();
		for (int i = 0; i < (int)num; i++)
		{
			ResType key = (ResType)bm.readInt();
			if (this.MoneyExtraResource.ContainsKey(key))
			{
				this.MoneyExtraResource[key] = bm.readInt();
			}
			else
			{
				this.MoneyExtraResource.Add(key, bm.readInt());
			}
		}
	}

	public bool NeedFix()
	{
		// durableCost is read as a percent: 15 gives a threshold of 0.15, and the core needs
		// fixing when the fatigue progress is below that threshold.
		float num = (float)this.StarInfo.durableCost * 1f / 100f;
		return this.FatigueInfo.GetProcess() - num < 0f;
	}

	public string GetConditionLang()
	{
		string result;
		// A core with no previous core has no unlock condition text.
		if (this.BaseInfo.previousId == 0)
		{
			result = string.Empty;
		}
		else
		{
			NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(this.BaseInfo.previousId);
			string language = ExtensionFunction.GetLanguage(coreInfo.BaseInfo.coreName);
			List<int[]> coreConditions = this.BaseInfo.coreConditions;
			int num = 0;
			int num2 = 0;
			// Each condition is a [type, value] pair; the values of types 18 and 19 are kept, and
			// a later duplicate overwrites an earlier one.
			for (int i = 0; i < coreConditions.Count; i++)
			{
				int num3 = coreConditions[i][0];
				int num4 = coreConditions[i][1];
				switch (num3)
				{
				case 18:
					num = num4;
					break;
				case 19:
					num2 = num4;
					break;
				}
			}
			// The text key depends on which value is zero: a type-18 value of zero uses
			// condition_2, a type-19 value of zero uses condition_1, and with both set it uses
			// condition_3. If both are zero, condition_2 is used with a value of 0.
			if (num == 0)
			{
				result = string.Format(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("desc_core_condition_2")), language, num2);
			}
			else if (num2 == 0)
			{
				result = string.Format(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("desc_core_condition_1")), language, num);
			}
			else
			{
				result = string.Format(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("desc_core_condition_3")), language, num, num2);
			}
		}
		return result;
	}

	public string GetNitroTailEffectName(bool isBig)
	{
		string str;
		// Stars 5 and up give tier 3, stars 3 to 4 give tier 2, and lower stars give tier 1. For
		// example, 4 stars with isBig gives effect2 + "2_B".
		if (this.nowStar >= 5)
		{
			str = "3";
		}
		else if (this.nowStar >= 3 && this.nowStar < 5)
		{
			str = "2";
		}
		else
		{
			str = "1";
		}
		string name;
		if (isBig)
		{
			name = this.BaseInfo.effect2 + str + "_B";
		}
		else
		{
			name = this.BaseInfo.effect2 + str;
		}
		return name;
	}

	private int id;

	private int nowStar;

	public int MaxLevelSum = 500;

	public int MaxStarSum = 50;

	public CoreListClickType State;

	public bool IsHas;

	public CoreBuyType BuyType;

	/// <summary>
	/// Set by SetUpgradeMats and exposed as an int through CostType.
	/// </summary>
	private ResType costType;

	private ResType OneCostType;

	private NitroCoreProperty nowProperty;

	private NitroCoreProperty maxProperty;

	private NitroCoreProperty nextLerpProperty;

	public Dictionary<ResType, int> OneExtraResource = new Dictionary<ResType, int>();

	public Dictionary<ResType, int> MoneyExtraResource = new Dictionary<ResType, int>();

	/// <summary>
	/// Holds the amounts parallel to the names from the most recent extra-resource lookup.
	/// </summary>
	private List<int> numList = new List<int>();

	private SpawnBase[] upgradeMats;

	private SpawnBase[] upgradeMats1;
}
