/*
 * Holds one skill-table row: initWithXml copies each attribute, parses the numeric ones, and then
 * splits effect_type and effect_value on ',' into two lists. Entry i of the value list belongs to
 * entry i of the type list.
 */
using System.Collections.Generic;
using System.Security;

public class DataSkill
{
    /// <summary>
    /// Parsed from effectType; it stays empty when effect_type is missing or empty.
    /// </summary>
    public List<int> effectTypeList = new List<int>();
    // one value per effect type; buff ids of one effect are joined by '*'
    public List<string> effectValueList = new List<string>();

    public int skillId { get; set; }

    public int skillLevel { get; set; }

    public string skillName { get; set; }

    public string skillDesc { get; set; }

    public string skillIcon { get; set; }

    public string fxPrefab { get; set; }

    public int fxType { get; set; }

    public string triggerType { get; set; }

    public string triggerValue { get; set; }

    public string effectType { get; set; }

    public string effectValue { get; set; }

    public void initWithXml(SecurityElement child)
    {
        skillId = int.Parse(child.Attribute("skill_id"));
        skillLevel = int.Parse(child.Attribute("skill_level"));
        skillName = child.Attribute("skill_name");
        skillDesc = child.Attribute("skill_desc");
        skillIcon = child.Attribute("skill_icon");
        fxPrefab = child.Attribute("fx_prefab");
        // SecurityElement.Attribute returns null for an absent attribute, and int.Parse then
        // throws, so skill_id, skill_level and fx_type must be present.
        fxType = int.Parse(child.Attribute("fx_type"));
        triggerType = child.Attribute("trigger_type");
        triggerValue = child.Attribute("trigger_value");
        effectType = child.Attribute("effect_type");
        effectValue = child.Attribute("effect_value");
        // The lists are not cleared first, so a second call adds to the first call's entries. For
        // example, effect_type "1,3" gives [1, 3], and effect_value "10,2*4" gives ["10", "2*4"].
        if (!string.IsNullOrEmpty(effectType))
        {
            foreach (string type in effectType.Split(','))
            {
                // int.Parse throws on an empty piece, so an input like "1,,3" fails.
                effectTypeList.Add(int.Parse(type));
            }
        }
        if (!string.IsNullOrEmpty(effectValue))
        {
            effectValueList.AddRange(effectValue.Split(','));
        }
    }
}
