/// <summary>
/// None is 0 and stays first so unset fields mean no alert.
/// </summary>
public enum CakeAlertType
{
    None,                           //无
    Invitation,                     //邀请函
    Award,                          //奖品
    Gratullation,                   //恭喜获得
}
