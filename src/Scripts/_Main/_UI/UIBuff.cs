/*
 * Shows one buff's icon with a timer fill. ShowBuffIcon loads the icon, remembers the task and
 * drains the background over the buff's duration, while HideBuffIcon hides only for the task last
 * shown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIBuff : MonoBehaviour
{
    public Image buffBg1, buffIcon;

    private BuffTask _curBuffTask;

    public void ShowBuffIcon(BuffTask buffTask, DataBuff buff)
    {
        // Buffs with an icon of 0 or less leave the widget unchanged.
        if (buff.icon > 0)
        {
            this.gameObject.SetActive(true);
            _curBuffTask = buffTask;
            // e.g. icon 5 becomes "icon_buff_05".
            string bId = string.Format("icon_buff_{0:D2}", buff.icon);
            uGUIPlayTool.LoadTextruePrefab(bId, buffIcon, true);

            // A duration of 9999 is treated as endless: the fill stays full with no tween.
            if (buffTask.DurationTime == 9999)
            {
                buffBg1.DOKill();
                buffBg1.fillAmount = 1f;
            }
            else
            {
                buffBg1.DOKill();
                buffBg1.fillAmount = 1f;
                buffBg1.DOFillAmount(0.03f, buffTask.DurationTime);
            }
        }
    }

    public void HideBuffIcon(BuffTask buffTask)
    {
        if (_curBuffTask == buffTask)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void UpdateBuffIcon()
    {

    }
}
