// The kind of a shield buff, taken from the buff table's buff_value.
public enum ShieldType
{
    Normal,
    HitProtect,
    RabbitSkill2
}
