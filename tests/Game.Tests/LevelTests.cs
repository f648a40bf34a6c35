using UnityEngine;
using Xunit;

// The level map as a user plays it (GameSession): open it from the homeland (a tap on the 3D home's level button), a
// level's detail, start, sweep; the region lock, the chapter treasure and friends' stars.
public class LevelTests : GameSession
{
    void OpenMap(string account = "demo")
    {
        EnterHomeland(account);
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_level");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Level, 150), "the level map did not open");
        Run("frames 60");
    }

    [Fact]
    public void MapShowsTheChapterAndSwitchesChapters()
    {
        OpenMap("level-friend");
        string screen = Show();
        // The last open chapter, its stars, the lock of chapter 2's last level, the treasure's S grades.
        Assert.Contains("Cav_Level/chapterPanel/lbChapterName: 第二章", screen);
        Assert.Contains("ChapterItem(Clone)/chapterInfo/lbStar: 7/9", screen);
        Assert.Contains("lockPoint/lbUnlockStar: <color=#f2a03d>7</color>/12", screen);
        Assert.Contains("treasurePoint/lbEvaS: <color=#f2a03d>0</color>/3", screen);
        Assert.Contains("Chapter_2(Clone)/LT_UI_Point_1", screen);

        Run("click btnTab", "frames 20", "click chapterScroll/content/ChapterItem(Clone)/btnChapter#1", "frames 60");
        screen = Show();
        Assert.Contains("Cav_Level/chapterPanel/lbChapterName: 第一章", screen);
        Assert.Contains("treasurePoint/lbEvaS: <color=#f2a03d>1</color>/3", screen);
        Assert.Contains("Chapter_1(Clone)/LT_UI_Point_3/star_3", screen);
    }
}
