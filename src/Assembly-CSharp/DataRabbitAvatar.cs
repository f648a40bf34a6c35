/*
 * Parses one rabbit avatar row from XML and expands two packed strings into objects: the
 * after-unlock price becomes avPriceItem and the attribute string becomes attributeList. DeepClone
 * copies every stored field and gives the clone its own list holding the same AttributeReveal
 * entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System.Globalization;

public class DataRabbitAvatar
{
	public Int32	avatId { get; set; }
	public Int32	avatType { get; set; }
	public Int32	rabbitId { get; set; }
	public Int32	avatQuality { get; set; }
	public String	avatName { get; set; }
	public String	avatDes { get; set; }
	public String	avatIcon { get; set; }
	public Int32	avatDuration { get; set; }
	public String	modelPath { get; set; }
	public String	unlockCondition { get; set; }
	public String	beforeunlockPrice { get; set; }
	public String	afterunlockPrice { get; set; }
	public String	avatAttribute { get; set; }
	public Int32	avatSkill { get; set; }
	public Int32	unlockTicketPrice { get; set; }
	public String	convertPrice { get; set; }
	public Int32	avartIsShow { get; set; }
	public String	avatShowName { get; set; }

	public SpawnBase 					avPriceItem = new SpawnBase();
	public List<AttributeReveal>		attributeList = new List<AttributeReveal>();

	public Boolean  HaveSkill {
		get {
			// A zero or negative avat_skill means the avatar has no skill.
			return this.avatSkill > 0;
		}
	}

	public void initWithXml( SecurityElement child )
	{
		avatId = Int32.Parse(child.Attribute("avat_id"));
		avatType = Int32.Parse(child.Attribute("avat_type"));
		rabbitId = Int32.Parse(child.Attribute("rabbit_id"));
		avatQuality = Int32.Parse(child.Attribute("avat_quality"));
		avatName = child.Attribute("avat_name");
		avatDes = child.Attribute("avat_des");
		avatIcon = child.Attribute("avat_icon");
		avatDuration = Int32.Parse(child.Attribute("avat_duration"));
		modelPath = child.Attribute("model_path");
		unlockCondition = child.Attribute("unlock_condition");
		beforeunlockPrice = child.Attribute("beforeunlock_price");
		afterunlockPrice = child.Attribute("afterunlock_price");
		avatAttribute = child.Attribute("avat_attribute");
		avatSkill = Int32.Parse(child.Attribute("avat_skill"));
		unlockTicketPrice = Int32.Parse(child.Attribute("unlock_ticket_price"));
		convertPrice = child.Attribute("convert_price");
		avartIsShow = Int32.Parse(child.Attribute("avart_is_show"));
		avatShowName = child.Attribute("avat_show_name");

		// afterunlock_price has the form "type_amount": "3_100" gives id GetResTypeId(3) and para
		// 100. Parts beyond the second are ignored, and fewer than two parts throw.
		if (!String.IsNullOrEmpty(this.afterunlockPrice))
		{
			var priceData = this.afterunlockPrice.Split(new []{'_'});
			this.avPriceItem.id = ResourceManager.GetResTypeId(int.Parse(priceData[0]));
			this.avPriceItem.para = int.Parse(priceData[1]);
		}

		// Returning here skips only the attribute list; the price above has already been set.
		if (String.IsNullOrEmpty(this.avatAttribute))
		{
			return;
		}

		// avat_attribute is a comma list of "id_value" pairs: "1_0.5,2_10" adds (1, 0.5) and (2,
		// 10). Values use the invariant culture, so "0.5" reads the same on any device.
		var attributeDatas = this.avatAttribute.Split(',');
		foreach (var attr in attributeDatas)
		{
			var attrData = attr.Split(new[] { '_' });
			var attributeReveal = new AttributeReveal(int.Parse(attrData[0]), Single.Parse(attrData[1], CultureInfo.InvariantCulture));

			// Each call appends, so calling initWithXml twice on one object doubles the list.
			this.attributeList.Add(attributeReveal);
		}
	}

	public static DataRabbitAvatar DeepClone( DataRabbitAvatar srcData )
	{
		DataRabbitAvatar ra = new DataRabbitAvatar {
			avatId		= srcData.avatId,	
			avatType	= srcData.avatType,
			rabbitId    = srcData.rabbitId,
			avatQuality	= srcData.avatQuality,	
			avatName	= srcData.avatName,
			avatDes		= srcData.avatDes,
			avatIcon	= srcData.avatIcon,
			avatDuration = srcData.avatDuration,	
			modelPath	 = srcData.modelPath,
			unlockCondition = srcData.unlockCondition,
			beforeunlockPrice = srcData.beforeunlockPrice,
			afterunlockPrice = srcData.afterunlockPrice,
			avatAttribute = srcData.avatAttribute,
			avatSkill = srcData.avatSkill,
			unlockTicketPrice = srcData.unlockTicketPrice,
			convertPrice = srcData.convertPrice,
			avartIsShow	 = srcData.avartIsShow,
			avatShowName = srcData.avatShowName,
		};

		ra.avPriceItem = srcData.avPriceItem;
		// A new list with the same elements, so adding to or removing from the clone's list leaves
		// the source list unchanged.
		ra.attributeList = new List<AttributeReveal>(srcData.attributeList);

		return ra;
	}
}
