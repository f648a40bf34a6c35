/*
 * Holds one equipment definition read from an XML element. initWithXml copies the attributes, then
 * calls InitSubXml, which parses equipInitialAttr into attributeList. SkillDesc looks up text
 * through ConfigDataModel on every read, using skillId and skillLv. DeepClone copies every
 * property and gives the clone its own attributeList.
 */
using UnityEngine;
using System;
using System.Security;
using System.Collections.Generic;


public class DataEquipBase
{
    /// <summary>
    /// Read from equip_skill_lv; together with skillId, it picks the skill row that SkillDesc
    /// reads.
    /// </summary>
    public int skillLv;
	public List<AttributeReveal> attributeList = new List<AttributeReveal>();
    public DataEquipBase()
    {

    }

    public int equipId { get; set; }

    public string equipName { get; set; }

    public int equipQuality { get; set; }

    public string equipIcon { get; set; }

    public string equipDes { get; set; }

    public int equipExclusive { get; set; }

    public string unlockCondition { get; set; }

    public string equipCompoundObj { get; set; }

    public string equipInitialAttr { get; set; }

    /// <summary>
    /// Loaded from the equip_initial_skill attribute.
    /// </summary>
    public int skillId { get; set; }

    public string equipInitialExtraSkill { get; set; }

    public int equipPurchasePrice { get; set; }

    public string equipFromDes { get; set; }

    public int equipChipId { get; set; }

    public int equipChipCount { get; set; }

	public int equipUniversalChipCount{ get; set; }

    public int resolveEquipReward { get; set; }


	public string SkillDesc
	{
		get
		{
			// Needs ConfigDataModel to be loaded. The skill row gives a description key, which
			// GetBpWordById then turns into text.
			string desKey = SingletonBase<ConfigDataModel>.getInstance().GetSkill(skillId, skillLv).skillDesc;
			return SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(desKey);
		}
	}


	/// <summary>
	/// equipInitialAttr must be set first. It is a comma-separated list of id_value pairs, so
	/// "1_50,3_20" yields AttributeReveal(1,50) and AttributeReveal(3,20). Clearing first lets the
	/// method run again without duplicating entries. An empty string throws in int.Parse.
	/// </summary>
	public void InitSubXml()
	{
		attributeList.Clear();
		String[] attrArr = equipInitialAttr.Split(',');
		foreach (var item in attrArr) {
			String[] paramArr =  item.Split('_');
			var reveal = new AttributeReveal(int.Parse(paramArr[0]), int.Parse(paramArr[1]));
			attributeList.Add(reveal);
		}
	}


    public void initWithXml(SecurityElement child)
    {
        equipId = int.Parse(child.Attribute("equip_id"));
        equipName = child.Attribute("equip_name");
        equipQuality = int.Parse(child.Attribute("equip_quality"));
        equipIcon = child.Attribute("equip_icon");
        equipDes = child.Attribute("equip_des");
        equipExclusive = int.Parse(child.Attribute("equip_exclusive"));
        unlockCondition = child.Attribute("unlock_condition");
        equipCompoundObj = child.Attribute("equip_compound_obj");
        equipInitialAttr = child.Attribute("equip_initial_attr");
        skillId = int.Parse(child.Attribute("equip_initial_skill"));
        equipInitialExtraSkill = child.Attribute("equip_initial_extra_skill");
        equipPurchasePrice = int.Parse(child.Attribute("equip_purchase_price"));
        equipFromDes = child.Attribute("equip_from_des");
        skillLv = int.Parse(child.Attribute("equip_skill_lv"));
        equipChipId = int.Parse(child.Attribute("equip_chip_id"));
        equipChipCount = int.Parse(child.Attribute("equip_chip_count"));
        // An attribute missing from the row makes int.Parse throw and stops the load before
        // InitSubXml runs.
        equipUniversalChipCount = int.Parse(child.Attribute("equip_universal_chip_count"));
        resolveEquipReward = int.Parse(child.Attribute("resolveEquipReward"));
		
		// Runs last because InitSubXml reads equipInitialAttr, which is set above.
		InitSubXml();//缓存配置，相当于java的喜闻乐见的中间化
    }

    /// <summary>
    /// attributeList gets a new list built from the source entries, so adding or removing items on
    /// one does not change the other.
    /// </summary>
    public static DataEquipBase DeepClone(DataEquipBase srcData)
    {
        return new DataEquipBase
        {
            equipId = srcData.equipId,
            equipName = srcData.equipName,
            equipQuality = srcData.equipQuality,
            equipIcon = srcData.equipIcon,
            equipDes = srcData.equipDes,
            equipExclusive = srcData.equipExclusive,
            unlockCondition = srcData.unlockCondition,
            equipCompoundObj = srcData.equipCompoundObj,
            equipInitialAttr = srcData.equipInitialAttr,
            skillId = srcData.skillId,
            equipInitialExtraSkill = srcData.equipInitialExtraSkill,
            equipPurchasePrice = srcData.equipPurchasePrice,
            equipFromDes = srcData.equipFromDes,
            skillLv = srcData.skillLv,
            equipChipId = srcData.equipChipId,
            equipChipCount = srcData.equipChipCount,
            equipUniversalChipCount = srcData.equipUniversalChipCount,
            resolveEquipReward = srcData.resolveEquipReward,
            attributeList = new List<AttributeReveal>(srcData.attributeList),
        };
    }
}
