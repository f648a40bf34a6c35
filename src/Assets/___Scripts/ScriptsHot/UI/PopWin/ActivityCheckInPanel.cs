/*
 * Builds the check-in page from a CheckInInfo. It fills one reward item per day, chooses which of
 * the claim, VIP and already-claimed buttons to show, and binds their clicks. When the player has
 * the seven-day free rabbit, it also places a 3D avatar over a 2D anchor and plays an action on it
 * in a loop. The coroutine behind that loop is kept in one field so that a later refresh or Close
 * can stop it. tickLayer is shown on refresh and hidden again on Close and OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityCheckInPanel : ActivityPanelBase
{
    public List<QuestCheckInItem> checkInItems = new List<QuestCheckInItem>();
    public SingleUIResponse checkInBtn;
    public GameObject alreadyBtn;
    public SingleUIResponse vipBtn;
    public Transform avPoint;
    public GameObject day7TalkFrame;
    public Text content;

    public GameObject hasRbtRwd;
    public GameObject noRbtRwd;

    public GameObject tickLayer;
    /// <summary>
    /// Holds the single running LoopAction coroutine so it can be stopped before a new one starts.
    /// </summary>
    Coroutine loopActionCor;

    public void RefreshPanel(CheckInInfo info)
    {
        Open();

        ExtensionFunction.Visible(tickLayer, true);
        // Needs at least as many checkInItems as there are check-in entries, otherwise indexing
        // goes out of range. Days whose signDay is at or before currentDay get true; with
        // currentDay 3, days 1 to 3 pass true and day 4 passes false.
        for (int i = 0; i < info.checkInInfos.Count; i++)
        {
            CheckInRewardInfo rInfo = info.checkInInfos[i];
            checkInItems[i].Init(i, rInfo, rInfo.signDay <= info.currentDay);
            ExtensionFunction.Visible(checkInItems[i], true);
        }

        // The plain claim button needs both a non-VIP player and a claimable day. alreadyBtn is
        // shown exactly when nothing can be claimed.
        bool showBtn1 = !SingletonBase<SystemActivityManager>.getInstance().isVip && info.CanGain;
        ExtensionFunction.Visible(checkInBtn, showBtn1);
        ExtensionFunction.Visible(vipBtn, info.VipGain());
        ExtensionFunction.Visible(alreadyBtn, !info.CanGain);

        // Overrides the VipGain() result so that a non-VIP player always sees the VIP button while
        // the reward is still unclaimed.
        if (!SingletonBase<SystemActivityManager>.getInstance().isVip && info.gainState == BpCheckInRewardState.NoGain)
        {
            ExtensionFunction.Visible(vipBtn, true);
        }

        // The key is built by concatenation, giving "activity_sign_content1".
        content.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("activity_sign_content" + (1)));

        checkInBtn.ResetEvent(Message_SystemActivity.SendCheckInGain);
        // VIP status is read when the button is clicked, not at refresh, so a player who becomes
        // VIP in between claims directly.
        vipBtn.ResetEvent(delegate ()
        {
            if (SingletonBase<SystemActivityManager>.getInstance().isVip)
            {
                Message_SystemActivity.SendCheckInGain();
            }
            else
            {
                // homeCardType 1, 2 and 3 pick the week, month and super notice types. Any other
                // value keeps the WeekVip default.
                ActivityNoticeType activityNoticeType = ActivityNoticeType.WeekVip;
                if (GameManager.homeCardType == 1)
                {
                    activityNoticeType = ActivityNoticeType.WeekVip;
                }
                else if (GameManager.homeCardType == 2)
                {
                    activityNoticeType = ActivityNoticeType.MonthVip;
                }
                else if (GameManager.homeCardType == 3)
                {
                    activityNoticeType = ActivityNoticeType.SuperVip;
                }

                // Opens either the VIP first-view node or the activity panel for the chosen notice
                // type, never both.
                if (GameManager.openRecommendBuyPop)
                {
                    LuaCavManager.PushCavNode(UIRootType.VipFirstView);

                }
                else
                {
                    SingletonBase<SystemActivityManager>.getInstance().OpenActPanel(activityNoticeType);
                }

            }
        });

        bool show7DaysString = GameManager._Player.Has7DaysFreeRabbit();
        ExtensionFunction.Visible(day7TalkFrame, show7DaysString);
        if (show7DaysString)
        {
            PlayerControllerSimple av = UI3dModelManager.GetInstance().GetPopUpAvatarOnly(1201);
            Camera avCmr = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.HomeUI);
            // Projects the 2D anchor through the 2D camera into the HomeUI 3D camera's space so
            // the avatar sits over avPoint.
            av.transform.position = BpUtil.Point2dTo3d(avPoint, GameManager.HomelandWin.cmr2D, avCmr);
            av.transform.localScale = Vector3.one;
            av.transform.eulerAngles = Vector3.up * 180;
            ExtensionFunction.Visible(av, true);
            av.ShowGuideEmotion(1);
            // Any earlier loop is stopped first, so repeated refreshes never leave two loops
            // driving the same animator.
            ExtensionFunction.StopCor(loopActionCor, this);
            loopActionCor = StartCoroutine(LoopAction(av));
            ExtensionFunction.Visible(hasRbtRwd, true);
            ExtensionFunction.Visible(noRbtRwd, false);
        }
        else
        {
            ExtensionFunction.Visible(hasRbtRwd, false);
            ExtensionFunction.Visible(noRbtRwd, true);
        }
    }

    /// <summary>
    /// Hides the tick layer and stops the avatar loop before the base hides the panel.
    /// </summary>
    public override void Close()
    {
        //没有红点提示
        ExtensionFunction.Visible(tickLayer, false);
        ExtensionFunction.StopCor(loopActionCor, this);
        base.Close();
    }

    /// <summary>
    /// Also hides tickLayer when the panel is disabled without going through Close.
    /// </summary>
    void OnDisable()
    {
        ExtensionFunction.Visible(tickLayer, false);
    }


    /// <summary>
    /// Replays "RandomAction2" every two seconds with no exit condition. It runs until StopCor is
    /// called or the object is deactivated.
    /// </summary>
    IEnumerator LoopAction(PlayerControllerSimple av)
    {
        while (true)
        {
            av.ani.Play("RandomAction2");
            yield return new WaitForSeconds(2);
        }
    }
}
