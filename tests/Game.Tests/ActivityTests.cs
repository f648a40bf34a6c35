using UnityEngine;
using Xunit;

// Welfare, activities, VIP cards and global quests as a user plays them (GameSession).
public class ActivityTests : GameSession
{
    const string Act = "Pop_upWin/hang/Cav_SystemActivity/";

    bool Shows(string text) => Show().Contains(text);

    // The homeland, once it takes input (after the guide's check on entering).
    void Home()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 120), "the homeland took no input");
    }

    void OpenWelfare()
    {
        Home();
        Run("click welfareBtn");
        Assert.True(RunUntil(() => Shows(Act + "checkInPanel/content"), 120), "the welfare screen showed no check-in");
    }

    [Fact]
    public void CheckInTakesTodaysRewardOnce()
    {
        OpenWelfare();
        Assert.Contains(Act + "checkInPanel/day1/rwdItem/_rewardTxt: x500", Show());
        Assert.Contains(Act + "checkInPanel/checkInBtn", Show());

        Run("click checkInBtn");
        Assert.True(RunUntil(() => Shows(Act + "checkInPanel/alreadyBtn"), 60), "the check-in was not taken");
        string screen = Show();
        Assert.Contains(Act + "checkInPanel/day1/tick", screen);
        Assert.DoesNotContain(Act + "checkInPanel/checkInBtn", screen);
        Assert.Contains("lbGold: 5500", screen);
        Assert.Equal(1, ServerPlayer().CheckInDays);

        // The server refuses a second check-in the same day, and gives nothing.
        Message_SystemActivity.SendCheckInGain();
        Run("frames 30");
        Assert.Equal(1, ServerPlayer().CheckInDays);
        Assert.Equal(5500, ServerPlayer().Assets[1001]);
    }
}
