/// <summary>
/// Attribute identifiers with fixed, non-contiguous codes from 10001 to 10250. A member's value is
/// its code rather than its position, so reordering members is harmless but changing a number
/// changes the identifier.
/// </summary>
public enum BpAttributeType
{
    MaxHpFinal = 10001,                             //初始最大hp
    AtkFinal = 10021,                              //冲刺数值
    AcceSpdFinal = 10031,                          //加速度
    MaxSpdFinal = 10041,                           //最大速度
    NitroCustomSpd = 10211,                        //氮气冲刺消耗速度
    NitroEmissionSpeed = 10233,                    //氮气冲刺兔子跑步速度
    MaxNitroFinal = 10071,                         //初始氮气最大数值
    ScoreAddition = 10183,                             //分数加成
    FinalGoldModelPer = 10234,
    FinalEnergyModelPer = 10235,
    FinalMaxSpeedModelPer = 10236,
    RaceResultGoldAddtion = 10173,                  //结算金币加成
    FinalEnergy = 10248,                           //初始能量值
    FinalMultiple = 10250,                         //倍率加成
}
