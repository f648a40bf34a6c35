public enum LanguageAttriType
{
    MaxHp,                  // 最大生命
    Attack,                 // 冲刺力
    Accelerate,             // 加速度
    MaxSpeed,               // 最大速度
    BeginSpd,               // 初始速度
    MaxNitro,               // 初始氮气量
    JumpHeight,             // 起跳高度
    FallSpd,                // 空中掉落速度
    FallSlipSpd,            // 空中滑翔掉落速度
    ResultNitro,            // 结算氮气加成
    ItemNitro,              // 道具氮气加成
    GoldAddition,           // 金币加成
    ScoreAddition,          // 分数加成
    ExpAddition,            // 经验加成
    QTESpd,                 // 幸运星速度加成
    NitroConsume,           // 氮气消耗率减少
    InitalNitro,            // 初始氮气
    NitroSprintAddition,    // 氮气冲刺速度

    /// <summary>
    /// Pinned to 18, which is also its implicit position after NitroSprintAddition (17). A member
    /// inserted above it would make two names share 18.
    /// </summary>
    ScoreMutlipe =18,            // 分数倍率
    /// <summary>
    /// None is 999 instead of 0, so an unset value reads MaxHp, not None.
    /// </summary>
    None = 999              // 未知类型
}
