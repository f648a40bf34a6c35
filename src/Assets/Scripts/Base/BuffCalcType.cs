public enum BuffCalcType
{
    Value,//数值
    /// <summary>
    /// None aliases Value, both 0, so a 0 may print as either name.
    /// </summary>
    None = Value,
    Percent//万分比
}
