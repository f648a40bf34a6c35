/*
 * Drives one tab button of the activity window, set up in one of three roles: a welfare or package
 * tab, the notice tab, or an activity target tab. Each setup writes the label and red point and
 * installs a click handler. That handler stores the chosen notice type, tab ids or package id in
 * the SystemActivityManager singleton and then requests the matching panel data. HandleSetOpen
 * fires the handler from code, which is how the view opens a tab. The red point depends on the
 * role: purchase state for packages, manager state for other welfare types, and a done flag for
 * target tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using BpCsv;

public class SystemActivityTabItem : MonoBehaviour
{
    public UIToggleItem toggle;
    public GameObject fgRedPoint;
    public GameObject bgRedPoint;
    /// <summary>
    /// Set only by SetWelfareTab; it stays null on an item that has never been given a welfare
    /// role.
    /// </summary>
    ActivityWelfareTabInfo welfareTabInfo;
    int curTabIndex;

    public void SetRedPoint(bool state)
    {
        ExtensionFunction.Visible(fgRedPoint, state);
        ExtensionFunction.Visible(bgRedPoint, state);
    }

    public void SetQuestRedPoint()
    {
        bool state = false;
        // Package tabs show the red point while the package is not yet bought; every other type
        // asks the manager.
        if (welfareTabInfo.type == ActivityWelfareType.Package)
        {
            if (welfareTabInfo != null)
            {
                state = !welfareTabInfo.isBuy;
            }
        }
        else
        {
            state = SystemActivityManager.getInstance().GetRedPointState(welfareTabInfo.type);
        }

        SetRedPoint(state);
    }

    /// <summary>
    /// Zero-based index into the manager's target tabs. SetTargetTab sets it and the red point
    /// lookup reads it.
    /// </summary>
    int _id;
    public void SetTargetRedPoint()
    {
        bool state = false;
        if (welfareTabInfo != null)
        {
            // Package and VIP tabs placed in the activity list use the welfare rule instead of the
            // target rule.
            if (welfareTabInfo.type == ActivityWelfareType.Package ||
                welfareTabInfo.type == ActivityWelfareType.WeekVip ||
                welfareTabInfo.type == ActivityWelfareType.MonthVip || 
                welfareTabInfo.type == ActivityWelfareType.SuperVip)
            {
                SetQuestRedPoint();
                return;
            }
        }
        ActivityTargetTabInfo info = SystemActivityManager.getInstance().GetTabInfoByIndex(_id);
        // A missing tab info gives no red point.
        state = (info != null && info.hasActDone);
        SetRedPoint(state);
    }

    public void SetWelfareTab(ActivityWelfareTabInfo info, int index, bool isWelfare, UnityAction<string> changeTitleAct)
    {
        welfareTabInfo = info;
        toggle.SetBtnText(ExtensionFunction.GetLanguage(info.tabName));
        // isWelfare picks the red point rule. Welfare tabs use the quest rule, while package and
        // VIP tabs in the activity list use the target rule.
        if (isWelfare)
        {
            SetQuestRedPoint();
        }
        else
        {
            SetTargetRedPoint();
        }
        toggle.ResetEvent(delegate 
        {
            // Welfare tabs keep the current notice type. In the activity list, each VIP type maps
            // to the notice type of the same name, and any other type counts as Package.
            if (isWelfare)
            { }
            else
            {
                if (info.type == ActivityWelfareType.WeekVip)
                {
                    SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.WeekVip;
                }
                else if (info.type == ActivityWelfareType.MonthVip)
                {
                    SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.MonthVip;
                }
                else if (info.type == ActivityWelfareType.SuperVip)
                {
                    SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.SuperVip;
                }
                else
                {
                    SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.Package;
                }
            }
            // The view later reads these from the manager to choose and fill the package panel.
            SystemActivityManager.getInstance().curWelfareTabInfo = welfareTabInfo;
            SystemActivityManager.getInstance().CurrentPackageId = welfareTabInfo.packageId;
            SystemActivityManager.getInstance().PostGetQuestPanel(welfareTabInfo.type);
            // Logs the tab click. A package id of 0 logs no package id; otherwise the package is
            // looked up by the tab's id and its packageId is logged.
            if (welfareTabInfo.packageId == 0)
            {
                BpBridge.getInstance().DlogCustomEvent("福利_" + ExtensionFunction.GetLanguage(welfareTabInfo.tabName), string.Empty, string.Empty, string.Empty);
            }
            else
            {
                DataPackage dp = ConfigDataModel.getInstance().GetPackage(welfareTabInfo.id);
                BpBridge.getInstance().DlogCustomEvent("福利_" + ExtensionFunction.GetLanguage(welfareTabInfo.tabName), dp.packageId.ToString(), string.Empty, string.Empty);
            }

            // The title callback is optional; the view passes its ChangeTitle.
            if (changeTitleAct != null)
            {
                changeTitleAct(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(info.tabName)));
            }
        });
    }

    public ActivityWelfareType GetQuestType()
    {
        // Returns None until SetWelfareTab has been called, so a fresh item used as notice or
        // target tab never matches a welfare type.
        if (welfareTabInfo == null) return ActivityWelfareType.None;
        return welfareTabInfo.type;
    }

    public void SetNoticeTab(UnityAction<string> changeTitleAct)
    {
        curTabIndex = 0;
        toggle.SetBtnText(ExtensionFunction.GetLanguage("gm_notice"));
        // The notice tab never shows a red point.
        SetRedPoint(false);
        toggle.ResetEvent(delegate
        {
            SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.Notice;
            SystemActivityManager.getInstance().PostActivityPanel();
            if (changeTitleAct != null)
            {
                changeTitleAct(ExtensionFunction.GetLanguage("gm_notice"));
            }
        });
    }

    public void SetTargetTab(int id, UnityAction<string> changeTitleAct)
    {
        curTabIndex = id;
        _id = id;
        // id is zero-based. The tab info is looked up once here, and the click handler uses this
        // same object.
        ActivityTargetTabInfo info = SystemActivityManager.getInstance().GetTabInfoByIndex(id);
        toggle.SetBtnText(ExtensionFunction.GetLanguage(info.name));
        SetTargetRedPoint();
        toggle.ResetEvent(delegate
        {
            SystemActivityManager.getInstance().CurrentNoticeType = ActivityNoticeType.Activity;
            ActivityTargetTabInfo targetInfo = info;
            SystemActivityManager.getInstance().ActivityTabId = targetInfo.id;
            // Marks the manager for a reset, as closing the window also does, before requesting
            // the target info for this tab's id.
            SystemActivityManager.getInstance().isNeedRest = true;
            Message_SystemActivity.SendActivityTargetInfo(targetInfo.id);
            if (changeTitleAct != null)
            {
                changeTitleAct(ExtensionFunction.GetLanguage(targetInfo.name));
            }
        });
    }

    public void HandleSetOpen()
    {
        // Runs the same handler that a user click would, through the toggle.
        toggle.HandleClick();
    }
}
