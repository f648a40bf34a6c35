/// <summary>
/// Each member has an explicit value; Orient_Obstacle is 0 and the default.
/// </summary>
public enum BuffOriginType
{
    //障碍物来源
    Orient_Obstacle = 0,
    //氮气来源
    Orient_Nitro = 1,
}
