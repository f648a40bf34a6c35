/// <summary>
/// Values run from 0 in declaration order, so None is 0 and the default.
/// </summary>
public enum ADType
{
    None,              // 无
    HomeDiamond,       // 主界面钻石
    Respawn,           // 复活
    DoubleReward,      // 双倍奖励
    HomeAp,            // 主页体力
    LevelDiamond,      // 闯关钻石
    LevelAp,           // 闯关体力
    StoreDiamond,      // 商城钻石
}
