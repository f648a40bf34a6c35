namespace GameConstDefine
{
    // Kinds of red-point state NewStatusManager keeps (its lists are indexed by the number).
    public enum NewStatusDataType
    {
        EquipOwnIcon,
        EquipForgeIcon,
        DaylyQust,
        Achievement
    }
}
