/*
 * Fills one check-in day cell with the reward icon and the day title. It then applies either the
 * normal look or the claimed look, with tick and gray backgrounds, and makes the cell visible.
 */
using UnityEngine;
using UnityEngine.UI;
using BpCsv;

public class QuestCheckInItem : MonoBehaviour
{
    public uGUICommonIcon rwdItem;
    public uGUICommonIcon rwdItem2;
    public GameObject rwd1bg;
    public GameObject rwd1bgGray;
    public GameObject rwd2bg;
    public GameObject rwd2bgGray;
    public GameObject normalTitleBar;
    public Text normalTitle;
    public GameObject alreadyTitleBar;
    public Text alreadyTitle;
    public GameObject tick;

    public void Init(int index, CheckInRewardInfo info, bool showTick)
    {
        // Only the first reward is shown, so info.rewards must hold at least one entry. The second
        // icon, when assigned, shows the same reward.
        RewardLocalBase single = ResourceManager.PackRewardBasePara(info.rewards[0]);
        rwdItem.ShowIcon(single);
        if (rwdItem2)
        {
            rwdItem2.ShowIcon(single);
        }
        // Both title variants get the same text, so either bar can be the one shown.
        normalTitle.text = alreadyTitle.text = string.Format(ExtensionFunction.GetLanguage("sign_date_tip"), info.signDay);
        // showTick true means claimed: the tick, the already-claimed bar and the gray backgrounds
        // show, and the normal bar and backgrounds hide.
        ExtensionFunction.Visible(tick, showTick);
        ExtensionFunction.Visible(normalTitleBar, !showTick);
        ExtensionFunction.Visible(alreadyTitleBar, showTick);
        ExtensionFunction.Visible(rwd1bg, !showTick);
        ExtensionFunction.Visible(rwd1bgGray, showTick);
        ExtensionFunction.Visible(rwd2bg, !showTick);
        ExtensionFunction.Visible(rwd2bgGray, showTick);
        ExtensionFunction.Visible(this, true);
    }
}
