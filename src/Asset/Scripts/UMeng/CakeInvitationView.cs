// The cake contest's pop-up for the alerts the server queued (invitation,
// award, congratulation); CheckPop shows the next one, if any.
using UnityEngine;
using UnityEngine.UI;

public class CakeInvitationView : MonoBehaviour
{
    public GameObject[] alertPanels;        // one per CakeAlertType
    public uGUICommonIcon rewardIcon;
    public SingleUIResponse closeBtn;

    public void CheckPop()
    {
        CakeAlertInfo info = SingletonBase<CakeReadyManager>.getInstance().GetCakeAlertInfo();
        if (info == null)
        {
            this.Visible(false);
            return;
        }
        // The panel index equals the enum value, so alertPanels must follow CakeAlertType's order.
        for (int i = 0; i < alertPanels.Length; i++)
            alertPanels[i].Visible(i == (int)info.alertType);
        if (info.alertType == CakeAlertType.Award || info.alertType == CakeAlertType.Gratullation)
            rewardIcon.ShowIcon(info.rewardId, info.rewardNum, true);
        // Closing calls CheckPop again, which shows the next alert or hides the view when
        // GetCakeAlertInfo returns null.
        closeBtn.ResetEvent(CheckPop);
        this.Visible(true);
    }
}
