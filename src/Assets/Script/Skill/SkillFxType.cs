// How a skill's effect is shown (skillData.xml fx_type); None plays it once when the skill starts.
public enum SkillFxType
{
    None = 0
}
