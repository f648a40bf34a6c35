// A cake contest pop-up waiting to be shown (invitation, award, congratulation).
public class CakeAlertInfo
{
    public CakeAlertType alertType;
    /// <summary>
    /// Only Award and Gratullation alerts use these two; CakeInvitationView ignores them for other
    /// types.
    /// </summary>
    public int rewardNum;
    public int rewardId;

    // Message_Cake passes the two ints of an Award/Gratullation alert in reverse order of reading: (type, second, first).
    public CakeAlertInfo(CakeAlertType type, int num, int id)
    {
        alertType = type;
        rewardNum = num;
        rewardId = id;
    }
}
