/*
 * Maps one rabbit skill entry to a skill id and level, keeping the unlock condition and UI strings
 * raw as read from XML. DeepClone copies them field by field.
 */
using System;
using System.Security;

public class DataRabbitSkill
{
	public Int32	rabbitSkillId { get; set; }
	public Int32	skillId { get; set; }
	public Int32	skillLevel { get; set; }
	public String	unlockCondition { get; set; }
	public String	unlockUi { get; set; }

	public void initWithXml( SecurityElement child )
	{
		rabbitSkillId = Int32.Parse(child.Attribute("rabbit_skill_id"));
		skillId = Int32.Parse(child.Attribute("skill_id"));
		skillLevel = Int32.Parse(child.Attribute("skill_level"));
		// The two string attributes may be null when absent; only the three integers are required.
		unlockCondition = child.Attribute("unlock_condition");
		unlockUi = child.Attribute("unlock_ui");
	}

	public static DataRabbitSkill DeepClone( DataRabbitSkill srcData )
	{
		DataRabbitSkill rs = new DataRabbitSkill {
			rabbitSkillId = srcData.rabbitSkillId,
			skillId = srcData.skillId,
			skillLevel = srcData.skillLevel,
			unlockCondition = srcData.unlockCondition,
			unlockUi = srcData.unlockUi,
		};
		return rs;
	}
}
