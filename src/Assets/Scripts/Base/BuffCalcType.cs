public enum BuffCalcType
{
    Value,//数值
    Percent//万分比
}
